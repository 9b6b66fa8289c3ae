/*
 * Drives one fighter's animation-driven combat on top of PlayerControl. Spine start, event and
 * completion callbacks dispatch first on the event name and then on the animation name. A
 * five-step normal combo chains from each step's call event according to countAttack and applies a
 * per-step force on move events. Skills spawn pooled projectiles, grant a timed attack bonus and,
 * for a copy that is neither isEnemy nor isAI, darken the screen and zoom the camera. Completion
 * handlers clear the attacking and skill flags, and certain animations switch the sorting layer
 * from "Player" to "Land" and back.
 */
using @extension;
using DG.Tweening;
using extension;
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using Event = Spine.Event;
using Spine.Unity;

public class Player5Control : PlayerControl
{
    /// <summary>
    /// Forces for combo steps atk[0] to atk[4], applied on each step's move event; velocityAtk5 is
    /// also reused for the move events of aniSkill[0] and aniSkill[4].
    /// </summary>
    public Vector2 velocityAtk1 = new Vector2(2, 0), velocityAtk2, velocityAtk3, velocityAtk4, velocityAtk5;

    [SpineEvent] public string eventSkill;

    [Header("skill2:")]
    public GameObject effectSkill2;
    public Vector2 velocitySkill2;

    [Header("skill3")]
    public GameObject effectSkill3;
    /// <summary>
    /// Seconds that the attack bonus and effectSkill3 stay on after aniSkill[3] starts.
    /// </summary>
    public float timeSkill3 = 5;
    /// <summary>
    /// Delay between fanning out the ISkill3 projectiles and sending them to follow posHeal.
    /// </summary>
    public float timeWaitSkill3 = 1;
    [SpineEvent] public string eventShake;
    /// <summary>
    /// ISkill3 spawns one projectile per entry and launches it along that transform's z angle.
    /// </summary>
    public Transform[] posSkill3;   

    /// <summary>
    /// Clears the timed attack bonus, the skill effects and the overlays so a disabled character
    /// does not keep them; effectSkill2, effectSkill3 and mesh must be assigned, because they are
    /// used without null checks.
    /// </summary>
    private void OnDisable()
    {
        if (CanvasGamePlay.Ins != null && CanvasGamePlay.Ins.imgDark != null && !isEnemy)
            CanvasGamePlay.Ins.imgDark2.SetActive(false);
        if (!isEnemy && GameManager.Ins != null && GameManager.Ins.uiGamePlay != null && GameManager.Ins.uiGamePlay.effectBuff != null)
            GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
        bonusAttack = 0;
        effectSkill3.SetActive(false);
        mesh.enabled = true;
        effectSkill2.SetActive(false);
        canAddBlood = false;

    }

