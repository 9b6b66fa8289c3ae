// The hero prefabs, as the HeroInfo assets reference them: each hero's PlayerControl subclass with
// PlayerInput and a Rigidbody2D on a root tagged Player (layer Player, its solid body collider the one
// the enemies hit, CheckMid finds and the walls stop), its skeleton (placeholder Spine data: the
// animations its fields name, each event in the animations whose handlers read it), hitboxes
// (AttackPlayer objects with a DamageController of an Actor pointing at the hero), skill effects and
// bullet prefabs. Every child collider has a body of its own, so that only the body collider's
// touches reach the hero's OnTriggerEnter2D (the engine also sends a child collider's touches to its
// body's object).
using System;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Play
{
    public static class Heroes
    {
        // The Spine names the heroes' fields give (animations, then events).
        const string Idle = "idle", Run = "run", Appear = "appear", Die = "die", Dash = "dash";
        const string Start = "start", End = "end", Call = "call", Move = "move", MoveEnd = "moveEnd", SkillEvt = "skill", Shake = "shake";
        static readonly string[] Atk = { "attack1", "attack2", "attack3", "attack4", "attack5" };

        /// <summary>The prefab of a hero (one per program start); null where the game has none (Player4).</summary>
        public static GameObject Prefab(HeroType type)
        {
            // Left empty in the prefabs: the enemy that last hit the hero (set in play); the shots'
            // own explosions and marks (they use PrefabControl's explosion).
            Kit.Skip(typeof(PlayerControl), "enemyKill");
            Kit.Skip(typeof(BulletPlayer), "boomb");
            Kit.Skip(typeof(BulletPlayer), "posBoom");
            Kit.Skip(typeof(BulletPlayer), "effectCollison");
            switch (type)
            {
                case HeroType.Player1: return Kit.Once("Player1", Player1);
                case HeroType.Player2: return Kit.Once("Player2", Player2);
                case HeroType.Player3: return Kit.Once("Player3", Player3);
                case HeroType.Player5: return Kit.Once("Player5", Player5);
                default: return null;
            }
        }

        // A prefab's build makes no other prefab: the prefabs a hero references are made first.
        static GameObject Player1()
        {
            var shots = new[] { Shot("BulletSlash"), Shot("BulletSky", 3, 0.15f) };
            return Hero<Player1Control>("Player1", HeroType.Player1, (p, g) =>
            {
                p.velocityAtk2 = p.velocityAtk3 = p.velocityAtk4 = p.velocityAtk5 = new Vector2(1.5f, 0);
                p.eventSkill = SkillEvt;
                p.aniSkill = Skills("skill1", "skill2|skill2b", "skill3", "skill4", "skill5|skill5b");
                p.triggerAtt = new GameObject[10];
                for (int i = 0; i < 5; i++) p.triggerAtt[i] = Hitbox("Hit" + (i + 1), g, new Vector2(1.2f, 1), new Vector2(2.4f, 2), p);
                for (int i = 5; i < 9; i++) p.triggerAtt[i] = Hitbox("SkillHit" + (i - 4), g, new Vector2(1.5f, 1), new Vector2(3f, 2), p);
                p.triggerAtt[9] = Hitbox("ChargeHit", g, new Vector2(0.5f, 1), new Vector2(2f, 2), p);
                p.effectSkill2 = Go("effectSkill2", g, false);
                p.effectSkill3 = Go("effectSkill3", g, false);
                p.effectSkill4 = Go("effectSkill4", g, false);
                p.posAtk5 = At("posAtk5", g, 1.5f, 0);
                p.posCallEffectSkill = new[] { At("posSkill1", g, 1, 1), At("posSkill5a", g, -1, 6), At("posSkill5b", g, 0.5f, 6), At("posSkill5c", g, 2, 6), At("posSkill5d", g, 3.5f, 6) };
                p.listObjectSkill = shots;
            }, d =>
            {
                d.AddAnimation("skill1", 0.8f, (Move, 0.05f), (Start, 0.15f), (SkillEvt, 0.25f), (MoveEnd, 0.3f), (End, 0.4f));
                d.AddAnimation("skill2", 0.4f);
                d.AddAnimation("skill2b", 0.5f, (Move, 0.1f), (MoveEnd, 0.3f));
                d.AddAnimation("skill3", 0.6f);
                d.AddAnimation("skill4", 0.6f);
                d.AddAnimation("skill5", 1f, (Move, 0.05f), (Start, 0.2f), (MoveEnd, 0.3f));
                d.AddAnimation("skill5b", 0.5f);
            });
        }

        static GameObject Player2()
        {
            var spark = Kit.Once("ShieldSpark", () => Kit.Effect("ShieldSpark"));
            var skill4 = Kit.Once("Player2Skill4", Player2Skill4);
            var skill5 = Kit.Once("Player2Skill5", Player2Skill5);
            return Hero<Player2Control>("Player2", HeroType.Player2, (p, g) =>
            {
                p.velocityAtk2 = p.velocityAtk3 = p.velocityAtk4 = p.velocityAtk5 = new Vector2(1.5f, 0);
                p.aniSkill = Skills("skill1", "skill2", "skill3", "skill4", "skill5");
                var spin = Hitbox("SpinHit", g, new Vector2(0, 1), new Vector2(4, 2), p);
                spin.GetComponent<DamageController>().isDamagePerTime = true;
                p.triggerAtt = new[] { spin };
                AttackHitbox(g, p, Atk);
                p.effectSkill1 = Go("effectSkill1", g, false);
                // The shield of skill 2 (ProtectPlayer2): enemy shots on layer 17 that touch it are gone.
                var shield = Go("effectSkill2", g, false);
                shield.transform.localPosition = new Vector3(0, 1, 0);
                shield.AddComponent<MeshRenderer>();
                shield.AddComponent<EffectSkill>();
                Body(shield, new Vector2(3, 3));
                shield.AddComponent<ProtectPlayer2>().effect = spark;
                p.effectSkill2 = shield;
                p.effectSkill3 = Go("effectSkill3", g, false);
                p.effectSkill21 = Go("effectSkill21", g, false).AddComponent<ParticleSystem>();
                p.effectSkill32 = Go("effectSkill32", g, false).AddComponent<ParticleSystem>();
                p.effectSkill4 = skill4;
                p.effectSkill5 = skill5;
                p.posCallEffectSkill = new[] { At("posSkill", g, 1, 1), At("posStrike", g, 1, 0), At("posSkill4", g, 1, 0) };
                p.listObjectSkill = new GameObject[0];
            }, d =>
            {
                d.AddAnimation("skill1", 0.5f, (Move, 0.05f), (MoveEnd, 0.3f));
                d.AddAnimation("skill2", 0.6f, (Start, 0.2f));
                d.AddAnimation("skill3", 0.6f, (Start, 0.2f));
                d.AddAnimation("skill4", 0.8f, (Start, 0.3f));
                d.AddAnimation("skill5", 1f, (Move, 0.05f), (Start, 0.3f), (MoveEnd, 0.4f));
            });
        }

        static GameObject Player3()
        {
            var shots = new[]
            {
                Shot("Arrow"), Shot("ArrowHeavy", 4, 0.2f), Kit.Once("Player3Skill1", Player3Skill1), Shot("ArrowSkill4"),
                Kit.Once("Player3Skill5", Player3Skill5), null, Shot("ArrowRain", 3, 0.2f), Shot("ArrowPierce", 3, 0.2f, b => b.canTrigger = true)
            };
            return Hero<Player3Control>("Player3", HeroType.Player3, (p, g) =>
            {
                p.velocitySkill2 = new Vector2(-3, 0);
                p.aniSkill = Skills("skill1", "skill2", "skill3", "skill4|skill4b", "skill5");
                p.triggerAtt = new GameObject[0];
                p.effectSkill3 = Go("effectSkill3", g, false);
                p.posAtk = new[] { At("posAtk", g, 1, 1), At("posAtkHigh", g, 1, 1.4f), At("posAtkLow", g, 1, 0.6f) };
                // The rain of skill 5 falls 5 units: from here it reaches the ground, where it ends.
                p.posCallEffectSkill = new[] { At("posRain", g, -2.25f, 4.5f) };
                // The fall of skill 5: Player3Skill5 spawns it from the main hero's list and gives it no
                // owner, so its template is a child of the hero and its clones point at him.
                var fall = Go("BulletFall", g, false);
                BulletParts(fall, 3, 0.2f, null);
                fall.GetComponent<DamageController>().characterController = p;
                shots[5] = fall;
                p.listObjectSkill = shots;
            }, d =>
            {
                d.AddAnimation("skill1", 0.6f, (Start, 0.2f));
                d.AddAnimation("skill2", 0.6f, (Start, 0.2f), (MoveEnd, 0.4f));
                d.AddAnimation("skill3", 0.6f);
                d.AddAnimation("skill4", 0.5f);
                d.AddAnimation("skill4b", 0.4f);
                d.AddAnimation("skill5", 1f, (Start, 0.3f));
            });
        }

        static GameObject Player5()
        {
            var shots = new[]
            {
                Shot("Boomerang", 3, 0.25f, b => { b.canTrigger = true; b.gameObject.AddComponent<Player5Skill1>(); Follower(b.gameObject); }),
                Shot("Dagger"),
                Shot("Blade", 3, 0.25f, b => { b.canTrigger = true; b.gameObject.AddComponent<Player5Skill3>(); Follower(b.gameObject); })
            };
            return Hero<Player5Control>("Player5", HeroType.Player5, (p, g) =>
            {
                p.velocityAtk2 = p.velocityAtk3 = p.velocityAtk4 = p.velocityAtk5 = new Vector2(1.5f, 0);
                p.eventSkill = SkillEvt;
                p.eventShake = Shake;
                p.aniSkill = Skills("skill1", "skill2", "skill3", "skill4", "skill5");
                p.triggerAtt = new GameObject[0];
                AttackHitbox(g, p, Atk.Take(4).Concat(new[] { "skill2", "skill5" }).ToArray());
                p.effectSkill2 = Go("effectSkill2", g, false);
                p.effectSkill3 = Go("effectSkill3", g, false);
                p.posCallEffectSkill = new[] { At("posSkill1", g, 1, 1), At("posFan1", g, 1, 1, 20), At("posFan2", g, 1, 1, 10), At("posFan3", g, 1, 1, -10) };
                p.posSkill3 = new[] { At("posSkill3a", g, 0, 1.5f, 30), At("posSkill3b", g, 0, 1.5f, 60), At("posSkill3c", g, 0, 1.5f, 90), At("posSkill3d", g, 0, 1.5f, 120) };
                p.listObjectSkill = shots;
            }, d =>
            {
                d.AddAnimation("skill1", 0.8f, (Move, 0.05f), (Start, 0.1f), (SkillEvt, 0.4f), (MoveEnd, 0.3f));
                d.AddAnimation("skill2", 0.8f, (Start, 0.2f));
                d.AddAnimation("skill3", 0.8f, (Start, 0.2f));
                d.AddAnimation("skill4", 0.6f);
                d.AddAnimation("skill5", 1f, (Move, 0.05f), (Start, 0.2f), (MoveEnd, 0.3f), (Shake, 0.5f));
            });
        }

        /// <summary>A hero: root, body, skeleton and the parts every PlayerControl reads; then the hero's own.</summary>
        static GameObject Hero<T>(string name, HeroType type, Action<T, GameObject> own, Action<SkeletonData> skills) where T : PlayerControl =>
            Kit.Prefab(name, g =>
            {
                g.tag = "Player";
                g.layer = Level.PlayerLayer;
                var body = g.AddComponent<BoxCollider2D>();
                body.size = new Vector2(0.8f, 2);
                body.offset = new Vector2(0, 1);
                g.AddComponent<Rigidbody2D>().gravityScale = 0;
                var skeleton = Go("Skeleton", g).AddComponent<SkeletonAnimation>();
                var p = g.AddComponent<T>();
                g.AddComponent<PlayerInput>();
                p.heroType = type;
                p.typeCharacter = TypeCharacter.Actor;
                p.moveSpeed = 5;
                p.UpdateSpeed();
                p.typeItemDetail = TypeItemDetail.Normal;
                p.skinPlayer = new[] { "default", "skin1", "skin2" };
                p.aniNormal = Idle; p.aniMove = Run; p.aniStart = Appear; p.aniDie = Die; p.aniDash = Dash;
                p.atk = (string[])Atk.Clone();
                p.eventStart = Start; p.eventEnd = End; p.eventCall = Call; p.eventMove = Move; p.eventMoveEnd = MoveEnd;
                p.mesh = skeleton.gameObject.AddComponent<MeshRenderer>();
                p.shader = new[] { new Shader { name = "Hurt" }, new Shader { name = "Skeleton" } };
                p.boxCollision = p.boxTrigger = body;
                p.posHeal = At("posHeal", g, 0, 2);
                p.posFollow = At("posFollow", g, 0, 1);
                p.shieldItem = Go("shieldItem", g, false);
                p.buffDamageItem = Go("buffDamageItem", g, false);
                p.stock = Go("stock", g, false);
                // The pick-up area: items are taken by what touches them on layer 2.
                var magnet = Go("Magnet", g);
                magnet.layer = 2;
                Body(magnet, new Vector2(1.6f, 2)).offset = new Vector2(0, 1);
                own(p, g);
                var data = new SkeletonData(name);
                data.AddAnimation(Idle, 1f);
                data.AddAnimation(Run, 0.6f);
                data.AddAnimation(Appear, 1f);
                data.AddAnimation(Die, 1f);
                data.AddAnimation(Dash, 0.3f, (MoveEnd, 0.28f));
                foreach (var a in Atk) data.AddAnimation(a, 0.5f, (Move, 0.05f), (Start, 0.1f), (MoveEnd, 0.2f), (End, 0.3f), (Call, 0.35f));
                skills(data);
                skeleton.skeletonDataAsset = SkeletonDataAsset.Create(data);
            });

        /// <summary>The skill-to-animation table: entry i is skill type i; "a|b" names a skill's two animations.</summary>
        static SkillTypeToString[] Skills(params string[] names) =>
            names.Select((n, i) => new SkillTypeToString { skillType = (SkillTypeName)i, nameSkill = n.Split('|') }).ToArray();

        static GameObject Go(string name, GameObject parent, bool active = true) => Kit.Go(name, parent.transform, active);

        static Transform At(string name, GameObject parent, float x, float y, float angle = 0)
        {
            var t = Go(name, parent).transform;
            t.localPosition = new Vector3(x, y, 0);
            t.localRotation = Quaternion.Euler(0, 0, angle);
            return t;
        }

        /// <summary>A trigger collider with a body of its own (kinematic).</summary>
        static BoxCollider2D Body(GameObject g, Vector2 size)
        {
            var box = g.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            g.AddComponent<Rigidbody2D>().isKinematic = true;
            return box;
        }

        /// <summary>A hero's hitbox, off until an animation event switches it on.</summary>
        static GameObject Hitbox(string name, GameObject hero, Vector2 at, Vector2 size, PlayerControl owner)
        {
            var g = Go(name, hero, false);
            g.tag = "AttackPlayer";
            g.layer = Level.AttackPlayerLayer;
            g.transform.localPosition = at;
            Body(g, size);
            var damage = g.AddComponent<DamageController>();
            damage.typeChar = TypeCharacter.Actor;
            damage.characterController = owner;
            return g;
        }

        /// <summary>The hitbox of the attack (and skill) animations whose hits no script switches (Player2, Player5).</summary>
        static void AttackHitbox(GameObject hero, PlayerControl owner, string[] animations) =>
            AnimationHitbox.Bind(Hitbox("AttackHit", hero, new Vector2(1.2f, 1), new Vector2(2.4f, 2), owner), animations);

        /// <summary>A hero's shot prefab (one per program start).</summary>
        static GameObject Shot(string name, float distance = 3, float timeMove = 0.15f, Action<BulletPlayer> own = null) =>
            Kit.Once(name, () => Kit.Prefab(name, g => BulletParts(g, distance, timeMove, own), wire: false));

        /// <summary>A shot: a sprite (child 0), an AttackPlayer trigger with its DamageController, BulletPlayer.</summary>
        static void BulletParts(GameObject g, float distance, float timeMove, Action<BulletPlayer> own)
        {
            g.tag = "AttackPlayer";
            g.layer = Level.AttackPlayerLayer;
            Go("Sprite", g).AddComponent<SpriteRenderer>();
            Body(g, new Vector2(0.8f, 0.4f));
            g.AddComponent<DamageController>().typeChar = TypeCharacter.Actor;
            var b = g.AddComponent<BulletPlayer>();
            b.distance = distance;
            b.timeMove = timeMove;
            own?.Invoke(b);
        }

        static void Follower(GameObject g)
        {
            var f = g.AddComponent<FollowTarget2D>();
            f.MoveSpeed = 8;
            f.RotateSpeed = 6;
        }

        /// <summary>Player2's skill 4: a summoned warrior (SkillPlayer2) whose strike's hitbox is a child;
        /// EffectSkill plays its last animation, whose end puts it back in the pool.</summary>
        static GameObject Player2Skill4() => Kit.Prefab("Player2Skill4", g =>
        {
            var ani = g.AddComponent<SkeletonAnimation>();
            g.AddComponent<MeshRenderer>();
            var s = g.AddComponent<SkillPlayer2>();
            s.ani = ani;
            s.aniSkill1 = "summon"; s.aniSkill2 = "hold"; s.aniSkill3 = "strike";
            g.AddComponent<EffectSkill>().animationName = "strike";
            var data = new SkeletonData("Player2Skill4");
            data.AddAnimation("summon", 0.5f); data.AddAnimation("hold", 0.5f); data.AddAnimation("strike", 0.8f);
            ani.skeletonDataAsset = SkeletonDataAsset.Create(data);
            var hit = Go("Hit", g);
            hit.tag = "AttackPlayer";
            hit.layer = Level.AttackPlayerLayer;
            hit.transform.localPosition = new Vector3(0.5f, 1, 0);
            Body(hit, new Vector2(3, 2));
            hit.AddComponent<DamageController>().typeChar = TypeCharacter.Actor;
        }, wire: false);

        /// <summary>Player2's skill 5: one strike from the sky, a hitbox that plays its animation once.</summary>
        static GameObject Player2Skill5() => Kit.Prefab("Player2Skill5", g =>
        {
            g.tag = "AttackPlayer";
            g.layer = Level.AttackPlayerLayer;
            var ani = g.AddComponent<SkeletonAnimation>();
            g.AddComponent<MeshRenderer>();
            var data = new SkeletonData("Player2Skill5");
            data.AddAnimation("strike", 0.6f);
            ani.skeletonDataAsset = SkeletonDataAsset.Create(data);
            g.AddComponent<EffectRecycle>().animationName = "strike";
            Body(g, new Vector2(2, 4)).offset = new Vector2(0, 1);
            g.AddComponent<DamageController>().typeChar = TypeCharacter.Actor;
        }, wire: false);

        /// <summary>Player3's skill 1: a fan of arrows (children, each a shot of its own at its angle).</summary>
        static GameObject Player3Skill1() => Kit.Prefab("Player3Skill1", g =>
        {
            g.AddComponent<DamageController>().typeChar = TypeCharacter.Actor;
            g.AddComponent<Player3Skill1>().offsetMove = 5;
            foreach (var angle in new[] { 20f, 10f, 0f, -10f, -20f })
            {
                var arrow = Go("Arrow" + angle, g);
                arrow.tag = "AttackPlayer";
                arrow.layer = Level.AttackPlayerLayer;
                arrow.transform.localRotation = Quaternion.Euler(0, 0, angle);
                Go("Sprite", arrow).AddComponent<SpriteRenderer>();
                Body(arrow, new Vector2(0.8f, 0.4f));
                arrow.AddComponent<DamageController>().typeChar = TypeCharacter.Actor;
                var b = arrow.AddComponent<BulletPlayer>();
                b.timeMove = 0.4f;
                b.canTrigger = true;
            }
        }, wire: false);

        /// <summary>Player3's skill 5: the points (children, by position and angle) from which its arrows fall.</summary>
        static GameObject Player3Skill5() => Kit.Prefab("Player3Skill5", g =>
        {
            g.AddComponent<Player3Skill5>();
            for (int i = 0; i < 5; i++)
            {
                var t = Go("Point" + i, g).transform;
                t.localPosition = new Vector3(i * 1.2f, 6, 0);
                t.localRotation = Quaternion.Euler(0, 0, -80);
            }
        }, wire: false);
    }

    /// <summary>
    /// Stands in for the Spine bounding-box attachments that some attack animations key (spine-unity's
    /// BoundingBoxFollower): the collider is on from `from` to `to` seconds into one of the named
    /// animations. Player2's and Player5's scripts switch no hitbox for their normal hits (nor Player5's
    /// for skills 2 and 5), Enemy12's none for its strikes, Boss5Skill none for its silk or poison.
    /// </summary>
    public class AnimationHitbox : MonoBehaviour
    {
        public SkeletonAnimation ani;
        public string[] animations = new string[0];
        public float from = 0.1f, to = 0.3f;

        /// <summary>Keeps the hitbox g on with its collider off, for the skeleton of g's prefab to switch.</summary>
        public static AnimationHitbox Bind(GameObject g, string[] animations, float from = 0.1f, float to = 0.3f)
        {
            g.SetActive(true);
            g.GetComponent<Collider2D>().enabled = false;
            var follower = g.AddComponent<AnimationHitbox>();
            follower.ani = g.transform.root.GetComponentInChildren<SkeletonAnimation>(true);
            follower.animations = animations;
            follower.from = from;
            follower.to = to;
            return follower;
        }

        void Update()
        {
            var entry = ani.state.GetCurrent(0);
            bool on = entry != null && Array.IndexOf(animations, entry.animation.name) >= 0 && entry.TrackTime >= from && entry.TrackTime <= to;
            var box = GetComponent<Collider2D>();
            if (box.enabled != on) box.enabled = on;
        }
    }
}
