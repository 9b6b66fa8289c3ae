using System.Collections;
using UnityEngine;

/// <summary>
/// The buffs of the items the hero picks up (CoinInGame), with their HUD icons. Damage adds
/// ratioDamage percent of the hero's attack to bonusAttack and shield makes him immune
/// (isProtectByItem), each for timeBuff seconds, with their effect objects shown meanwhile; HP heals
/// ratioHp percent of his health at once. Picking a running buff again starts its time over.
/// </summary>
public class UIItemBuff : MonoBehaviour
{
    public float timeBuff = 10f;
    public float ratioDamage = 20f;
    public float ratioHp = 30f;
    public GameObject iconDamage;
    public GameObject iconShield;

    Coroutine buffDamage;
    Coroutine buffShield;
    PlayerControl damaged;
    float bonusDamage;

    PlayerControl player
    {
        get { return GameManager.Ins.spawnManager.playerControl; }
    }

    public void StartBuffDamage()
    {
        if (buffDamage != null)
        {
            StopCoroutine(buffDamage);
            EndBuffDamage();
        }
        buffDamage = StartCoroutine(BuffDamage());
    }

    IEnumerator BuffDamage()
    {
        damaged = player;
        bonusDamage = damaged.attack * ratioDamage / 100f;
        damaged.bonusAttack += bonusDamage;
        damaged.buffDamageItem.SetActive(true);
        iconDamage.SetActive(true);
        yield return new WaitForSeconds(timeBuff);
        EndBuffDamage();
        buffDamage = null;
    }

    void EndBuffDamage()
    {
        // A hero skill may have reset bonusAttack meanwhile, so it never goes below zero.
        damaged.bonusAttack = Mathf.Max(0f, damaged.bonusAttack - bonusDamage);
        damaged.buffDamageItem.SetActive(false);
        iconDamage.SetActive(false);
    }

    public void StartBuffShield()
    {
        if (buffShield != null)
        {
            StopCoroutine(buffShield);
        }
        buffShield = StartCoroutine(BuffShield());
    }

    IEnumerator BuffShield()
    {
        PlayerControl shielded = player;
        shielded.isProtectByItem = true;
        shielded.shieldItem.SetActive(true);
        iconShield.SetActive(true);
        yield return new WaitForSeconds(timeBuff);
        shielded.isProtectByItem = false;
        shielded.shieldItem.SetActive(false);
        iconShield.SetActive(false);
        buffShield = null;
    }

    public void StartBuffHp()
    {
        player.AddtoHPPer(ratioHp / 100f);
        player.hpItem.Play();
    }
}
