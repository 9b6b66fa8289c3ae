/*
 * Drives one fighter's combo and five skills from Spine animation callbacks inherited from
 * PlayerControl. State_Start plays sounds and switches on timed buffs. State_Event reacts to named
 * keyframe events by toggling the triggerAtt hitboxes, pushing the body, chaining combo steps and
 * spawning projectiles. State_Complete ends each skill by restoring isAttacking, canFlip, isSkill
 * and isCantMoveAttack. Several effects span more than one callback, so shared state has to be
 * undone later by a callback, a delayed method, the EffectSkill5 coroutine or OnDisable. That
 * state includes countSkill1, bonusAttack, canAddBlood, the mesh sorting layer and the
 * screen-darkening image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using extension;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class Player1Control : PlayerControl
{
    /// <summary>
    /// Horizontal push for the first combo step. velocityAtk2 to velocityAtk5 come from the
    /// Inspector, and velocityAtk5 is also reused by skills 1 and 5 and by the second animation of
    /// skill 2.
    /// </summary>
    public Vector2 velocityAtk1 = new Vector2(2, 0);
    public Vector2 velocityAtk2;
    public Vector2 velocityAtk3;
    public Vector2 velocityAtk4;
    public Vector2 velocityAtk5;
    /// <summary>
    /// Durations in seconds: timeSkill2 is the dash and its tween, timeSkill3 the attack buff,
    /// timeSkill4 the canAddBlood window, and timeSkill5 the pause before skill 5's closing
    /// animation.
    /// </summary>
    public float timeSkill2 = 2;
    public float timeSkill3 = 8;
    public float timeSkill4 = 5;
    public float timeSkill5 = 2;

    /// <summary>
    /// Name of the Spine event at which skill 1 fires its projectile, compared in State_Event.
    /// </summary>
    [SpineEvent]
    public string eventSkill;
    public GameObject effectSkill2, effectSkill3, effectSkill4;
    public Vector2 velocitySkill2;
    /// <summary>
    /// Spawn point of the dark ground effect on the fifth combo step.
    /// </summary>
    public Transform posAtk5;
    /// <summary>
    /// Picks which of triggerAtt 5 to 8 skill 1 uses for its next hit; it stays between 0 and 4.
    /// </summary>
    int countSkill1 = 0;
    /// <summary>
    /// Clears the effects, bonus and flags that skills switch on and that are otherwise reset only
    /// by later callbacks or delayed methods. The overlays are shared UI, so only a non-enemy
    /// clears them.
    /// </summary>
    private void OnDisable()
    {
        if (CanvasGamePlay.Ins != null && CanvasGamePlay.Ins.imgDark != null && !isEnemy)
            CanvasGamePlay.Ins.imgDark.SetActive(false);
        if (!isEnemy && GameManager.Ins != null && GameManager.Ins.uiGamePlay != null && GameManager.Ins.uiGamePlay.effectBuff != null)
            GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
        bonusAttack = 0;
        effectSkill3.SetActive(false);
        // The skill 2 dash hides the mesh, so it is shown again here.
        mesh.enabled = true;

        effectSkill2.SetActive(false);
        effectSkill4.SetActive(false);
        canAddBlood = false;
    }
    protected override void State_Complete(TrackEntry trackEntry)
    {


        base.State_Complete(trackEntry);
        // While isSkillLoop is true these flags are not restored here, so the character stays in
        // its skill state.
        if (trackEntry.animation.name == aniSkill[0].nameSkill[0] && !isSkillLoop)
        {
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
        }
        else if (trackEntry.animation.name == aniSkill[1].nameSkill[0])
        {
            // Skill 2 is a two-part dash: once its wind-up finishes, hitbox 9 and the effect
            // travel with the hidden body for timeSkill2 seconds.
            triggerAtt[9].SetActive(true);
            SoundManager.Ins.PlayClipSingle(TypeClip.dash, 1);
            mesh.enabled = false;
            effectSkill2.SetActive(true);
            // The rotation's y component is zero when the character is not turned about Y, which
            // means facing the default side. Example: the default timeSkill2 of 2 moves the body 8
            // units, relative to where it is, in 2 seconds.
            if (transform.localRotation.y == 0)
            {
                rib.DOMoveX(8, timeSkill2).SetRelative();
            }
            else
            {
                rib.DOMoveX(-8, timeSkill2).SetRelative();
            }


            // After the dash the hitbox, mesh and effect are reversed and the second animation
            // plays. Its completion restores the movement flags, and the overlay dimmed in
            // State_Start is lifted here.
            this.StartDelayMethod(timeSkill2, () =>
            {
                triggerAtt[9].SetActive(false);
                mesh.enabled = true;
                effectSkill2.SetActive(false);
                SetAnimation(aniSkill[1].nameSkill[1]);
                if (!isEnemy && !isAI)
                    CanvasGamePlay.Ins.imgDark.SetActive(false);
            });

        }
        else if (trackEntry.animation.name == aniSkill[1].nameSkill[1])
        {
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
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
            // Skill 5 holds for timeSkill5 seconds before its closing animation. The flags and the
            // Player sorting layer are restored only when that closing animation completes.
            this.StartDelayMethod(timeSkill5, () =>
            {
                SetAnimation(aniSkill[4].nameSkill[1]);
            });
        }
        else if (trackEntry.animation.name == aniSkill[4].nameSkill[1] && !isSkillLoop)
        {
            mesh.sortingLayerName = "Player";
            isAttacking = false;
            canFlip = true;
            isCantMoveAttack = true;
            isSkill = false;
        }

        else if (trackEntry.Animation.name == aniStart)
        {
            mesh.sortingLayerName = "Player";
        }
        else if (trackEntry.Animation.name == atk[4])
        {
            mesh.sortingLayerName = "Player";
        }
    }
    /// <summary>
    /// Runs as each animation begins: it plays the animation's sound and starts timed skill
    /// effects. It also allows flipping at the start of each combo step, which State_Event blocks
    /// again once the hit starts.
    /// </summary>
    protected override void State_Start(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player1Skill1, 1);
        }
        else if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player1Skill2, 1);
            // Only the human-controlled local character dims the shared screen; enemies and AI
            // skip it.
            if (!isEnemy && !isAI)
                CanvasGamePlay.Ins.imgDark.SetActive(true);

        }
        else if (trackEntry.Animation.name == aniSkill[2].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player1Skill3, 1);
            if (!isEnemy && !isAI)
                GameManager.Ins.uiGamePlay.effectBuff.SetActive(true);
            effectSkill3.SetActive(true);
            // Skill 3 sets bonusAttack to half of attackStart for timeSkill3 seconds. Example:
            // attackStart 100 gives +50 for the default 8 s. The value is assigned, not added, so
            // recasting does not stack it.
            bonusAttack = 0.5f * attackStart;
            this.StartDelayMethod(timeSkill3, () =>
            {
                effectSkill3.SetActive(false);
                bonusAttack = 0;
                if (!isEnemy && !isAI)
                    GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
            });
        }
        else if (trackEntry.Animation.name == aniSkill[3].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player1Skill4, 1);
            //Fx
            effectSkill4.SetActive(true);
            // canAddBlood stays true for timeSkill4 seconds; OnDisable also clears it.
            canAddBlood = true;
            this.StartDelayMethod(timeSkill4, () =>
            {
                effectSkill4.SetActive(false);
                canAddBlood = false;
            });
        }
        else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player4Skill21, 1);

        }
        else if (trackEntry.Animation.name == aniDie)
        {
            // Dying and the intro draw the mesh on the Land layer.
            mesh.sortingLayerName = "Land";
        }
        else if (trackEntry.Animation.name == aniStart)
        {
            mesh.sortingLayerName = "Land";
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
            SoundManager.Ins.PlayClipSingle(TypeClip.player1Atk4, 1);
            canFlip = true;
        }
        else if (trackEntry.Animation.name == atk[4])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player1atk5, 1);
            canFlip = true;
        }

    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {

        // Dispatches first on the keyframe event's name, then on the playing animation, so one
        // event name triggers a different action for each attack.
        if (e.data.name == eventStart)
        {
            if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                // Worked values: countSkill1 goes 0→1 (triggerAtt[5]), then 6, 7 and 8. At 4 it
                // wraps to 0 and increments to 1, restarting at triggerAtt[5]. eventEnd switches
                // off the same index, so the counter must not change between the two events.
                if (countSkill1 >= 4)
                {
                    countSkill1 = 0;
                }
                countSkill1++;
                triggerAtt[countSkill1 + 4].SetActive(true);
            }
            else if (trackEntry.Animation.name == atk[0])
            {
                canFlip = false;
                triggerAtt[0].gameObject.SetActive(true);
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                canFlip = false;
                triggerAtt[1].SetActive(true);
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                canFlip = false;
                triggerAtt[2].SetActive(true);
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                canFlip = false;
                triggerAtt[3].SetActive(true);
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                canFlip = false;
                mesh.sortingLayerName = "Land";
                // The fifth combo step also drops the dark ground effect, plays two sounds, turns
                // on hitbox 4 and shakes the camera for the local character.
                GameManager.Ins.prefabControl.effectDark.Spawn(posAtk5.position);
                SoundManager.Ins.PlayClipSingle(typeClipAtk, 1);
                SoundManager.Ins.PlayClipSingle(TypeClip.player4Skill52, 1);
                triggerAtt[4].SetActive(true);
                if (!isEnemy && !isAI)
                    GameManager.Ins.cameraControl.BigShake();
            }
            else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.player4Skill52, 1);
                if (!isEnemy && !isAI)
                {
                    CanvasGamePlay.Ins.imgDark.SetActive(true);
                    // Zooms the field of view from 43 to 40 over 1 second, then after a 1 second
                    // delay back to 43 over 0.5 seconds, 2.5 seconds in all.
                    DOTween.To(x => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x, 43, 40, 1).OnComplete(() =>
                    {
                        DOTween.To(x => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x, 40, 43, 0.5f).SetDelay(1);
                    });
                }

                mesh.sortingLayerName = "Land";

                // EffectSkill5 fires the projectile volley and lifts the dark overlay when it is
                // done.
                StartCoroutine(EffectSkill5());
            }
        }
        else if (e.data.name == eventEnd)
        {
            if (trackEntry.Animation.name == atk[0])
            {
                canFlip = false;
                triggerAtt[0].SetActive(false);
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                canFlip = false;
                triggerAtt[1].SetActive(false);
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                canFlip = false;
                triggerAtt[2].SetActive(false);
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                canFlip = false;
                triggerAtt[3].SetActive(false);
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                canFlip = false;
                triggerAtt[4].SetActive(false);
                mesh.sortingLayerName = "Player";
            }
            else if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                // Reuses the index chosen at eventStart, so skill 1 switches off the same hitbox
                // it turned on.
                triggerAtt[countSkill1 + 4].SetActive(false);
            }
        }
        else if (e.data.name == eventCall)
        {
            // eventCall is the chaining window: a combo step goes on to the next only if enough
            // attack inputs are counted by then. Example: countAttack 3 during atk[1] switches off
            // hitbox 1 and plays atk[2]; with 2 the chain stops and atk[1] simply ends. The last
            // step needs exactly 5.
            if (trackEntry.Animation.name == atk[0])
            {
                if (countAttack >= 2)
                {
                    triggerAtt[0].SetActive(false);
                    isAttacking = true;
                    SetAnimation(atk[1], false);
                    SoundManager.Ins.PlayClipSingle(typeClipAtk, 1);
                }
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                if (countAttack >= 3)
                {
                    triggerAtt[1].SetActive(false);
                    isAttacking = true;
                    SetAnimation(atk[2], false);
                    SoundManager.Ins.PlayClipSingle(typeClipAtk, 1);
                }
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                if (countAttack >= 4)
                {
                    triggerAtt[2].SetActive(false);
                    isAttacking = true;
                    SetAnimation(atk[3], false);
                }
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                if (countAttack == 5)
                {
                    triggerAtt[3].SetActive(false);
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
            // Each combo step pushes the body with its own vector, passing both the vector and its
            // negation to AddForce.
            if (trackEntry.Animation.name == atk[0])
            {
                AddForce(velocityAtk1, -velocityAtk1);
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
            else if (trackEntry.animation.name == aniSkill[1].nameSkill[1])
            {
                AddForce(velocityAtk5, -velocityAtk5);
            }
        }
        else if (e.data.name == eventMoveEnd)
        {
            // Stops any push started at eventMove; for the dash animation it also kills the
            // transform's tweens.
            rib.velocity = Vector2.zero;
            if (trackEntry.Animation.name == aniDash)
            {
                transform.DOKill();
            }
        }
        else if (e.data.name == eventSkill)
        {
            // Skill 1 fires one projectile from the first spawn point toward the facing side with
            // a MoveX distance of 6. It is placed on this character's layer and credited to this
            // character through DamageController.
            if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                GameObject go = listObjectSkill[0].Spawn(posCallEffectSkill[0].position);
                if (transform.localRotation.y == 0)
                {
                    go.transform.localRotation = Quaternion.identity;
                    go.GetComponent<BulletPlayer>().MoveX(1, 6);
                }
                else
                {
                    go.transform.localRotation = Config.flipCharacter;
                    go.GetComponent<BulletPlayer>().MoveX(-1, 6);
                }
                ChangeLayer(go);
                go.GetComponent<DamageController>().characterController = this;
            }


        }
    }
    /// <summary>
    /// Fires one angled projectile from each spawn point after index 0, 0.2 seconds apart, after a
    /// 0.2 second wait. Example: with 4 points it fires 3 projectiles at 0.2, 0.4 and 0.6 s, and
    /// the overlay lifts at 0.8 s.
    /// </summary>
    IEnumerator EffectSkill5()
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < posCallEffectSkill.Length - 1; i++)
        {
            SpawnBullet(listObjectSkill[1], posCallEffectSkill[i + 1], -60, 6);
            yield return new WaitForSeconds(0.2f);
        }
        if (!isEnemy && !isAI)
            CanvasGamePlay.Ins.imgDark.SetActive(false);

    }
    /// <summary>
    /// Spawns a bullet and aims it. The first child's sprite tweens are killed and its color is set
    /// to opaque white before a 1 second fade, so a pooled bullet starts visible each time.
    /// </summary>
    void SpawnBullet(GameObject bullet, Transform pos, float angle = 0, float maxDistane = 6)
    {

        GameObject go = bullet.Spawn(pos.position);
        go.transform.GetChild(0).GetComponent<SpriteRenderer>().DOKill();
        go.transform.GetChild(0).GetComponent<SpriteRenderer>().ChangeColor(new Color(1, 1, 1, 1));
        go.transform.GetChild(0).DOKill();
        go.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 1);
        go.GetComponent<DamageController>().characterController = this;
        // An angle of 0 sends the bullet straight along X with MoveX up to maxDistane. Any other
        // angle tilts it about Z and uses Move instead.
        if (angle == 0)
        {
            if (transform.localRotation.y == 0)
            {
                go.transform.localRotation = Quaternion.identity;
                go.GetComponent<BulletPlayer>().MoveX(1, maxDistane);
            }
            else
            {
                go.transform.localRotation = Config.flipCharacter;
                go.GetComponent<BulletPlayer>().MoveX(-1, maxDistane);
            }
        }
        else
        {
            // Facing the other way turns the bullet 180° about Y as well, which mirrors the tilt;
            // skill 5 passes -60.
            if (transform.localRotation.y == 0)
            {
                go.transform.localRotation = Quaternion.Euler(0, 0, angle);
                go.GetComponent<BulletPlayer>().Move(1, angle);
            }
            else
            {
                go.transform.localRotation = Quaternion.Euler(0, 180, angle);
                go.GetComponent<BulletPlayer>().Move(-1, angle);
            }

        }
    }
}
