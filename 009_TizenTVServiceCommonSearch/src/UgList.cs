/*
 * Adds click and focus behaviour to a content list of UgModel items. A click reads the model
 * through the list's DataBridge and records the KPI exit method. It then runs ItemClickAction at
 * once, or, when the parental adult lock applies, opens the "pippopup" popup and waits for the
 * COMMONSEARCH_PINS_CORRECT event before running it. Focus changes build a voice guide string from
 * a one-time landing prefix, a one-time move-in text and the item's own TTS text. ItemClickAction
 * either deep links into the content provider app or opens the detail view.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class UgList : ContentListBase
    {
        /// <summary>
        /// Index of the item last clicked or focused; PipCorrect reads the model at this index.
        /// </summary>
        private int currentItemIndex;

        public UgList(string listName) : base(listName)
        {
            SearchLogger.Log("---start---");
            list.ListEvent += OnListEvent;
            list.ItemClickEvent += List_ItemClickEvent;
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Constructor(default)
        /// </summary>
        public UgList() : base("uglist")
        {
            SearchLogger.Log("---start---");
            list.ListEvent += OnListEvent;
            list.ItemClickEvent += List_ItemClickEvent;
            SearchLogger.Log("---end---");
        }

        #region Event handlers
        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            // Long-press executes are ignored entirely, before any logging.
            if (e.Type == "LongPressExecute")
            {
                return;
            }
            SearchLogger.Log("-----start");
            try
            {
                var sendList = sender as NList;
                if (sendList != null)
                {
                    currentItemIndex = e.ItemIndex;
                    UgModel model;
                    // A negative item index, or an item that is not a UgModel, ends the click with
                    // only a log.
                    if (currentItemIndex >= 0)
                    {
                        var data = (sendList.GetBridge() as DataBridge)?.GetData(currentItemIndex);
                        model = data as UgModel;
                        if (model != null)
                        {
                            KpiLogger.Instance.pgExitMethod = "select";
                        }
                        else
                        {
                            SearchLogger.Log("----- item model == null, return");
                            return;
                        }
                    }
                    else
                    {
                        SearchLogger.Log("----- item model == null, return");
                        return;
                    }

                    // Either the single rating value or the multi-rating JSON string can trigger
                    // the adult lock.
                    if (ParentLockPluginWrapper.Instance.CheckAdultLock(model.originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(model.originalMultiRatingJsonString))
                    {
                        // Any handler still waiting from an earlier click is removed first, so
                        // only one deferred action is registered. The handler also removes itself
                        // when it fires, which makes it one-shot.
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        //wait for pins correct event
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (object o) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);

                            // The model is captured from this click, so the action runs for the
                            // item that was clicked, even if focus moves to another item before
                            // the event arrives.
                            ItemClickAction(model);
                        });

                        PopupManager.Instance.CreatePopup("pippopup", "");
                    }
                    else
                    {
                        ItemClickAction(model);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lock checks, the event setup or the launch are logged and
                // swallowed, so the handler still returns normally.
                SearchLogger.Log("Catch Exception : " + ex);
            }
            SearchLogger.Log("-----end");
        }

        private void OnListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            if (e.EventType == NList.ListEventType.Focus)
            {
                var bridge = list.GetBridge() as DataBridge;
                if (bridge == null)
                {
                    return;
                }
                // param[3] is taken as the item index to read from the bridge. A -1 in param[2] or
                // param[3] skips both the announcement and the index update.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("Current focused ItemIndex = " + e.param[3]);
                    currentItemIndex = e.param[3];
                    var ttsText = "";
                    // This shared flag is cleared on first use, so only the first focus after
                    // arriving on the landing page gets the prefix, followed by a comma.
                    if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                    {
                        StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                        ttsText += this.firstInLandingPageTtsPrefix + ',';
                    }
                    // The move-in text is added once, then the flag is cleared so that later focus
                    // moves in this list speak only the item.
                    if (this.isFirstFocusAfterMoveIn)
                    {
                        ttsText += this.MoveInTtsText();
                        SearchLogger.Log("tts:" + ttsText);
                        this.isFirstFocusAfterMoveIn = false;
                    }
                    // An item that is not a BaseModel adds nothing, because the null-conditional
                    // yields null and string concatenation treats null as empty.
                    ttsText += (bridge.GetData(currentItemIndex) as BaseModel)?.GetTtsText();
                    SearchLogger.Log("tts:" + ttsText);
                    FunctionProvider.Instance.VoiceGuide(ttsText);
                }
            }
            SearchLogger.Log("---end---");
        }

        private void ItemClickAction(UgModel model)
        {
            if (model == null)
            {
                SearchLogger.Log("----- item model == null, return");
                return;
            }
            SearchLogger.Log("-----ug content item clicked, deeplink to ugdetail ... contentID = " + model?.contentID);
            // ONE_CP_ONE_OPTION items launch the provider's app with its deeplink URL and type as
            // payload. Every other available type opens the detail view by contentID.
            if (model?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
            {
                SearchLogger.Log("----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : " + model?.programCpAppId);
                RunDetail.Instance.LaunchAppWithPayLoad(model?.programCpAppId, model?.programDeeplinkUrl, model?.type );
            }
            else
            {
                string contentId = model?.contentID;
                SearchLogger.Log("----- " + model?.availableType + " , DEEPLINK to ContentsBrowserDetail , contentID : " + contentId);
                DHDetailView.Instance.Launch(contentId);
            }
        }
        #endregion

        #region Pip callback
        /// <summary>
        /// Runs the click action for the model at currentItemIndex, the item last clicked or
        /// focused. A missing DataBridge or an item that is not a UgModel does nothing.
        /// </summary>
        private void PipCorrect(object para)
        {
            SearchLogger.Log("-----start");
            var bridge = list.GetBridge() as DataBridge;
            if (bridge != null)
            {
                var model = bridge?.GetData(currentItemIndex) as UgModel;
                if (model != null)
                {
                    ItemClickAction(model);
                }
            }
            SearchLogger.Log("-----end");
        }
        #endregion

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("-----start");
            // Only an explicit dispose detaches the two handlers that the constructors attached,
            // and it does so before the base dispose runs.
            if (type == DisposeTypes.Explicit)
            {
                list.ListEvent -= OnListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;

            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }
    }
}
