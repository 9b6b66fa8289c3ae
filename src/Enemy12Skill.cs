/*
 * Runs a rise, hold and sink Spine sequence on track 0 when ShowUp is called, playing a sound as
 * it starts and recycling the object when the sink ends. State_Complete, subscribed in Start,
 * advances the stages.
 */
using extension;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy12Skill : MonoBehaviour
{
    [SpineAnimation(dataField: "ani")] public string aniUp;
    [SpineAnimation(dataField: "ani")] public string aniLoop;
    [SpineAnimation(dataField: "ani")] public string aniDown;
    
    public SkeletonAnimation ani;
    // Start is called before the first frame update
    void Start()
    {
        ani.state.Complete += State_Complete;
    }

    public void ShowUp()
    {
        ani.state.SetEmptyAnimation(0, 0);
        ani.state.SetAnimation(0, aniUp, false);
        SoundManager.Ins.PlayClipSingle(TypeClip.enemyBop);
    }

    void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == aniUp)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            // aniLoop is set non-looping, so the hold lasts one pass of it before the sink begins.
            ani.state.SetAnimation(0, aniLoop, false);
        }
        else if (trackEntry.Animation.name == aniLoop)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniDown, false);
        }
        else if (trackEntry.Animation.name == aniDown)
        {
            gameObject.Recycle();
        }
    }
}
