/*
 * Holds two components. Player2Control drives a second fighter from Spine animation callbacks in
 * PlayerControl: State_Start starts sounds and effects, and State_Event handles named keyframes
 * for combo chaining, pushes, camera moves and spawning. State_Complete then restores the movement
 * flags. Its skill 2 is a timed shield that keeps isProtect and isReflect set until the
 * EffectSkill2 coroutine clears them, and OnEnable clears that state and every hitbox when the
 * object is reused. Player2EffetSkill5 plays three Spine animations in turn and recycles its
 * object after the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using extension;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class Player2Control : PlayerControl
{
    /// <summary>
    /// There is no velocityAtk1: the first two combo steps both push with velocityAtk2.
    /// </summary>
    public Vector2 velocityAtk2;
    public Vector2 velocityAtk3;
    public Vector2 velocityAtk4;
    public Vector2 velocityAtk5;
    public GameObject effectSkill1, effectSkill2, effectSkill3, effectSkill4, effectSkill5;
    public Vector2 velocitySkill2;
    /// <summary>
    /// Restarted with Stop and then Play at skills 2 and 3, so each cast plays from the beginning.
    /// </summary>
    public ParticleSystem effectSkill21, effectSkill32;
    /// <summary>
    /// timeSkill2 is how long the shield holds before it starts blinking out; timeSkill3 is how
    /// long the skill 3 effect and the buff overlay stay on.
    /// </summary>
    public float timeSkill2 = 2;
    public float timeSkill3 = 8;
    /// <summary>
    /// Clears the shared buff overlay, the buff effect, the shield, every hitbox and the loop flag,
    /// so a re-enabled pooled hero starts with no leftover skill state.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        // Only a non-enemy controls the shared buff overlay.
        if(!isEnemy)
            GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
        effectSkill3.SetActive(false);
        effectSkill2.SetActive(false);
        // EffectSkill2 hides this renderer while blinking, so it is turned back on in case the
        // object was disabled mid-blink.
        effectSkill2.GetComponent<MeshRenderer>().enabled = true;
        isReflect = false;

        for (int i = 0; i < triggerAtt.Length; i++)
        {
            triggerAtt[i].SetActive(false);
        }
        isSkillLoop = false;
    }
    protected override void State_Complete(TrackEntry trackEntry)
    {

        base.State_Complete(trackEntry);
        // Skill 1 runs with a looping sound, hitbox 0 and an effect, all switched on in
        // State_Start. All three are switched off here unless isSkillLoop is set.
        if (trackEntry.animation.name == aniSkill[0].nameSkill[0] && !isSkillLoop)
        {
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
            triggerAtt[0].SetActive(false);
            effectSkill1.SetActive(false);
            SoundManager.Ins.PauseClipLoop(TypeClip.player2Skill1);
        }
        else if (trackEntry.animation.name == aniSkill[1].nameSkill[0])
        {
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
            // The shield visual starts only when skill 2's animation finishes, although protection
            // was already set at its start event.
            effectSkill2.SetActive(true);
            effectSkill2.GetComponent<EffectSkill>().Play();
            StartCoroutine(EffectSkill2());

        }
        else if (trackEntry.animation.name == aniSkill[2].nameSkill[0] && !isSkillLoop)
        {
            isAttacking = false;
            isCantMoveAttack = true;
            canFlip = true;
            isSkill = false;
        }
        else if (trackEntry.animation.name == aniSkill[3].nameSkill[0] && !isSkillLoop)
        {
            isAttacking = false;
            canFlip = true;
            isCantMoveAttack = true;
            isSkill = false;
        }
        else if (trackEntry.animation.name == aniSkill[4].nameSkill[0] && !isSkillLoop)
        {
            // Skill 5 ends by lifting the dark overlay and calling StartMoveOffset with ±4 as the
            // first argument, where State_Start passed ±4 as the second. The sign follows the
            // facing.
            if (!isEnemy)
                CanvasGamePlay.Ins.imgDark.SetActive(false);
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
            if (!isEnemy)
            {
                if (transform.localRotation.y == 0)
                {
                    GameManager.Ins.cameraControl.StartMoveOffset(4, 0, 0.3f);
                }
                else
                {
                    GameManager.Ins.cameraControl.StartMoveOffset(-4, 0, 0.3f);
                }
            }
        }
        else if (trackEntry.Animation.name == atk[4])
        {
            mesh.sortingLayerName = "Player";
        }
    }
    protected override void State_Start(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
        {
            // The skill 1 sound loops until State_Complete pauses it.
            SoundManager.Ins.PlayClipLoop(TypeClip.player2Skill1, 0.6f);
            canFlip = true;
            triggerAtt[0].SetActive(true);
            effectSkill1.SetActive(true);
        }
        else if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
        {
        }
        else if (trackEntry.Animation.name == aniSkill[2].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player2Skill3, 1);
        }
        else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
        {
            if (!isEnemy)
            {
                CanvasGamePlay.Ins.imgDark.SetActive(true);
                if (transform.localRotation.y == 0)
                {
                    GameManager.Ins.cameraControl.StartMoveOffset(0, 4, 0.3f);
                }
                else
                {
                    GameManager.Ins.cameraControl.StartMoveOffset(0, -4, 0.3f);
                }
            }
        }
        else if (trackEntry.Animation.name == atk[0])
        {
            canFlip = true;
        }
        else if (trackEntry.Animation.name == atk[1])
        {
            canFlip = true;
        }
        else if (trackEntry.Animation.name == atk[2])
        {
            canFlip = true;
        }
        else if (trackEntry.Animation.name == atk[3])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player2Atk4, 1);
            canFlip = true;
        }
        else if (trackEntry.Animation.name == atk[4])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player2Atk5, 1);
            canFlip = true;
        }
    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name == eventStart)
        {
            // Skill 2's start event raises the shield. isProtect and isReflect stay true until
            // EffectSkill2 clears them, covering the rest of the animation plus timeSkill2 and the
            // blink.
            if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.player2Skill2, 1);
                effectSkill21.gameObject.SetActive(true);
                effectSkill21.Stop();
                effectSkill21.Play();
                isProtect = true;
                isReflect = true;
            }
            else if (trackEntry.Animation.name == aniSkill[2].nameSkill[0])
            {
                // Skill 3 shows its effect, and the local character's buff overlay, for timeSkill3
                // seconds.
                if(!isEnemy)
                    GameManager.Ins.uiGamePlay.effectBuff.SetActive(true);
                effectSkill32.Stop();
                effectSkill32.Play();
                effectSkill3.SetActive(true);
                this.StartDelayMethod(timeSkill3, () =>
                {
                    effectSkill3.SetActive(false);
                    if (!isEnemy)
                        GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
                });
            }
            else if (trackEntry.Animation.name == aniSkill[3].nameSkill[0])
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.player2Skill4, 1);
                if (!isEnemy)
                    GameManager.Ins.cameraControl.SmallShake();
                // Skill 4 spawns its effect at the third spawn point, passes this transform to it
                // and credits the child DamageController to this character.
                GameObject go = effectSkill4.Spawn(posCallEffectSkill[2].position);
                go.GetComponent<EffectSkill>().Play(transform);
                go.GetComponentInChildren<DamageController>().characterController = this;
            }
            else if (trackEntry.Animation.name == atk[0])
            {
                canFlip = false;
                mesh.sortingLayerName = "Player";
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                canFlip = false;
                // Combo steps 2 and 4 drop the dark effect at the second spawn point's x and a
                // fixed height of -0.21, and draw on the Land layer; the other steps draw on
                // Player.
                GameManager.Ins.prefabControl.effectDark.Spawn(new Vector3(posCallEffectSkill[1].position.x, -0.21f, 0));
                mesh.sortingLayerName = "Land";
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                canFlip = false;
                SoundManager.Ins.PlayClipSingle(TypeClip.player2Atk3, 1);
                mesh.sortingLayerName = "Player";
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                canFlip = false;
                GameManager.Ins.prefabControl.effectDark.Spawn(new Vector3(posCallEffectSkill[1].position.x, -0.21f, 0));
                mesh.sortingLayerName = "Land";
                if (!isEnemy)
                {
                    GameManager.Ins.cameraControl.BigShake();
                }
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                mesh.sortingLayerName = "Player";
                canFlip = false;
            }
            else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
            {
                // Skill 5's start event shakes the camera for the local character and starts the
                // three-part EffectSkill5 volley.
                if (!isEnemy)
                {
                    GameManager.Ins.cameraControl.BigShake();
                }
                mesh.sortingLayerName = "Player";
                StartCoroutine(EffectSkill5());
            }
        }
        else if (e.data.name == eventEnd)
        {
            if (trackEntry.Animation.name == atk[0])
            {
                canFlip = false;
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                canFlip = false;
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                canFlip = false;
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                canFlip = false;
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                canFlip = false;
            }
        }
        else if (e.data.name == eventCall)
        {
            // Same chaining rule as a standard combo: atk[n] goes on to atk[n+1] when countAttack
            // is at least n+2, and the last step needs exactly 5. No hitbox is toggled here.
            if (trackEntry.Animation.name == atk[0])
            {
                if (countAttack >= 2)
                {
                    isAttacking = true;
                    SetAnimation(atk[1], false);
                    SoundManager.Ins.PlayClipSingle(TypeClip.player2Atk2, 1);
                }
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                if (countAttack >= 3)
                {
                    isAttacking = true;
                    SetAnimation(atk[2], false);
                }
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                if (countAttack >= 4)
                {

                    isAttacking = true;
                    SetAnimation(atk[3], false);
                }
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                if (countAttack == 5)
                {
                    isAttacking = true;
                    SetAnimation(atk[4], false);
                }
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                canFlip = false;
            }
        }
        else if (e.data.name == eventMove)
        {
            if (trackEntry.Animation.name == atk[0])
            {
                AddForce(velocityAtk2, -velocityAtk2);
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                AddForce(velocityAtk2, -velocityAtk2);
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                AddForce(velocityAtk3, -velocityAtk3);
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                AddForce(velocityAtk4, -velocityAtk4);
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                AddForce(velocityAtk5, -velocityAtk5);
            }
            else if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                AddForce(velocityAtk5, -velocityAtk5);
            }
            else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
            {
                AddForce(velocityAtk5, -velocityAtk5);
            }
        }
        else if (e.data.name == eventMoveEnd)
        {
            // Any push ends when its move-end event arrives.
            rib.velocity = Vector2.zero;
        }
    }
    /// <summary>
    /// Spawns three damaging effects 0.1 seconds apart, stepping away from the second spawn point
    /// toward the facing side. Random.Range with int arguments excludes its maximum, so it returns
    /// 3 and the offsets are 0, 3 and 6 units.
    /// </summary>
    IEnumerator EffectSkill5()
    {
        for (int i = 0; i < 3; i++)
        {
            if (transform.localRotation.y == 0)
            {
                GameObject go = effectSkill5.Spawn(posCallEffectSkill[1].position + new Vector3(Random.Range(3, 4) * i, 0, 0));
                go.GetComponent<DamageController>().characterController = this;
            }
            else
            {
                GameObject go = effectSkill5.Spawn(posCallEffectSkill[1].position - new Vector3(Random.Range(3, 4) * i, 0, 0));
                go.GetComponent<DamageController>().characterController = this;
            }
            SoundManager.Ins.PlayClipSingle(TypeClip.player2Skill5, 1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// After timeSkill2 seconds the shield blinks: count runs from 0 to 4, so the loop runs 5 times
    /// at 0.2 s each, 1 s in all. With the default of 2, the shield ends and protection and
    /// reflection clear 3 s after the animation completes.
    /// </summary>
    IEnumerator EffectSkill2()
    {
        yield return new WaitForSeconds(timeSkill2);
        int count = 0;
        while (count <= 4)
        {
            count++;
            effectSkill2.GetComponent<MeshRenderer>().enabled = true;
            yield return new WaitForSeconds(0.1f);
            effectSkill2.GetComponent<MeshRenderer>().enabled = false;
            yield return new WaitForSeconds(0.1f);
        }
        effectSkill2.SetActive(false);
        effectSkill2.GetComponent<MeshRenderer>().enabled = true;
        isProtect = false;
        isReflect = false;
    }
}
/// <summary>
/// Plays ani1, then ani2, then after timeWait seconds ani3, and recycles its object when ani3
/// completes.
/// </summary>
public class Player2EffetSkill5 : MonoBehaviour
{
    [SpineAnimation]
    public string ani1;
    [SpineAnimation]
    public string ani2;
    [SpineAnimation]
    public string ani3;
    /// <summary>
    /// Cached SkeletonAnimation from this object or a child, looked up on first use so Play works
    /// even before Start has run.
    /// </summary>
    SkeletonAnimation aniTemp;
    SkeletonAnimation ani
    {
        get
        {
            if (aniTemp == null)
            {
                aniTemp = gameObject.GetComponentInChildren<SkeletonAnimation>();
            }
            return aniTemp;
        }
    }
    public float timeWait = 2;
    /// <summary>
    /// Turns the object about Y by angle, then clears track 0 and starts ani1 without looping.
    /// </summary>
    public void Play(float angle)
    {
        transform.localRotation = Quaternion.Euler(0, angle, 0);
        ani.state.ClearTrack(0);
        ani.state.SetAnimation(0, ani1, false);
    }
    private void Start()
    {
        // Subscribed once in Start, so an object that is recycled and spawned again keeps a single
        // handler.
        ani.state.Complete += State_Complete;
    }
    private void State_Complete(TrackEntry trackEntry)
    {
        // ani2's own completion matches no branch, so only the delayed method moves on to ani3.
        if (trackEntry.animation.name == ani1)
        {
            ani.state.ClearTrack(0);
            ani.state.SetAnimation(0, ani2, false);
            this.StartDelayMethod(timeWait, () =>
            {
                ani.state.ClearTrack(0);
                ani.state.SetAnimation(0, ani3, false);
            });
        }
        else if (trackEntry.animation.name == ani3)
        {
            gameObject.Recycle();
        }
    }
}
