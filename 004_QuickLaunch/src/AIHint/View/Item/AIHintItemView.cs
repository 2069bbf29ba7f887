/*
 * Shows one hint as a quoted phrase centred on a plate image inside a button, and switches text
 * colour and plate image between a focused and an unfocused look. The constructor builds the view
 * tree once; SetItemData then fills in the text, sizes every layer from the text width and applies
 * the disabled look. Focus callbacks and hover events both go through the same two helpers, so
 * pointer and key navigation look the same. SetItemData must run before the item is hovered or
 * focused, because those paths read itemData.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig.Element;
using QuickLaunch.AIHint.View.Model;
using QuickLaunch.System;

namespace QuickLaunch.AIHint.View.Item
{
    class AIHintItemView : ButtonBase
    {
        Layout rootLayout;
        TextBox mainText;
        Layout newLayout;
        ImageBox focusedImage;

        AIHintItem itemData;

        public AIHintItemView(string preset = "C_ButtonBasicText_01", string name = null, CapsuleTypes capsuleType = CapsuleTypes.LevelUp) : base(preset, name, capsuleType)
        {
            CreateUI();
            UpdateLayout();
        }

        /// <summary>
        /// Hover is unsubscribed only on explicit disposal; the Disposed check stops a second call
        /// from running the base disposal again.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
                return;

            if(type == DisposeTypes.Explicit)
            {
                HoverEvent -= OnHoverEvent;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Each layer gets the text's width plus 6 units, so a text 20 units wide makes the button,
        /// both layouts and the plate 26 wide, leaving 3 units beside the centred text on each
        /// side. The plate is reset to the unfocused image, so new data always starts unfocused.
        /// </summary>
        public void SetItemData(AIHintItem itemData)
        {
            this.itemData = itemData;
            focusedImage.ResourceUrl = GetUnfocusedResourcePath();
            // The phrase is shown inside typographic quotation marks.
            mainText.Text = "“" + itemData.Data + "”";
            UnitSizeWidth = mainText.UnitSizeWidth + 6;
            rootLayout.UnitSizeWidth = mainText.UnitSizeWidth + 6;
            newLayout.UnitSizeWidth = mainText.UnitSizeWidth + 6;
            focusedImage.UnitSizeWidth = mainText.UnitSizeWidth + 6;
            SetDisable(itemData.Disable);
            UpdateLayout();
        }

        /// <summary>
        /// A disabled hint is only dimmed to 80% opacity; nothing here stops it from taking focus
        /// or hover.
        /// </summary>
        void SetDisable(bool disable)
        {
            Opacity = (disable) ? 0.8f : 1.0f;
        }

        public string GetData()
        {
            return itemData.Data;
        }

        /// <summary>
        /// Tree: rootLayout (absolute, 8 units high) holds newLayout with the plate image, and
        /// mainText; both image and text are centred on their parents.
        /// </summary>
        void CreateUI()
        {
            rootLayout = new Layout(LayoutTypes.Absolute);
            rootLayout.UnitSizeHeight = 8;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Add(rootLayout);

            newLayout = new Layout(LayoutTypes.Auto);
            newLayout.UnitSizeHeight = 8;
            newLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.Add(newLayout);

            focusedImage = new ImageBox();
            focusedImage.UnitSizeHeight = 8;
            focusedImage.ParentOrigin = ParentOrigin.Center;
            focusedImage.PivotPoint = PivotPoint.Center;
            focusedImage.PositionUsesPivotPoint = true;
            newLayout.Add(focusedImage);

            mainText = new TextBox("C_TextBoxSingleLine_01");
            mainText.UnitSize = new UnitSize(0, 8);
            mainText.OverflowOption = 3;
            mainText.PointSize = Constant.T28;
            mainText.TextWeight = "QuavilorOneUI_600";
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            mainText.HorizontalAlign = HorizontalAlignment.Center;
            mainText.VerticalAlign = VerticalAlignment.Center;
            mainText.ParentOrigin = ParentOrigin.Center;
            mainText.PivotPoint = PivotPoint.Center;
            mainText.PositionUsesPivotPoint = true;
            rootLayout.Add(mainText);

            // Focused items grow to 110% on all three axes.
            State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Scale", new Vector3(1.1f, 1.1f, 1.1f));

            // The button's own background plate, when the preset has one, is recoloured and loses
            // both shadows in every state.
            if (GetElement("Background") is UIPlate uiPlate)
            {
                uiPlate.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic250";
                uiPlate.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
                uiPlate.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
            }

            // The text is raised last so it draws above the plate image added earlier in the same
            // tree.
            mainText.RaiseToTop();
            HoverEvent += OnHoverEvent;
        }

        /// <summary>
        /// Only the first touch point is read. Started applies the focused look, Leave and
        /// Interrupted restore the unfocused one, and any other state changes nothing. Returning
        /// false leaves the event unconsumed.
        /// </summary>
        bool OnHoverEvent(object source, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            PointStateType state = e.Hover.GetState(0);
            Log.E($"{itemData.Data} : {state}");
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

        void SetFocusedUI()
        {
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            focusedImage.ResourceUrl = GetFocusedResourcePath();
        }

        void SetUnFocusedUI()
        {
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            focusedImage.ResourceUrl = GetUnfocusedResourcePath();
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
        /// High-contrast items use the accessibility plate variants; both helpers choose by the
        /// same IsHighContrast flag.
        /// </summary>
        string GetFocusedResourcePath()
        {
            if (itemData.IsHighContrast)
                return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_acc_focused.9");

            return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_focused.9");
        }

        string GetUnfocusedResourcePath()
        {
            if (itemData.IsHighContrast)
                return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_acc_unfocused.9");

            return ResourceUtil.GetResourcePathOnlyPng("quicklaunch_hint_plate_unfocused.9");
        }
    }
}
