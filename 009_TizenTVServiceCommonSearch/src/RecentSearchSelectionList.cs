/*
 * Handles clicks and focus moves for the list of recent search selections, using a list and data
 * bridge inherited from ContentListBase. A click on a content item launches it directly or, for
 * game, program, channel and VC channel items behind an adult lock, opens a PIN popup and
 * registers a one-shot handler that launches the item once the PIN is confirmed. A click on the
 * delete entry opens the clear-all confirmation popup. Focus moves on the landing page update the
 * thumbnail info and speak a voice-guide string, adding the category title and item count on the
 * first move after entering the list.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Represents Recent Search Selection List.
    /// </summary>
    internal class RecentSearchSelectionList : ContentListBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RecentSearchSelectionList() : base("RecentSearchSelection")
        {
            SearchLogger.Log("---start---");
            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += OnListEvent;
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// List_ItemClickEvent event handler.
        /// </summary>
        private void List_ItemClickEvent(object sender, ItemClickEventArgs e)
        {
            // when long pressed, ignore hidden options(now send, remove).
            if (e.Type == "LongPressExecute") return;

            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex);
            // The item is read from the inherited list's bridge by index; it is null when that
            // bridge is not a DataBridge.
            var PressItemData = (list.GetBridge() as DataBridge)?.GetData(e.ItemIndex);
            if (PressItemData is BaseModel BMODEL)
            {
                // Game items check the game rating lock and open the game PIN popup; program and
                // channel items use the parental lock and another popup; other models launch
                // without any check.
                if( PressItemData is GameModel Game )
                {
                    bool adult = GHRatingLockPluginWrapper.Instance.CheckAdultLock(BMODEL.originalRatingValue);
                    if (adult)
                    {
                        // Any earlier handler for the PIN event is removed before registering, and
                        // the new handler removes itself before launching, so one correct PIN
                        // launches this item once.
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (object o) =>
                        {
                            SearchLogger.Log("Game Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                            RunDetail.Instance.LaunchSearchItem(BMODEL);
                        });
                        PopupManager.Instance.CreatePopup("game_pinpopup");
                        // Return so the item is not launched until the PIN is confirmed.
                        return;
                    }

                }
                else if(PressItemData is ProgramModel || PressItemData is ChannelModel || PressItemData is VCChannelModel)
                {
                    bool adult = ParentLockPluginWrapper.Instance.CheckAdultLock(BMODEL.originalRatingValue);
                    if (adult)
                    {
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (object o) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                            RunDetail.Instance.LaunchSearchItem(BMODEL);
                        });
                        PopupManager.Instance.CreatePopup("pippopup");
                        return;
                    }
                }
                RunDetail.Instance.LaunchSearchItem(BMODEL);
            }
            else
            {
                // Non-BaseModel data matters only when it is a SearchOptionModel whose view type
                // is the recent delete button.
                var clearAllModel = PressItemData as SearchOptionModel;
                if (clearAllModel != null && clearAllModel.viewType == CommonDefine.ItemViewType.RECENT_DELETE_BUTTON)
                {
                    PopupManager.Instance.CreatePopup("ask_clear_all_recent_selections_popup");
                }
            }

        }

        /// <summary>
        /// To dispose.
        /// </summary>
        protected override void Dispose(NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("-----start");
            // Only explicit disposal unsubscribes the handlers; everything else is left to
            // base.Dispose.
            if (type == NUI.DisposeTypes.Explicit)
            {
                list.ListEvent -= OnListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        private void OnListEvent(object sender, ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);

            // List.OnMove
            if (e.EventType == ListEventType.OnMove)
            {
                // Without a bridge there is nothing to read or speak, so the move is ignored.
                if (listBridge == null)
                {
                    return;
                }
                // Moves that report -1 as group or item index are skipped.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("Current focused ItemIndex = " + e.param[3]);
                    SearchLogger.Log("Current Show Type ==> " + StateMachine.SearchResultViewState.shownViewType);
                    // Info and voice updates happen only while the landing page is the shown view.
                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                    {
                        int itemidx = e.param[3];

                        //Text info setting
                        if (CommonFunction.IsLastInputDeviceRemoteControl())
                        {
                            // The last item of group 0 is treated as the clear-all entry: with 6
                            // items, index 5 clears the thumbnail info, while indexes 0 to 4 show
                            // their own model; this runs only when the last input came from the
                            // remote control.
                            if (itemidx == listBridge.GetItemCount(0) - 1)
                            {
                                ThumbInfoView.Instance.UpdateInfo(null); // dummy handling
                            }
                            else
                            {
                                ThumbInfoView.Instance.UpdateInfo(listBridge.GetData(itemidx) as BaseModel);
                            }
                        }

                        string tts = "";
                        if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                        {
                            StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                            tts += firstInLandingPageTtsPrefix + ",";
                        }
                        // The title of group 0 and the count from RecentSearchSelectionCollection
                        // are spoken only on the first move after entering; a count of 1 takes the
                        // singular item word, any other count the plural one.
                        if (isFirstFocusAfterMoveIn)
                        {
                            tts += listBridge.GetTitleText(0) + ","
                                + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ",";
                            tts += RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount().ToString() + " ";
                            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 1)
                            {
                                tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", "; // "%d Item, "
                            }
                            else
                            {
                                tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                            }

                            SearchLogger.Log("tts:" + tts);

                            isFirstFocusAfterMoveIn = false;
                        }

                        // The same last-index rule decides speech: the final entry is spoken as
                        // the clear-all button, others by their model's TTS text.
                        if (itemidx == listBridge.GetItemCount(0) - 1)
                        {
                            tts += SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL + ","
                                + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                        }
                        else
                        {
                            // A non-BaseModel entry gives null here, which adds nothing to the
                            // string.
                            tts += (listBridge.GetData(itemidx) as BaseModel)?.GetTtsText();
                        }
                        SearchLogger.Log("tts:" + tts);
                        FunctionProvider.Instance.VoiceGuide(tts);
                    }
                }
            }
            SearchLogger.Log("---end---");
        }
    }
}
