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
    None, ChangColor, AddScore, Quest, UpdateUI
}

[System.Serializable]
public enum GameState
{
    ready = 0, playing = 1, pausing = 2, end = 3, start = 4, menu = 5
}

[System.Serializable]
public enum TypeBullet
{
    ally, enemy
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
