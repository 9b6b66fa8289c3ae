using UnityEngine;

/// <summary>
/// The prefabs the level spawns from its pools: effects, floating texts and item drops.
/// </summary>
public class PrefabControl : MonoBehaviour
{
    public GameObject posPlayer;
    public GameObject effectDark;
    public GameObject efectSpawnEnemy;
    public GameObject effectCoin;
    public GameObject ememyBlood;
    public GameObject explodePlayer;
    public GameObject imgCrit;
    public GameObject itemCoin;
    public GameObject itemDamage;
    public GameObject itemHP;
    public GameObject itemShield;
    public GameObject txtBuff;
    public GameObject txtCoinInGame;
    public GameObject txtCrit;
    public GameObject txtLoseHpPlayer;
    public GameObject txtShock;
    public GameObject txttLoseHp;
}
