using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View.Item;

namespace QuickLaunch.Apps.View
{
    /// <summary>
    /// This class provides methods for controlling each view.
    /// Specifically, It can be used methods such as adding data or deleting data in list view.
    /// </summary>
    class AppsBridge : Bridge
    {
        /// <summary>
        /// Never null after construction, because InitData runs in the constructor.
        /// </summary>
        List<AppsItem> itemList;

        public AppsBridge()
        {
            InitData();
        }

        public void Terminate()
        {
            NotifyDataReset(true);
        }

        public void UpdateData(List<AppsItem> itemList)
        {
            //To avoid unnecessary updating data
            if (itemList != null && this.itemList != null &&
                itemList.Count == this.itemList.Count)
            {
                Log.E(string.Format("skip to update data becuase it's same list. count : {0}", itemList.Count));
                return;
            }

            // The bridge keeps its own list. The items themselves are shared with the caller.
            InitData();

            if (itemList != null)
                this.itemList.AddRange(itemList);

            NotifyDataReset(true);
        }

        public void SetDisable(int index, bool disable)
        {
            // Out-of-range indices are ignored silently.
            if (itemList == null || index > itemList.Count - 1 || index < 0)
            {
                return;
            }

            bool IsChangedItem = !(itemList[index].Disable == disable);
            itemList[index].Disable = disable;

            // Notifies only on a real change, for one item in group 0.
            if (IsChangedItem == true)
            {
                NotifyDataChanged(0, index, 1);
            }
        }

        private void InitData()
        {
            itemList = new List<AppsItem>();
        }

        public int GetItemCount()
        {
            return GetItemCount(0);
        }

        public string GetTTSText(int index)
        {
            if (itemList == null || index > itemList.Count - 1 || index < 0)
            {
                return string.Empty;
            }

            return itemList[index].TTSText.ToString();
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].IsHighContrast = isHighContrast;
            }

            // A full reset is needed because every item's look can change.
            NotifyDataReset(true);
        }
        #region Overridden methods

        /// <summary>
        /// Gets the count of the group.
        /// In this case, 1 is returned because it is fixed group.
        /// </summary>
        /// <returns>The group's count</returns>
        public override int GetGroupCount()
        {
            // Callers pass group 0 because there is only one group.
            return 1;
        }

        /// <summary>
        /// Gets the count of the item.
        /// </summary>
        /// <param name="groupIndex">Group index</param>
        /// <returns>The item's count</returns>
        public override int GetItemCount(int groupIndex)
        {
            return this.itemList.Count;
        }

        /// <summary>
        /// Binds data for recycle.
        /// </summary>
        /// <param name="itemView">Item</param>
        /// <param name="groupIndex">Group index</param>
        /// <param name="itemIndex">Item index</param>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            AppsItemView item = itemView as AppsItemView;
            if (item != null)
            {
                Log.E(itemList[itemIndex].UnFocusedIcon??"");
                item.SetItemData(itemList[itemIndex]);
                return;
            }
            Log.E("something wrong");
        }

        /// <summary>
        /// Creates item. Specifically, load item view.
        /// In this case, create the item only one time and then reuse it for recycle.
        /// </summary>
        /// <param name="viewType">View type</param>
        /// <returns>Item</returns>
        public override Component OnCreateItemView(string viewType)
        {
            // Each call returns a new view regardless of viewType. OnDestroyItemView disposes it.
            return new AppsItemView("C_ButtonBasicIcon_01", null);
        }

        /// <summary>
        /// Destroys item view.
        /// </summary>
        /// <param name="itemView">Item</param>
        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }
        #endregion // Overridden methods
    }

}
