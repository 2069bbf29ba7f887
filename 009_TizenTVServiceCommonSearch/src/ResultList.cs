/*
 * Shows one row of search results on top of ContentListBase and reacts to its list's click and
 * focus events. A click looks up the item's BaseModel through the list bridge and sends a
 * selection KPI. It may then switch the view to per-category results before opening the item's
 * detail. A focus change starts a 200 ms timer whose tick reads the focused item aloud, with
 * search and category phrases in front when flags in StateMachine and the base class are set. The
 * screen-position checks let CheckContentImpression report only fully visible items for impression
 * KPIs.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.Flux.SAF;
using TextResources = SearchTextResources.TextResources;
using Window = Tizen.NUI.Window;


using static Tizen.TV.Service.CommonSearch.KpiLogger;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// ResultList for displaying search result
    /// </summary>
    internal class ResultList : ContentListBase
    {
        /// <summary>
        /// Pending timer for the spoken guide, or null when none is pending. It is created on a
        /// focused item and released either by its own tick or by an explicit Dispose.
        /// </summary>
        private Tizen.NUI.Timer ttsSendTimer;

        /// <summary>
        /// constructor of ResultList.
        /// </summary>
        public ResultList() : base("")
        {
            SearchLogger.Log("---start---");

            // Both handlers are removed again in Dispose, but only when it is called explicitly.
            list.ListEvent += List_ListEvent;
            list.ItemClickEvent += List_ItemClickEvent;

            SearchLogger.Log("---end---");
        }

        /// <param name="listName">layout name</param>
        public void SetListName(String listName)
        {
            // One base name sets the names of three views, e.g. "movie" gives "movie_Layout",
            // "movie_bg_layout" and "movie".
            this.Name = listName + "_Layout";
            rootLayout.Name = listName + "_bg_layout";
            list.Name = listName;
        }

        /// <summary>
        /// The item count is read from group 0, but the data is fetched by ItemIndex alone, so the
        /// group index is only passed on to the KPI.
        /// </summary>
        private void List_ItemClickEvent(object sender, ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start e.Type = " + e.Type);
            SearchLogger.Log("-----start e.GroupIndex = " + e.GroupIndex);
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex);
            SearchLogger.Log("-----:" + list.Name); // for debug
            // Nothing can be looked up until the bridge exists and holds at least one item, so
            // clicks that arrive before the data are ignored.
            if (listBridge == null || listBridge.GetItemCount(0) < 1)
            {
                SearchLogger.Log("-----error! bridge is null or not receive data yet");
                return;
            }
            else
            {
                BaseModel currentModel = listBridge.GetData(e.ItemIndex) as BaseModel;
                if (currentModel == null)
                {
                    SearchLogger.Log("curModel is null");
                    return;
                }
                //Send KPI
                KpiLogger.Instance.SendSelectItemKpi(currentModel, e.GroupIndex, e.ItemIndex, "n");

                // The click first asks for the per-category view only when the full search result
                // view is showing and that view is not yet shown. The detail still opens in either
                // case.
                if (!StateMachine.SearchResultViewState.isEachCategoryShown &&
                    StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
                { // from full search result
                    SearchLogger.Log("");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_EACH_CATEGORY, null);
                }

                // This runs after the KPI and any view switch, with the clicked item's index.
                RunDetail.Instance.ItemClickedImpl(currentModel, e.ItemIndex);
            }
        }

        /// <summary>
        /// Focus on a real item (current group and item indexes not -1) arms the spoken guide when
        /// TTS is on, and scrolling hides the thumbnail info toast. A focus event with -1 indexes
        /// does nothing in this branch but still reaches ListEventHandler below.
        /// </summary>
        private void List_ListEvent(object sender, ListEventArgs e)
        {
            SearchLogger.Log("-----e.EventType:" + e.EventType);

            if (e.EventType == ListEventType.LIST_ITEM_FOCUSED && (e.param[2] != -1 && e.param[3] != -1))
            {
                SearchLogger.Log("-----pre focus group index e.param[0]=" + e.param[0]); // negative number if there's no preFocus
                SearchLogger.Log("-----pre focus item index  e.param[1]=" + e.param[1]); // negative number if there's no preFocus
                SearchLogger.Log("-----current focus group index e.param[2]=" + e.param[2]);
                SearchLogger.Log("-----current focus item index  e.param[3]=" + e.param[3]);

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    SearchLogger.Log("support tts");
                    // If a timer is already pending, its interval is set again instead of making a
                    // second timer, so at most one read is queued at a time.
                    if (ttsSendTimer != null)
                    {
                        ttsSendTimer.Interval = 200;
                    }
                    else
                    {
                        SearchLogger.Log("create ttsSendTimer for 200ms");
                        ttsSendTimer = new Tizen.NUI.Timer(200);
                        ttsSendTimer.Tick += ttsSendTimerTick;
                        ttsSendTimer.Start();
                    }
                }
                else
                {
                    SearchLogger.Log("does not support tts");
                }
            }
            else if (e.EventType == ListEventType.LIST_SCROLLED)
            {
                ThumbInfoToastView.Instance.HideInfo();
            }
            // This check is separate from the branches above, so listeners hear every item focus,
            // group focus and item unfocus.
            if (e.EventType == ListEventType.LIST_ITEM_FOCUSED ||
                e.EventType == ListEventType.LIST_GROUP_FOCUSED ||
                e.EventType == ListEventType.LIST_ITEM_UNFOCUSED)
            {
                ListEventHandler?.Invoke();
            }

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// The one-shot timer is released first, so the next focus creates a fresh one, and only
        /// then is the item spoken. Returning false also tells the NUI timer not to repeat.
        /// </summary>
        private bool ttsSendTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            SearchLogger.Log("ttsSendTimer is timeout for 200ms, tts sendding.");

            if (ttsSendTimer != null)
            {
                ttsSendTimer.Stop();
                ttsSendTimer.Tick -= ttsSendTimerTick;
                ttsSendTimer.Dispose();
                ttsSendTimer = null;
            }

            VoiceGuide();
            return false;
        }

        private void VoiceGuide()
        {
            // The group index is discarded; as in the click path, the model is looked up by item
            // index alone.
            list.GetFocusedItemIndex(out var _, out var itemIndex);

            var model = listBridge.GetData(itemIndex) as BaseModel;
            if (model == null)
            {
                SearchLogger.Log("-----model == null, return !!! ");
                return;
            }
            string ttsText = "";
            // The first read after entering a result set gets a prefix of the result label, the
            // keyword label and the typed keyword. The flag is then cleared so later focuses skip
            // it; e.g. with keyword news the text starts "<results>, <keyword label>, news, ".
            if (StateMachine.SearchResultViewState.isFirstInThisResult == true)
            {
                SearchLogger.Log("read first enter tts");
                ttsText += TextResources.Resources.COM_SEARCH_RESULTS + ", " + TextResources.Resources.COM_TV_SEARCH_KEYWORD + ", " + StateMachine.EntryViewState.inputKeyword + ", ";
                StateMachine.SearchResultViewState.isFirstInThisResult = false;
            }
            // isFirstFocusAfterMoveIn comes from the base class. When it is set, the category
            // phrase is added once and the flag is cleared.
            if (isFirstFocusAfterMoveIn)
            {
                SearchLogger.Log("category changed, read category tts");
                ttsText += MoveInTtsText();
                isFirstFocusAfterMoveIn = false;
            }
            // The item's own text always comes last, after any prefixes.
            ttsText += model.GetTtsText();
            FunctionProvider.Instance.VoiceGuide(ttsText, false);
        }

        /// <summary>
        /// Dispose the contents from the DALI resources.
        /// </summary>
        /// <param name="type"> true, if dispose is called from Dispose(). </param>
        /// <since_tizen> 4 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second Dispose.
            if (this.Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            // Event handlers and the timer are released only on explicit disposal. The base class
            // disposes last, so the list is still alive while the handlers are detached.
            if (type == DisposeTypes.Explicit)
            { // unregist callback
                list.ListEvent -= List_ListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
                if (ttsSendTimer != null)
                {
                    ttsSendTimer.Stop();
                    ttsSendTimer.Tick -= ttsSendTimerTick;
                    ttsSendTimer.Dispose();
                    ttsSendTimer = null;
                }
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Check the whole list is fully showing or not
        /// </summary>
        public Boolean CheckRowFullyShow()
        {
            Boolean returnValue = false;
            try
            {
                // These locals hide the base fields. The vertical check uses this component's own
                // screen position and the list's height.
                var rootLayout = this as View;
                var list = this.list as View;
                if (rootLayout != null && list != null && list.Visibility)
                {
                    // Both edges allow 10 pixels of slack. With a 1080-high window, Y = -5 and
                    // list height 1090, the checks -5 >= -10 and 1085 <= 1090 both pass, so the
                    // row counts as fully shown.
                    returnValue = (rootLayout.ScreenPosition.Y >= -10f) && (rootLayout.ScreenPosition.Y + list.SizeHeight <= Window.Instance.Size.Height + 10);
                }
            }
            catch (Exception e) 
            {
                // Any exception while reading positions is logged, and the row then counts as not
                // fully shown.
                SearchLogger.E("[KPI] error message is: " + e.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// This is the horizontal check for one item in group 0. An item whose view is not loaded
        /// counts as not shown.
        /// </summary>
        private Boolean CheckItemFullyShow(int index)
        {
            var itemView = list.GetLoadedItemView(0, index);
            if (itemView == null)
            {
                return false;
            }
            Boolean returnValue = false;
            try
            {
                Position2D position = (Position2D)itemView.ScreenPosition;
                Size size = itemView.Size;
                if (position != null && size != null)
                {
                    // The same 10 pixels of slack apply: with window width 1920, X = 1800 and
                    // width 130, the right edge is 1930 <= 1930, so the item is fully shown.
                    returnValue = (position.X >= -10) && (position.X + size.Width <= Window.Instance.Size.Width + 10);
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("[KPI] error message is: " + e.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Check the fully showing item, and return item's detail info
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData, string group_title, string group_tag, string group_pos)
        {
            // For each fully visible item, an entry keyed by search_id is added to contentData.
            // Entries already in the dictionary stay, and a repeated search_id overwrites its
            // entry.
            if (list == null)
            {
                return;
            }
            DataBridge bridge = list.GetBridge() as DataBridge;
            if (bridge == null)
            {
                return;
            }
            // Only group 0 is scanned.
            int itemCount = bridge.GetItemCount(0);
            for (var j = 0; j < itemCount; j++)
            {
                if (CheckItemFullyShow(j))
                {
                    BaseModel bm = (list.GetBridge() as DataBridge).GetData(j) as BaseModel;
                    // Items with no model or with an empty search_id are skipped.
                    if (!string.IsNullOrEmpty(bm?.search_id))
                    {
                        // entity_pos is 1-based over the group, e.g. the third of 12 items gives
                        // "3/12".
                        contentData[bm.search_id] = new Dictionary<KpiKey, string>() {
                            { KpiKey.entity_id, bm.search_id },
                            { KpiKey.entity_pos, (j + 1) + "/" + itemCount },
                            { KpiKey.group_title,group_title },
                            { KpiKey.group_tag, group_tag },
                            { KpiKey.group_pos, group_pos }
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Raised after item focus, group focus and item unfocus events; it may be left null.
        /// </summary>
        public delegate void ListEventDelegator();
        public ListEventDelegator ListEventHandler;
    }

}
