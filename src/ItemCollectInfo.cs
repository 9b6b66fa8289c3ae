/*
 * One slot that shows a collected item. SetData fills it, picks the rarity frame and effect, and
 * plays the pickup sound. SetEmty clears it, and isNull tells callers which of the two states the
 * slot is in.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemCollectInfo : MonoBehaviour
{
    public Transform effRare;
    public Transform effLeg;
    public Button btn;
    public Image imgIcon;
    public Image imgType;
    [HideInInspector]
    public ItemInfo itemInfo;
    public bool isNull;
    public ParticleSystem eff;
    /// <summary>
    /// Each enable starts with both rarity effects hidden until SetData runs again.
    /// </summary>
    private void OnEnable()
    {
        effLeg.gameObject.SetActive(false);
        effRare.gameObject.SetActive(false);
    }
    public void SetData(ItemInfo itemInfo, Sprite[] iconSlot)
    {
        isNull = false;
        imgType.sprite = iconSlot[(int)itemInfo.typeItemDetail - 1];
        imgIcon.gameObject.SetActive(true);
        this.itemInfo = itemInfo;
        imgIcon.sprite = itemInfo.icon;
        SoundManager.Ins.PlayClipSingle(TypeClip.pickItem);
        // Legendary shows effLeg, Rare shows effRare, and every other rarity shows neither.
        if (itemInfo.typeItemDetail == TypeItemDetail.Legendary)
        {
            effLeg.gameObject.SetActive(true);
            effRare.gameObject.SetActive(false);
        }
        else
        if (itemInfo.typeItemDetail == TypeItemDetail.Rare)
        {
            effLeg.gameObject.SetActive(false);
            effRare.gameObject.SetActive(true);
        }
        else
        {
            effLeg.gameObject.SetActive(false);
            effRare.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears the item and hides the icon and effects; imgType keeps its last sprite.
    /// </summary>
    public void SetEmty()
    {
        isNull = true;
        itemInfo = null;
        imgIcon.gameObject.SetActive(false);
        effLeg.gameObject.SetActive(false);
        effRare.gameObject.SetActive(false);
    }
}
