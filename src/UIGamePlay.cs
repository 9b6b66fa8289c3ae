/*
 * Drives the in-game HUD with DOTween: wave banners, the HP bar, the hero portrait, the combo
 * counter and floating damage numbers with a crit icon. ClearWave pauses the RepeatBG backgrounds,
 * and they resume only when ShowWave's banner finishes fading, so a clear is expected to be
 * followed by ShowWave. Each UpdateComboHit restarts a two-second Invoke timer; when it expires,
 * CheckNextCombo slides the counter away and resets the streak, while totalComboHit keeps the best
 * streak for the victory screen. EffectLoseHp and Crit share isCritting so only one crit icon
 * animates at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SubjectNerd.Utilities;
using extension;

public class UIGamePlay : MonoBehaviour
{
    public GameObject effectBuff;
    public Image imgHp;
    public Image imgHero;
    public Text txtHero;

    public Transform comboHit;
    public Text txtComboHit;

    public Text txtWave;
    public Image imgClear;
    public Image finalWave;
    /// <summary>
    /// True while a crit icon is on screen; it is cleared only when that icon's fade completes.
    /// </summary>
    bool isCritting;
    public RepeatBG[] repeatBG;
    public float timeMoveText = 1.7f;

    /// <summary>
    /// Hits in the current streak; it returns to 0 only when the slide-out in CheckNextCombo
    /// finishes.
    /// </summary>
    public int countComboHit { get; set; }
    /// <summary>
    /// Highest streak reached; it is never lowered here.
    /// </summary>
    public int totalComboHit { get; set; }
    // Start is called before the first frame update
    void Start()
    {
        // The banner is hidden through the text's parent because ShowWave shows and hides that
        // same parent.
        txtWave.transform.parent.gameObject.SetActive(false);
        imgClear.gameObject.SetActive(false);
        finalWave.gameObject.SetActive(false);
    }

    public void FinalWave()
    {
        finalWave.gameObject.SetActive(true);
        // A previous call leaves alpha at 0 after its fade, so full opacity is restored first.
        finalWave.ChangeColor(new Color(1f, 1f, 1f, 1f));
        finalWave.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
        SoundManager.Ins.PlayClipSingle(TypeClip.finalwave);
        // The banner shrinks from 1.8 to 1 over 0.4s with an OutBack overshoot, then fades alpha 1
        // to 0 over 0.5s before being hidden.
        finalWave.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             DOTween.To(x => finalWave.ChangeColor(new Color(1f, 1f, 1f, x)), 1f, 0f, 0.5f).OnComplete(() =>
             {
                 finalWave.gameObject.SetActive(false);
             });
         });
    }
    public void ClearWave()
    {
        // The scrolling backgrounds stay paused until ShowWave's fade-out completes.
        for (int i = 0; i < repeatBG.Length; i++)
        {
            repeatBG[i].Pause();
        }
        imgClear.gameObject.SetActive(true);
        // Fades in over 1s and out over 1s, so the image is hidden 2s after the call.
        DOTween.To(x => imgClear.ChangeColor(new Color(1f, 1f, 1f, x)), 0f, 1f, 1f).OnComplete(() =>
        {
            DOTween.To(x => imgClear.ChangeColor(new Color(1f, 1f, 1f, x)), 1f, 0f, 1f).OnComplete(() =>
            {
                imgClear.gameObject.SetActive(false);
            });
        });
    }

    public void ShowWave(int wave)
    {
        // Concatenating with an empty string turns the number into text, e.g. 3 becomes "3".
        txtWave.text = string.Empty + wave;
        txtWave.transform.parent.gameObject.SetActive(true);
        DOTween.To(x =>
        {
            // The CanvasGroup is looked up on the text or its ancestors every frame; alpha goes 0
            // to 1 over 1s, then back to 0 over 1s.
            txtWave.GetComponentInParent<CanvasGroup>().alpha = x;
        }, 0, 1f, 1f)
            .OnComplete(() =>
            {
                DOTween.To(x =>
                {
                    txtWave.GetComponentInParent<CanvasGroup>().alpha = x;
                }, 1f, 0f, 1f)
              .OnComplete(() =>
              {
                  txtWave.transform.parent.gameObject.SetActive(false);
                  // The backgrounds resume about 2s after ShowWave is called, once the banner is
                  // hidden.
                  for (int i = 0; i < repeatBG.Length; i++)
                  {
                      repeatBG[i].Play();
                  }
              });
            });
    }

    public void UpdateHero(Sprite icon, string nameHero)
    {
        imgHero.sprite = icon;
        txtHero.text = nameHero;
    }

    public void UpdateHp(float hp, float maxHp)
    {
        // The fill is the fraction of HP left, e.g. 30 of 120 gives 0.25.
        imgHp.fillAmount = hp / maxHp;
    }

    public void UpdateComboHit()
    {
        // Rescheduling on every hit means the streak ends only after 2 seconds with no hit.
        CancelInvoke("CheckNextCombo");
        Invoke("CheckNextCombo", 2f);
        countComboHit++;
        totalComboHit = Mathf.Max(totalComboHit, countComboHit);
        txtComboHit.text = countComboHit.ToString();
        // The punch runs only when no tween is active on the panel, so rapid hits do not stack
        // punches.
        if (!DOTween.IsTweening(comboHit))
        {
            comboHit.DOPunchScale(new Vector3(1.1f, 1.1f), 0.2f, 2);
        }
        // Snaps the panel back to x 514 in case a slide-out had moved it toward 783.
        comboHit.localPosition = new Vector3(514f, comboHit.localPosition.y);
    }

    void CheckNextCombo()
    {
        // Stops any running punch so it does not fight the slide.
        comboHit.DOKill();
        comboHit.DOLocalMoveX(783f, 0.3f).OnComplete(() =>
        {
            countComboHit = 0;
        });
    }

    public void EffectLoseHp(float value, Vector3 pos, bool isCrit, bool isPLayer = false)
    {
        // Player damage uses its own prefab; other damage picks the crit or normal prefab, spawned
        // with z set to 0.
        GameObject txtClone = null;
        if (isPLayer)
        {
            txtClone = GameManager.Ins.prefabControl.txtLoseHpPlayer.Spawn(pos);
        }
        else
        {
            txtClone = isCrit == false ? GameManager.Ins.prefabControl.txttLoseHp.Spawn(new Vector3(pos.x, pos.y)) : GameManager.Ins.prefabControl.txtCrit.Spawn(new Vector3(pos.x, pos.y));
        }
        // Pooled objects can still carry tweens from their last use; killing them keeps an old
        // fade's OnComplete from recycling this object while it is shown.
        txtClone.transform.DOKill();
        txtClone.GetComponent<TMPro.TextMeshPro>().DOKill();
        var colorTemp = txtClone.GetComponent<TMPro.TextMeshPro>().color;
        // The last use faded alpha to 0, so the text is made opaque again, keeping its own RGB.
        txtClone.GetComponent<TMPro.TextMeshPro>().ChangeColor(new Color(colorTemp.r, colorTemp.g, colorTemp.b, 1f));
        if (isCrit)
        {
            txtClone.transform.DOPunchScale(new Vector3(0.15f, 0.15f), 0.5f, 2);
        }
        if (isCrit)
        {
            Crit(pos);
        }
        else
        {
            txtClone.GetComponent<TMPro.TextMeshPro>().ChangeColor(new Color(colorTemp.r, colorTemp.g, colorTemp.b, 1f));
        }
        txtClone.transform.position = new Vector3(txtClone.transform.position.x, txtClone.transform.position.y, -3f);
        // "f0" rounds to a whole number, so 12.6 shows as "-13".
        txtClone.GetComponent<TMPro.TextMeshPro>().text = "-" + value.ToString("f0");
        // The text rises 0.3 units over 1.3s from where it spawned.
        txtClone.transform.DOMoveY(0.3f, 1.3f).SetRelative();
        // The fade targets the text, so it ends with the text (a scene load destroys the pool).
        DOTween.To(x =>
        {
            txtClone.GetComponent<TMPro.TextMeshPro>().color = new Color(colorTemp.r, colorTemp.g, colorTemp.b, x);
        }, 1f, 0, 1f).SetTarget(txtClone.GetComponent<TMPro.TextMeshPro>()).SetDelay(0.6f).OnComplete(() =>
        {
            txtClone.Recycle();
        });
    }

    public void Crit(Vector3 pos)
    {
        // Crits that land while an icon is animating show no second icon.
        if (isCritting)
        {
            return;
        }
        isCritting = true;
        GameObject clone = GameManager.Ins.prefabControl.imgCrit.Spawn(new Vector3(pos.x, pos.y));
        clone.transform.DOPunchScale(new Vector3(1.1f, 1.1f), 0.2f, 2).OnComplete(() =>
        {
            clone.GetComponent<SpriteRenderer>().DOFade(0f, 0.4f).OnComplete(() =>
            {
                // DOFade left alpha at 0, so the normal color is restored before the icon goes
                // back to the pool.
                clone.GetComponent<SpriteRenderer>().ChangeColor(Config.colorNormal);
                clone.Recycle();
                isCritting = false;
            });
        });
    }
}
