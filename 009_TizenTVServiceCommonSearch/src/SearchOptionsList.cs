/*
 * Shows a horizontal option list with a title, holding one Settings item whose icon depends on
 * whether the TV is a license model. The constructor builds a vertical layout and adds the ListH
 * to it. It then creates the model, wraps it in a SearchOptionsBridge and sets the title. The
 * list's focus event speaks the item through the voice guide, and its click event opens the
 * settings popup. SetFocus and IsFocused let the owner move focus into the list and check whether
 * it is there.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using TextResources = SearchTextResources.TextResources;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using System;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Options List
    /// </summary>
    internal class SearchOptionsList : Component
    {
        private static readonly int LIST_H = CommonDefine.SEARCH_OPTIONS_LIST_H;
        private static readonly int LIST_TITLE_GAP = 2;
        private static readonly ushort LIST_LEFT_PADDING = 11;
        private Tizen.TV.FLUX.Component.Layout rootLayout;
        protected ListH list;
        /// <summary>
        /// The bridge is built on this same list object, and the focus handler indexes into it
        /// directly. The two therefore see the same items in the same order.
        /// </summary>
        private List<object> data = new List<object>();
        SearchOptionsBridge bridge;

        /// <summary>
        /// constructor
        /// </summary>
        public SearchOptionsList() : base()
        {
            SearchLogger.Log("---start---");
            rootLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.Vertical);
            rootLayout.LayoutParam.Align = Aligns.CenterVertical;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Padding.Top = 0;
            this.Add(rootLayout);

            list = new ListH("P_ListH_01")
            {
                Name = "optionList",
                UnitSizeHeight = LIST_H,
                TitleGap = LIST_TITLE_GAP,
                Padding = new Extents(LIST_LEFT_PADDING, 0, 5, 0),
            };
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            list.ClippingEnabled = false;
            list.PressFeedbackEnabled = true;
            list.SubtitleMotionType = "PushKeep";
            list.BounceBackEnabled = false;

            rootLayout.Add(list);

            // License-model TVs get the 720p settings icon; all others get the default icon.
            var model = new SearchOptionModel()
            {
                viewType = CommonDefine.ItemViewType.SEARCH_OPTION_SETTINGS,
                name = "Settings",
                imageUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_SETTING_720P : ResourceManager.ICON_SEARCH_SETTING,
                text = TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS,
            };
            data.Add(model);

            bridge = new SearchOptionsBridge(data);
            // SetTitleText runs after SetBridge, so its title change notification is sent while
            // the bridge is already attached to the list.
            list.SetBridge(bridge);
            bridge.SetTitleText(TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION);

            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;
        }

        /// <summary>
        /// override the function
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
        }

        #region EventHandlers
        private void List_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            if (e.EventType == ListBase.ListEventType.Focus)
            {
                // param[3] is used as the index into data, so the spoken text is the option list
                // title, the item's text and the button word, separated by commas. A -1 in
                // param[2] or param[3] skips the speech.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    var ttsText = TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION + ", " + (data[e.param[3]] as SearchOptionModel)?.text + "," + TextResources.Resources.COM_TV_SID_BUTTON;
                    SearchLogger.Log("tts:" + ttsText);
                    FunctionProvider.Instance.VoiceGuide(ttsText);
                }
            }
        }
        private void List_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            // Item 0 is the Settings item, the only one added, so clicking it opens the settings
            // popup. The info toast is hidden on every click, whatever the index.
            if (e.ItemIndex == 0)
            {
                PopupManager.Instance.CreatePopup("setting_popup", "");
            }
            ThumbInfoToastView.Instance.HideInfo();
        }
        #endregion

        /// <summary>
        /// override the function
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            // Only an explicit dispose detaches the click handler and unparents and disposes the
            // list; any other dispose type goes straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                list.ItemClickEvent -= List_ItemClickEvent;

                list.Unparent();
                list.Dispose();
            }
            base.Dispose(type);
        }

        #region public functions
        public void SetFocus()
        {
            SearchLogger.Log("-----start");
            SearchLogger.Log(" Set Focus to option list view ");
            // Focuses group 0, item 0, which is the Settings item.
            list.SetFocusTo(0, 0);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// if focus is in list
        /// </summary>
        /// <returns></returns>
        public bool IsFocused()
        {
            int focusedGroupIndex;
            int focusedItemIndex;
#pragma warning disable CS0618 // Type or member is obsolete
            list.GetFocusedItemIndex(out focusedGroupIndex, out focusedItemIndex);
#pragma warning restore CS0618 // Type or member is obsolete

            // A negative index in either value reports no focus. When both are non-negative the
            // indices are logged and focus is reported.
            if (focusedGroupIndex >= 0 && focusedItemIndex >= 0)
            {
                SearchLogger.Log($"focused groupIndex = { focusedGroupIndex}, itemIndex = { focusedItemIndex}");
                return true;
            }
            return false;
        }
        #endregion
    }
}
