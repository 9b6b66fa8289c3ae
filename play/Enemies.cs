// The enemy and boss prefabs, with their bullets and effects, as EnemyPrefab lists them.
// Each enemy: a root with the class's component, a Rigidbody2D and its body box (tag "Enemy", layer
// 12 "Enemy", bosses on the layer named "Boss"); a child "skeleton" with the SkeletonAnimation and
// the MeshRenderer beside it; the hp bar (parentHeal/barHeal), the hp-number and blood points, the
// stun icon; the attack hitboxes (triggerAtt: a trigger box with a DamageController of the enemy,
// tag "AttackEnemy" on layer 17, off until the class's Spine event opens it). An enemy faces -x
// unrotated, so the points in front of it sit at negative local x. Every enemy, boss too, stands on
// its pivot (they spawn at the hero's height).
// Skeleton data: the [SpineAnimation]/[SpineEvent] fields keep their field names (Kit.Wire), so the
// animations and events below are named after the fields; each event sits in the animation whose
// handler expects it. Animations not listed play the default 0.6 s with no events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Play
{
    public static class Enemies
    {
        /// <summary>
        /// The attack entry of the shared melee spec, kept apart so that Enemy3 and Enemy5 can swap
        /// it out with string.Replace. Replace needs an exact text match, and Melee is built from
        /// this constant, so the two stay in step. Read by Data as animation aniAtt lasting 0.6 s,
        /// with eventAtt1 at 0.25 s and eventAtt2 at 0.45 s.
        /// </summary>
        const string MeleeAtt = "aniAtt .6 eventAtt1@.25 eventAtt2@.45";
        /// <summary>
        /// The spec for close fighters: entries split on ";", each "name seconds event@time ...".
        /// Used as is by enemy1, Enemy10's summon and Boss5's spider, with its attack replaced by
        /// Enemy3 and Enemy5, and extended by Enemy4. Here aniDie carries a "die" event at 0.5 s
        /// and aniUp carries eventMove and eventMoveEnd.
        /// </summary>
        const string Melee = "aniNormal 1; aniRun 1; " + MeleeAtt + "; aniHit .4; aniFall .5; aniUp .5 eventMove@.1 eventMoveEnd@.3; aniDie 1 die@.5; start .6";

        /// <summary>Fills the scene's EnemyPrefab list: one prefab for each EnemyType.</summary>
        public static void Fill(EnemyPrefab enemyPrefab)
        {
            // A fresh list each call, so calling Fill twice still leaves one entry per type rather
            // than duplicates.
            enemyPrefab.listEnemy = new List<DictionaryEnemy>();
            // Entries follow Enum.GetValues order, bosses included; each icon is a new empty
            // Sprite that only carries the name "icon_" plus the type.
            foreach (EnemyType t in Enum.GetValues(typeof(EnemyType)))
                enemyPrefab.listEnemy.Add(new DictionaryEnemy { prefab = Prefab(t), typeEnemy = t, icon = new Sprite { name = "icon_" + t } });
        }

        /// <summary>The prefab of an enemy type (one per program start).</summary>
        public static GameObject Prefab(EnemyType t) => Kit.Once("enemy." + t, () => Build(t));

        // A prefab's parts (bullets, effects, summons) are prefabs of their own, made (once) before it.
        static GameObject Build(EnemyType t)
        {
            // Each enemyN value has its own builder and boss4 builds the parent boss. Any value
            // not listed, boss5 among them, falls to the default and gets the Boss5 prefab.
            switch (t)
            {
                case EnemyType.enemy1: return Enemy1();
                case EnemyType.enemy2: return Enemy2();
                case EnemyType.enemy3: return Enemy3();
                case EnemyType.enemy4: return Enemy4();
                case EnemyType.enemy5: return Enemy5();
                case EnemyType.enemy6: return Enemy6();
                case EnemyType.enemy7: return Enemy7();
                case EnemyType.enemy8: return Enemy8();
                case EnemyType.enemy9: return Enemy9();
                case EnemyType.enemy10: return Enemy10();
                case EnemyType.enemy11: return Enemy11();
                case EnemyType.enemy12: return Enemy12();
                case EnemyType.boss4: return Boss4(false);
                default: return Boss5();
            }
        }

        // ------------------------------------------------------------------ the enemies

        static GameObject Enemy1() => Kit.Prefab("enemy1", g =>
        {
            // Body's arguments are, in order, hp, attack, exp, timeAttack, speed and offsetXAtt:
            // here 300 hp, 20 attack, 10 exp, timeAttack 2, speed 2.5 for both move speeds,
            // offsetXAtt 1.2.
            var e = Body<EnemyCloseFight>(g, 300, 20, 10, 2f, 2.5f, 1.2f);
            e.typeClipAtk = TypeClip.enemy1;
            // The box centre sits at (-0.8, 0.8) with size 1.4 by 1, so it covers x from -1.5 to
            // -0.1 and y from 0.3 to 1.3, in front of the -x-facing enemy.
            Hits(e, Hit(e, "hit", -0.8f, 0.8f, 1.4f, 1f));
            // Called last in every enemy builder: it wires the whole object, so the hitboxes and
            // points must already be its children.
            Skeleton(e, "enemy1", Melee);
        });

        static GameObject Enemy2()
        {
            // The bullet prefab is made before the enemy that references it. With sprite true and
            // thrown false it gets a Rigidbody2D without gravity and a SpriteRenderer.
            var bullet = Kit.Once("bullet.enemy2", () => Bullet("BulletEnemy2", true, false));
            return Kit.Prefab("enemy2", g =>
            {
                // offsetXAtt 5 here, against 1.2 to 1.4 for the close fighters.
                var e = Body<EnemyShoot>(g, 240, 16, 12, 2.5f, 2f, 5f);
                // Overrides the 0.5 that Body sets on every enemy.
                e.offsetXMoveBack = 1.5f;
                e.posGun = Point(g, "posGun", -0.6f, 1f);
                e.bullet = bullet;
                // No Hits call, so triggerAtt stays the empty array from Body. Its one attack
                // event is eventAtt1, 0.5 s into the 1.2 s aniAtt.
                Skeleton(e, "enemy2", "aniNormal 1; aniRun 1; aniAtt 1.2 eventAtt1@.5; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
            });
        }

        static GameObject Enemy3() => Kit.Prefab("enemy3", g =>
        {
            var e = Body<Enemy3>(g, 750, 40, 20, 3f, 2f, 1.4f);
            // Hold times for the raised and lowered phases of the slam chain.
            e.timeHoldUp = 1f; e.timeHoldDown = 0.5f;
            e.typeClipAtk = TypeClip.enemy3;
            Hits(e, Hit(e, "slam", -1f, 0.6f, 1.8f, 1.2f));
            // The slam chain replaces the single melee attack. Its events move to aniAtkDown, at
            // 0.1 s and 0.35 s of its 0.4 s, while the rest of Melee is unchanged.
            Skeleton(e, "enemy3", Melee.Replace(MeleeAtt, "aniAtt .5; aniAtkHoldUp .5; aniAtkDown .4 eventAtt1@.1 eventAtt2@.35; aniAtkHoldDown .5; aniAtkToStand .5"));
        });

        static GameObject Enemy4()
        {
            // Shared under the key "txt.skill" and built with wire: false, unlike the enemy
            // prefabs. It is a TextMesh showing "Skill!" with Kit.Effect given 1 second.
            var txt = Kit.Once("txt.skill", () => Kit.Prefab("TxtSkill", x =>
            {
                x.AddComponent<TextMesh>().text = "Skill!";
                Kit.Effect(x, 1f);
            }, wire: false));
            return Kit.Prefab("enemy4", g =>
            {
                var e = Body<Enemy4>(g, 900, 36, 25, 2.5f, 2f, 1.3f);
                e.attackSkill = 60; e.cooldownSkill = 6f; e.timeSkill2 = 1f; e.offsetScroll = 9f; e.timeScroll = 2f;
                e.txtSkill = txt;
                // Hits stores the boxes in argument order, so "hit" is triggerAtt[0] and "charge"
                // is triggerAtt[1].
                Hits(e, Hit(e, "hit", -0.8f, 0.8f, 1.4f, 1f), Hit(e, "charge", -0.6f, 0.8f, 1.2f, 1.4f));
                // Melee plus four skill animations, none of which carries events.
                Skeleton(e, "enemy4", Melee + "; aniSkill1 .6; aniSkill2 1; aniSkill3 .4; aniSkill4 .6");
            });
        }

        static GameObject Enemy5() => Kit.Prefab("enemy5", g =>
        {
            // offsetXAtt 2.5, twice the usual melee reach, matched with a move-attack offset of 3.
            var e = Body<Enemy5>(g, 600, 30, 20, 2.5f, 2.5f, 2.5f);
            e.timeMoveAtk = 0.4f; e.offsetMoveAtk = 3f;
            e.typeClipAtk = TypeClip.enemy5;
            Hits(e, Hit(e, "dash", -0.6f, 0.8f, 1.2f, 1.2f));
            // aniAtt becomes 0.5 s with no events, and aniAtk2, aniAtk3 and aniSkill are added
            // without events too.
            Skeleton(e, "enemy5", Melee.Replace(MeleeAtt, "aniAtt .5; aniAtk2 .3; aniAtk3 .4; aniSkill .5"));
        });

        static GameObject Enemy6()
        {
            // A homing effect moving at speed 2.5. Its hitbox is the child "damage", whose box is
            // centred 0.5 up with size 0.8 by 0.8.
            var effect = Kit.Once("effect.enemy6", () => Kit.Prefab("EffectFollow", x =>
            {
                x.AddComponent<FollowTarget>().speed = 2.5f;
                Kit.Effect(x, 5f);
                var h = Kit.Go("damage", x.transform);
                Box(h, 0, 0.5f, 0.8f, 0.8f);
                // No owner here: Damage leaves characterController null. The child is not tagged
                // Enemy, so it becomes AttackEnemy on layer 17.
                var d = Damage(h, null);
                // Set to damage repeatedly, with time 0.3, rather than once.
                d.isDamagePerTime = true; d.time = 0.3f;
            }, wire: false));
            return Kit.Prefab("enemy6", g =>
            {
                var e = Body<Enemy6>(g, 450, 24, 18, 3f, 2f, 4f);
                e.durationAtk = 5f;
                // At (-1, 0): on the pivot's height, one unit in front.
                e.posCallSkill = Point(g, "posCallSkill", -1f, 0f);
                e.effectSkill = effect;
                Skeleton(e, "enemy6", "aniNormal 1; aniRun 1; aniAtt .8 eventAtt1@.4; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
            });
        }

        static GameObject Enemy7()
        {
            // The same kind of bullet as enemy2's, but under its own key, so it is a separate
            // prefab.
            var bullet = Kit.Once("bullet.enemy7", () => Bullet("BulletEnemy7", true, false));
            return Kit.Prefab("enemy7", g =>
            {
                var e = Body<Enemy7>(g, 540, 28, 20, 2f, 2.5f, 1.3f);
                e.velocityJump = 2f;
                e.posCallBullet = new[] { Point(g, "posCallBullet", -0.7f, 1f) };
                e.bullet = bullet;
                // An inactive child that carries the _2dxFX_DestroyedFX component.
                e.effectDestroy = Kit.Obj<_2dxFX_DestroyedFX>("effectDestroy", g.transform, false);
                Hits(e, Hit(e, "hit", -0.8f, 0.8f, 1.4f, 1f));
                // aniSkill fires eventAtt1 at 0.3 s, and aniJump ends its move with eventMoveEnd
                // at 0.45 s of 0.5 s.
                Skeleton(e, "enemy7", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.25 eventAtt2@.45; aniSkill .6 eventAtt1@.3; aniJump .5 eventMoveEnd@.45; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
            });
        }

        static GameObject Enemy8()
        {
            var spikes = Kit.Once("effect.enemy8", () => Kit.Prefab("EffectEnemy8", x =>
            {
                var s = x.AddComponent<EffectEnemy8>();
                s.duration = 1f;
                // Two spikes at x -0.6 and 0.6. Spike returns a Transform, so the next statement
                // reads each spike's DamageController back with GetComponent.
                s.go1 = Spike(x, "go1", -0.6f); s.go2 = Spike(x, "go2", 0.6f);
                s.damage1 = s.go1.GetComponent<DamageController>(); s.damage2 = s.go2.GetComponent<DamageController>();
            }, wire: false));
            return Kit.Prefab("enemy8", g =>
            {
                var e = Body<Enemy8>(g, 660, 32, 22, 2.5f, 2.5f, 1.3f);
                // timeJump 0.26 is shorter than aniSkill's 0.5 s; its eventMove fires at 0.15 s.
                e.cooldownSkill = 6f; e.offsetSkill = 4f; e.timeJump = 0.26f;
                e.posAtk = Point(g, "posAtk", -1f, 0.5f);
                e.posCallSkill = Point(g, "posCallSkill", -1.3f, 0f);
                e.effectSkill = spikes;
                Hits(e, Hit(e, "hit", -0.8f, 0.8f, 1.4f, 1f));
                Skeleton(e, "enemy8", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.25 eventAtt2@.45; aniSkill .5 eventMove@.15; aniSkill2 .6 eventAtt1@.2; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
            });
        }

        static GameObject Enemy9() => Kit.Prefab("enemy9", g =>
        {
            var e = Body<Enemy9>(g, 1050, 40, 25, 2.5f, 2.5f, 1.3f);
            e.offsetSkill = 5f; e.cooldownSkill = 8f; e.timeMoveSkill = 1f;
            // Indices in triggerAtt: 0 skill, 1 hit1, 2 hit2, 3 charge. The skill box is the
            // widest at 1.8 by 1.2.
            Hits(e, Hit(e, "skill", -1f, 0.8f, 1.8f, 1.2f), Hit(e, "hit1", -0.8f, 0.8f, 1.4f, 1f),
                Hit(e, "hit2", -0.8f, 0.8f, 1.4f, 1f), Hit(e, "charge", -0.6f, 0.8f, 1.2f, 1.4f));
            // This enemy uses its own event names: eventEnd in aniAtt, eventStart1 and eventEnd1
            // in aniSkill1, and eventMoveEnd in aniAtk22.
            Skeleton(e, "enemy9", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.25 eventEnd@.45; aniAtk21 .6 eventAtt1@.15 eventAtt2@.3; aniAtk22 .4 eventMoveEnd@.3; " +
                "aniSkill1 .6 eventStart1@.2 eventEnd1@.5; aniSkill2 .4; aniSkill3 .4; aniSkill4 .4; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
        });

        static GameObject Enemy10()
        {
            // With thrown true the shot has no Rigidbody2D and no sprite.
            var shot = Kit.Once("bullet.enemy10", () => Bullet("ShotEnemy10", false, true));
            // The summoned minion is built like any enemy: it goes through Body, Skeleton and
            // wiring (no wire: false), with 180 hp and enemy1's attack clip.
            var skeleton = Kit.Once("enemy.skeleton", () => Kit.Prefab("skeleton", x =>
            {
                var s = Body<EnemyCloseFight>(x, 180, 16, 5, 2f, 2.5f, 1.2f);
                s.typeClipAtk = TypeClip.enemy1;
                Hits(s, Hit(s, "hit", -0.8f, 0.8f, 1.4f, 1f));
                Skeleton(s, "skeleton", Melee);
            }));
            return Kit.Prefab("enemy10", g =>
            {
                var e = Body<Enemy10>(g, 480, 24, 22, 2.5f, 2f, 4.5f);
                e.cooldownSkill = 8f;
                // Two call points: one raised at (-0.5, 1.2) and one on the ground at (-1.5, 0).
                e.posCallSkill = Point(g, "posCallSkill", -0.5f, 1.2f);
                e.posCallSkill1 = Point(g, "posCallSkill1", -1.5f, 0f);
                e.effectSkill = shot;
                e.skeletonPrefab = skeleton;
                Skeleton(e, "enemy10", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.3; aniSkill .8 eventAtt1@.4; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
            });
        }

        static GameObject Enemy11()
        {
            var fire = Kit.Once("effect.enemy11", () => Kit.Prefab("FireBall", x =>
            {
                // The fireball homes with move speed 5 and rotate speed 4.
                var f = x.AddComponent<FollowTarget2D>();
                f.MoveSpeed = 5f; f.RotateSpeed = 4f;
                Kit.Effect(x, 5f);
                // Box and Damage go on the root itself, so the fireball's root becomes AttackEnemy
                // on layer 17.
                Box(x, 0, 0, 0.5f, 0.5f);
                Damage(x, null);
            }, wire: false));
            return Kit.Prefab("enemy11", g =>
            {
                var e = Body<Enemy11>(g, 510, 28, 22, 2f, 2.5f, 1.3f);
                // canMoveBack is switched on with a 0.6 back-off offset.
                e.cooldownSkill = 5f; e.offsetSkill = 6f; e.offsetXMoveBack = 0.6f; e.canMoveBack = true;
                e.posAtk = Point(g, "posAtk", -1f, 0.5f);
                e.posSkill = Point(g, "posSkill", -0.6f, 1.2f);
                e.objSkill = fire;
                Hits(e, Hit(e, "hit", -0.8f, 0.8f, 1.4f, 1f));
                // Here aniDie has no die event.
                Skeleton(e, "enemy11", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.3; aniSkill .6 eventAtt1@.3; aniHit .4; aniFall .5; aniUp .5; aniDie 1");
            });
        }

        static GameObject Enemy12()
        {
            var spike = Kit.Once("effect.enemy12", () => Kit.Prefab("Enemy12Skill", x =>
            {
                var s = x.AddComponent<Enemy12Skill>();
                s.ani = Kit.Obj<SkeletonAnimation>("skeleton", x.transform);
                // The effect's own skeleton data: aniUp 0.3 s, aniLoop 0.6 s, aniDown 0.3 s.
                s.ani.skeletonDataAsset = Data("enemy12Skill", "aniUp .3; aniLoop .6; aniDown .3");
                // This prefab is built with wire: false, so SpineNames fills the empty Spine name
                // fields here. The spec's animation names must equal those field names.
                SpineNames(s);
                var h = Kit.Go("damage", x.transform);
                Box(h, 0, 0.6f, 1f, 1.2f);
                Damage(h, null);
            }, wire: false));
            return Kit.Prefab("enemy12", g =>
            {
                var e = Body<Enemy12>(g, 780, 36, 25, 2f, 2.5f, 1.3f);
                e.cooldownSkill = 6f; e.offsetSkill = 4f;
                e.posAtk = Point(g, "posAtk", -1f, 0.5f);
                e.objSkill = spike;
                // No Hits call: the hitbox is driven by AnimationHitbox, with its collider on
                // between 0.3 s and 0.45 s of aniAtt or aniAtk2 (both 0.6 s long). Bind activates
                // the object Hit left inactive and finds the skeleton child that Body made;
                // triggerAtt stays empty.
                AnimationHitbox.Bind(Hit(e, "hit", -0.8f, 0.8f, 1.4f, 1f), new[] { "aniAtt", "aniAtk2" }, 0.3f, 0.45f);
                Skeleton(e, "enemy12", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.3; aniAtk2 .6 eventAtt1@.3; aniSkill11 .5; aniSkill12 .4; aniSkill13 .4; aniHit .4; aniFall .5; aniUp .5; aniDie 1 die@.5");
            });
        }

        /// <summary>Boss4, or (child) one of the two clones its skill 2 splits into.</summary>
        static GameObject Boss4(bool child)
        {
            // Damage areas lasting 0.5 s (1.6 by 1.4) and 0.4 s (1 by 1.4).
            var atk1 = Kit.Once("effect.boss4Atk1", () => Area("Boss4Atk1", 1.6f, 1.4f, 0.5f));
            var skill1 = Kit.Once("effect.boss4Skill1", () => Area("Boss4Skill1", 1f, 1.4f, 0.4f));
            // Only the parent builds the clone. A clone passes null here, so Boss4(true) does not
            // go on building clones of itself.
            var clone = child ? null : Kit.Once("enemy.boss4Clone", () => Boss4(true));
            return Kit.Prefab(child ? "boss4Clone" : "boss4", g =>
            {
                // A boss: Body puts it on the "Boss" layer with the 2 by 3.4 box and stops it from
                // falling.
                var e = Body<Boss4>(g, 3000, 40, 200, 2.5f, 2f, 2.5f, true);
                e.isEnemyChild = child;
                e.attackSkill1 = 40; e.cooldownSkill1 = 10f; e.cooldownSkill2 = 12f; e.cooldownSkill3 = 8f; e.cooldownAttack2 = 2f;
                e.offsetSkill1 = 5f; e.ofssetAtk2 = 1f; e.durationSkill2 = 6f; e.durationSkill3 = 6f;
                e.posEffectAtk1 = Point(g, "posEffectAtk1", -3.5f, 0.7f);
                e.posSkill = new Transform[4];
                // Four points spaced 1.2 apart in front: x at -1.2, -2.4, -3.6 and -4.8, all at
                // height 0.7.
                for (int i = 0; i < 4; i++) e.posSkill[i] = Point(g, "posSkill" + i, -1.2f * (i + 1), 0.7f);
                e.effectAtk1 = atk1;
                e.effectSkill1 = skill1;
                e.effectSkill2 = Kit.Obj<_2dxFX_Teleportation>("effectSkill2", g.transform, false);
                e.effectSkill3 = Kit.Go("effectSkill3", g.transform, false);
                // The parent references the clone prefab. A clone gets an inactive empty child
                // instead, so this field is never null.
                e.EnemySkill2 = clone ?? Kit.Go("EnemySkill2", g.transform, false);
                Hits(e, Hit(e, "slam", -1.5f, 0.7f, 2f, 1.5f));
                // aniAtk2 strikes at 0.4 s and ends its move at 0.6 s.
                Skeleton(e, "boss4", "aniNormal 1; aniRun 1; aniAtt .8 eventAtt1@.4; aniAtk2 .8 eventAtt1@.4 eventMoveEnd@.6; aniSkill1 1 eventAtt1@.3; aniSkill3 .6 eventAtt1@.3; aniHit .4; aniFall .5; aniUp .5; aniDie 1.2");
            });
        }

        static GameObject Boss5()
        {
            // The catch effect is built before the silk prefab, whose Boss5Trigger references it.
            var catchPlayer = Kit.Once("effect.boss5Catch", () => Kit.Prefab("Boss5Catch", x => Skill5(x), wire: false));
            // One prefab for both (Boss5.objSkill): the silk (with its trap) is out while the silk chain
            // plays, the poison while the poison chain plays.
            var silkSkill = Kit.Once("effect.boss5Skill", () => Kit.Prefab("Boss5Skill", x =>
            {
                // Skill5 runs first: it makes the skeleton child that Bind looks up, and
                // SpineNames fills the s.aniSpawn… names that Bind reads.
                var s = Skill5(x);
                var silk = Kit.Go("silk", x.transform);
                // The silk box covers x from -4.75 to -0.25 and y from 0 to 0.6, in front of the
                // effect.
                Box(silk, -2.5f, 0.3f, 4.5f, 0.6f);
                Damage(silk, null);
                silk.AddComponent<Boss5Trigger>().catchPlayer = catchPlayer;
                // The 0 to 2 s window is longer than each silk animation (0.3, 0.8, 0.3 s), so the
                // collider is on for as long as any of them is the current track-0 entry.
                AnimationHitbox.Bind(silk, new[] { s.aniSpawnStart, s.aniSpawnMidle, s.aniSpawnEnd }, 0, 2);
                var poison = Kit.Go("poison", x.transform);
                Box(poison, -2.5f, 0.5f, 4.5f, 1f);
                Damage(poison, null);
                // The poison animations last 0.3, 1.5 and 0.3 s, all within the 2 s window.
                AnimationHitbox.Bind(poison, new[] { s.aniSpawnPoisonStart, s.aniSpawnPoisonMidle, s.aniSpawnPoisonEnd }, 0, 2);
                // Replaces the empty array that Skill5 set.
                s.damagePos = new[] { silk.transform, poison.transform };
            }, wire: false));
            var spider = Kit.Once("enemy.spider", () => Kit.Prefab("spider", y =>
            {
                // The spider sets no typeClipAtk, unlike enemy1 and Enemy10's summon.
                var s = Body<EnemyCloseFight>(y, 180, 16, 8, 2f, 3f, 1.2f);
                Hits(s, Hit(s, "hit", -0.8f, 0.5f, 1.4f, 1f));
                Skeleton(s, "spider", Melee);
            }));
            var egg = Kit.Once("enemy.boss5Egg", () => Kit.Prefab("boss5Egg", x =>
            {
                // The egg has 0 attack and 0 speed. It references the spider prefab built just
                // above it.
                var e = Body<Boss5Egg>(x, 150, 0, 8, 2f, 0f, 1f);
                e.objSpider = spider;
                // The egg lists only its own four animations; any other name it plays falls to the
                // 0.6 s default.
                Skeleton(e, "boss5Egg", "aniStart .5; aniMidle 1; aniEnd .5; aniDie .5");
            }));
            return Kit.Prefab("boss5", g =>
            {
                var e = Body<Boss5>(g, 3000, 40, 200, 2.5f, 2f, 8f, true);
                // Its melee and dash open no hitbox: the body hurts the hero it touches (tag Enemy).
                Damage(g, e);
                e.attackAtk2 = 30; e.attackSkill1 = 50; e.attackSkill2 = 30; e.attackSkill3 = 30;
                e.cooldownSkill1 = 6f; e.cooldownSkill2 = 20f; e.cooldownSkill3 = 12f; e.cooldownAttack2 = 4f;
                e.offsetAtk2 = 4f; e.velocityMove = 10f; e.numOfEgg = 3;
                e.posAtk2 = Point(g, "posAtk2", -1.5f, 0.7f);
                // Two ground points, 6 and 2 units in front.
                e.posSkill2 = new[] { Point(g, "posSkill2_0", -6f, 0f), Point(g, "posSkill2_1", -2f, 0f) };
                e.objSkill = silkSkill;
                e.egg = egg;
                // aniSkill1 brackets its move with eventMove at 0.2 s and eventMoveEnd at 0.7 s;
                // aniSkill2 fires eventCall at 0.5 s.
                Skeleton(e, "boss5", "aniNormal 1; aniRun 1; aniAtt .6 eventAtt1@.3; aniAtk2 .8 eventAtt1@.4; aniSkill1 .8 eventMove@.2 eventMoveEnd@.7; " +
                    "aniSkill2 1 eventCall@.5; aniSkill3 .8 eventAtt1@.4; aniHit .4; aniFall .5; aniUp .5; aniDie 1.2");
            });
        }

        /// <summary>Boss5's silk, poison and catch effect: its three chains, recycled at each chain's end.</summary>
        static Boss5Skill Skill5(GameObject x)
        {
            var s = x.AddComponent<Boss5Skill>();
            s.ani = Kit.Obj<SkeletonAnimation>("skeleton", x.transform);
            s.ani.skeletonDataAsset = Data("boss5Skill", "aniSpawnStart .3; aniSpawnMidle .8; aniSpawnEnd .3; aniCatchStart .3; aniCatchMidle .9; aniCatchEnd .3; " +
                "aniSpawnPoisonStart .3; aniSpawnPoisonMidle 1.5; aniSpawnPoisonEnd .3");
            // Empty by default. The silk prefab replaces it, while the catch prefab keeps it
            // empty.
            s.damagePos = new Transform[0];
            SpineNames(s);
            return s;
        }

        // ------------------------------------------------------------------ parts

        /// <summary>The enemy's root: its class, body, skeleton child, hp bar, points and stats.</summary>
        static T Body<T>(GameObject g, float hp, float attack, float exp, float timeAttack, float speed, float offsetAtt, bool boss = false) where T : EnemyControl
        {
            // Damage checks this tag to keep the root's own tag and layer.
            g.tag = "Enemy";
            g.layer = boss ? LayerMask.NameToLayer("Boss") : 12;
            // A body without gravity: the enemy's movement does not fall under the physics
            // gravity.
            g.AddComponent<Rigidbody2D>().gravityScale = 0;
            var box = g.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            // Both boxes rest on the pivot: the normal one is 1.6 high with offset 0.8, the boss
            // one is 3.4 high with offset 1.7.
            box.size = boss ? new Vector2(2f, 3.4f) : new Vector2(1f, 1.6f);
            box.offset = boss ? new Vector2(0, 1.7f) : new Vector2(0, 0.8f);
            var e = g.AddComponent<T>();
            e.typeCharacter = TypeCharacter.Enemy;
            e.nameEnemy = g.name;
            e.isBoss = boss;
            e.boxCollider2D = box;
            e.hpStart = hp; e.attackStart = attack; e.exp = exp;
            // moveSpeed and moveSpeed2 start at the same value.
            e.timeAttack = timeAttack; e.moveSpeed = e.moveSpeed2 = speed; e.speedBonus = 1f;
            e.offsetXAtt = offsetAtt; e.offsetXMoveBack = 0.5f;
            e.isCanFall = !boss;
            e.timeShock = 1f;
            // Just above the box top (1.6 or 3.4). The hp bar goes at top plus 0.2 (2.0 or 3.9)
            // and the stun icon at top plus 0.4.
            float top = boss ? 3.7f : 1.8f;
            var sk = Kit.Obj<SkeletonAnimation>("skeleton", g.transform);
            e.mesh = sk.gameObject.AddComponent<MeshRenderer>();
            // One material named after the enemy.
            e.mesh.materials = new[] { new Material((Shader)null) { name = g.name } };
            Kit.Size(e, "shader", 2);
            e.parentHeal = Kit.Go("parentHeal", g.transform, false);
            e.parentHeal.transform.localPosition = new Vector3(0, top + 0.2f);
            e.barHeal = Kit.Obj<_2dxFX_Clipping>("barHeal", e.parentHeal.transform);
            e.posShowLostHp = Point(g, "posShowLostHp", 0, top);
            // Blood shows at the box centre height.
            e.posBlood = Point(g, "posBlood", 0, boss ? 1.7f : 0.8f);
            e.effectStun = Kit.Go("effectStun", g.transform, false);
            e.effectStun.transform.localPosition = new Vector3(0, top + 0.4f);
            // Enemies that never call Hits keep an empty array, not null.
            e.triggerAtt = new GameObject[0];
            return e;
        }

        /// <summary>The [SpineAnimation] names a component leaves empty: its field names (as Kit.Wire gives).</summary>
        static void SpineNames(Component c)
        {
            // Reflects over the type's public fields. It takes only string fields with an
            // attribute derived from SpineAttributeBase, fills only those that are null or empty,
            // and keeps any name already set.
            foreach (var f in c.GetType().GetFields())
                if (f.FieldType == typeof(string) && f.IsDefined(typeof(SpineAttributeBase), true) && string.IsNullOrEmpty((string)f.GetValue(c))) f.SetValue(c, f.Name);
        }

        static Transform Point(GameObject g, string name, float x, float y)
        {
            // A child point at the given local position with z 0.
            var t = Kit.Go(name, g.transform).transform;
            t.localPosition = new Vector3(x, y);
            return t;
        }

        static BoxCollider2D Box(GameObject g, float x, float y, float w, float h)
        {
            // Every box made here is a trigger.
            var b = g.AddComponent<BoxCollider2D>();
            b.isTrigger = true;
            b.offset = new Vector2(x, y);
            b.size = new Vector2(w, h);
            return b;
        }

        /// <summary>A hitbox that deals the owner's attack to the hero (owner null: set by the spawner); the enemy
        /// attacks' layer is 17, the one the hero's shield (ProtectPlayer2) stops.</summary>
        static DamageController Damage(GameObject g, BaseCharacterController owner)
        {
            // Objects already tagged Enemy keep their tag and layer, so a body that deals damage
            // stays on its enemy layer.
            if (g.tag != "Enemy") { g.tag = "AttackEnemy"; g.layer = 17; }
            var d = g.AddComponent<DamageController>();
            d.typeChar = TypeCharacter.Enemy;
            // A null owner is kept as is; the pooled effects pass null.
            d.characterController = owner;
            return d;
        }

        /// <summary>An attack hitbox of the enemy, off until its Spine event; with a body of its own, so that what it
        /// touches is not reported to the enemy's object as a touch of the enemy.</summary>
        static GameObject Hit(EnemyControl e, string name, float x, float y, float w, float h)
        {
            // The hitbox starts inactive until its attack opens it.
            var g = Kit.Go(name, e, false);
            g.transform.localPosition = new Vector3(x, y);
            var body = g.AddComponent<Rigidbody2D>();
            // Kinematic and without gravity, so it does not move on its own.
            body.isKinematic = true; body.gravityScale = 0;
            Box(g, 0, 0, w, h);
            Damage(g, e);
            return g;
        }

        /// <summary>
        /// Replaces triggerAtt; argument order is index order.
        /// </summary>
        static void Hits(EnemyControl e, params GameObject[] hits) => e.triggerAtt = hits;

        /// <summary>A damage area that lasts seconds.</summary>
        static GameObject Area(string name, float w, float h, float seconds) => Kit.Prefab(name, x =>
        {
            Kit.Effect(x, seconds);
            Box(x, 0, 0, w, h);
            Damage(x, null);
        }, wire: false);

        /// <summary>An enemy shot: lobbed (MovementCurve on a body) or thrown (MovementCurve alone), or straight.</summary>
        static GameObject Bullet(string name, bool sprite, bool thrown) => Kit.Prefab(name, x =>
        {
            // Straight and lobbed shots get a body without gravity; thrown ones get none.
            if (!thrown) x.AddComponent<Rigidbody2D>().gravityScale = 0;
            var c = x.AddComponent<CircleCollider2D>();
            c.isTrigger = true; c.radius = 0.25f;
            Damage(x, null);
            x.AddComponent<MovementCurve>();
            var b = x.AddComponent<BulletEnemy>();
            b.typeClip = TypeClip.enemyBop;
            // Travel distance 3 over 0.3 s, and the shot can be destroyed.
            b.distance = 3f; b.timeMove = 0.3f; b.canDestroy = true;
            if (sprite) x.AddComponent<SpriteRenderer>();
        }, wire: false);

        static Transform Spike(GameObject parent, string name, float x)
        {
            var g = Kit.Go(name, parent.transform);
            // Sunk to y -0.62: with the box offset 0.3 and height 1.2, the spike spans y from
            // -0.92 to 0.28.
            g.transform.localPosition = new Vector3(x, -0.62f);
            Box(g, 0, 0.3f, 0.9f, 1.2f);
            Damage(g, null);
            return g.transform;
        }

        /// <summary>The skeleton data, after the names are filled: spec "anim seconds event@time ...; ...".</summary>
        static void Skeleton(EnemyControl e, string name, string spec)
        {
            Kit.Wire(e.gameObject);
            // The search includes inactive children and finds the skeleton child made in Body.
            e.GetComponentInChildren<SkeletonAnimation>(true).skeletonDataAsset = Data(name, spec);
        }

        static SkeletonDataAsset Data(string name, string spec)
        {
            // Used for any animation name the spec does not list.
            var d = new SkeletonData(name) { DefaultDuration = 0.6f };
            foreach (var a in spec.Split(';'))
            {
                // Blank entries, such as those after a trailing ";", give no parts and are skipped
                // by the next check.
                var p = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                // For example, "aniUp .5 eventMove@.1" becomes aniUp of 0.5 s with eventMove at
                // 0.1 s. An entry with a name but no seconds, or an event without "@", throws an
                // index error.
                d.AddAnimation(p[0], F(p[1]), p.Skip(2).Select(x => x.Split('@')).Select(q => (q[0], F(q[1]))).ToArray());
            }
            return SkeletonDataAsset.Create(d);
        }

        /// <summary>
        /// The invariant culture makes ".5" parse as 0.5 whatever the machine's decimal separator
        /// is.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}