    /// <summary>
    /// Calls the base handler first. For skill animations that have finished and are not looping,
    /// it then ends the skill: it clears isAttacking and isSkill, allows flipping and sets
    /// isCantMoveAttack. The aniSkill[1] branch has no isSkillLoop condition, so it ends the skill
    /// on every completion.
    /// </summary>
    protected override void State_Complete(TrackEntry trackEntry)
    {
        base.State_Complete(trackEntry);
        if (trackEntry.animation.name == aniSkill[0].nameSkill[0] && !isSkillLoop)
        {
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
        }
        else if (trackEntry.animation.name == aniSkill[1].nameSkill[0])
        {
            if (!isEnemy && !isAI)
                CanvasGamePlay.Ins.imgDark2.SetActive(false);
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
            if (!isEnemy && !isAI)
                CanvasGamePlay.Ins.imgDark2.SetActive(false);
            // Undoes the "Land" layer that this skill's start event set.
            mesh.sortingLayerName = "Player";
            isAttacking = false;
            canFlip = true;
            isCantMoveAttack = true;
            isSkill = false;

        }
        else if(trackEntry.Animation.name == aniStart)
        {
            // Restores the layer that State_Start switched to "Land" for the entrance animation.
            mesh.sortingLayerName = "Player";
        }
        else if (trackEntry.Animation.name == atk[4])
        {
            mesh.sortingLayerName = "Player";
        }


    }
    /// <summary>
    /// Plays each skill's sound as its animation begins, and aniSkill[3] also starts the attack
    /// buff. Every combo step re-enables flipping when it starts, and its start event turns
    /// flipping off again.
    /// </summary>
    protected override void State_Start(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player5Atk5Skill1);
        }
        else if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player5Skill2);
            if (!isEnemy && !isAI)
            {
                CanvasGamePlay.Ins.imgDark2.SetActive(true);
            }
        }
        else if (trackEntry.Animation.name == aniSkill[2].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player5Skill3);
        }
        else if (trackEntry.Animation.name == aniSkill[3].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player5Skill4);
            effectSkill3.SetActive(true);
            // The bonus is 80% of attackStart: with attackStart 50, bonusAttack is 40 until the
            // delayed reset.
            bonusAttack = 0.8f * attackStart;
            // After timeSkill3 seconds (5 by default), hides the effect, zeroes the bonus and, for
            // a copy that is neither enemy nor AI, hides the buff indicator.
            this.StartDelayMethod(timeSkill3, () =>
            {
                effectSkill3.SetActive(false);
                bonusAttack = 0;
                if (!isEnemy && !isAI)
                    GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
            });
        }
        else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player5Skill5);
        }
        else if (trackEntry.Animation.name == aniDie)
        {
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
            canFlip = true;
        }
        else if (trackEntry.Animation.name == atk[4])
        {
            canFlip = true;
        }
    }

    /// <summary>
    /// The same event name means different things per animation, so the handler matches the event
    /// first and then the animation that raised it. Combinations that match no branch are ignored.
    /// </summary>
    protected override void State_Event(TrackEntry trackEntry, Event e)
    {
        if (e.Data.Name == eventStart)
        {
            if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                StartCoroutine(EffectSkill1());
            }
            else if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
            {
                if (!isEnemy && !isAI)
                {
                    CanvasGamePlay.Ins.imgDark2.SetActive(true);
                    // Field of view goes from 43 to 45 over 1 second, then, after a further 1
                    // second delay, back to 43 over 0.5 seconds: 2.5 seconds in all.
                    DOTween.To(x => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x, 43, 45, 1)
                        .OnComplete(
                        () => DOTween.To(x => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x, 45, 43, 0.5f)
                            .SetDelay(1));
                }
            }
            else if (trackEntry.Animation.name == aniSkill[2].nameSkill[0])
            {
                StartCoroutine(ISkill3());
            }
            else if (trackEntry.Animation.name == atk[0])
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
                // The finishing combo step keeps its facing, draws on "Land" until its end event,
                // fires the spread of projectiles and shakes the camera.
                canFlip = false;
                mesh.sortingLayerName = "Land";
                StartCoroutine(SpawnAtk5());
                if (!isEnemy && !isAI)
                    GameManager.Ins.cameraControl.BigShake();
            }
            else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
            {
                if (!isEnemy && !isAI)
                {
                    CanvasGamePlay.Ins.imgDark2.SetActive(true);
                    DOTween.To(x => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x, 43, 45, 1)
                        .OnComplete(
                        () => DOTween.To(x => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x, 45, 43, 0.5f)
                            .SetDelay(1));
                }
                mesh.sortingLayerName = "Land";
            }
        }
        else if (e.Data.Name == eventEnd)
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
                mesh.sortingLayerName = "Player";
            }
            else if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {

            }
        }
        else if (e.Data.Name == eventCall)
        {
            // Combo chaining: each step's call event starts the next step only if enough attack
            // inputs were counted. With countAttack 3, atk[0] goes to atk[1] and atk[1] goes to
            // atk[2], then atk[2] stops because 3 is below 4. The last link needs countAttack to
            // be exactly 5.
            if (trackEntry.Animation.name == atk[0])
            {
                if (countAttack >= 2)
                {
                    isAttacking = true;
                    SetAnimation(atk[1]);
                    SoundManager.Ins.PlayClipSingle(TypeClip.player5Atk12);
                }
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                if (countAttack >= 3)
                {
                    isAttacking = true;
                    SetAnimation(atk[2]);
                    SoundManager.Ins.PlayClipSingle(TypeClip.player5Atk3);
                }
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                if (countAttack >= 4)
                {
                    isAttacking = true;
                    SetAnimation(atk[3]);
                    SoundManager.Ins.PlayClipSingle(TypeClip.player5Atk4);
                }
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                if (countAttack == 5)
                {
                    SoundManager.Ins.PlayClipSingle(TypeClip.player5Atk5Skill1);
                    isAttacking = true;
                    SetAnimation(atk[4]);
                }
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                canFlip = false;
            }

        }
        else if (e.Data.Name == eventMove)
        {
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

        }
        else if (e.Data.Name == eventMoveEnd)
        {
            // Stops any motion left from the move. For the dash animation it also kills the
            // transform's tweens, so a tweened dash halts at the same moment.
            rib.velocity = Vector2.zero;
            if (trackEntry.Animation.name == aniDash)
            {
                transform.DOKill();
            }
        }
        else if (e.Data.Name == eventSkill)
        {
            if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                // Index 0 of posCallEffectSkill serves this skill, which is why SpawnAtk5 starts
                // from index 1.
                GameObject clone = listObjectSkill[0].Spawn(posCallEffectSkill[0].position);
                // This facing test is used throughout: a localRotation y component of 0 counts as
                // unflipped and sends projectiles toward positive x, while any other value uses
                // Config.flipCharacter and negative x.
                if (transform.localRotation.y == 0)
                {
                    clone.transform.localRotation = Quaternion.identity;
                    clone.GetComponent<BulletPlayer>().MoveX(1, 6);
                }
                else
                {
                    clone.transform.localRotation = Config.flipCharacter;
                    clone.GetComponent<BulletPlayer>().MoveX(-1, 6);
                }
                ChangeLayer(clone);
                clone.GetComponent<DamageController>().characterController = this;
            }
        }
        else if (e.Data.Name == eventShake)
        {
            GameManager.Ins.cameraControl.BigShake();
        }
    }

    /// <summary>
    /// Spawns a listObjectSkill[1] projectile at every posCallEffectSkill point from index 1, each
    /// aimed by that point's z angle. All of them spawn in the first frame, before the single
    /// yield.
    /// </summary>
    private IEnumerator SpawnAtk5()
    {
        for (int i = 1; i < posCallEffectSkill.Length; i++)
        {
            SpawnBullet(listObjectSkill[1], posCallEffectSkill[i],posCallEffectSkill[i].transform.eulerAngles.z);
        }
        yield return null;
    }


    /// <summary>
    /// Steps target by distance along x in linear relative tweens; the direction comes from
    /// Mathf.Sign(sign), which gives 1 for 0. After each step, the tween repeats if the target is
    /// within maxDistane of the camera's x, and otherwise recycles it. With the camera at 0, the
    /// target at 1, distance 2 and maxDistane 6, the target moves to 3, 5 and then 7, where 7
    /// exceeds 6 and it is recycled.
    /// </summary>
    public void MoveX(GameObject target, int sign, float distance, float timeMove, float maxDistane = 6)
    {
        target.transform.DOMove(new Vector3(distance * Mathf.Sign(sign), 0), timeMove).SetRelative().SetEase(Ease.Linear).OnComplete(() =>
        {
            if (Mathf.Abs(target.transform.position.x - GameManager.Ins.cameraControl.mainCamera.transform.position.x) <= maxDistane)
            {
                MoveX(target, sign, distance, timeMove, maxDistane);
            }
            else
                target.gameObject.Recycle();
        });
    }

    /// <summary>
    /// Launches a projectile 6 units forward in 0.22 seconds. After 0.5 seconds it hands the
    /// projectile to FollowTarget2D to track posHeal.
    /// </summary>
    private IEnumerator EffectSkill1()
    {
        GameObject bulletClone = listObjectSkill[0].Spawn(posCallEffectSkill[0].position);
        bulletClone.GetComponent<DamageController>().characterController = this;
        if (transform.localRotation.y == 0)
        {
            bulletClone.transform.localRotation = Quaternion.identity;
            bulletClone.transform.DOMove(new Vector3(1, 0) * 6, 0.22f).SetRelative().SetEase(Ease.Linear);
        }
        else
        {
            bulletClone.transform.localRotation = Config.flipCharacter;
            bulletClone.transform.DOMove(new Vector3(-1, 0) * 6, 0.22f).SetRelative().SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(0.5f);
        bulletClone.GetComponent<FollowTarget2D>().StartFollow(posHeal.transform);
    }

    /// <summary>
    /// Runs in two phases. First it spawns one projectile per posSkill3 point and fans each out 4
    /// units in 0.2 seconds. Then, after timeWaitSkill3 seconds, it makes every spawned clone
    /// follow posHeal, using the list kept from the first phase.
    /// </summary>
    private IEnumerator ISkill3()
    {
        List<GameObject> clones = new List<GameObject>();
        for (int i = 0; i < posSkill3.Length; i++)
        {
            GameObject tClone = listObjectSkill[2].Spawn(posSkill3[i].position);
            tClone.GetComponent<DamageController>().characterController = this;
            clones.Add(tClone);
            SpawnObjectSkill3(tClone, posSkill3[i].eulerAngles.z, 0.2f, 4);
        }
        yield return new WaitForSeconds(timeWaitSkill3);
        for (int i = 0; i < clones.Count; i++)
        {
            clones[i].GetComponent<FollowTarget2D>().StartFollow(posHeal.transform);
        }
    }

    /// <summary>
    /// When the character is flipped, the bullet is turned 180 degrees about y and moved with sign
    /// -1, so the angled path mirrors horizontally.
    /// </summary>
    private void SpawnObjectSkill3(GameObject bullet, float angle, float time, float distance)
    {
        if (transform.localRotation.y == 0)
        {
            bullet.transform.localRotation = Quaternion.Euler(0, 0, angle);
            bullet.GetComponent<Player5Skill3>().Move(1, angle, time, distance);
        }
        else
        {
            bullet.transform.localRotation = Quaternion.Euler(0, 180, angle);
            bullet.GetComponent<Player5Skill3>().Move(-1, angle, time, distance);
        }
    }
    
    /// <summary>
    /// An angle of exactly 0 gives a horizontal BulletPlayer.MoveX limited by maxDistane. Any other
    /// angle rotates the bullet to that angle and calls BulletPlayer.Move with 8 and no callback,
    /// mirrored when the character is flipped.
    /// </summary>
    private void SpawnBullet(GameObject bullet, Transform pos, float angle = 0, float maxDistane = 6)
    {
        GameObject clone = bullet.Spawn(pos.position);
        clone.GetComponent<DamageController>().characterController = this;

        if (angle == 0)
        {
            if (transform.localRotation.y == 0)
            {
                clone.transform.localRotation = Quaternion.identity;
                clone.GetComponent<BulletPlayer>().MoveX(1, maxDistane);
            }
            else
            {
                clone.transform.localRotation = Config.flipCharacter;
                clone.GetComponent<BulletPlayer>().MoveX(-1, maxDistane);
            }
        }
        else
        {
            if (transform.localRotation.y == 0)
            {
                clone.transform.localRotation = Quaternion.Euler(0, 0, angle);
                clone.GetComponent<BulletPlayer>().Move(1, angle, 8f, null);
            }
            else
            {
                clone.transform.localRotation = Quaternion.Euler(0, 180, angle);
                clone.GetComponent<BulletPlayer>().Move(-1, angle, 8f, null);
            }
        }

    }

   
}
