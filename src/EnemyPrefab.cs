/*
 * Looks up an enemy's prefab and icon by EnemyType in an inspector-filled list, and defines
 * EnemyShoot, a ranged enemy built on EnemyControl. EnemyShoot runs MovementAndAttack every
 * Update. Its Spine attack events fire bullets, either on a ballistic arc or straight. Clip
 * completions send it back to idle and start the attack cooldown, and the die event hands off to
 * EnemyDie.
 */
using extension;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPrefab : MonoBehaviour {
	public List<DictionaryEnemy> listEnemy;
	private int count=0;

	/// <summary>
	/// Linear scan that returns the first matching prefab, or null when no entry matches.
	/// </summary>
	public GameObject GetEnemy(EnemyType typeEnemy){
		count=listEnemy.Count;
		for (int i = 0; i <count ; i++) {
			if (listEnemy[i].typeEnemy==typeEnemy){
				return listEnemy[i].prefab;
			}
		}
		return null;
	}

	/// <summary>
	/// Unknown types fall back to the first entry's icon, so an empty list throws.
	/// </summary>
	public Sprite GetIconEnemy(EnemyType typeEnemy){
		count=listEnemy.Count;
		for (int i = 0; i <count ; i++) {
			if (listEnemy[i].typeEnemy.Equals(typeEnemy)){
				return listEnemy[i].icon;
			}
		}
		return listEnemy[0].icon;
	}
}

/// <summary>
/// Serializable so entries can be edited in the inspector.
/// </summary>
[Serializable]
public class DictionaryEnemy {
	public GameObject prefab;
	public EnemyType typeEnemy;
	public Sprite icon;

	public DictionaryEnemy(){
	}
}

public class EnemyShoot : EnemyControl
{
    [SpineEvent]
    public string eventAtt1;

    [SpineEvent]
    public string eventAtt2;

    [SpineEvent]
    public string eventMoveEnd;

    public GameObject bullet;
    public Transform posGun;

    /// <summary>
    /// Fire overwrites this on every shot, choosing by distance.
    /// </summary>
    public TypeMoveBullet moveBullet;
    public float distanceTarget = 2;

	protected override void Start () {
        base.Start();
        SetAnimation(aniNormal, true);
	}

    /// <summary>
    /// Acts only when the facing changes. While flipped, parentHeal's x scale is -1, and 1
    /// otherwise.
    /// </summary>
    public override void FlipCharacter(bool isFlip = false)
    {
        if (isFlip != isFlipChar)
        {
            isFlipChar = isFlip;
            if (isFlip)
            {
                transform.localRotation = Config.flipCharacter;
                parentHeal.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                transform.localRotation = Quaternion.identity;
                parentHeal.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

	protected override void State_Complete (Spine.TrackEntry trackEntry)
	{
		// The end of an attack stamps timerAttack, which starts the cooldown that Attack checks.
		if(trackEntry.Animation.name.Equals(aniAtt)){
			if (!isDead) {
                timerAttack = Time.time;
                SetAnimation(aniNormal, true, false, 0.1f);
				isAttacking = false;
			}
		}else if(trackEntry.Animation.name.Equals(aniUp)){
			if (!isDead) {
                SetAnimation(aniNormal, true, false, 0.1f);
			}
		}
        else if(trackEntry.Animation.name.Equals(aniHit))
        {
            foreach (var att in triggerAtt)
            {
                if (att != null)
                {
                    att.SetActive(false);
                }
                // The cooldown also restarts after a hit, so a hit delays the next attack.
                timerAttack = Time.time;
            }

            isHiting = false;
            isAttacking = false;
            SetAnimation(aniNormal, true, false, 0.1f);
        }
	}

    protected override void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Checked before the isDead return, because the die event arrives after death.
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }

        if (isDead)
        {
            return;
        }

        if (e.data.name.Equals(eventAtt1))
        {
            Fire();
        }else if(e.data.name.Equals(eventMoveEnd))
        {
            rib.velocity = Vector2.zero;
        }
        else if(eventAtt2!=null && e.data.name.Equals(eventAtt2))
        {
            Fire();
        }
    }

	protected override void Update () {
        MovementAndAttack();
    }

    private void Fire()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.enemy2, 0.7f);
        GameObject _bullet = bullet.Spawn(posGun.position);
        _bullet.GetComponent<MovementCurve>().Init();
        _bullet.GetComponent<DamageController>().characterController = this;
        // Distance over 2 takes the curved shot: at 3, Curve; at 1.5, Traight.
        moveBullet = GetDistance() > 2 ? TypeMoveBullet.Curve : TypeMoveBullet.Traight;
        if (moveBullet == TypeMoveBullet.Curve)
        {
            try
            {
                var vel = Vector3.zero;
                if (target.position.x > transform.position.x)
                {
                    // The aim point is offset by distanceTarget, ±0.3, toward the side the target
                    // is on.
                    vel = Utils.BallisticVel(target, posGun, 40, distanceTarget + UnityEngine.Random.Range(-0.3f, 0.3f));

                }
                else
                {
                    vel = Utils.BallisticVel(target, posGun, 40, -distanceTarget + UnityEngine.Random.Range(-0.3f, 0.3f));

                }
                // A NaN velocity is not applied, so the bullet keeps the motion it got from Init.
                if (float.IsNaN(vel.x) || float.IsNaN(vel.y))
                {
                    return;
                }
                _bullet.GetComponent<Rigidbody2D>().velocity = vel;
            }
            catch { }
        }
        else if (moveBullet == TypeMoveBullet.Traight)
        {
            if (transform.position.x > target.position.x)
            {
                _bullet.transform.localRotation = Quaternion.identity;
                _bullet.GetComponent<BulletEnemy>().Move(-1);
            }
            else
            {
                _bullet.transform.localRotation = Config.flipCharacter;
                _bullet.GetComponent<BulletEnemy>().Move(1);
            }
        }
        else if (moveBullet == TypeMoveBullet.Diagonal)
        {
            if (transform.position.x > target.position.x)
            {
                _bullet.GetComponent<MovementCurve>().StopMove();
                _bullet.transform.localRotation = Quaternion.Euler(0, 180, -30);
                _bullet.GetComponent<BulletEnemy>().Move(-1, -30, 0.1f, true);
            }
            else
            {
                _bullet.GetComponent<MovementCurve>().StopMove();
                _bullet.transform.localRotation = Quaternion.Euler(0, 0, -30);
                _bullet.GetComponent<BulletEnemy>().Move(1, -30, 0.1f, true);
            }
        }
    }
}
