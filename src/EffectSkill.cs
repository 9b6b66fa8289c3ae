using Spine.Unity;
using UnityEngine;

/// <summary>
/// A skill or hit effect: Play starts its particles and its Spine animation (animationName) from the
/// beginning; Play(owner) first turns it to face the way owner faces. EffectRecycle, where present,
/// puts it back in the pool afterwards.
/// </summary>
public class EffectSkill : MonoBehaviour
{
    [SpineAnimation]
    public string animationName;

    public void Play()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
        {
            particle.Stop();
            particle.Play();
        }
        SkeletonAnimation ani = GetComponentInChildren<SkeletonAnimation>();
        if (ani != null && !string.IsNullOrEmpty(animationName))
        {
            ani.state.SetAnimation(0, animationName, false);
        }
    }

    public void Play(Transform owner)
    {
        transform.rotation = owner.rotation;
        Play();
    }
}
