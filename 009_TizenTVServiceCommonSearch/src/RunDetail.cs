/*
 * Turns a clicked search result into an action: launching or deep-linking an app, opening the
 * store detail page, tuning a channel, opening the web browser or starting a media player for USB
 * content. ItemClickedImpl is the entry point. It checks the network, may post the selection to
 * the sentence API, records the item, and then asks IsLock whether to run the item now or wait for
 * a PIN popup whose correct-PIN event calls Run. Run hands the model to LaunchSearchItem on the
 * shared Instance, which switches on model.type and calls the launch helpers below. After any
 * branch, LaunchSearchItem also restores AOV window state and sets the launchFromAOV flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.DownloadableApplications;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds no instance fields, only constants. Work is reached either through the static Instance
    /// or through the static builder and player methods, so every call works on the same global
    /// StateMachine, FunctionProvider and EventMediator state.
    /// </summary>
    class RunDetail
    {
        /// <summary>
        /// Shared instance that Run uses to reach LaunchSearchItem, including when Run is called
        /// later from a PIN-popup callback.
        /// </summary>
        public static readonly RunDetail Instance = new RunDetail();

        /// <summary>
        /// Values sent in the source_type extra to the media players; PlayPhoto and PlayVideo both
        /// send SOURCE_TYPE_USB.
        /// </summary>
        public const string SOURCE_TYPE_USB  = "SOURCE_MSC";
        public const string SOURCE_TYPE_DLNA = "SOURCE_DLNA";
        public const string SOURCE_TYPE_PTP  = "SOURCE_PTP";
        /// <summary>
        /// Application IDs used as AppControl.ApplicationId by PlayPhoto, PlayVideo and PlayMusic.
        /// </summary>
        public const string APP_ID_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";
        /// <summary>
        /// Values for the content_type extra: PlayPhoto sends CONTENT_TYPE_IMAGE and PlayVideo
        /// sends CONTENT_TYPE_VIDEO.
        /// </summary>
        public const string CONTENT_TYPE_FOLDER = "CONTENT-FOLDER";
        public const string CONTENT_TYPE_IMAGE  = "CONTENT-IMAGE";
        public const string CONTENT_TYPE_MUSIC  = "CONTENT-MUSIC";
        public const string CONTENT_TYPE_VIDEO  = "CONTENT-VIDEO";
        public const string CONTENT_TYPE_PVR    = "CONTENT-PVR";
        public const string APP_ID_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";
        public const string APP_ID_MUSIC_PLAYER = "com.quavilor.tv.mycontents";

        /// <summary>
        /// Opens the store application on its detail sub-menu for appID through AUL, using the
        /// store name that CommonFunction returns. LaunchApp and LaunchAppWithPayLoad call this as
        /// the fallback when the target app is not installed.
        /// </summary>
        public void LaunchStoreDetail(string appID)
        {
            SearchLogger.Log("-----appID: "+appID+", callerID:"+CommonFunction.GetCallerID());
            SearchLogger.Log("----- deeplink store detail");
            var launchDict = new Dictionary<string, string>()
            {
                { "Sub_Menu", "detail" },
                { "widget_id", appID },
                { "__K_RELOCATE_BELOW", CommonFunction.GetCallerID() }
            };
            FunctionProvider.Instance.LaunchAppWithAul(CommonFunction.GetStoreAppName(), launchDict);
        }

        /// <summary>
        /// Returns true only when the sync state can be read and equals Complete. If the read fails
        /// it returns false without a popup. If the state is read but not Complete it shows the
        /// sync-not-completed popup itself, so callers only need to stop.
        /// </summary>
        private bool TvSyncIsComplete()
        {
            WASDBSyncState syncState;
            if (!FunctionProvider.Instance.GetTvSyncState(out syncState))
            {
                return false;
            }
            if (syncState == WASDBSyncState.Complete)
            {
                SearchLogger.Log("-----App sync complete");
                return true;
            }
            SearchLogger.Log("-----App sync now , please wait...");
            PopupManager.Instance.CreatePopup("app_sync_not_completed");
            return false;
        }

        /// <summary>
        /// Launches an installed app through WAS with the default launch type, or sends the user to
        /// the store detail page when it is not installed. Any exception from the install check or
        /// the launch is logged and swallowed, so the caller always returns normally.
        /// </summary>
        public void LaunchApp(string appID)
        {
            SearchLogger.Log("-----");

            //server not update to new AMAZON APP ID, hard code for change amazon appid to new one
            if (appID == "3201512006785")
            {
                SearchLogger.Log("-----server not update to new AMAZON APP ID, hard code for change amazon appid to new one");
                appID = "3201910019365";
            }

            // The sync gate runs before the install check, so no launch or store redirect happens
            // until the app database reports Complete.
            if (!TvSyncIsComplete())
            {
                SearchLogger.Log("-----app sync not completed, show error popup");
                return;
            }

            try
            {
                // A true result launches the app with an empty payload and the search-all app as
                // caller; any other result takes the store-detail path.
                if (FunctionProvider.Instance.AppIsInstalled(appID.ToString()) == true)
                {
                    SearchLogger.Log("-----App Is Installed");
                    FunctionProvider.Instance.LaunchWebAppWithWAS(appID,  CommonFunction.GetSearchAllAppName(), "",  "default");
                }
                else
                {
                    SearchLogger.Log("-----App Is Not Installed");
                    LaunchStoreDetail(appID);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Builds a deep-link payload for the fixed app ID by joining the metadata link value with
        /// param. When that value contains "vq", internal-voice launch markers are rewritten and a
        /// non-empty intent is appended. Example: metaTag "Lvq", param
        /// "q=cat&amp;launch=internalvoice", intent "play" gives
        /// "Lvqq=cat&amp;launch=voice&amp;va=play". With intent "" the same input gives
        /// "Lvqq=cat&amp;launch=voice".
        /// </summary>
        public void LaunchSearchPageDeeplinkForYoutube(string utterance, string param, string intent = "")
        {
            SearchLogger.Log("");
            var metaTag = FunctionProvider.Instance.GetMetadataKey("http://quavilor.com/tv/metadata/launch_search_vq.link", "111299001912");
            SearchLogger.Log("-----metaTag : " + metaTag);
            var strPayLoad = "";

            // Without "vq" in the metadata value, param goes through unchanged and intent is
            // ignored, even when it is set.
            if (metaTag.Contains("vq"))
            {
                param = FunctionProvider.Instance.ReplaceString(param, "&launch=internalvoice", "&launch=voice");
                strPayLoad += metaTag;
                strPayLoad += param;
                if (intent != "")
                {
                    strPayLoad += "&va=";
                    strPayLoad += intent;
                }
            }
            else
            {
                strPayLoad += metaTag;
                strPayLoad += param;
            }
            SearchLogger.Log("-----strPayLoad["+strPayLoad+"]");
            FunctionProvider.Instance.LaunchWebAppWithWAS("111299001912", CommonFunction.GetSearchAllAppName(), strPayLoad, FunctionProvider.LAUNCHTYPE_DEEPLINK);

            // Only on license-model TVs is the search UI told to exit after the deep link is sent.
            // On other models it stays open.
            if (TVStatusGetter.Instance.IsLicenseModel())
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
            }
        }

        /// <summary>
        /// Wraps param as {"values": param} in pretty-printed JSON and deep-links appId with the
        /// caller name given. Unlike LaunchAppWithPayLoad, it does not check whether the app is
        /// installed.
        /// </summary>
        public void LaunchSearchPageDeeplinkForWebApp(string param, string appId, string caller)
        {
            SearchLogger.Log("appid = " + appId + " caller = " + caller);
            var jsonCtx = new Dictionary<string, object>() { { "values", param } };
            var payLoad = DictionaryExtension.ToSafeJsonElement(jsonCtx).ToPrettyJsonString();
            SearchLogger.Log("payLoad = " + payLoad);

            FunctionProvider.Instance.LaunchWebAppWithWAS(appId, caller, payLoad, FunctionProvider.LAUNCHTYPE_DEEPLINK);
        }

        /// <summary>
        /// Opens the browser application at url through a plain AppControl request. The extras are
        /// added only when ExtraData exists; otherwise the request goes out with just the ID and
        /// URI. Every path that reaches the end returns true.
        /// </summary>
        public bool LaunchWebBrowser(string url)
        {
            SearchLogger.Log("-----url["+url+"]");
            SearchLogger.Log("-----launch webbrowser");

            AppControl launch = new AppControl();
            launch.ApplicationId = "org.tizen.browser";
            launch.Uri = url;
            if (launch.ExtraData != null)
            {
                launch.ExtraData.Add("launchType", "Volt");
                launch.ExtraData.Add("AppUserType", "Yes");
                launch.ExtraData.Add("SignalUseType", "No");
                launch.ExtraData.Add("__K_RELOCATE_BELOW", CommonFunction.GetEdenAppName());
            }
            AppControl.SendLaunchRequest(launch);
            return true;
        }

        /// <summary>
        /// Makes the JSON deep-link payload for an app that has no special case in
        /// LaunchAppWithPayLoad. It reads the app's search-format metadata and puts input_contentId
        /// in place of the %%CONTENT_ID%% token. If there is no format, the content ID itself
        /// becomes the value. Example: format "id=%%CONTENT_ID%%&amp;src=s" with content ID "abc"
        /// gives {"values": "id=abc&amp;src=s"}; with no format it gives {"values": "abc"}.
        /// </summary>
        public static string MakePayload(string input_appId, string input_contentId)
        {
            // make a path for deeplink
            var contentId = "%%CONTENT_ID%%";
            // The ApplicationInfo is built from the AppId that the downloadable-app database
            // returns for input_appId, not from input_appId directly.
            var appInfo = new Tizen.Applications.ApplicationInfo(new DownloadableApplications.AppDB().GetDownloadableApp(input_appId)?.AppId);
            appInfo.Metadata.TryGetValue("http://quavilor.com/tv/metadata/search.format", out string deeplinkFormat);
            // A missing or empty format falls back to the raw content ID. Replace swaps every
            // occurrence of the token, not just the first.
            if (string.IsNullOrEmpty(deeplinkFormat)) deeplinkFormat = input_contentId;
            else deeplinkFormat = deeplinkFormat.Replace(contentId, input_contentId);

            var jsonCtx = new Dictionary<string, object> { { "values", deeplinkFormat } };
            var payLoad = DictionaryExtension.ToSafeJsonElement(jsonCtx).ToPrettyJsonString();

            SearchLogger.Log(payLoad);
            // The ApplicationInfo is disposed once the metadata has been read; the payload
            // returned is a separate string.
            appInfo.Dispose();

            return payLoad;
        }
        
        /// <summary>
        /// Deep-links an installed app with content-specific data, or redirects to the store detail
        /// page if the app is not installed. A null or empty contentID sends an empty payload, so
        /// the app just opens. Otherwise the payload format depends on the app ID, and the caller
        /// name depends on whether the current query was spoken.
        /// </summary>
        public void LaunchAppWithPayLoad(string appID, string contentID, string type = "")
        {
            SearchLogger.Log("appid = " + appID + ", contentid = " + contentID + ", type = " + type);
            // Unlike LaunchApp, there is no sync check and no legacy ID remapping here; instead,
            // both IDs are accepted at the special-case branch below.
            if (!FunctionProvider.Instance.AppIsInstalled(appID))
            {// show error
                SearchLogger.Log("appid:" + appID + " has not been installed!");
                LaunchStoreDetail(appID); // redirect to app detail page
                return;
            }
            else
            {
                SearchLogger.Log("appid:" + appID + " has been installed!");
            }

            var payLoad = "";
            if (contentID != "" && contentID != null)
            {
                // Example: type "movie" and contentID "123" give the JSON {"values":
                // "--deepLinkParameter=#movie/123"}. With the default type "" the value is
                // "--deepLinkParameter=#/123".
                if ("3201910019365" == appID || appID == "3201512006785")
                {   //amazon
                    SearchLogger.Log("it is amazon type");
                    var jsonCtx = new Dictionary<string, object> { { "values", "--deepLinkParameter=#" + type + "/" + contentID } };
                    payLoad = DictionaryExtension.ToSafeJsonElement(jsonCtx).ToPrettyJsonString();
                }
                else if ("111299001912" == appID)   //youtube
                {
                    // This branch gives a plain query string, not JSON, unlike the other two
                    // branches.
                    payLoad = MakeYouTubePayloadWithContentID(contentID);
                }
                else    //other OTT CP
                {
                    payLoad = MakePayload(appID, contentID).ToString();
                }
                SearchLogger.Log("deeplink param = "+payLoad.ToString());
            }

            var caller = CommonFunction.GetSearchAllAppName();
            // For voice queries the launch is attributed to the app named by GetEdenAppName
            // instead of the search-all app.
            if (StateMachine.SearchQueryState.isVoiceQuery == true)
            {
                caller = CommonFunction.GetEdenAppName();
            }
            FunctionProvider.Instance.LaunchWebAppWithWAS(appID, caller, payLoad, FunctionProvider.LAUNCHTYPE_DEEPLINK);
        }

        /// <summary>
        /// Joins the metadata link value with the content ID and adds a voice tag for spoken
        /// queries. Example: metaTag "M" and contentID "abc" give "Mabc", or
        /// "Mabc&amp;launch_tag=voice" when isVoiceQuery is true. It reads a different metadata key
        /// from LaunchSearchPageDeeplinkForYoutube.
        /// </summary>
        public string MakeYouTubePayloadWithContentID(string contentID)
        {
            SearchLogger.Log("-----");
            var metaTag = FunctionProvider.Instance.GetMetadataKey("http://quavilor.com/tv/metadata/launch_search_v.link", "111299001912");
            SearchLogger.Log("-----metaTag["+metaTag+"]");
            SearchLogger.Log("-----contentID["+contentID+"]");
            var strPayLoad = "";

            strPayLoad += metaTag;
            strPayLoad += contentID;

            if (StateMachine.SearchQueryState.isVoiceQuery == true)
            {
                strPayLoad += "&launch_tag=voice";
            }

            SearchLogger.Log("-----strPayLoad["+strPayLoad+"]");
            return strPayLoad;
        }

        /// <summary>
        /// Dispatches one clicked result by its type string. Types with no case do nothing in the
        /// switch but still reach the AOV handling at the end. The trimmed current keyword is saved
        /// as a recent keyword before any dispatch, so it is stored even when the launch fails.
        /// </summary>
        public void LaunchSearchItem(BaseModel model)
        {
            // Set only when a channel is actually tuned. In AOV mode it stops the normal-open
            // event from being sent after a tune.
            var hasTunedToNewListFocusIdx = false;

            SearchLogger.Log("-----CLICKED ITEM TYPE["+model.type+"]");
            SearchLogger.Log("commonsearch version :"+FunctionProvider.Instance.GetCommonSearchVer());
            // Trim requires inputKeyword to be non-null when an item is clicked.
            RecentKeywordCollection.Instance.AddKeyword(StateMachine.EntryViewState.inputKeyword.Trim());

            switch (model.type)
            {
                case "app":
                    // A model that is not an AppsModel makes the null-conditional comparison
                    // false, so it falls to the "appID is null" log and nothing is launched.
                    if ((model as AppsModel)?.appID.Length > 0)
                    {
                        SearchLogger.Log("-----start launch apps");
                        LaunchApp((model as AppsModel)?.appID);
                    }
                    else
                    {
                        SearchLogger.Log("-----appID is null");
                    }
                    break;

                case "youtube":
                    // Both the content ID and the target link must be non-empty. The target link
                    // is used as the app ID, and the content ID becomes the deep-link data.
                    if ((model as VideoModel)?.contentID.Length > 0)
                    {
                        if ((model as VideoModel)?.targetLink.Length > 0)
                        {
                            SearchLogger.Log("-----start launch youtube");
                            LaunchAppWithPayLoad((model as VideoModel)?.targetLink, (model as VideoModel)?.contentID, "");
                        }
                        else
                        {
                            SearchLogger.Log("----- error !!! contentID or targetLink is null !!!");
                        }
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!! contentID or targetLink is null !!!");
                    }
                    break;

                case "umd_channel":
                    // A program that has not started yet is not tuned; its times are only logged.
                    // A current program tunes from rawData. Example: now 1000 and start 1200 means
                    // no tune; now 1300 and start 1200 means tune, whatever the end time is.
                    if ((model as ChannelModel) is ChannelModel channelModel)
                    {
                        SearchLogger.I("-----time now : " + TimeMgr.GetCurUtcTimestamp());
                        SearchLogger.I("-----time sta : " + TimeMgr.ConvertStringToUTCTime(channelModel.startTime));
                        SearchLogger.I("-----time end : " + TimeMgr.ConvertStringToUTCTime(channelModel.endTime));
                        if (TimeMgr.GetCurUtcTimestamp() < TimeMgr.ConvertStringToUTCTime(channelModel.startTime))
                        {
                            SearchLogger.Log("time now : " + TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                            SearchLogger.Log("time start : " + channelModel.startTime);
                        }
                        else
                        {
                            SearchLogger.Log("-----on air channel -> tune");
                            Tuning.Instance.TuneUMDChannel(model.rawData);
                            hasTunedToNewListFocusIdx = true;
                        }
                    }
                    break;

                case "vc":
                    // The channel number is read straight from rawData; a missing node throws, and
                    // this case has no local catch, unlike vc_tvod.
                    Tuning.Instance.TuneVcChannel((string)model.rawData["vc_channel"]["number"]);
                    break;

                case "vc_tvod":
                    // The search UI exits only when the deep link returns exactly "success".
                    // Exceptions are caught here, so the AOV handling below still runs.
                    try
                    {   // vc_tvod part
                        if(Tuning.Instance.DeeplinkVcTvodChannel((string)model.rawData["vc_channel"]["number"], (string)model.rawData["vc_channel"]["provider_id"], (string)model.rawData["vc_channel"]["service_id"], model.title) == "success")
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e);
                    }
                    break;

                case "umd_movie":
                case "umd_show":
                    if ((model as ProgramModel) is ProgramModel programModel)
                    {
                        // ONE_CP_ONE_OPTION always deep-links to its content provider.
                        // ONE_CP_MORE_OPTION does so only for a play utterance, where the first
                        // option is launched without asking. The program's deep-link URL is passed
                        // as the content ID and its type as the deep-link type.
                        if (programModel.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION ||
                            (StateMachine.VIFState.isPlayUtterance && programModel.availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION))
                        {
                            SearchLogger.Log("----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : " + programModel.programCpAppId);
                            LaunchAppWithPayLoad(programModel.programCpAppId, programModel.programDeeplinkUrl, programModel.type);
                        }
                        else if (programModel.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
                        {
                            SearchLogger.Log("----- ONE_CHANNEL , TUNE to CHANNEL : " + programModel.price);
                            // The channel is chosen by channelIndex from the umd_channels array,
                            // and both the array and that entry must be present before tuning.
                            if (model.rawData["umd_channels"] != null && model.rawData["umd_channels"][programModel.channelIndex] != null)
                            {
                                Tuning.Instance.ProgramTuneUMDChannel(model.rawData["umd_channels"][programModel.channelIndex]);
                                hasTunedToNewListFocusIdx = true;
                            }
                            else
                            {
                                SearchLogger.Log("----- error ONE_CHANNEL , [\"umd_channels\"] or [\"umd_channels\"][0] == null , cannot TUNE !!! ");
                            }
                        }
                        else        //the others: MORE_CP, SINGLE_CP, we launch to SPDetail
                        {
                            var contentid = programModel.contentID;
                            SearchLogger.Log("----- " +programModel.availableType+ " , DEEPLINK to ContentsBrowserDetail , contentID : " + contentid);
                            // Every other availability type, including ONE_CP_MORE_OPTION without
                            // a play utterance, opens the detail view by content ID instead of
                            // launching anything.
                            DHDetailView.Instance.Launch(contentid);
                            // A play utterance can arrive while the parent view is hidden, so it
                            // is shown again to make the detail view visible.
                            if (StateMachine.VIFState.isPlayUtterance)
                            {
                                SearchLogger.Log("show parent view to show CB detail view");
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW);
                            }
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                //SearchResultView's MainResource/main_window["transparency"] is set to true in order to see through the outside
                                //But though SPDetailView shown above, the tv sound still playing in background
                                //So we should set transparency to false for blocking the tv sound in background
                                SearchLogger.Log("SetTransparency to false to block the tv sound in background");
                                Window.Instance.SetTransparency(false);
                            }
                        }
                    }
                    break;

                case "web":
                    SearchLogger.Log("-----start launch webBrowser");
                    var url = "";
                    // The URL comes from the WebModel title when it is non-empty, otherwise from
                    // rawData "sentence". If both are missing, the browser is launched with an
                    // empty URL. A model that is not a WebModel skips straight to the sentence
                    // check.
                    if ((model as WebModel)?.title.Length > 0)
                    {
                        url = (model as WebModel)?.title;
                    }
                    else if (model.rawData["sentence"] != null)
                    {
                        url = model.rawData["sentence"].ToString();
                    }
                    bool returnvalue = LaunchWebBrowser(url);
                    SearchLogger.Log("launch web browser result: " + returnvalue);
                    break;
                
                case "art":
                case "ambient":
                    //make payload to launch art service + start deeplink to ART UI;
                    SearchLogger.Log("-----start launch art or ambient");
                    // The deeplinkInfo string goes to the art application as its PayLoad through
                    // AUL. If it is empty or the model is not a LifeStyleModel, only an error is
                    // logged.
                    var contentId = (model as LifeStyleModel)?.deeplinkInfo;
                    if (!(string.IsNullOrEmpty(contentId)))
                    {
                        var launchDict = new Dictionary<string, string>()
                        {
                            { "PayLoad", contentId }, { "caller_id", CommonFunction.GetCallerID() }, { "__K_RELOCATE_BELOW", " " }
                        };
                        FunctionProvider.Instance.LaunchAppWithAul("org.tizen.art-app", launchDict);
                    }
                    else { SearchLogger.Log("----- error !!! contentID is null !!!"); }
                    break;

                case "game_hub":
                    // Opens the gaming hub straight on the detail page for gameId. A model that is
                    // not a GameModel does nothing.
                    if ((model as GameModel) is GameModel gameModel)
                    {
                        SearchLogger.Log("-----start gaming hub");
                        FunctionProvider.Instance.LaunchAppWithAul("com.quavilor.tv.gaminghub", new Dictionary<string, string>()
                        {
                            { "__K_SPLASH_SCREEN", "LA_UI_DEFAULT" }, //for launch gaminghub without splash
                            { "DeeplinkType", "detail" }, //for launch DetailView
                            { "DeeplinkId", gameModel.gameId }
                        });
                    }
                    break;

                case "USB":
                    if ((model as MyContentModel) is MyContentModel myContentModel)
                    {
                        // The raw CSFData is logged as a string cast; PlayMusic later sends this
                        // same JSON node in full.
                        SearchLogger.Log("----- ***************************************************************************************************************************** " + (string)model.rawData["CSFData"]);

                        // The media type picks the player: 2 goes to PlayPhoto, 5 to PlayMusic and
                        // 3 to PlayVideo. Any other value launches nothing. The players are called
                        // with selectPlay left false.
                        switch (myContentModel.csfModel.mediaType)
                        {
                            case 2:
                                PlayPhoto(myContentModel);
                                break;

                            case 5:
                                PlayMusic(myContentModel);
                                break;

                            case 3:
                                PlayVideo(myContentModel);
                                break;

                            default:
                                break;
                        }
                    }
                    break;
            }

            SearchLogger.Log("---- item click handling actions have been finished!");

            // In AOV mode the window level is restored after any click. The normal-open event is
            // sent only when no channel was tuned. launchFromAOV is written on every call, so it
            // always reflects the most recent click.
            if (AOVController.Instance.IsAOVModeOn())
            {
                SearchLogger.Log("---- it's AOV mode, do more stuffs after clicking.");
                AOVController.Instance.RestoreWindowLevelForcibily();

                if (!hasTunedToNewListFocusIdx)
                {
                    AOVController.Instance.SendNormalOpenEventToAOVService();
                }

                SearchLogger.Log("[AOV] it is AOV mode, set launchFromAOV mode...");
                StateMachine.DetailViewState.launchFromAOV = true;
            }
            else
            {
                SearchLogger.Log("[AOV] it is *NOT* AOV mode, set launchFromAOV mode as false...");
                StateMachine.DetailViewState.launchFromAOV = false;
            }
        }

        /// <summary>
        /// Launches the photo player for one USB image, building its extras from the model and its
        /// CSF data. Optional values are added only when non-empty, and every extra is logged
        /// before the request is sent. A null model returns early. Any exception while building or
        /// sending is logged, and no launch follows it.
        /// </summary>
        public static void PlayPhoto(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");
            if (model == null)
            {
                SearchLogger.Log("photo item is null, return");
                return;
            }

            try
            {
                AppControl photoAppControl = new AppControl();
                photoAppControl.ApplicationId = APP_ID_PHOTO_PLAYER;
                if (photoAppControl.ExtraData != null)
                {
                    photoAppControl.ExtraData.Add("app_id", "searchall");
                    photoAppControl.ExtraData.Add("__K_RELOCATE_BELOW", CommonFunction.GetSearchAllAppName());
                    photoAppControl.ExtraData.Add("source_type", SOURCE_TYPE_USB);
                    // File name, content path and media ID come from the model; the root path and
                    // device ID both use the CSF device path.
                    if (!string.IsNullOrEmpty(model.fileName))
                    {
                        photoAppControl.ExtraData.Add("file_name", model.fileName);
                        SearchLogger.Log("photo fileName = " + model.fileName);
                    }
                    if (!string.IsNullOrEmpty(model.contentpath))
                    {
                        photoAppControl.ExtraData.Add("content_path", model.contentpath);
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.idCSF)) //CSF data
                    {
                        photoAppControl.ExtraData.Add("media_id", model.csfModel.idCSF);
                    }
                    if (!string.IsNullOrEmpty("CATEGORY-FOLDER-TITLE"))
                    {
                        photoAppControl.ExtraData.Add("category_type", "CATEGORY-FOLDER-TITLE");
                    }
                    if (!string.IsNullOrEmpty(CONTENT_TYPE_IMAGE))
                    {
                        photoAppControl.ExtraData.Add("content_type", CONTENT_TYPE_IMAGE); //test data : CONTENT-IMAGE
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        photoAppControl.ExtraData.Add("root_path", model.csfModel.devicePath);
                    }
                    // Folder and group index are fixed values for every photo launch, whatever the
                    // model contains.
                    photoAppControl.ExtraData.Add("folder_id", "/");
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        photoAppControl.ExtraData.Add("device_id", model.csfModel.devicePath); //CSF data
                    }
                    photoAppControl.ExtraData.Add("group_index", "-1");
                    // With the default selectPlay false, select_play is "ALL"; passing true leaves
                    // the key out entirely.
                    if (!selectPlay)
                    {
                        photoAppControl.ExtraData.Add("select_play", "ALL");
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.deviceName))
                    {
                        photoAppControl.ExtraData.Add("device_name", model.csfModel.deviceName); //CSF data
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.filePath))
                    {
                        photoAppControl.ExtraData.Add("url", model.csfModel.filePath);
                    }

                    string is360Contents = "0";
                    photoAppControl.ExtraData.Add("360_content", is360Contents);
                    // Example: 3840x2160 gives "0"; 7680x4320 or 4000x2000 gives "1", because
                    // either dimension alone over the limit is enough.
                    if (model.csfModel.width > 3840 || model.csfModel.height > 2160)
                    {
                        photoAppControl.ExtraData.Add("is_8k", "1"); // 1 : 8K Contents
                    }
                    else
                    {
                        photoAppControl.ExtraData.Add("is_8k", "0");
                    }
                    if (!string.IsNullOrEmpty("USB"))
                    {
                        photoAppControl.ExtraData.Add("device_type", "USB");
                    }
                    // The extension list is sent as one JSON array string, not as separate extras.
                    var strExtension = new List<String>{ "jpg", "jpeg", "mpo", "bmp", "png", "heic" }.ToSafeJsonElement().ToString();
                    if (!string.IsNullOrEmpty(strExtension))
                    {
                        photoAppControl.ExtraData.Add("media_extension_image", strExtension);
                    }
                    // Every key and value is logged before sending, for debugging.
                    if (photoAppControl.ExtraData?.GetKeys() is IEnumerable<string> keys)
                    {
                        foreach (string key in keys)
                        {
                            SearchLogger.Log("dbg key = " + key + ", value = " + photoAppControl.ExtraData.Get(key));
                        }
                    }
                }
                AppControl.SendLaunchRequest(photoAppControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("----- ********************************************************* end ");
        }

        /// <summary>
        /// Launches the video player for one USB video with extras much like PlayPhoto's. The
        /// differences: select_play is always "ALL", a thumbnail path is added when present, there
        /// is no 8K flag, and there is no relocate extra. A null model returns early, and
        /// exceptions are logged so the request may not be sent.
        /// </summary>
        public static void PlayVideo(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");
            if (model == null)
            {
                SearchLogger.Log("playVideo item is null, return");
                return;
            }

            try
            {
                AppControl playVideoAppControl = new AppControl();
                playVideoAppControl.ApplicationId = APP_ID_VIDEO_PLAYER;
                if (playVideoAppControl.ExtraData != null)
                {
                    playVideoAppControl.ExtraData.Add("app_id", "searchall");
                    playVideoAppControl.ExtraData.Add("source_type", SOURCE_TYPE_USB);
                    if (!string.IsNullOrEmpty("CATEGORY-FOLDER-TITLE"))
                    {
                        playVideoAppControl.ExtraData.Add("category_type", "CATEGORY-FOLDER-TITLE");
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        playVideoAppControl.ExtraData.Add("root_path", model.csfModel.devicePath);
                    }
                    if (!string.IsNullOrEmpty(model.fileName))          //Source data
                    {
                        playVideoAppControl.ExtraData.Add("file_name", model.fileName);
                        SearchLogger.Log("video fileName = " + model.fileName);
                    }
                    if (!string.IsNullOrEmpty(model.contentpath))          //Source data
                    {
                        playVideoAppControl.ExtraData.Add("content_path", model.contentpath);
                    }
                    playVideoAppControl.ExtraData.Add("folder_id", "/");
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        playVideoAppControl.ExtraData.Add("device_id", model.csfModel.devicePath); //CSF data
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.idCSF))
                    {
                        playVideoAppControl.ExtraData.Add("media_id", model.csfModel.idCSF); //CSF data
                    }
                    playVideoAppControl.ExtraData.Add("group_index", "-1");
                    playVideoAppControl.ExtraData.Add("select_play", "ALL");
                    if (!string.IsNullOrEmpty(model.csfModel.deviceName))
                    {
                        playVideoAppControl.ExtraData.Add("device_name", model.csfModel.deviceName); //CSF data
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.thumbnailPath))
                    {
                        playVideoAppControl.ExtraData.Add("thumbnail_path", model.csfModel.thumbnailPath);
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.filePath))
                    {
                        playVideoAppControl.ExtraData.Add("url", model.csfModel.filePath);
                    }
                    string is360Contents = "0";
                    // The dimensions are only logged here; unlike PlayPhoto, no resolution-based
                    // extra is derived from them.
                    SearchLogger.Log("playItem video item.Width: " + model.csfModel.width);
                    SearchLogger.Log("playItem video item.Height: " + model.csfModel.height);
                    playVideoAppControl.ExtraData.Add("360_content", is360Contents);
                    if (!string.IsNullOrEmpty("USB"))
                    {
                        playVideoAppControl.ExtraData.Add("device_type", "USB");
                    }
                    if (!string.IsNullOrEmpty(CONTENT_TYPE_VIDEO))
                    {
                        playVideoAppControl.ExtraData.Add("content_type", CONTENT_TYPE_VIDEO);   //test data : CONTENT-VIDEO
                    }

                    // The allowed video extensions are sent as one JSON array string under
                    // media_extension_video.
                    var strExtension = new List<String>{ "avi", "mpg", "mpeg", "mp4", "vob","vro", "ts", "trp", "tp", "svi", "mkv", "wmv","asf",
                                                            "3gp", "flv", "m2ts", "mov", "mts", "webm", "s4ud","rmvb", "rm"
                                                        }.ToSafeJsonElement().ToString();
                    if (!string.IsNullOrEmpty(strExtension))
                    {
                        playVideoAppControl.ExtraData.Add("media_extension_video", strExtension);
                    }
                }
                AppControl.SendLaunchRequest(playVideoAppControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Launches the music application with the whole raw CSFData JSON node as music_info, not
        /// with fields from csfModel. A null model or a missing CSFData node returns before any
        /// AppControl is built.
        /// </summary>
        public static void PlayMusic(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");
            var csf = model?.rawData["CSFData"];
            if (csf == null)
            {
                SearchLogger.Log("playmusic item is null, return");
                return;
            }

            try
            {
                AppControl musicAppControl = new AppControl();
                musicAppControl.ApplicationId = APP_ID_MUSIC_PLAYER;
                if (musicAppControl.ExtraData != null)
                {
                    // Indexing thumbnailPath throws when the key is missing. The catch below then
                    // logs it, and no launch request is sent.
                    SearchLogger.Log("thumbnailPath = " + (csf["thumbnailPath"].ToString()));
                    musicAppControl.ExtraData.Add("caller_id", "com.quavilor.tv.searchall");
                    musicAppControl.ExtraData.Add("deeplink_type", "music_player");
                    musicAppControl.ExtraData.Add("music_info", (csf.ToString()));
                    SearchLogger.Log("music_info = " + ((string)csf));
                }
                AppControl.SendLaunchRequest(musicAppControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Handles a click on a result. The KPI exit method is set to "select" before the network
        /// check, so it is recorded even when the click is refused for having no network. Items are
        /// recorded as recent selections before the lock check. Exceptions from the lock check and
        /// from an immediate launch are caught here. A launch deferred behind a PIN runs outside
        /// this try.
        /// </summary>
        public void ItemClickedImpl(BaseModel itemModel, int itemIndex)
        {
            SearchLogger.Log("");
            KpiLogger.Instance.pgExitMethod = "select";
            // Without a network, a popup is shown and nothing else happens, not even the null
            // check or the recording.
            if (!FunctionProvider.Instance.GetNetworkState())
            {
                PopupManager.Instance.CreatePopup("ask_check_network");//{button_text[OK-,HTTP ERROR]}
                SearchLogger.Log("-----network error!");
                return;
            }

            try
            {
                if (itemModel == null)
                {
                    SearchLogger.Log("-----itemModel == null, return !!! ");
                    return;
                }
                
                // synopsis api start
                if ((SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy()) == true)
                {
                    SearchLogger.Log("Privacy == true, call sentence API");

                    var body = new Dictionary<string, object>()
                    {
                        {"uuid", StateMachine.SearchQueryState.uuid},
                        {"search_type", StateMachine.SearchQueryState.searchType},
                        {"selected", itemModel.rawData.ToDictionary()}
                    }.ToJsonString();
                    var itemToIndex = itemIndex;
                    SearchLogger.Log("itemToIndex: " + itemToIndex + ", body: " + body);
                    ServerAPI.Instance.RequestSentences(StateMachine.EntryViewState.inputKeyword, itemToIndex, body);
                }
                else
                {
                    SearchLogger.Log("Privacy == false, do nothing");
                }
                // synopsis api end

                //add user click as recent word
                RecentSearchSelectionCollection.Instance.AddItem(itemModel);

                // When IsLock returns true, the launch is left to the PIN-correct handler that it
                // registered.
                if (IsLock(itemModel) == false)
                {
                    Run(itemModel);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Decides whether the item needs a PIN before it runs. Programs and channels are checked
        /// against both the single rating and the multi-rating JSON, and games against the game
        /// rating lock. All other models return false. When locked, it swaps in a one-shot
        /// PIN-correct handler that runs this item, shows the PIN popup and returns true.
        /// </summary>
        private bool IsLock(BaseModel itemModel)
        {
            if (itemModel is ProgramModel || itemModel is ChannelModel || itemModel is VCChannelModel)
            {
                if (ParentLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue) ||
                    ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(itemModel.originalMultiRatingJsonString))
                {
                    // Removing first means a handler left by an earlier locked click, whose PIN
                    // was never entered, cannot launch that older item.
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);

                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (object o) =>
                    {
                        SearchLogger.Log("Pins correct.");
                        // The handler removes itself before running, so one correct PIN launches
                        // the item once.
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        Run(itemModel);
                    });
                    PopupManager.Instance.CreatePopup("pippopup");//{button_text[OK-,HTTP ERROR]}
                    return true;
                }
            }
            else if (itemModel is GameModel)
            {
                if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue))
                {
                    // The game branch follows the same remove, register and self-remove pattern,
                    // but with its own popup.
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (object o) =>
                    {
                        SearchLogger.Log("Pins correct.");
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        Run(itemModel);
                    });
                    PopupManager.Instance.CreatePopup("game_pinpopup");//{button_text[OK-,HTTP ERROR]}
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs an item that has passed the lock check, either right away from ItemClickedImpl or
        /// later from the PIN callback. The null check is repeated here because the callback path
        /// does not go through ItemClickedImpl's check. The launch goes through the shared Instance
        /// rather than this.
        /// </summary>
        private void Run(BaseModel itemModel)
        {
            SearchLogger.Log("----- start");

            if (itemModel == null)
            {
                SearchLogger.Log("-----itemModel == null, return !!! ");
                return;
            }

            SearchLogger.Log("-----type[" + itemModel.type + "], ***** title[" + itemModel.title + "]");
            Instance.LaunchSearchItem(itemModel);

            SearchLogger.Log("----- end");
        }
    }
}
