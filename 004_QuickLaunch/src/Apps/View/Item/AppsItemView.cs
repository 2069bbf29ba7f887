/*
 * Draws one quick-launch button as a centered icon above a same-size plate image, and swaps both
 * images between focused and unfocused versions. SetItemData must run first. It stores the
 * AppsItem that every later focus, hover and getter call reads, shows the unfocused pair and dims
 * a disabled item. Framework focus changes and hover start, leave or interrupt events all go
 * through the same two swap methods. The plate image follows the item's high-contrast flag each
 * time it is swapped.
 */
using System.Collections.Generic;
using QuickLaunch.Apps.Model;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.Apps.View.Item
{
    class AppsItemView : ButtonBase
    {
        private Layout rootLayout;
        private ImageBox mainImage;
        private ImageBox focusImage;

        private AppsItem itemData;

        private Timer effectTimer;

        /// <summary>
        /// Sizes the button to a square of ViewConstants.ItemSize units. The child views are built
        /// and laid out before any item data exists, so image URLs stay empty until SetItemData.
        /// </summary>
        public AppsItemView(string preset = "C_ButtonBasicIcon_01", string name = null) : base(preset, name)
        {
            this.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);

            CreateTimer();
            CreateUI();

            UpdateLayout();
        }

        public void SetItemData(AppsItem itemData)
        {
            this.itemData = itemData;
            mainImage.ResourceUrl = itemData.UnFocusedIcon;

            focusImage.ResourceUrl = GetUnfocusedResourcePath();
            SetDisable(itemData.Disable);
        }

        /// <summary>
        /// Returns at once if already disposed. The hover handler is detached only on explicit
        /// disposal, before the base class releases the view.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed) return;

            if (type == DisposeTypes.Explicit)
            {
                this.HoverEvent -= OnHoverEvent;
            }

            base.Dispose(type);
        }

        private void SetDisable(bool disable)
        {
            // A disabled item stays in the list but is drawn at half opacity; enabled items are
            // fully opaque.
            this.Opacity = disable ? 0.5f : 1.0f;
        }

        public AppsItemName GetAppsItemName()
        {
            return itemData.ItemName;
        }
        
        public Dictionary<string, string> GetDeeplinks()
        {
            return itemData.Deeplinks;
        }

        private void CreateTimer()
        {
            effectTimer = new Timer(ViewConstants.PeriodAnimation);
        }

        private void CreateUI()
        {
            rootLayout = new Layout(LayoutTypes.Linear);
            rootLayout.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            this.Add(rootLayout);

            mainImage = new ImageBox();
            // The icon is two units smaller than the centered plate, so the plate shows around its
            // edges.
            mainImage.UnitSize = new UnitSize(ViewConstants.ItemSize - 2, ViewConstants.ItemSize - 2);
            mainImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            mainImage.PivotPoint = Tizen.NUI.PivotPoint.Center;
            mainImage.PositionUsesPivotPoint = true;
            rootLayout.Add(mainImage);

            focusImage = new ImageBox();
            focusImage.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            focusImage.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            focusImage.PivotPoint = Tizen.NUI.PivotPoint.Center;
            focusImage.PositionUsesPivotPoint = true;
            // The plate is added after the icon, so the icon must be raised above it afterwards to
            // stay visible.
            rootLayout.Add(focusImage);

            // In the normal-focused state the whole button scales to 1.2 times its size.
            State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Scale", new Vector3(1.2f, 1.2f, 1.2f));

            // If the preset has a background plate, it gets a fixed color chip and both shadows
            // are switched off in every state.
            var bg = GetElement("Background") as UIPlate;
            if (bg != null)
            {
                bg.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic2100";
                bg.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
                bg.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
            }
            
            // Move to top for icon
            mainImage.RaiseToTop();

            HoverEvent += OnHoverEvent;
        }

        /// <summary>
        /// Uses only the first touch point. Started shows the focused images, Leave and Interrupted
        /// restore the unfocused ones, and other states change nothing. Returning false leaves the
        /// event unconsumed.
        /// </summary>
        private bool OnHoverEvent(object source, HoverEventArgs e)
        {
            PointStateType state = e.Hover.GetState(0);

            Log.E($"{itemData.ItemName} : {state}");

            switch (state)
            {
                case PointStateType.Started:
                    SetFocusedUI();
                    break;
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                    SetUnFocusedUI();
                    break;
            }

            return false;
        }

        private void SetFocusedUI()
        {
            mainImage.ResourceUrl = itemData.FocusedIcon;
            focusImage.ResourceUrl = GetFocusedResourcePath();
        }

        private void SetUnFocusedUI()
        {
            mainImage.ResourceUrl = itemData.UnFocusedIcon;
            focusImage.ResourceUrl = GetUnfocusedResourcePath();
        }

        public override void OnFocusGained()
        {
            SetFocusedUI();
        }

        public override void OnFocusLost()
        {
            SetUnFocusedUI();
        }

        /// <summary>
        /// Returns the accessibility plate when the item's IsHighContrast flag is set, so a changed
        /// flag takes effect at the next focus or hover change.
        /// </summary>
        private string GetFocusedResourcePath()
        {
            if (itemData.IsHighContrast == true)
            {
                return System.ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_acc_focused");
            }
            return System.ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_focused");
        }

        private string GetUnfocusedResourcePath()
        {
            if (itemData.IsHighContrast == true)
            {
                return System.ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_acc_unfocused");
            }
            return System.ResourceUtil.GetResourcePathWithRoot("quicklaunch_button_plate_unfocused");
        }
    }
}
