/*
 * Returns a one-shot effect to its pool once it has played. On enable it plays the named Spine
 * animation once, if a skeleton is present. It then schedules Hide after the effect's duration.
 * The duration comes from the particle system when one exists and otherwise from that animation.
 */
using UnityEngine;
using Spine.Unity;

public class EffectRecycle : MonoBehaviour {
    [SpineAnimation]
    public string animationName;
    SkeletonAnimation aniTemp;
    ParticleSystem parTemp;
    /// <summary>
    /// Zero means the duration has not been read yet, so a duration of zero is looked up again on
    /// every use.
    /// </summary>
    float timeTemp = 0;

    SkeletonAnimation ani
    {
        get
        {
            if (aniTemp == null)
            {
                aniTemp = GetComponent<SkeletonAnimation>();
            }

            return aniTemp;
        }
    }

    ParticleSystem par
    {
        get
        {
            if (parTemp == null)
            {
                parTemp = GetComponent<ParticleSystem>();
            }

            return parTemp;
        }
    }

    float time
    {
        get
        {
            if (par != null)
            {
                if (timeTemp == 0f)
                {
                    timeTemp = par.main.duration;
                }
            } else if (ani != null)
            {
                if (timeTemp == 0f)
                {
                    // animationName must exist in the skeleton data, since FindAnimation returns
                    // null when it does not.
                    timeTemp = ani.skeleton.data.FindAnimation(animationName).duration;
                }
            }
            return timeTemp;
        }
    }

    void OnEnable ()
    {
        if (ani != null)
        {
            ani.state.SetAnimation(0, animationName, false);
        }
        Invoke("Hide", time);
    }

    void Hide ()
    {
        if (par != null)
        {
            par.Recycle();
        } else if (ani != null)
        {
            ani.gameObject.Recycle();
        }
    }
}
