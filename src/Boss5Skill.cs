/*
 * Plays one of three three-stage Spine animation chains on track 0 (spawn, poison or catch) and
 * recycles the object when the chosen chain's last stage finishes. SpawnSilkSpider, SpawnPoison
 * and CatchPlayer each clear the track with no mix and start their chain's first stage.
 * State_Complete, subscribed in Start, then advances the chain stage by stage. The two spawn
 * entries also hand the owning character to the DamageController on each damagePos entry.
 * CatchPlayer stores a callback that OnDisable runs.
 */
using extension;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class Boss5Skill : MonoBehaviour
{
    [SpineAnimation(dataField: "ani")] public string aniSpawnStart;
    [SpineAnimation(dataField: "ani")] public string aniSpawnMidle;
    [SpineAnimation(dataField: "ani")] public string aniSpawnEnd;

    [SpineAnimation(dataField: "ani")] public string aniCatchStart;
    [SpineAnimation(dataField: "ani")] public string aniCatchMidle;
    [SpineAnimation(dataField: "ani")] public string aniCatchEnd;

    [SpineAnimation(dataField: "ani")] public string aniSpawnPoisonStart;
    [SpineAnimation(dataField: "ani")] public string aniSpawnPoisonMidle;
    [SpineAnimation(dataField: "ani")] public string aniSpawnPoisonEnd;

    public SkeletonAnimation ani;
    public Transform[] damagePos;
    /// <summary>
    /// Set only by CatchPlayer and run from OnDisable. Boss5Trigger passes null, in which case
    /// disabling runs nothing here.
    /// </summary>
    private UnityAction callbackCatch;

    void Start()
    {
        // Every stage is played non-looping, so this Complete event is the only thing that moves a
        // chain forward.
        ani.state.Complete += State_Complete;
    }

    void State_Complete(Spine.TrackEntry trackEntry)
    {
        // Branches are matched by animation name in order, so if two fields hold the same name the
        // earlier branch wins. Each branch first sets an empty animation with a 0.1 s mix, then
        // sets the next stage or recycles.
        if (trackEntry.Animation.name == aniSpawnStart)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniSpawnMidle, false);
        }
        else if (trackEntry.Animation.name == aniSpawnMidle)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniSpawnEnd, false);
        }
        else if (trackEntry.Animation.name == aniSpawnEnd)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            gameObject.Recycle();
        }
        else if (trackEntry.Animation.name == aniSpawnPoisonStart)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniSpawnPoisonMidle, false);
        }
        else if (trackEntry.Animation.name == aniSpawnPoisonMidle)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniSpawnPoisonEnd, false);
        }
        else if (trackEntry.Animation.name == aniSpawnPoisonEnd)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            gameObject.Recycle();
        }
        else if (trackEntry.Animation.name == aniCatchStart)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniCatchMidle, false);
        }
        else if (trackEntry.Animation.name == aniCatchMidle)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniCatchEnd, false);
        }
        else if (trackEntry.Animation.name == aniCatchEnd)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            gameObject.Recycle();
        }
    }

    void OnDisable()
    {
        if (callbackCatch != null)
            callbackCatch();
    }

    public void CatchPlayer(UnityAction unityAction)
    {
        callbackCatch = unityAction;
        // A zero mix drops whatever was playing on track 0 so the catch chain starts at once, even
        // if another chain was still running.
        ani.state.SetEmptyAnimation(0, 0);
        ani.state.SetAnimation(0, aniCatchStart, false);
    }

    public void SpawnSilkSpider(BaseCharacterController baseCharacter)
    {
        ani.state.SetEmptyAnimation(0, 0);
        ani.state.SetAnimation(0, aniSpawnStart, false);
        // Every damagePos entry needs a DamageController; otherwise GetComponent returns null and
        // the assignment throws.
        for (int i = 0; i < damagePos.Length; i++)
        {
            damagePos[i].GetComponent<DamageController>().characterController = baseCharacter;
        }
    }

    public void SpawnPoison(BaseCharacterController baseCharacter)
    {
        ani.state.SetEmptyAnimation(0, 0);
        ani.state.SetAnimation(0, aniSpawnPoisonStart, false);
        for (int i = 0; i < damagePos.Length; i++)
        {
            damagePos[i].GetComponent<DamageController>().characterController = baseCharacter;
        }
    }
}
