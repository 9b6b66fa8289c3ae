/*
 * Holds a serialized list of BagItem entries and has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListItemBag : MonoBehaviour
{
    public List<BagItem> mItemList;
}
