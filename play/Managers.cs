// The persistent managers of scene 0, which survive scene loads (a second copy, made when the menu
// is built again, destroys itself), and the asset data they hold: the data files in src/Data
// (copied beside the build output) in the engine's JSON form, with blank placeholder art.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Play
{
    public static class Managers
    {
        public static void Build()
        {
            var data = Kit.Obj<DataControl>("DataControl");
            JsonUtility.FromJsonOverwrite(Read("DataControl.json"), data);
            data.dataItem = Asset<DataItem>("DataItem.json");
            data.dataItemUpgrade = Asset<ItemInfoUpgrade>("ItemInfoUpgrade.json");
            data.dataHero = Kit.Once("HeroesData", MakeHeroes);
            Kit.Obj<MapControl>("MapControl");
            Kit.Obj<ManagerUpdate>("ManagerUpdate");
            Sound();
            Kit.Obj<API>("API");
        }

        /// <summary>The sound manager as the scene holds it: its fx and music sources, and a blank clip per TypeClip.</summary>
        public static SoundManager Sound()
        {
            var sound = Kit.Obj<SoundManager>("SoundManager");
            sound.fx = Kit.Obj<AudioSource>("fx", sound);
            sound.music = Kit.Obj<AudioSource>("music", sound);
            sound.clips = Enum.GetNames(typeof(TypeClip)).Select(n => new AudioClip { name = n }).ToArray();
            return sound;
        }

        public static string Read(string file) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file));

        /// <summary>An asset loaded from its data file, once per program start.</summary>
        public static T Asset<T>(string file) where T : ScriptableObject => Kit.Once(file, () =>
        {
            var asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(Read(file), asset);
            asset.name = Path.GetFileNameWithoutExtension(file);
            Kit.Art(asset);
            return asset;
        });

        /// <summary>The heroes: each entry of Heroes.json is a HeroInfo asset with its skills asset ("skills") and its prefab.</summary>
        static HeroesData MakeHeroes()
        {
            var heroes = ScriptableObject.CreateInstance<HeroesData>();
            foreach (JObject entry in JArray.Parse(Read("Heroes.json")))
            {
                var hero = ScriptableObject.CreateInstance<HeroInfo>();
                JsonUtility.FromJsonOverwrite(entry.ToString(), hero);
                hero.dataSkill = ScriptableObject.CreateInstance<DataSkillInGame>();
                JsonUtility.FromJsonOverwrite(entry["skills"].ToString(), hero.dataSkill);
                hero.prefab = Heroes.Prefab(hero.heroType);
                hero.name = hero.nameHero;
                Kit.Art(hero);
                Kit.Art(hero.dataSkill);
                heroes.listHeroes.Add(hero);
            }
            return heroes;
        }
    }
}
