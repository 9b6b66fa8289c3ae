/*
 * Drives one fighter's combo attacks and five skills from Spine animation callbacks, for a human
 * player, an AI or an enemy. State_Start reacts when an animation begins, State_Event reacts to
 * named events inside it (spawning projectiles, pushing the rigidbody, chaining the combo), and
 * State_Complete clears the attack and skill flags when it ends. Facing is read from whether
 * rotation y is zero and mirrors bullets, camera offsets and movement. Skill 4 keeps a bullet
 * coroutine and a self-repeating tween running until State_Complete or OnDisable stops them, and
 * skill 5 runs timed coroutines for bullet rows and sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using Spine;
using Spine.Unity;
using @extension;
using @base;
using @config;
using DG.Tweening.Core;
public class Player3Control : PlayerControl
{
    /// <summary>
    /// Forces applied by eventMove for combo steps atk[0] to atk[4]; velocityAtk5 is also reused by
    /// the move events of skill 1 and skill 5.
    /// </summary>
    public Vector2 velocityAtk1 = new Vector2(2, 0);
    public Vector2 velocityAtk2;
    public Vector2 velocityAtk3;
    public Vector2 velocityAtk4;
    public Vector2 velocityAtk5;
  
    public Vector2 velocitySkill4;
    /// <summary>
    /// Force applied when the skill 2 start event fires, just before its bullet spawns.
    /// </summary>
    public Vector2 velocitySkill2;
    public float timeSkill2 = 2;
    /// <summary>
    /// Seconds the skill 3 attack bonus and effect stay on before the delayed callback in
    /// State_Start removes them.
    /// </summary>
    public float timeSkill3 = 8;
    /// <summary>
    /// Duration of each MoveSkill4 tween step, which moves disXSkill4; at the defaults 0.5 units
    /// per 0.1 s the glide runs at 5 units per second.
    /// </summary>
    public float timeSkill4 = 0.1f;
    public float timeSkill5 = 2;
    /// <summary>
    /// Seconds between skill 4 bullets, so the default 0.1 gives about ten bullets per second.
    /// </summary>
    public float timeStepSkill4 = 0.1f;
    public float disXSkill4 = 0.5f;
    /// <summary>
    /// Horizontal gap between skill 5 bullets in a row; with 10 bullets and 0.5 the offsets run
    /// from 0 to 4.5 on each side.
    /// </summary>
    public float paddingBulletSkill5 = 0.5f;
    public GameObject effectSkill3;
    /// <summary>
    /// Index 0 is the muzzle for most shots; Skill4 cycles indices 0 to 2, so at least three
    /// entries are needed.
    /// </summary>
    public Transform[] posAtk;
    /// <summary>
    /// While true, the Skill4 coroutine keeps spawning; it also stops State_Start from starting a
    /// second loop when the skill 4 animation begins again.
    /// </summary>
    bool isLoopSkill4 = false;
    int countSkill1;
    /// <summary>
    /// Resets shared state when the character is disabled: hides the human player's dark overlay
    /// and buff effect, drops the skill 3 bonus, kills rigidbody tweens (ending the MoveSkill4
    /// chain) and clears isLoopSkill4 so the Skill4 loop exits.
    /// </summary>
    void OnDisable()
    {
        if (CanvasGamePlay.Ins != null && CanvasGamePlay.Ins.imgDark != null
            && !isEnemy)
        {
            CanvasGamePlay.Ins.imgDark2.SetActive(false);
        }
        if(!isEnemy && GameManager.Ins != null && GameManager.Ins.uiGamePlay!= null && GameManager.Ins.uiGamePlay.effectBuff != null)
        {
            GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);
        }
        this.bonusAttack = 0;
        mesh.enabled = true;
        canAddBlood = false;
        DOTween.Kill(this.rib);
        isLoopSkill4 = false;
    }
    /// <summary>
    /// After the base handling, each finished skill animation gives back movement, flipping and
    /// attacking; every branch except skill 2 does so only when isSkillLoop is false, and skill 2
    /// also moves the camera offset back.
    /// </summary>
    protected override void State_Complete(TrackEntry trackEntry)
    {
        base.State_Complete(trackEntry);
        if (trackEntry.animation.name == aniSkill[0].nameSkill[0])
        {
            if (!isSkillLoop)
            {
                if (!isEnemy)
                {
                    CanvasGamePlay.Ins.imgDark2.SetActive(false);
                }
                isAttacking = false;
                canFlip = true;
                isSkill = false;
                isCantMoveAttack = true;
            }
        }
        else if (trackEntry.animation.name == aniSkill[1].nameSkill[0])
        {
            if (!isEnemy)
            {
                CanvasGamePlay.Ins.imgDark2.SetActive(false);

                // Quaternion y is 0 when unrotated and nonzero (1 for a 180° turn about Y) when
                // flipped, so this test picks the facing and the sign of the offset.
                if (transform.localRotation.y == 0)
                {
                    GameManager.Ins.cameraControl.StartMoveOffset(4, 0, 0.3f);
                }
                else
                {
                    GameManager.Ins.cameraControl.StartMoveOffset(-4, 0, 0.3f);
                }
            }
            isAttacking = false;
            canFlip = true;
            isSkill = false;
            isCantMoveAttack = true;
        }
        else if (trackEntry.animation.name == aniSkill[2].nameSkill[0])
        {
                if (!isSkillLoop)
                {
                    isAttacking = false;
                    isCantMoveAttack = true;
                    canFlip = true;

                    isSkill = false;
                }
        }
        else if (trackEntry.animation.name == aniSkill[3].nameSkill[0])
        {

            // Ends the skill 4 loop: killing both tweens stops the MoveSkill4 chain, clearing the
            // flag lets Skill4 exit at its next check, and nameSkill[1] plays as the closing
            // animation whose completion releases the flags.
            if (!isSkillLoop)
            {
                DOTween.Kill(this.transform);
                DOTween.Kill(this.rib);
                this.isLoopSkill4 = false;
                SetAnimation(aniSkill[3].nameSkill[1],false,true,0.3f);
            }
        }
        else if (trackEntry.animation.name == aniSkill[3].nameSkill[1])
        {
            if (!isSkillLoop)
            {
                isAttacking = false;
                canFlip = true;

                isCantMoveAttack = true;
                isSkill = false;
            }
        }
        else if (trackEntry.animation.name == aniSkill[4].nameSkill[0])
        {
            if (!isSkillLoop)
            {
                isAttacking = false;
                canFlip = true;

                isSkill = false;
                isCantMoveAttack = true;

            }
        }
    }
    /// <summary>
    /// Each call tweens the rigidbody x by disXSkill4 relative to its position, in the facing
    /// direction, and its OnComplete calls MoveSkill4 again, so the glide runs until
    /// DOTween.Kill(rib); it never reads isLoopSkill4 itself.
    /// </summary>
    void MoveSkill4()
    {
        if (transform.rotation.y == 0)
        {
            this.rib.DOMoveX(this.disXSkill4, this.timeSkill4).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
            {
                MoveSkill4();
            });
        }
        else
        {
            this.rib.DOMoveX(-this.disXSkill4, this.timeSkill4).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
            {
                MoveSkill4();
            });
        }
    }
    protected override void State_Start(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
        {
            if (!isEnemy)
            {
                CanvasGamePlay.Ins.imgDark2.SetActive(true);

                // Zooms field of view from 43 to 45 over 0.3 s, then after a 1 s delay back to 43
                // over 0.5 s; the tween starts from 43 whatever the current value is.
                DOTween.To(
                   (x) => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x,
                       43, 45, 0.3f).OnComplete(() =>
                       {
                           DOTween.To(
                   (x) => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x,
                       45, 43, 0.5f).SetDelay(1);
                       });
            }
            SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill11, 1);
        }
        else if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
        {
            if (!isEnemy)
            {
                CanvasGamePlay.Ins.imgDark2.SetActive(true);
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
        else if (trackEntry.Animation.name == aniSkill[2].nameSkill[0])
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill3, 1);

            // The buff UI is only for the human player, so enemies and AI skip it.
            if (!isEnemy && !isAI) GameManager.Ins.uiGamePlay.effectBuff.SetActive(true);
            effectSkill3.SetActive(true);

            // The bonus is half of attackStart, for example 50 when attackStart is 100, and the
            // delayed callback sets it back to 0 after timeSkill3 seconds.
            this.bonusAttack = 0.5f * this.attackStart;
            this.StartDelayMethod(timeSkill3,() =>
                {
                    effectSkill3.SetActive(false);
                    this.bonusAttack = 0f;
                    if (!isEnemy && !isAI) GameManager.Ins.uiGamePlay.effectBuff.SetActive(false);

                });

        }
        else if (trackEntry.Animation.name == aniSkill[3].nameSkill[0])
        {
            // The flag makes sure only one coroutine and one tween chain are running, even if this
            // start callback fires again.
            if (!this.isLoopSkill4)
            {
                canFlip = true;

                this.isLoopSkill4 = true;
                StartCoroutine(Skill4());
                MoveSkill4();
                SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill4, 1);
            }

        }
        else if (trackEntry.Animation.name == atk[0])
        {
            // Combo steps allow flipping as they begin; the start and end events lock it again.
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
    /// Dispatches on the event name first and then the animation name: eventStart fires the
    /// payload, eventEnd locks flipping, eventCall chains the combo, eventMove pushes the rigidbody
    /// and eventMoveEnd stops it.
    /// </summary>
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name == eventStart)
        {
            if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill12, 1);

                // The carrier from listObjectSkill[2] holds the real bullets as children; it must
                // be turned to face the right way first, because Player3Skill1.Move reads its
                // localRotation.
                var clone = ObjectPoolExtensions.Spawn(this.listObjectSkill[2], posAtk[0].position);
                if (transform.rotation.y == 0)
                {
                    clone.transform.rotation = Quaternion.Euler(0, 0, 0);

                }
                else
                {
                    clone.transform.rotation = Quaternion.Euler(0, 180, 0);

                }
                clone.GetComponent<Player3Skill1>().Move(this);
            }
            else if (trackEntry.Animation.name == aniSkill[1].nameSkill[0])
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill2, 1);

                AddForce(velocitySkill2, -velocitySkill2);
                SpawnBullet(this.listObjectSkill[1], posAtk[0], 0);

            }
            else if (trackEntry.Animation.name == atk[0])
            {
                canFlip = false;

                SpawnBullet(this.listObjectSkill[0], posAtk[0], 0);

            }
            else if (trackEntry.Animation.name == atk[1])
            {
                canFlip = false;

                SpawnBullet(this.listObjectSkill[0], posAtk[0], 0);

            }
            else if (trackEntry.Animation.name == atk[2])
            {
                canFlip = false;

                SpawnBullet(this.listObjectSkill[0], posAtk[0], 0);

            }
            else if (trackEntry.Animation.name == atk[3])
            {
                canFlip = false;

                // The last two combo hits fire listObjectSkill[7] instead of the basic bullet in
                // slot 0.
                SpawnBullet(this.listObjectSkill[7], posAtk[0], 0);

            }
            else if (trackEntry.Animation.name == atk[4])
            {
                canFlip = false;

                SpawnBullet(this.listObjectSkill[7], posAtk[0], 0);

            }
            else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
            {
                // The overlay turned on here is turned off by the EffectSkill5Bullet run with
                // isChangeColor once the left row finishes.
                if (!isEnemy && !isAI)
                {
                    CanvasGamePlay.Ins.imgDark2.SetActive(true);
                    DOTween.To(
                   (x) => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x,
                       43, 45, 1).OnComplete(() =>
                       {
                           DOTween.To(
                              (x) => GameManager.Ins.cameraControl.mainCamera.fieldOfView = x,
                                  45, 43, 0.5f).SetDelay(1);
                       });
                }

                ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.effectDark, transform.position);
                this.Skill5();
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
            else if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
            }
        }
        else if (e.data.name == eventCall)
        {
            // Step n goes on to step n+1 only when countAttack has reached n+1; for example, with
            // countAttack 3, atk[1] chains into atk[2], but at atk[2] 3 is below 4, so the combo
            // stops. The step into atk[4] needs exactly 5.
            if (trackEntry.Animation.name == atk[0])
            {
                if (countAttack >= 2)
                {
                    isAttacking = true;
                    SetAnimation(atk[1]);
                }
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                if (countAttack >= 3)
                {
                    isAttacking = true;
                    SetAnimation(atk[2]);
                }
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                if (countAttack >= 4)
                {
                    isAttacking = true;
                    SetAnimation(atk[3]);
                }
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                if (countAttack == 5)
                {
                    isAttacking = true;
                    SetAnimation(atk[4]);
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
                AddForce(this.velocityAtk1, -this.velocityAtk1);
            }
            else if (trackEntry.Animation.name == atk[1])
            {
                AddForce(this.velocityAtk2, -this.velocityAtk2);
            }
            else if (trackEntry.Animation.name == atk[2])
            {
                AddForce(this.velocityAtk3, -this.velocityAtk3);
            }
            else if (trackEntry.Animation.name == atk[3])
            {
                AddForce(this.velocityAtk4, -this.velocityAtk4);
            }
            else if (trackEntry.Animation.name == atk[4])
            {
                AddForce(this.velocityAtk5, -this.velocityAtk5);
            }
            else if (trackEntry.Animation.name == aniSkill[0].nameSkill[0])
            {
                AddForce(this.velocityAtk5, -this.velocityAtk5);
            }
            else if (trackEntry.Animation.name == aniSkill[4].nameSkill[0])
            {
                AddForce(this.velocityAtk5, -this.velocityAtk5);
            }
        }
        else if (e.data.name == eventMoveEnd)
        {
            // Any moveEnd event stops the rigidbody; the dash also kills its transform tweens.
            this.rib.velocity = Vector2.zero;

            if (trackEntry.Animation.name == aniDash)
            {
                DOTween.Kill(this.transform);
            }
        }
    }
    /// <summary>
    /// After 1 s, two bullet rows start, one going right and one going left, along with the sound
    /// loop; only the left row clears the overlay when it ends.
    /// </summary>
    IEnumerator EffectSkill5()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(EffectSkill5Bullet(1, 10));
        StartCoroutine(EffectSkill5Bullet(-1, 10,true));
        StartCoroutine(EffSoundSkill5());
    }
    IEnumerator EffSoundSkill5()
    {
        // Five clips 0.3 s apart, starting 0.1 s in, so the last one plays at about 1.3 s.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 5; i++)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill52, 1);
            yield return new WaitForSeconds(0.3f);

        }
    }
    /// <summary>
    /// Runs three passes of num bullets; bullet i spawns at posCallEffectSkill[0] shifted
    /// i·padding·sign on x, with a random 0.03–0.06 s gap between bullets. So 10 bullets per pass
    /// make 30 in total over roughly 0.9–1.8 s. The -90 angle takes the angled Move branch of
    /// SpawnBullet.
    /// </summary>
    IEnumerator EffectSkill5Bullet(int sign, int num, bool isChangeColor = false)
    {
        int count = 0;
        while(count<3)
        {
            count++;
            for (int i = 0; i < num; i++)
            {
                SpawnBullet(this.listObjectSkill[6], posCallEffectSkill[0].position + new Vector3(paddingBulletSkill5 * i * sign, 0, 0), -90);
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.03f, 0.06f));
            }
        }
        // Only the call flagged isChangeColor clears the overlay, so it is switched off once,
        // after that row ends.
        if (!isEnemy && isChangeColor)
        {
            CanvasGamePlay.Ins.imgDark2.SetActive(false);
        }
    }
    /// <summary>
    /// Spawns listObjectSkill[3] at posAtk 0, 1, 2, 0, … every timeStepSkill4 seconds and exits at
    /// the first check after isLoopSkill4 is cleared.
    /// </summary>
    IEnumerator Skill4()
    {
        int count = 0;
        while (this.isLoopSkill4)
        {
            SpawnBullet(this.listObjectSkill[3], posAtk[count], 0);
            count++;
            if (count > 2) count = 0;
            yield return new WaitForSeconds(timeStepSkill4);
        }
    }
    /// <summary>
    /// Spawns the skill 5 carrier and points it the way the character faces; Move(true) tells
    /// Player3Skill5 to mirror its bullets. The delayed bullet rows start right after.
    /// </summary>
    void Skill5()
    {
        var clone = ObjectPoolExtensions.Spawn(this.listObjectSkill[4], posAtk[0].position);
        SoundManager.Ins.PlayClipSingle(TypeClip.player3Skill51, 1);
        if (transform.rotation.y == 0)
        {
            clone.transform.rotation = Quaternion.Euler(0, 0, 0);
            clone.GetComponent<Player3Skill5>().Move(false);
        }
        else
        {
            clone.transform.rotation = Quaternion.Euler(0, 180, 0);
            clone.GetComponent<Player3Skill5>().Move(true);
        }

        StartCoroutine(EffectSkill5());
    }

    /// <summary>
    /// Same as the Transform overload but plays no sound. An angle of 0 fires straight along x
    /// through MoveX with maxDistane; any other angle rotates the clone about z and calls Move with
    /// a fixed 5, leaving maxDistane unused. The prefab must carry BulletPlayer, while
    /// DamageController is optional.
    /// </summary>
    void SpawnBullet(GameObject bullet, Vector3 pos, float angle = 0f, float maxDistane = 6)
    {
        var clone = ObjectPoolExtensions.Spawn(bullet, pos);
        this.ChangeLayer(clone);
        if (clone.GetComponent<DamageController>() != null)
        {
            clone.GetComponent<DamageController>().characterController = this;
        }
        if (angle == 0)
        {
            if (transform.localRotation.y == 0)
            {
                clone.transform.localRotation = Quaternion.identity;
                clone.GetComponent<BulletPlayer>().MoveX(1, maxDistane);
            }
            else
            {
                // When flipped, the clone takes the shared flipped rotation and the direction
                // becomes -1.
                clone.transform.localRotation = Config.flipCharacter;
                clone.GetComponent<BulletPlayer>().MoveX(-1, maxDistane);
            }
        }
        else
        {
            if (transform.localRotation.y == 0)
            {
                clone.transform.localRotation = Quaternion.Euler(0, 0, angle);

                clone.GetComponent<BulletPlayer>().Move(1, angle,5);
            }
            else
            {
                clone.transform.localRotation = Quaternion.Euler(0, 180, angle);

                clone.GetComponent<BulletPlayer>().Move(-1, angle, 5);

            }
        }
    }
    /// <summary>
    /// Used by the combo and by skills 2 and 4, and plays the attack sound on every spawn.
    /// </summary>
    void SpawnBullet(GameObject bullet, Transform pos, float angle = 0f, float maxDistane = 6)
    {
        var clone = ObjectPoolExtensions.Spawn(bullet,pos.position);
        SoundManager.Ins.PlayClipSingle(TypeClip.player3Atk, 1);
        this.ChangeLayer(clone);
        if (clone.GetComponent<DamageController>() != null)
        {
            clone.GetComponent<DamageController>().characterController = this;
        }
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

                clone.GetComponent<BulletPlayer>().Move(1, angle, 5);
            }
            else
            {
                clone.transform.localRotation = Quaternion.Euler(0, 180, angle);

                clone.GetComponent<BulletPlayer>().Move(-1, angle, 5);

            }
        }
    }
}
