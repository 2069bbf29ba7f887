using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch.StateMachine
{
    /// <summary>
    /// Which search screen is up: the landing page, the partial (voice) result strip or the full result page.
    /// </summary>
    public enum Shown_View_Type
    {
        INIT_LANDING_PAGE_VIEW_TYPE,
        PARTIAL_SEARCH_RESULT_VIEW_TYPE,
        FULL_SEARCH_RESULT_VIEW_TYPE,
    }

    /// <summary>
    /// How and from where search was launched. ChangeState reads the launch request; the extra data
    /// keys are those named below.
    /// </summary>
    public static class EnterPointState
    {
        public const string KEY_ENTER_POINT = "enterpoint";
        public const string KEY_CALLER = "caller";
        public const string KEY_KEYWORD = "keyword";
        public const string KEY_JSON = "json";
        public const string KEY_PRELOADING = "preloading";
        /// <summary>Value of KEY_PRELOADING for a preload by the side bar.</summary>
        public const string PRELOADING_SIDEBAR = "sidebar";

        public static string enterPoint = "";
        public static string caller = "";
        public static string strKeyWords = "";
        public static string strJson = "";
        public static bool preloading;
        public static bool isSidebarPreloading;
        public static bool launchFromBixby;
        public static bool launchFromVIF;
        public static bool launchFromEden;
        public static bool launchFromHome;
        public static bool launchFromOtherApps;
        public static bool launchFromThirdPartVoiceAssistant;
        public static bool isSeroTV;
        public static bool isTTSInit;
        public static bool isDataInvalid;
        public static bool isDoingForceExit;
        public static bool isReLaunchFromHidePartial;
        public static bool searchFromHistoryList;
        public static bool IsBixbyLaunchCommand;
        /// <summary>Launches with a search since the last voice session started (KPI: first search or not).</summary>
        public static int searchCount;

        /// <summary>
        /// True when the launch request asks for a preload (extra data "preloading").
        /// </summary>
        public static bool CheckPreloading(object appControlData)
        {
            return !string.IsNullOrEmpty(GetExtra(appControlData, KEY_PRELOADING));
        }

        /// <summary>
        /// Clears the state of the previous launch; what the device or the session keeps (Sero TV, TTS,
        /// the search count) stays.
        /// </summary>
        public static void ClearState()
        {
            enterPoint = "";
            caller = "";
            strKeyWords = "";
            strJson = "";
            preloading = false;
            isSidebarPreloading = false;
            launchFromBixby = false;
            launchFromVIF = false;
            launchFromEden = false;
            launchFromHome = false;
            launchFromOtherApps = false;
            launchFromThirdPartVoiceAssistant = false;
            isDataInvalid = false;
            isDoingForceExit = false;
            searchFromHistoryList = false;
            IsBixbyLaunchCommand = false;
            BixbyActionType.isNeedShowSearchResultView = false;
        }

        /// <summary>
        /// Takes the launch request apart: entry point, caller, keyword, voice JSON and preload, and from
        /// them where the launch came from.
        /// </summary>
        public static void ChangeState(object appControlData)
        {
            string preload = GetExtra(appControlData, KEY_PRELOADING);
            preloading = !string.IsNullOrEmpty(preload);
            isSidebarPreloading = preload == PRELOADING_SIDEBAR;

            caller = GetExtra(appControlData, KEY_CALLER);
            if (string.IsNullOrEmpty(caller) && appControlData is AppControlReceivedEventArgs args)
            {
                caller = args.ReceivedAppControl?.CallerApplicationId ?? "";
            }
            enterPoint = GetExtra(appControlData, KEY_ENTER_POINT);
            strKeyWords = GetExtra(appControlData, KEY_KEYWORD);
            strJson = GetExtra(appControlData, KEY_JSON);
            SearchLogger.Log("enterPoint = " + enterPoint + ", caller = " + caller + ", keyword = " + strKeyWords + ", preloading = " + preloading);

            launchFromHome = caller == CommonDefine.CurrentAppId.Home || enterPoint == CommonDefine.EnterPointType.FIRST_SCREEN;
            launchFromEden = caller == CommonFunction.GetEdenAppName();
            launchFromOtherApps = !launchFromHome && !launchFromEden && !preloading && !string.IsNullOrEmpty(strKeyWords);
            if (string.IsNullOrEmpty(enterPoint))
            {
                enterPoint = CommonDefine.EnterPointType.ALL;
            }
            if (!preloading)
            {
                searchCount++;
            }
        }

        private static string GetExtra(object appControlData, string key)
        {
            string value = null;
            if (appControlData is AppControlReceivedEventArgs args && args.ReceivedAppControl?.ExtraData != null)
            {
                args.ReceivedAppControl.ExtraData.TryGet(key, out value);
            }
            return value ?? "";
        }
    }

    /// <summary>
    /// The keyword field and the on-screen keyboard.
    /// </summary>
    public static class EntryViewState
    {
        public static string inputKeyword = "";
        public static bool isIMEShown;
        public static bool isIMEInputFinish;
        public static bool isUSBKeyboard;
        public static bool isFromVoiceQueryFullscreen;
    }

    /// <summary>
    /// The last query sent to the search server, and the voice query it came from.
    /// </summary>
    public static class SearchQueryState
    {
        public static string currentQuery = "";
        public static string currentBody = "";
        public static string currentFullUtterance = "";
        public static bool isVoiceQuery;
        public static List<string> voiceKeywords;
        public static int numOfVoiceKeywords;
        public static List<string> voiceParameters;
        public static string voiceCallerAppID = "";
        public static string contextID = "";
        public static string conversationID = "";
        public static string uuid = "";
        public static string searchType = "";
        public static bool isAutoKeyword;
        public static bool isUsingHistory;
        public static bool isDeepMediaSearchResult;
        public static bool isContextualSearchResult;
    }

    /// <summary>
    /// What the result page shows, and the ids of the requests whose replies it waits for.
    /// </summary>
    public static class SearchResultViewState
    {
        public static Shown_View_Type shownViewType = Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
        public static bool isBestMatchShown;
        public static bool isEachCategoryShown;
        public static bool isFirstInLandingPage = true;
        public static bool isFirstInThisResult = true;
        public static bool isLoadingViewShow;
        public static bool isNoResultShown;
        public static bool isYoutubeLocked;
        public static bool isYoutubeResultShow;
        public static string currentParsingRestID = "";
        public static string currentBestMatchParsingRestID = "";
    }

    public static class DetailViewState
    {
        public static bool isShown;
        public static bool launchFromAOV;
    }

    /// <summary>
    /// The voice interaction framework's request that is being shown.
    /// </summary>
    public static class VIFState
    {
        public static bool isPlayUtterance;
        public static string rawData = "";
        public static string fallbackMessage = "";
        public static bool isFullscreenNeeded;
    }

    public static class BixbyActionType
    {
        public static bool isNeedShowSearchResultView;
    }
}
