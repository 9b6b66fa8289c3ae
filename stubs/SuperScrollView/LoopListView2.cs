// Stand-in for SuperScrollView (LoopListView2, LoopListViewItem2): a working replacement with no
// viewport. Every index 0..count-1 counts as shown: on InitListView, SetListItemCount and
// RefreshAllShownItem the list asks the caller's callback for the item of each index, in order.
// NewListViewItem reuses an item of the named prefab that the list already made (the one that
// showed the same index first) or clones the prefab under the list's own transform; items no index
// took are deactivated and kept, after the shown ones. The prefabs are the entries of
// ItemPrefabDataList, found by the prefab GameObject's name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    [Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab;
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public bool IsInitHandlerCalled { get; set; }
        internal string prefabName;
    }

    public class LoopListView2 : MonoBehaviour
    {
        public List<ItemPrefabConfData> ItemPrefabDataList = new List<ItemPrefabConfData>();

        Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        int itemTotalCount;
        readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        readonly List<LoopListViewItem2> spare = new List<LoopListViewItem2>();

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            this.onGetItemByIndex = onGetItemByIndex;
            this.itemTotalCount = itemTotalCount;
            Refresh();
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            itemTotalCount = itemCount;
            Refresh();
        }

        public void RefreshAllShownItem() => Refresh();

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            spare.RemoveAll(x => x == null);
            var item = spare.Find(x => x.prefabName == itemPrefabName);
            if (item != null)
            {
                spare.Remove(item);
                item.gameObject.SetActive(true);
                return item;
            }
            var conf = ItemPrefabDataList.Find(c => c != null && c.mItemPrefab != null && c.mItemPrefab.name == itemPrefabName);
            if (conf == null)
            {
                Debug.LogWarning("LoopListView2: no item prefab named " + itemPrefabName);
                return null;
            }
            var go = Instantiate(conf.mItemPrefab, transform);
            go.SetActive(true);
            item = go.GetComponent<LoopListViewItem2>() ?? go.AddComponent<LoopListViewItem2>();
            item.prefabName = itemPrefabName;
            return item;
        }

        /// <summary>Asks the callback for every index; the items shown before are reused first, in order.</summary>
        void Refresh()
        {
            spare.InsertRange(0, shown);
            shown.Clear();
            if (onGetItemByIndex == null) return;
            for (int i = 0; i < itemTotalCount; i++)
            {
                var item = onGetItemByIndex(this, i);
                if (item == null) continue;
                spare.Remove(item);
                shown.Add(item);
                item.transform.SetAsLastSibling();
            }
            foreach (var item in spare) if (item != null) { item.gameObject.SetActive(false); item.transform.SetAsLastSibling(); }
        }
    }
}
