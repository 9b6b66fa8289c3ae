/// <summary>
/// Serializable saved progress for a hero: an unlock flag, experience, a level starting at 1 and
/// three item slots. The constructor fills slot i with a new SlotItem whose typeItem is i cast to
/// TypeItem. Slot order therefore follows that enum's values 0 to 2.
/// </summary>
[System.Serializable]
public class HeroInfo2
{
    public bool isUnlock;
    public float exp;
    public SlotItem[] slotItems;
    public int currentLevel = 1;

    public HeroInfo2()
    {
        if (slotItems == null)
        {
            slotItems = new SlotItem[3];
        }

        for (int i = 0; i < slotItems.Length; i++)
        {
            slotItems[i] = new SlotItem();
            slotItems[i].typeItem = (TypeItem)i;
        }
    }

    public void SetSlot(int i, TypeItem typeItem, bool set, int id)
    {
        slotItems[i].id = id;
        slotItems[i].isSet = set;
    }
}

[System.Serializable]
public class SlotItem
{
    public TypeItem typeItem;
    public bool isSet;
    public int id;
}
