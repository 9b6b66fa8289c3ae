// The hero prefabs, as the HeroInfo assets reference them.
using UnityEngine;

namespace Play
{
    public static class Heroes
    {
        /// <summary>The prefab of a hero (one per program start); null where the game has none.</summary>
        public static GameObject Prefab(HeroType type) => null;
    }
}
