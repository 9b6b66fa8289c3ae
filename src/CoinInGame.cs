/*
 * A pooled pickup that ThrowCoin flings out with a random impulse. It becomes collectable after
 * half a second and recycles itself after timeDestroy seconds if nobody picks it up. On trigger
 * contact from layer 2, it applies its effect by itemDrop: a coin adds 1 to 3 to the player's
 * count and floats a "+n" text, while the other kinds play a sound and start a buff. It then
 * spawns an effect and recycles. isTake blocks collection both before the delay ends and after the
 * first pickup.
 */
using System.Collections;
using DG.Tweening;
using extension;
using UnityEngine;

public class CoinInGame : MonoBehaviour
{
    public TypeItemDrop itemDrop;

    [SerializeField]
    private float timetxt;

    [SerializeField]
    private int valueCoin;

    protected Rigidbody2D rib;

    protected Transform myTranform;

    protected bool isTake;

    protected Collider2D col;

    public GameObject eff;

    private float timeDestroy = 6f;

    protected void Awake()
    {
        rib = GetComponent<Rigidbody2D>();
        myTranform = base.transform;
    }

    protected void OnEnable()
    {
        // Stops any destroy timer left running from the object's previous use in the pool.
        base.StopAllCoroutines();
        // Starts locked, so nothing is collected until CanGetCoin runs after ThrowCoin's delay.
        isTake = true;
        if (eff != null)
        {
            eff.SetActive(value: false);
        }
    }

    public void ShowText()
    {
        rib.velocity = Vector2.zero;
        rib.angularVelocity = 0f;
        base.transform.eulerAngles = Vector3.zero;
        GameObject gameObject = GameManager.Ins.prefabControl.txtCoinInGame.Spawn(base.transform.position);
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0f);
        gameObject.GetComponent<TextMesh>().text = "+" + valueCoin;
        // Floats the text 1.3 units up from its spawn point over timetxt seconds, then returns it
        // to the pool.
        gameObject.transform.DOMoveY(1.3f, timetxt).SetRelative().OnComplete(delegate
        {
            gameObject.Recycle();
        });
    }

    protected void CanGetCoin()
    {
        isTake = false;
        if (eff != null)
        {
            eff.SetActive(value: true);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 2)
        {
            GetCoin();
        }
    }

    public void WaitDestroyGameObject()
    {
        StartCoroutine(DestroyCoin(timeDestroy));
    }

    public void ThrowCoin()
    {
        rib.isKinematic = false;
        // The impulse x is in -4 to 4 and y is in 3 to 4.
        rib.AddForce(new Vector2(Random.Range(-2f, 2f) * 2f, Random.Range(3f, 4f) * 1f), ForceMode2D.Impulse);
        this.StartDelayMethod(0.5f, CanGetCoin);
        WaitDestroyGameObject();
    }

    public void GetCoin()
    {
        if (isTake)
        {
            return;
        }
        // Set before any effect is applied, so a second trigger arriving afterward returns early.
        isTake = true;
        rib.isKinematic = true;
        if (itemDrop == TypeItemDrop.Coin)
        {
            // The integer Random.Range excludes its upper bound, so this yields 1, 2 or 3.
            valueCoin = Random.Range(1, 4);
            GameManager.Ins.spawnManager.playerControl.coinCollect += valueCoin;
            ShowText();
        }
        else if (itemDrop == TypeItemDrop.damage)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.itemPick, 1f);
            CanvasGamePlay.Ins.uIItemBuff.StartBuffDamage();
        }
        else if (itemDrop == TypeItemDrop.shield)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.itemPick, 1f);
            CanvasGamePlay.Ins.uIItemBuff.StartBuffShield();
        }
        else if (itemDrop == TypeItemDrop.hp)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.itemPick, 1f);
            CanvasGamePlay.Ins.uIItemBuff.StartBuffHp();
        }
        GameManager.Ins.prefabControl.effectCoin.Spawn(base.transform.position);
        base.gameObject.Recycle();
    }

    public IEnumerator DestroyCoin(float time)
    {
        yield return new WaitForSeconds(time);
        base.gameObject.Recycle();
    }
}
