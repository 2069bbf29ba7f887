/*
 * Shows a row of hint chips for one quick-launch shortcut. The shortcut is picked by its index in
 * the shortcut row. On Initialize the layout copies the shortcut names in the same order
 * AppsListLayout uses. On UpdateAIHintListView it rebuilds the chips from that shortcut's
 * "QL_HINT_" text resource. The disable and high-contrast flags live here and are pushed into
 * every chip's data whenever the chips or the flags change. Key handling moves focus along the row
 * and leaves keys it cannot use to the parent.
 */
using System.Collections.Generic;
using System.Linq;
using QuickLaunch.AIHint.View.Item;
using QuickLaunch.AIHint.View.Model;
using QuickLaunch.Apps.Model;
using QuickLaunch.System;
using QuickLaunch.System.AppLaunch;
using QuickLaunch.View.Apps.View;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using TextResources = QuickLaunchAppTextResource.TextResource.Resources;

namespace QuickLaunch.View.AIHint.View
{
    /// <summary>
    /// The hint row: one chip for each phrase that the voice app understands for the focused shortcut. It starts
    /// transparent and QuickLaunchLayout fades it in. Return on a chip sends its phrase to the voice app.
    /// </summary>
    class AIHintLayout : Layout
    {
        /// <summary>
        /// Shortcut names by row index; empty until Initialize runs, so an update before that
        /// returns with no chips.
        /// </summary>
        private List<AppsItemName> appsItemNames = new List<AppsItemName>();
        /// <summary>
        /// Kept in step with itemViews: items[i] is always the data shown by itemViews[i], and both
        /// lists are filled and cleared together.
        /// </summary>
        private List<AIHintItem> items = new List<AIHintItem>();
        private List<AIHintItemView> itemViews = new List<AIHintItemView>();
        private bool isDisable;
        private bool isHighContrast;

        public delegate void DelegateOnAIHintListEvent(int index);

        /// <summary>
        /// Raised with the chip's index when a chip gets focus.
        /// </summary>
        public event DelegateOnAIHintListEvent OnAIHintListEvent = delegate { };

        public AIHintLayout() : base(LayoutTypes.LinearHorizontal)
        {
            Log.E("AIHintLayout Create");
            UnitSizeHeight = ViewConstants.AIHintListHeight;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.CenterLeft;
            // A gap of 2 separates neighbouring chips in the horizontal row.
            LayoutParam.ItemGap = 2;
            Padding = new Extents((ushort)ViewConstants.PaddingLeft, 0, 0, 0);
            Opacity = 0.0f;
        }

        public void Initialize()
        {
            Log.E("");
            // Builds a fresh list through the same method the shortcut row uses, so index 0 is
            // Color only when SupportConfig.IsSeperatedColorKeyCase() holds.
            appsItemNames = AppsListLayout.CreateAppsItemList().Select(item => item.ItemName).ToList();
        }

        public void Terminate()
        {
            Log.E("");
            // Terminate and Destroy only remove the chips; the shortcut names stay for a later
            // update.
            ClearItems();
        }

        public void Destroy()
        {
            Log.E("");
            ClearItems();
        }

        public void SetFocus(int index)
        {
            // An index out of range does nothing; for example, SetFocus(0) on an empty row leaves
            // focus where it was.
            if (index >= 0 && index < itemViews.Count)
            {
                FocusManager.Instance.SetCurrentFocusView(itemViews[index]);
            }
        }

        public void SetDisable(bool disable)
        {
            isDisable = disable;
            // Stored as well as applied, so chips built later pick up the flag through
            // UpdateAIHintListView's call to UpdateItems.
            UpdateItems();
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            this.isHighContrast = isHighContrast;
            UpdateItems();
        }

        /// <summary>
        /// Fills the row with the hints of the shortcut at appsIndex. The phrases of one shortcut are one text
        /// resource, "|" between them.
        /// </summary>
        public void UpdateAIHintListView(int appsIndex)
        {
            Log.E($"{appsIndex}");
            // Clears first, so an out-of-range index leaves the row empty rather than showing the
            // previous shortcut's hints.
            ClearItems();
            if (appsIndex < 0 || appsIndex >= appsItemNames.Count)
            {
                return;
            }

            // The key is "QL_HINT_" plus the enum name; for example, AppsItemName.ControlUI reads
            // "QL_HINT_ControlUI". A missing key gives null and so no chips.
            string hints = TextResources.ResourceManager.GetString("QL_HINT_" + appsItemNames[appsIndex], TextResources.Culture);
            // Empty pieces are dropped; for example, "a||b|" makes two chips, "a" and "b".
            foreach (string hint in (hints ?? string.Empty).Split('|', global::System.StringSplitOptions.RemoveEmptyEntries))
            {
                AIHintItemView itemView = new AIHintItemView();
                // Both handlers are taken off again in ClearItems before the view is disposed.
                itemView.FocusGained += OnItemFocusGained;
                itemView.KeyEvent += OnItemKeyEvent;
                items.Add(new AIHintItem(hint));
                itemViews.Add(itemView);
                Add(itemView);
            }
            UpdateItems();
        }

        private void UpdateItems()
        {
            // Relies on items and itemViews having the same length.
            for (int i = 0; i < itemViews.Count; i++)
            {
                items[i].Disable = isDisable;
                items[i].IsHighContrast = isHighContrast;
                itemViews[i].SetItemData(items[i]);
            }
        }

        private void ClearItems()
        {
            // Each chip is unhooked, taken out of the layout and disposed; the lists are cleared
            // only after the loop, because they are being iterated.
            foreach (AIHintItemView itemView in itemViews)
            {
                itemView.FocusGained -= OnItemFocusGained;
                itemView.KeyEvent -= OnItemKeyEvent;
                Remove(itemView);
                itemView.Dispose();
            }
            itemViews.Clear();
            items.Clear();
        }

        private void OnItemFocusGained(object sender, global::System.EventArgs e)
        {
            // IndexOf gives -1 for a sender that is not one of this row's chips.
            OnAIHintListEvent(itemViews.IndexOf(sender as AIHintItemView));
        }

        /// <summary>
        /// Left and Right move along the row; Left on the first chip is left to QuickLaunchLayout.
        /// </summary>
        private bool OnItemKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Key-up and other states return false, so they reach the parent unhandled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            int index = itemViews.IndexOf(source as AIHintItemView);
            switch (e.Key.KeyPressedName)
            {
                case "Return":
                    // Passes whatever GetData returns for the chip to ActionHandler.LaunchVoiceApp
                    // and consumes the key.
                    ActionHandler.LaunchVoiceApp(itemViews[index].GetData());
                    return true;
                case "Left":
                    if (index > 0)
                    {
                        SetFocus(index - 1);
                        return true;
                    }
                    break;
                case "Right":
                    // Right on the last chip also falls through to false; for example, with three
                    // chips, Right on index 2 goes to the parent.
                    if (index < itemViews.Count - 1)
                    {
                        SetFocus(index + 1);
                        return true;
                    }
                    break;
            }
            return false;
        }
    }
}
