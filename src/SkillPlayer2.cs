/*
 * Plays a three-stage Spine skill while sliding sideways. Spawn restarts the sequence and moves
 * the object distanceMove units along x over timeMove seconds, in the direction of sign. The first
 * clip plays once, the second loops from timeChangeSkill2 seconds later, and the third plays after
 * timeChangeSkill3 more seconds. When the third clip finishes, the object goes back to the pool.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SkillPlayer2 : MonoBehaviour
{
    public SkeletonAnimation ani;
    [SpineAnimation] public string aniSkill1;
    [SpineAnimation] public string aniSkill2;
    [SpineAnimation] public string aniSkill3;
    public float timeChangeSkill2 = 1;
    public float timeChangeSkill3 = 1;

    public float timeMove = 2;
    public float distanceMove =3;
    void Start()
    {
        // Subscribes once. Complete also fires for the looping clip, so the animation name picks
        // out only the third clip.
        ani.state.Complete += State_Complete;
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        
        if(trackEntry.Animation.name == aniSkill3)
        {
            gameObject.Recycle();
        }
    }

    public void Spawn(int sign)
    {
        // Stops any earlier sequence so a reused object starts again from clip one.
        StopAllCoroutines();
        StartCoroutine(Animate());
        // SetRelative makes the move an offset from the current position, so sign -1 with distance
        // 3 moves the object 3 units left.
        transform.DOMoveX(distanceMove * sign, timeMove).SetRelative();
    }

    IEnumerator Animate()
    {
        ani.state.ClearTrack(0);
        ani.state.SetAnimation(0, aniSkill1, false);

        yield return new WaitForSeconds(timeChangeSkill2);
        ani.state.ClearTrack(0);
        ani.state.SetAnimation(0, aniSkill2, true);

        yield return new WaitForSeconds(timeChangeSkill3);
        ani.state.ClearTrack(0);
        ani.state.SetAnimation(0, aniSkill3, false);
    }
}
