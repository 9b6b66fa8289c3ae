using UnityEngine;
#region enum
/// <summary>
/// The numeric values of GameState are explicit.
/// </summary>
[System.Serializable]
public enum PlayerState
{
    attack, dash, ulti, block,
}

[System.Serializable]
public enum EnemyState
{
    none, idle, atk, death, delayShoot,
}

[System.Serializable]
public enum EventID
{
    None, ChangColor, AddScore, Quest, UpdateUI, LevelUp, SpawnWave, notification, UpdateUiShop, Reward
}

[System.Serializable]
public enum GameState
{
    ready = 0, playing = 1, pausing = 2, end = 3, start = 4, menu = 5, win = 6, gameover = 7
}

[System.Serializable]
public enum TypeBullet
{
    ally, enemy
}

/// <summary>
/// Heroes, counted from 1: (int)heroType - 1 indexes the hero lists and DataHeroEquip defaults to
/// 1.
/// </summary>
public enum HeroType
{
    Player1 = 1, Player2 = 2, Player3 = 3, Player4 = 4, Player5 = 5
}

/// <summary>
/// Item kinds. The first three match the hero's equipment slots (slot 0 weapon, 1 skin, 2 crystal;
/// HeroInfo2 types slot i as (TypeItem)i); Normal goes in the weapon slot with the weapons, which
/// follow in hero order. The values index Win's item icons and are saved in DataItem.json.
/// </summary>
public enum TypeItem
{
    Normal = 0, Skin = 1, Crytal = 2, WeaponSword = 3, WeaponHammer = 4, WeaponBow = 5, WeaponSpear = 6, WeaponDagger = 7
}

/// <summary>
/// Item rarity; the value minus one indexes the rarity frames.
/// </summary>
public enum TypeItemDetail
{
    Normal = 1, Rare = 2, Legendary = 3
}

/// <summary>
/// Enemy kinds, by which the level files and EnemyPrefab.listEnemy pick an enemy's prefab; enemyN
/// has the value N.
/// </summary>
public enum EnemyType
{
    enemy1 = 1, enemy2 = 2, enemy3 = 3, enemy4 = 4, enemy5 = 5, enemy6 = 6, enemy7 = 7, enemy8 = 8,
    enemy9 = 9, enemy10 = 10, enemy11 = 11, enemy12 = 12, boss4 = 13, boss5 = 14
}

/// <summary>
/// Skill kinds: keys between a hero's skills, their saved levels and their animations; the data
/// names them by number.
/// </summary>
public enum SkillTypeName
{
}

/// <summary>
/// A hero's skin: the value indexes PlayerControl.skinPlayer.
/// </summary>
public enum SkinPlayer
{
}

/// <summary>
/// Spawn position of a wave entry in the level files; the spawner does not read it.
/// </summary>
public enum PositionType
{
}

public enum ShopItemType
{
}

/// <summary>
/// Actor takes the actor damage rules; anything else the enemy rules.
/// </summary>
public enum TypeCharacter
{
    Actor = 0, Enemy = 1
}

/// <summary>
/// Achievements, saved by value in DataQuest.json.
/// </summary>
public enum TypeQuest
{
    getOutMyWay1 = 0, morePower1 = 1, grandMaster1 = 2, collector1 = 3, breaker1 = 4
}

/// <summary>
/// What an achievement tier pays, saved by value in DataQuest.json (0 coin, 1 gem, as
/// CanvasMenu.GetDataCoin).
/// </summary>
public enum TypeReward
{
    Coin = 0, Gem = 1
}

/// <summary>
/// Coin or gem, as the int id that DialogBuyCoin.SetText and CanvasMenu.GetDataCoin take.
/// </summary>
public static class TypeCoin
{
    public const int Coin = 0, Gem = 1;
}

public enum SwipeState
{
    None, Left, Right, Up, Down
}

public enum TypeMoveBullet
{
    Traight, Curve, Diagonal
}

public enum TypeItemDrop
{
    Coin, hp, shield, damage
}

public enum TypeInApp
{
    free, coin, energy, starterPack
}

public enum ModeGame
{
    Campaign, Servival
}

/// <summary>
/// The int payloads of EventID.notification: tens pick the badge, the unit 0 shows and 1 hides it.
/// </summary>
public enum EventNotify
{
    enableNotiEquip = 10, disableNotiEquip = 11, enableNotiGift = 20, disableNotiGift = 21, enableNotiAchie = 30, disableNotiAchie = 31
}

namespace UI
{
    /// <summary>
    /// Win's item quality, cast from the item's TypeItem, so the values mirror it.
    /// </summary>
    public enum Quality
    {
        Normal = 0, Skin = 1, Crytal = 2, WeaponSword = 3, WeaponHammer = 4, WeaponBow = 5, WeaponSpear = 6, WeaponDagger = 7
    }
}
#endregion
/// <summary>
/// Maps a skill type to its Spine animation names.
/// </summary>
[System.Serializable]
public class SkillTypeToString
{
    public SkillTypeName skillType;
    [Spine.Unity.SpineAnimation]
    public string[] nameSkill;
}

public class EnumControl : MonoBehaviour
{

}
