/*
 * Builds a horizontal list of recent search keywords inside a fixed-height vertical layout and
 * connects its list events to voice guidance and search actions. The constructor creates
 * rootLayout and the ListH, attaches a HistoryBridge that starts with an empty item list and is
 * handed out by GetBridge, and subscribes the two handlers. Focus moves are remembered in
 * focusIndex, which SetFocusToFirstItem and SetFocusToLastItem preset and SetFocusToList applies.
 * On each move the handler builds one spoken string, adding the history category and keyword count
 * only on the first move after the list is initialised. Clicks either put a text keyword into the
 * search entry, rerun a stored voice query, or open a clear-all confirmation popup.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using TTRConstants = SearchTextResources.TextResources;
using Tizen.TV.Service.Flux.SAF;

using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Recent search keyword list class.
    /// </summary>
    internal class RecentSearchKeywordList : Component
    {
        /// <summary>
        /// Represents the LAYOUT_H.
        /// </summary>
        public static readonly int LAYOUT_H = CommonDefine.RECENT_KEYWORD_LIST_H;
        /// <summary>
        /// Top padding given to rootLayout so the list sits below its upper edge.
        /// </summary>
        private static readonly int LAYOUT_TOP_PADDING = 3;

        /// <summary>
        /// Unit height of the ListH; the two gaps below set its title-to-items spacing and the
        /// spacing between neighbouring items.
        /// </summary>
        private static readonly int LIST_H = 16;
        private static readonly int LIST_TITLE_GAP = 2;
        private static readonly int LIST_ITEM_GAP = 2;

        // List position info.
        private static readonly ushort LIST_LEFT_PADDING = 25;
        /// <summary>
        /// Horizontal padding of the list, passed to Extents as start and end with zero top and
        /// bottom.
        /// </summary>
        private static readonly ushort LIST_RIGHT_PADDING = 8;

        /// <summary>
        /// rootLayout and list are created in the constructor and are unparented and disposed in
        /// Dispose, but only on explicit disposal.
        /// </summary>
        private Layout rootLayout = null;
        private ListH list = null;
        /// <summary>
        /// Data source shared with the list; GetBridge hands it out, and both handlers read view
        /// types and models from it by index.
        /// </summary>
        private HistoryBridge bridge = null;

        /// <summary>
        /// True until the first voiced focus move after OnInit; while true, that move's spoken text
        /// includes the category announcement and keyword count.
        /// </summary>
        private bool isFirstIn = true;
        /// <summary>
        /// Item index that SetFocusToList focuses; updated on every voiced move and preset by the
        /// SetFocusTo*Item methods.
        /// </summary>
        private int focusIndex = 0;

        /// <summary>
        /// The first In Landing Page TTS Prefix property.
        /// </summary>
        public string firstInLandingPageTtsPrefix = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        public RecentSearchKeywordList()
        {
            SearchLogger.Log("---start---");

            // Vertical container of fixed height LAYOUT_H that fills the parent's width; the list
            // is its only child.
            rootLayout = new Layout(LayoutTypes.VerticalLayout)
            {
                UnitSizeHeight = LAYOUT_H
            };
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentUnit;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.Align = Aligns.HorizontalCenter;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Padding.Left = 0;
            rootLayout.LayoutParam.Padding.Top = LAYOUT_TOP_PADDING;
            Add(rootLayout);

            list = new ListH("P_ListH_01")
            {
                Name = "RecentSearchKeywordList",
                UnitSizeHeight = LIST_H,
                ColumnGap = LIST_ITEM_GAP,
                TitleGap = LIST_TITLE_GAP,
                Padding = new Extents(LIST_LEFT_PADDING, LIST_RIGHT_PADDING, 0, 0),
            };
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentUnit;
            list.ClippingEnabled = false;
            list.PressFeedbackEnabled = true;
            list.SubtitleMotionType = "PushKeep";
            list.BounceBackEnabled = false;
            list.Focusable = true;
            // The bridge starts with an empty item list, so entries reach the list only through
            // the object returned by GetBridge.
            bridge = new HistoryBridge(new List<object>());
            list.SetBridge(bridge);
            // Both handlers are removed again in Dispose before the list is disposed.
            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;
            rootLayout.Add(list);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Override the UpdateLayout method.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            // Width flows down from this component to rootLayout, and after layout the height
            // flows back up, so the component takes rootLayout's fixed height.
            rootLayout.UnitSizeWidth = UnitSizeWidth;
            rootLayout.UpdateLayout();

            UnitSizeHeight = rootLayout.UnitSizeHeight;
        }

        /// <summary>
        /// To get Bridge.
        /// </summary>
        /// <returns>Return bridge.</returns>
        public HistoryBridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// To set focus to the first item.
        /// </summary>
        public void SetFocusToFirstItem()
        {
            SearchLogger.Log("-----start");
            // Only stores the index; focus does not move until SetFocusToList is called.
            focusIndex = 0;
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// To set focus to the last item.
        /// </summary>
        public void SetFocusToLastItem()
        {
            SearchLogger.Log("-----start");
            // Uses the keyword count as the index, so with 4 keywords focusIndex becomes 4, the
            // position right after the last keyword index 3.
            focusIndex = RecentKeywordCollection.Instance.GetKeywordsCount();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// To set focus to the list.
        /// </summary>
        public void SetFocusToList()
        {
            SearchLogger.Log("-----start");
            // Focuses group 0 at the stored index, matching the group and item pair the move
            // handler reads from param[2] and param[3].
            list.SetFocusTo(0, focusIndex);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Handles List_ListEvent call.
        /// </summary>
        private void List_ListEvent(object sender, ListEventArgs e)
        {
            // Any open thumbnail info toast is hidden on every list event, whatever its type.
            ThumbInfoToastView.Instance.HideInfo();
            SearchLogger.Log("EventType = " + e.EventType);

            try
            {
                // OnInit re-arms the first-move announcement and makes the list focusable; OnReset
                // makes it unfocusable.
                if (e.EventType == ListEventType.OnInit)
                {
                    isFirstIn = true;
                    list.Focusable = true;
                }
                else if (e.EventType == ListEventType.OnReset)
                {
                    list.Focusable = false;
                }

                if (e.EventType == ListEventType.OnMove)
                {
                    // Only moves whose data[1] entry is non-null are voiced; the cast expects
                    // e.data to be an object array of at least two entries, and any failure lands
                    // in the catch below.
                    if (((object[])e.data)[1] != null)
                    {
                        SearchLogger.Log("e.data[0] : " + ((object[])e.data)[0]);
                        SearchLogger.Log("e.data[1] : " + ((object[])e.data)[1]);
                        SearchLogger.Log("e.param[0] : " + e.param[0]);
                        SearchLogger.Log("e.param[1] : " + e.param[1]);
                        SearchLogger.Log("e.param[2] : " + e.param[2]);
                        SearchLogger.Log("e.param[3] : " + e.param[3]);

                        // param[3] is the item index that now has focus, and param[2] is used as
                        // its group index.
                        focusIndex = e.param[3];

                        string tts = "";
                        // The flag lives in StateMachine and is also cleared by the selection
                        // list, so the prefix is spoken only by whichever list gets the first
                        // voiced move on the landing page.
                        if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                        {
                            StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                            tts += firstInLandingPageTtsPrefix + ",";
                        }

                        // Example: with 3 keywords the first move adds the history title, the
                        // category word, then "3 " and the plural word; with exactly 1 keyword the
                        // singular item word is used instead.
                        if (isFirstIn)
                        {
                            tts += TTRConstants.Resources.TV_SID_SEARCH_CBJUL_SEARCH_HISTORY + ","
                                + TTRConstants.Resources.COM_SID_CATEGORY + ",";
                            tts += RecentKeywordCollection.Instance.GetKeywordsCount().ToString() + " ";
                            if (RecentKeywordCollection.Instance.GetKeywordsCount() == 1)
                            {
                                tts += TTRConstants.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", "; //"%d Item, "
                            }
                            else
                            {
                                tts += TTRConstants.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                            }

                            SearchLogger.Log("tts:" + tts);

                            isFirstIn = false;
                        }

                        // The spoken name depends on the focused entry's view type: a keyword
                        // reads its text and the button word, the delete entry reads the clear-all
                        // text, and other types add nothing.
                        var viewType = bridge.GetItemViewType(e.param[2], e.param[3]);
                        if (viewType == "KEYWORD")
                        {
                            KeywordItemModel model = (KeywordItemModel)bridge.GetData(e.param[3]);
                            // model?.Text gives null for null data, which concatenates as empty,
                            // so the name part then begins with the comma.
                            tts += model?.Text + "," + TTRConstants.Resources.COM_TV_SID_BUTTON;
                        }
                        else if (viewType == "DELETE_BUTTON")
                        {
                            TipIconButtonItemModel model = (TipIconButtonItemModel)bridge.GetData(e.param[3]);
                            tts += TTRConstants.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL + ", " + TTRConstants.Resources.COM_TV_SID_BUTTON;
                        }

                        SearchLogger.Log("tts:" + tts);
                        // One voice-guide call per voiced move, carrying the prefix, the category
                        // part and the item name together.
                        FunctionProvider.Instance.VoiceGuide(tts);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed cast of e.data or a model, is only logged, so
                // that move simply goes unspoken.
                SearchLogger.E("Exception : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles List_ItemClickEvent call.
        /// </summary>
        private void List_ItemClickEvent(object sender, ItemClickEventArgs e)
        {
            // Only clicks raised by a ListH are handled; the view type is looked up with the
            // event's group and item index.
            if (sender is ListH)
            {
                SearchLogger.Log("focused item index = " + e.ItemIndex);

                string viewType = bridge.GetItemViewType(e.GroupIndex, e.ItemIndex);
                SearchLogger.Log("Clicked Item ViewType : " + viewType);
                switch (viewType)
                {
                    case "KEYWORD":
                        {
                            SearchLogger.Log("-----start");

                            // as yields null for non-keyword data, in which case the text branch
                            // runs with a null keyword.
                            var model = bridge.GetData(e.ItemIndex) as KeywordItemModel;
                            try
                            {
                                // Voice queries rerun through the voice interaction manager with
                                // their stored raw data; text queries mark the search as coming
                                // from history, put the text in the entry and then focus the
                                // entry, in that order.
                                if (model != null && model.isVoiceQuery == true)
                                {
                                    SearchLogger.Log("history data is Voice query.");
                                    VoiceInteractionMgr.Instance.RunVIFSearch(model.rawData);
                                }
                                else
                                {
                                    SearchLogger.Log("history data is text query.");
                                    StateMachine.EnterPointState.searchFromHistoryList = true;
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, model?.Text);
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY);
                                }
                            }
                            catch (Exception ex)
                            {
                                SearchLogger.Log("Catch Exception : " + ex);
                            }
                            // The KPI event is sent even if the search step threw; its position is
                            // one-based, so the first keyword is reported as 1.
                            KpiLogger.Instance.SendKpiEV007("recent", e.ItemIndex + 1, "on", model?.Text);
                            SearchLogger.Log("-----end");
                            break;
                        }
                    case "DELETE_BUTTON":
                        var deleteModel = bridge.GetData(e.ItemIndex) as TipIconButtonItemModel;
                        // Non-matching data or a disabled delete button does nothing; otherwise
                        // the confirmation popup opens instead of clearing directly.
                        if (deleteModel != null && deleteModel.disable == false)
                        {
                            PopupManager.Instance.CreatePopup("ask_clear_all_recent_searches_popup");
                            // The reported position is the keyword count plus one, e.g. 5 with 4
                            // keywords, placing the button after the last keyword.
                            KpiLogger.Instance.SendKpiEV007("remove", RecentKeywordCollection.Instance.GetKeywordsCount() + 1, "on", "na");
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// To dispose.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated calls return at once, so the children are never disposed twice.
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("-----start");

            // Handlers are unsubscribed before the children are detached and disposed, so no list
            // event reaches this object during teardown; base.Dispose runs for either disposal
            // type.
            if (type == DisposeTypes.Explicit)
            {
                list.ItemClickEvent -= List_ItemClickEvent;
                list.ListEvent -= List_ListEvent;

                list.Unparent();
                list.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// To check if this control is focused.
        /// </summary>
        /// <returns>Return the result value.</returns>
        public bool IsFocused()
        {
            int groupIndex;
            int itemIndex;
            // True only when both reported indices are non-negative; any negative index counts as
            // not focused.
            list.GetFocusedItemIndex(out groupIndex, out itemIndex);
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                SearchLogger.Log("focused groupIndex = " + groupIndex + ", itemIndex = " + itemIndex);
                return true;
            }
            return false;
        }
    }
}
