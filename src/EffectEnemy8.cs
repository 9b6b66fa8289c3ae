/*
 * On every enable, raises go1 and then go2 by 0.62 units in turn, holds, lowers them in the same
 * order and recycles itself. With the defaults the cycle lasts 0.2×4 + 2 = 2.8 s.
 */
using DG.Tweening;
using extension;
using UnityEngine;

public class EffectEnemy8 : MonoBehaviour
{
    public Transform go1;
    public Transform go2;
    public float timeMove = 0.2f;
    public float duration = 2;
    public DamageController damage1;
    public DamageController damage2;

    private void OnEnable()
    {
        Up();
    }

    public void Up()
    {
        go1.DOMoveY(0.62f, timeMove).SetRelative().OnComplete(() =>
        {
            go2.transform.DOMoveY(0.62f, timeMove).SetRelative().OnComplete(Down);
        });
    }

    void Down()
    {
        // The delay is attached to go1's descending tween, so the raised pose holds for duration
        // before lowering starts.
        go1.DOMoveY(-0.62f, timeMove).SetRelative().OnComplete(() =>
        {
            go2.transform.DOMoveY(-0.62f, timeMove).SetRelative().OnComplete(() =>
            {
                gameObject.Recycle();
            });
        }).SetDelay(duration);
    }
}
