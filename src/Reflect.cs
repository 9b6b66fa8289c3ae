using DG.Tweening;
using UnityEngine;

public class Reflect : MonoBehaviour
{
    public _2dxFX_Shiny_Reflect _Shiny_Reflect;
    public LoopType loopType;
    public float time = 1;
    public float timeDelay = 1;
    /// <summary>
    /// Runs in the editor and fills the reference from the same GameObject when it is empty.
    /// </summary>
    private void OnValidate()
    {
        if(_Shiny_Reflect == null)
        {
            _Shiny_Reflect = GetComponent<_2dxFX_Shiny_Reflect>();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        PlayIn();
    }

    /// <summary>
    /// Each pass sweeps Light linearly from 1.5 to -0.5 (Yoyo's out pass back again) over time
    /// seconds after timeDelay. Each pass then chains the next one, so the shine repeats for as
    /// long as the object lives.
    /// </summary>
    void PlayIn()
    {
        switch (loopType)
        {
            // Yoyo alternates between PlayIn and PlayOut. Every other loop type restarts PlayIn
            // directly.
            case LoopType.Yoyo:
                {
                    DOTween.To(x => _Shiny_Reflect.Light = x, 1.5f, -0.5f, time).SetEase(Ease.Linear).OnComplete(PlayOut).SetDelay(timeDelay).SetTarget(this);

                    break;
                }
            case LoopType.Restart:
            case LoopType.Incremental:
            default:
                {
                    DOTween.To(x => _Shiny_Reflect.Light = x, 1.5f, -0.5f, time).SetEase(Ease.Linear).OnComplete(PlayIn).SetDelay(timeDelay).SetTarget(this);
                    break;
                }
        }
    }
    void PlayOut()
    {
        DOTween.To(x => _Shiny_Reflect.Light = x, -0.5f, 1.5f, time).SetEase(Ease.Linear).OnComplete(PlayIn).SetDelay(timeDelay).SetTarget(this);


    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }

}
