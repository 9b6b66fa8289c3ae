/*
 * Drives a skill button's lock state and a radial cooldown overlay. StartCoolDown shows the
 * overlay full and sets a drain rate per second. Each UpdateMe1 call then drains it by the frame
 * time until it empties, and ClearCoolDown hides it. Enabling and disabling the component call
 * Register and UnRegister.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCooldown : OverridableMonoBehaviour1
{
    public Image imgCoolDown;
    public ETCButton btnSkill;

    private float stepCoolDown;

    void OnEnable()
    {
        Register();
    }

    void OnDisable()
    {
        UnRegister();
    }

    public bool isCoolDown
    {
        get;
        set;
    }

    public float timeCoolDown
    {
        get;
        set;
    }

    public void InitButton(bool isLock, Sprite imgBtn = null)
    {
        if (imgBtn != null)
        {
            this.btnSkill.GetComponent<Image>().sprite = imgBtn;
            this.btnSkill.normalSprite = imgBtn;
            this.btnSkill.pressedSprite = imgBtn;
        }

        if (this.btnSkill != null)
        {
            // The control is looked up in ETCInput by this GameObject's name.
            ETCInput.SetControlActivated(this.name, !isLock);
        }
        this.ClearCoolDown();
    }

    public void ClearCoolDown()
    {

        this.isCoolDown = false;
        this.imgCoolDown.gameObject.SetActive(this.isCoolDown);
    }

    public void StartCoolDown(float valueTime)
    {
        this.isCoolDown = true;
        this.timeCoolDown = valueTime;
        this.imgCoolDown.gameObject.SetActive(this.isCoolDown);
        this.imgCoolDown.fillAmount = 1f;
        // Example: a valueTime of 2 gives a step of 0.5 per second, so the fill goes from 1 to 0
        // in two seconds. A valueTime of 0 makes the step infinite, and the next update clears the
        // cooldown.
        stepCoolDown = 1f / valueTime;
    }

    public override void UpdateMe1()
    {
        if (isCoolDown)
        {
            imgCoolDown.fillAmount -= stepCoolDown * Time.deltaTime;
            this.timeCoolDown -= Time.deltaTime;
            // The fill decides when the cooldown ends; timeCoolDown only counts down alongside it.
            if (imgCoolDown.fillAmount <= 0f)
            {
                ClearCoolDown();
            }
        }
    }
}
