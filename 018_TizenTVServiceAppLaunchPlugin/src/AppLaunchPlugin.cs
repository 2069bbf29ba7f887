/*
 * Drives the launch of a TV app for a caller. LaunchApp records the request, runs one-time setup,
 * then walks a chain of checks before starting the app through the service wrapper or an app
 * control request: parameters, app info, install state, sign-in, age, update and gamepad. Each
 * step either calls the next or stops by showing a popup, opening a store page or reporting a JSON
 * result to the registered callbacks. Popup choices, sign-in replies and update replies re-enter
 * the chain through PopupCallback, SSOLoginCallback and UpdateAppCallback. All steps share the
 * launch values and check flags held in fields, and some carry over from an earlier launch when a
 * new request does not set them. SetSwitchersAvailable belongs before the first LaunchApp, since
 * the sign-in switch is read only during setup.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.Uix.Tts;
using Tizen.TV.Service.SAFSdk;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Sso;
using LaunchStatusChangedEventArgs = Tizen.TV.DownloadableApplications.AppLaunch.LaunchStatusChangedEventArgs;
using LanchedState = Tizen.TV.DownloadableApplications.AppLaunch.LanchedState;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Holds one launch at a time: a new LaunchApp overwrites the fields that steps still waiting
    /// on a popup or reply from an earlier launch will read.
    /// </summary>
    internal class AppLaunchPlugin : UtilityPlugIn
    {
        /// <summary>
        /// Multicast delegate: LaunchApp adds the caller's delegate, and LaunchCallback sends each
        /// result JSON to every delegate added so far.
        /// </summary>
        Action<JsonObject> appLaunchCallBack;
        /// <summary>
        /// Set once InitPlugin has run and never cleared, so setup happens once even if the
        /// switchers change later.
        /// </summary>
        bool bInited = false;

        /// <summary>
        /// Launch request values. strLaunchType and strAppId are overwritten by each LaunchApp,
        /// while the optional values from the parameter JSON keep their earlier value when a later
        /// request omits the key; strRelocateApp instead falls back to GetEdenAppName.
        /// </summary>
        string strLaunchType = "";
        string strAppId = "";
        string strAppTitle = "";
        string strCallerId = "";
        string strContentId = "";
        string strAmazonType = "";
        string strPayload = "";
        string strRelocateApp = "";
        /// <summary>
        /// The view passed as lastFocus; CheckParam rejects a launch without it, and PreCheck hands
        /// it to SetLastFocusWgt.
        /// </summary>
        Tizen.NUI.BaseComponents.View focusWgt = null;
        LaunchPluginDefines.LaunchType appLaunchType = LaunchPluginDefines.LaunchType.eNormal;
        /// <summary>
        /// Copied from the app info; only value 3 lets the checks go on, and any other value opens
        /// the store detail page.
        /// </summary>
        int appInstallStated = 0;
        bool isAppNeedLogin = false;
        bool isAgeAuth = false;
        bool isNeedUpdate = false;
        /// <summary>
        /// Set by CheckBeforeUpdate when the user accepts the update and cleared on each app info
        /// read; while set, Step2CheckUpdateLogic starts the update instead of asking again.
        /// </summary>
        bool isUpdateAccepted = false;
        bool isGamePanelApp = false;
        bool isUsbGamepad = false;
        bool isCloudGameApp = false;
        bool isNeedUninstall = false;
        int limitedAge = 0;
        bool isAppLocked = false;
        uint appSize = 0;
        /// <summary>
        /// True skips the sign-in steps and the SSO wrapper setup; InitPlugin overwrites it from
        /// IsNeedSkipSSO only when the SSO switcher is on.
        /// </summary>
        bool isNeedSkipSSO = true;
        /// <summary>
        /// Marks a launch in progress so that Stop hides the popup and stops speech once per
        /// launch.
        /// </summary>
        bool bPluginLifeStart = false;

        /// <summary>
        /// Latest sign-in outcome, read by CheckLoginResult; a reply from SSOLoginCallback that
        /// holds a result replaces the whole object.
        /// </summary>
        JsonObject loginRet = new JsonObject();
        /// <summary>
        /// Latest update outcome as set by UpdateAction, PopupCallback and CheckUpdateResult: 3
        /// after the update starts, -1 when memory is short, 2 for launching the installed version,
        /// 5 once handled.
        /// </summary>
        JsonObject updateRet = new JsonObject();
        /*for switchers*/
        bool switcherOnSSOCheck = true;
        /// <summary>
        /// The update and age switchers are read on every launch, the SSO switcher only during
        /// setup.
        /// </summary>
        bool switcherOnUpdateCheck = true;
        bool switcherOnAuthCheck = true;

        public AppLaunchPlugin()
        {
            bPluginLifeStart = false;
            bInited = false;
        }

        /// <summary>
        /// Runs the one-time setup on the first LaunchApp. Resources load first for the menu
        /// language converted by TizenToDotnetLocale, then the service, popup, TTS, dim view and
        /// device info helpers are set up, and the SSO wrapper only when sign-in is not skipped.
        /// The callbacks are added last, after isNeedSkipSSO is final, because AddActionCallBack
        /// reads it to decide on the SSO callback.
        /// </summary>
        private void InitPlugin()
        {
            if (false == bInited)
            {
                LaunchPluginLogger.Log("");
                string menuLanguage = "";
                SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
                LaunchPluginLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + LaunchPluginCommonUtils.TizenToDotnetLocale(menuLanguage));
                ResourcesMgr.LoadResourceAssemblies(LaunchPluginCommonUtils.TizenToDotnetLocale(menuLanguage));
                LaunchPluginLogger.Log("");

                LaunchPluginWasWrapper.Instance.Init();

                LaunchPluginPopupController.Instance.Init();

                LaunchPluginTTSWrapper.GetInstance().Init();

                LaunchPluginDimView.Instance.Init();

                LaunchPluginDeviceInfo.Instance.InitLaunchPluginDeviceInfo();

                if (switcherOnSSOCheck)
                {
                    // With the SSO switcher off this is not reached, and isNeedSkipSSO stays true,
                    // so the SSO wrapper is not set up.
                    isNeedSkipSSO = LaunchPluginCommonUtils.IsNeedSkipSSO(); ;
                }

                if (!isNeedSkipSSO)
                {
                    LaunchPluginLogger.Log("LaunchPluginSSOWrapper.Instance.Init");
                    LaunchPluginSSOWrapper.Instance.Init();
                }

                AddActionCallBack();

                bInited = true;
            }
        }

        /// <summary>
        /// Registers UpdateAppCallback for update replies and, unless sign-in is skipped,
        /// SSOLoginCallback for sign-in replies. Removing each handler before adding it keeps a
        /// repeated call from registering it twice, provided the wrappers remove a matching
        /// handler.
        /// </summary>
        private void AddActionCallBack()
        {
            LaunchPluginLogger.Log("");
            LaunchPluginWasWrapper.Instance.RemoveWasCallback(UpdateAppCallback);
            LaunchPluginWasWrapper.Instance.AddWasCallback(UpdateAppCallback);
            if (!isNeedSkipSSO)
            {
                LaunchPluginSSOWrapper.Instance.RemoveSsoCallback(SSOLoginCallback);
                LaunchPluginSSOWrapper.Instance.AddSsoCallback(SSOLoginCallback);
            }
        }

        /* for switchers
         * a. noNeedReadTTS : true - do not speak any guide leading;   false - speak key TTS leading
         * b. noNeedCheckUpdate : true - check update is not necessary;    false - check update is necessary
         * c. noNeedCheckSSO : true - check SSOLogin is not necessary;     false - check SSOLogin is necessary
         * d. noNeedCheckAuth : true - check Authenticate is not necessary;false - check Authenticate is necessary
         */
        public void SetSwitchersAvailable(bool noNeedReadTTS = false, bool noNeedCheckUpdate = false, bool noNeedCheckSSO = false, bool noNeedCheckAuth = false)
        {
            LaunchPluginLogger.Log("noNeedReadTTS = " + noNeedReadTTS + ", noNeedCheckUpdate = " + noNeedCheckUpdate + ",noNeedCheckSSO = " + noNeedCheckSSO + ",noNeedCheckAuth = " + noNeedCheckAuth);
            // The TTS wrapper receives the flag as given, true meaning no spoken guidance.
            LaunchPluginTTSWrapper.GetInstance().SetTTSAvailable(noNeedReadTTS);

            // Each flag is inverted into a switcher that is on when the check is wanted. Because
            // InitPlugin reads the SSO switcher only once, turning the sign-in check back on after
            // the first launch has no effect, while turning it off later still works through
            // isNeedSkipSSO below.
            switcherOnSSOCheck = !noNeedCheckSSO;
            switcherOnUpdateCheck = !noNeedCheckUpdate;
            switcherOnAuthCheck = !noNeedCheckAuth;
            if (noNeedCheckSSO)
            {
                isNeedSkipSSO = true;
            }
        }

        /// <summary>
        /// Entry point for a launch. strPara must be JSON object text; the keys callerId,
        /// contentId, amazonType, payload and relocateApp are read when present. Parsing comes
        /// before setup, so text that is not valid JSON throws before any field changes. The
        /// outcome arrives later through cb, not as a return value.
        /// </summary>
        public void LaunchApp(string launchType, string appId, string strPara, Action<JsonObject> cb, View lastFocus)
        {
            LaunchPluginLogger.Log("AppLaunchPlugin Version = " + LaunchPluginDefines.AppLaunchPluginVersion);
            LaunchPluginLogger.Log("LaunchApp launchType = " + launchType + ", appId = " + appId + ", paraObj = " + strPara);
            var paraObj = JsonNode.Parse(strPara).AsObject();
            InitPlugin();
            bPluginLifeStart = true;

            strLaunchType = launchType;
            // The fields matter more than the arguments: CheckParam and the later steps read
            // strAppId and the other fields.
            strAppId = appId;
            if (paraObj != null)
            {
                if (paraObj["callerId"] != null)
                {
                    strCallerId = paraObj["callerId"].ToFullString();
                }
                if (paraObj["contentId"] != null)
                {
                    strContentId = paraObj["contentId"].ToFullString();
                }
                if (paraObj["amazonType"] != null)
                {
                    strAmazonType = paraObj["amazonType"].ToFullString();
                }
                if (paraObj["payload"] != null)
                {
                    strPayload = paraObj["payload"].ToFullString();
                }
                if (paraObj["relocateApp"] != null)
                {
                    strRelocateApp = paraObj["relocateApp"].ToFullString();
                }
                else
                {
                    strRelocateApp = LaunchPluginCommonUtils.GetEdenAppName();
                }
            }
            LaunchPluginLogger.Log("strCallerId : " + strCallerId + ", strRelocateApp : " + strRelocateApp);

            // Removing cb first keeps a single copy when the same delegate is passed again; a
            // different delegate is added beside earlier ones, and both receive later results.
            if (appLaunchCallBack != null)
            {
                appLaunchCallBack -= cb;
            }
            appLaunchCallBack += cb;
            focusWgt = lastFocus;

            // Returns once the chain reaches a step that waits for a popup or reply, or once the
            // launch request is sent.
            PreCheck(appId);

            LaunchPluginLogger.Log("end");
        }

        /// <summary>
        /// The launch type is computed before CheckParam because CheckParam applies the deeplink
        /// rules by it. A failed check reports CheckParam's JSON and stops. Otherwise the focus
        /// view is stored; a native type launches at once with no app info and no checks, and every
        /// other type goes through GetAppBasicInfo.
        /// </summary>
        private void PreCheck(string appId)
        {
            LaunchPluginLogger.Log("");
            appLaunchType = LaunchPluginCommonUtils.GetLaunchType(strLaunchType);
            JsonObject result = CheckParam();
            LaunchPluginLogger.Log("appId = " + appId + ",callerId =" + strCallerId + ",contentId =" + strContentId + ",amazonType =" + strAmazonType + ", strPayload =" + strPayload);

            // CheckParam returns an empty object on success, so a present result key marks a
            // rejected request.
            if (result != null && result["result"] != null)
            {
                LaunchCallback(result);
                return;
            }

            LaunchPluginCommonUtils.SetLastFocusWgt(focusWgt);

            if (LaunchPluginDefines.LaunchType.eNative != appLaunchType)
            {
                GetAppBasicInfo(appId);
            }
            else
            {
                LaunchPluginLogger.Log("native app.");
                LaunchAppCommon();
            }
        }

        /// <summary>
        /// Final launch step, chosen by appLaunchType. eNative goes through LaunchAppWithAUL; the
        /// other types call LaunchWebAppWithWAS with a mode text, and its status reports come back
        /// through LaunchStatusChangedCallBack. For example eBackground passes BackGround, and an
        /// unlisted type falls to default.
        /// </summary>
        private void LaunchAppCommon()
        {
            LaunchPluginLogger.Log("");
            AppControl request = new AppControl();
            switch (appLaunchType)
            {
                case LaunchPluginDefines.LaunchType.eNormal:
                case LaunchPluginDefines.LaunchType.eEmpty:
                    {
                        // The app id in YoutobeAppID gets ForceLaunch even for a normal launch.
                        if (strAppId == LaunchPluginWasWrapper.Instance.YoutobeAppID)
                        {
                            LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "ForceLaunch", strRelocateApp, LaunchStatusChangedCallBack);
                        }
                        else
                        {
                            LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "default", strRelocateApp, LaunchStatusChangedCallBack);
                        }
                        break;
                    }
                case LaunchPluginDefines.LaunchType.eForce:
                    {
                        LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "ForceLaunch", strRelocateApp, LaunchStatusChangedCallBack);
                        break;
                    }
                case LaunchPluginDefines.LaunchType.eNative:
                    {
                        LaunchAppWithAUL(strAppId, strCallerId, strPayload);
                        break;
                    }
                case LaunchPluginDefines.LaunchType.eDeeplink:
                    {
                        LaunchPluginLogger.Log("launchType deeplink");
                        // For a deeplink, the ids in NetflixAppID and AmazonAppID start through an
                        // app control request, YoutobeAppID uses ForceLaunch and any other app
                        // uses the DeepLink mode.
                        if (strAppId == LaunchPluginWasWrapper.Instance.NetflixAppID)
                        {
                            LaunchAppWithAUL(strAppId, strCallerId, strPayload);
                        }
                        else if (strAppId == LaunchPluginWasWrapper.Instance.YoutobeAppID)
                        {
                            LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "ForceLaunch", strRelocateApp, LaunchStatusChangedCallBack);
                            
                        }
                        else if (strAppId == LaunchPluginWasWrapper.Instance.AmazonAppID)
                        {
                            LaunchAppWithAUL(strAppId, strCallerId, strPayload);
                        }
                        else
                        {
                            LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "DeepLink", strRelocateApp, LaunchStatusChangedCallBack);
                        }
                        break;
                    }
                case LaunchPluginDefines.LaunchType.ePreload:
                    {
                        LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "PreLoad", strRelocateApp, LaunchStatusChangedCallBack);
                        break;
                    }
                case LaunchPluginDefines.LaunchType.eBackground:
                    {
                        LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "BackGround", strRelocateApp, LaunchStatusChangedCallBack);
                        break;
                    }
                case LaunchPluginDefines.LaunchType.eBackgroundAndDeeplink:
                    {
                        LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "BackgroundAndDeeplink", strRelocateApp, LaunchStatusChangedCallBack);
                        break;
                    }
                default:
                    {
                        LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(strAppId, strCallerId, strPayload, "default", strRelocateApp, LaunchStatusChangedCallBack);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends one result JSON to every delegate added through LaunchApp; before the first
        /// LaunchApp nothing is called.
        /// </summary>
        private void LaunchCallback(JsonObject result)
        {
            LaunchPluginLogger.Log("");
            appLaunchCallBack?.Invoke(result);
        }

        /// <summary>
        /// Hides a shown basic popup and stops speech only when a launch has started since the last
        /// Stop; a second call in a row does nothing.
        /// </summary>
        public void Stop()
        {
            LaunchPluginLogger.Log("bPluginLifeStart:" + bPluginLifeStart);
            if (true == bPluginLifeStart)
            {
                LaunchPluginPopupController.Instance.HideBasicPopup();
                LaunchPluginTTSWrapper.GetInstance().Stop();
                bPluginLifeStart = false;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure wins, each reporting result 2 with a
        /// description: missing app id, missing focus view, then for deeplinks a missing payload
        /// and, for the app in AmazonAppID, a missing amazonType. A deeplink with neither app id
        /// nor payload reports the app id error. Success returns an empty object.
        /// </summary>
        private JsonObject CheckParam()
        {
            LaunchPluginLogger.Log("");
            JsonObject ret = new JsonObject();
            if (string.IsNullOrEmpty(strAppId))
            {
                LaunchPluginLogger.Log("param error,appId is NullOrEmpty");
                ret["result"] = 2;
                ret["desc"] = "param error,please check parameters. appId must needed";
                return ret;
            }
            if (null == focusWgt)
            {
                LaunchPluginLogger.Log("param error,lastFocusWgt is NullOrEmpty");
                ret["result"] = 2;
                ret["desc"] = "param error,please check parameters. lastFocusWgt must needed, otherwise there will be no focus.";
                return ret;
            }
            if (appLaunchType == LaunchPluginDefines.LaunchType.eDeeplink)
            {
                if (string.IsNullOrEmpty(strPayload))
                {
                    LaunchPluginLogger.Log("param error,payload is NullOrEmpty");
                    ret["result"] = 2;
                    ret["desc"] = "param error-deeplink,please check parameters. payload must needed for deeplink launch.";
                    return ret;
                }
                if (strAppId == LaunchPluginWasWrapper.Instance.AmazonAppID && string.IsNullOrEmpty(strAmazonType))
                {
                    LaunchPluginLogger.Log("param error,amazonType is NullOrEmpty");
                    ret["result"] = 2;
                    ret["desc"] = "param error-deeplink,please check parameters. amazon must needed amazonType parameter.";
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Picks a payload builder by app id: the ids in YoutobeAppID, NetflixAppID and AmazonAppID
        /// have their own, and any other app uses its package's search format metadata.
        /// </summary>
        private string MakePayload(string appId, string contentId, string amazonType)
        {
            LaunchPluginLogger.Log("");
            String payload = null;
            if (appId.Equals(LaunchPluginWasWrapper.Instance.YoutobeAppID))
            {
                payload = GetYouToBePayload(contentId);
            }
            else if (appId.Equals(LaunchPluginWasWrapper.Instance.NetflixAppID))
            {
                payload = GetNetflixPayload(contentId);
            }
            else if (appId.Equals(LaunchPluginWasWrapper.Instance.AmazonAppID))
            {
                payload = GetAmazonPayload(contentId, amazonType);
            }
            else
            {
                payload = GetWebAppPayload(appId, contentId);
            }
            LaunchPluginLogger.Log("payload = " + payload);
            return payload;
        }

        /// <summary>
        /// Joins the fixed prefix, the metadata value stored under the launch search key in the
        /// package named by YoutobePkgName, and the content id. When the metadata or the key is
        /// missing, the result is just prefix followed by content id.
        /// </summary>
        private string GetYouToBePayload(string contentId)
        {
            LaunchPluginLogger.Log("");
            String payload = "";

            string prefix = "rtc/memory/WebApp/9Ur5IzDKqV.TizenYouTube_URL";
            string value = "";
            ApplicationInfo info = new ApplicationInfo(LaunchPluginWasWrapper.Instance.YoutobePkgName);
            /* YouTube metadata check */
            info.Metadata?.TryGetValue("http://quavilor.com/tv/metadata/launch_search_v.link", out value);
            LaunchPluginLogger.Log("value =" + value);
            payload = prefix + value + contentId;

            LaunchPluginLogger.Log("metaTag:" + payload);
            info.Dispose();
            return payload;
        }

        private string GetNetflixPayload(string contentId)
        {
            LaunchPluginLogger.Log("");
            // Example: content id 81 gives action_play_url&81.
            String payload = "action_play_url&";
            payload += contentId;
            LaunchPluginLogger.Log("metaTag:" + payload);
            return payload;
        }

        /// <summary>
        /// Maps amazonType to a deeplink prefix and appends the content id: umd_show with id 42
        /// gives --deepLinkParameter=#season/42, while an unlisted type gives error42.
        /// </summary>
        private string GetAmazonPayload(string contentId, string amazonType)
        {
            LaunchPluginLogger.Log("");
            String payload = "";
            string deeplink = "";
            switch (amazonType)
            {
                case "umd_movie":
                    deeplink = "--deepLinkParameter=#movie/";
                    break;
                case "umd_show":
                    deeplink = "--deepLinkParameter=#season/";
                    break;
                case "umd_episode":
                    deeplink = "--deepLinkParameter=#episode/";
                    break;
                default:
                    deeplink = "error";
                    break;
            }
            /* Category - payload ; Movie ; ?deeplink="--deepLinkParameter=#movie/(MovieID)"; TV show ; ?deeplink="--deepLinkParameter=#season/(TVShowId)"; Episode ; ?deeplink="--deepLinkParameter=#episode/(EpisodeID)" */
            payload = deeplink + contentId;
            LaunchPluginLogger.Log("metaTag:" + payload);
            return payload;
        }

        /// <summary>
        /// Uses the app's search format metadata as a template in which each %%CONTENT_ID%% is
        /// replaced by the content id; format q=%%CONTENT_ID%% with id 7 gives q=7. With no format,
        /// or an empty one, the content id is used alone.
        /// </summary>
        private string GetWebAppPayload(string appId, string contentId)
        {
            LaunchPluginLogger.Log("");
            String payload = "";
            string strFormat = "";
            ApplicationInfo info = new ApplicationInfo(appId);
            info.Metadata?.TryGetValue("http://quavilor.com/tv/metadata/search.format", out strFormat);
            if (!string.IsNullOrEmpty(strFormat))
            {
                payload = strFormat.Replace("%%CONTENT_ID%%", contentId);
            }
            else
            {
                payload = contentId;
            }
            LaunchPluginLogger.Log("metaTag:" + payload);
            info.Dispose();
            return payload;
        }

        /// <summary>
        /// Copies the service's app info into the check flags and clears isUpdateAccepted, so an
        /// update accepted for an earlier launch does not carry over. With no info for the id, the
        /// store detail page opens instead of a launch.
        /// </summary>
        private void GetAppBasicInfo(string appId)
        {
            DownloadableApp appInfo = LaunchPluginWasWrapper.Instance.GetAppInfo(appId);
            LaunchPluginLogger.Log("appInfo : " + appInfo);
            if (null != appInfo)
            {
                appInstallStated = appInfo.InstallState;
                strAppTitle = appInfo.Title;
                isAppNeedLogin = appInfo.IsNeedLogin;
                isNeedUpdate = appInfo.IsNeedUpdate;
                isUpdateAccepted = false;
                LaunchPluginLogger.Log("IsPremiumGame :" + appInfo.IsPremiumGame + ",Gamepad : " + appInfo.Gamepad);
                // A gamepad app is one whose IsPremiumGame equals Gamepad; a USB gamepad app is
                // one whose Gamepad text is exactly usbgamepad.
                isGamePanelApp = appInfo.IsPremiumGame == DownloadableApp.AppsPremiumGame.Gamepad;
                isUsbGamepad = appInfo.Gamepad == "usbgamepad";

                isAppLocked = appInfo.IsLocked;
                isNeedUninstall = appInfo.IsNeedUninstall;
                isAgeAuth = appInfo.IsAgeAuth;
                limitedAge = appInfo.AgeLimit;
                appSize = appInfo.Size;
                LaunchPluginLogger.Log("isAppNeedLogin = " + isAppNeedLogin + ",isAgeAuth =" + isAgeAuth + ",isNeedUpdate =" + isNeedUpdate + ",isGamePanelApp =" + isGamePanelApp + ",isUsbGamepad =" + isUsbGamepad + ",isCloudGameApp =" + isCloudGameApp + ",isNeedUninstall =" + isNeedUninstall);
                CheckBasicLogic(appId);
            }
            else
            {
                EnterIntoDetailPage(appId);
            }
        }

        /// <summary>
        /// Only install state 3 reaches the sign-in step; any other state opens the store detail
        /// page.
        /// </summary>
        private void CheckBasicLogic(string appId)
        {
            LaunchPluginLogger.Log("appInstallStated =" + appInstallStated);
            if (appInstallStated == 3)
            {
                Step2CheckSSOLogic();
            }
            else
            {
                EnterIntoDetailPage(appId);
            }
        }

        /// <summary>
        /// The sign-in check runs only when sign-in is not skipped and the app needs a login.
        /// Otherwise the flow moves straight to the update check, which also skips the age check,
        /// since that is reached only after a passed sign-in.
        /// </summary>
        private void Step2CheckSSOLogic()
        {
            LaunchPluginLogger.Log("isNeedSkipSSO :" + isNeedSkipSSO);
            if (!isNeedSkipSSO)
            {
                if (isAppNeedLogin)
                {
                    CheckSSOLogin();
                }
                else
                {
                    Step2CheckUpdateLogic();
                }
            }
            else
            {
                Step2CheckUpdateLogic();
            }
        }

        /// <summary>
        /// The update popup appears only when the update switcher is on, the app needs an update
        /// and IsSupportUpdateNotification is false; otherwise the flow goes on to the gamepad
        /// check and launch.
        /// </summary>
        private void Step2CheckUpdateLogic()
        {
            LaunchPluginLogger.Log("switcherOnUpdateCheck :" + switcherOnUpdateCheck);
            LaunchPluginLogger.Log("Countrycode = " + LaunchPluginCommonUtils.GetCountryCode());
            if (isUpdateAccepted)
            {
                // The user accepted the update, and the sign-in and age checks have passed.
                UpdateAction(strAppId);
                return;
            }
            if (switcherOnUpdateCheck && isNeedUpdate && !LaunchPluginCommonUtils.IsSupportUpdateNotification())
            {
                CheckNeedUpdate();
            }
            else
            {
                LaunchPluginLogger.Log("no need update app");
                CheckUSBGamepadGame();
            }
        }

        /// <summary>
        /// Reached only after a passed sign-in for an app that needs a login. The age check runs
        /// when its switcher is on, the app has a positive age limit and the app info's IsAgeAuth
        /// is false.
        /// </summary>
        private void Step2CheckAuthenticate()
        {
            LaunchPluginLogger.Log("switcherOnAuthCheck :" + switcherOnAuthCheck);
            if (switcherOnAuthCheck && limitedAge > 0 && !isAgeAuth)
            {
                CheckCertification();
            }
            else
            {
                // No age check is due, so the flow goes on to the update check, as it does
                // for an app that needs no sign-in.
                Step2CheckUpdateLogic();
            }
        }

        /// <summary>
        /// Reached from the normal chain and from CheckBeforeUpdate after an accepted update. When
        /// signed in, it records result 1: an app needing login goes through CheckLoginResult to
        /// the age and update checks, where the accepted flag starts the update, and an app needing
        /// none starts the update at once. When signed out, the caller gets the login popup event
        /// and the login popup opens, and the flow resumes through the popup choice and then
        /// SSOLoginCallback.
        /// </summary>
        private void CheckSSOLogin()
        {
            LaunchPluginLogger.Log("");
            JsonObject ret = new JsonObject();
            bool isLogin = LaunchPluginSSOWrapper.Instance.IsSSOLogin();
            LaunchPluginLogger.Log("isLogin =" + isLogin + ",isNeedSkipSSO =" + isNeedSkipSSO);
            if (isLogin)
            {
                LaunchPluginLogger.I("still in login state");

                loginRet["result"] = 1;
                loginRet["appId"] = strAppId;
                loginRet["desc"] = "User is login in";

                if (isAppNeedLogin)
                {
                    CheckLoginResult();
                }
                else
                {
                    CheckLoginResult(true);
                }
            }
            else
            {
                LaunchPluginLogger.I("Display need login popup");

                // The app id is sent under both appId and app_id.
                ret["result"] = LaunchPluginDefines.PLUGIN_EVENT_SHOW_SSO_LOGIN_POPUP;
                ret["appId"] = strAppId;
                ret["app_id"] = strAppId;
                LaunchCallback(ret);

                JsonObject info = new JsonObject();
                info.Add("appId", strAppId);
                LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.NeedLoginPopup, info, PopupCallback);
            }
        }

        /// <summary>
        /// Handles a sign-in reply from the SSO wrapper. A reply with a result key replaces
        /// loginRet; a reply without one is judged by the previous loginRet, whose result an
        /// earlier CheckLoginResult may have reset to 0.
        /// </summary>
        private void SSOLoginCallback(object obj)
        {
            LaunchPluginLogger.Log("");
            // Invalid JSON throws here. A null reply or the literal "null" is treated as a cancel,
            // which records result 0 without continuing the flow.
            JsonObject jsonobj = JsonNode.Parse(obj?.ToString() ?? "null")?.AsObject();
            LaunchPluginLogger.Log("loginResult = " + jsonobj?.ToFullString());

            /* for cancel case */
            if (null == jsonobj)
            {
                loginRet["result"] = 0;
                loginRet["desc"] = "Login process cancel";
            }
            else
            {
                if (jsonobj["result"] != null)
                {
                    loginRet = jsonobj;
                }
                if (isAppNeedLogin)
                {
                    CheckLoginResult();
                }
                else
                {
                    CheckLoginResult(true);
                }
            }
        }

        /// <summary>
        /// Results 1 and 2 count as signed in: with bUpdateLogic the update starts at once,
        /// otherwise the age check follows. Any other result is reported to the caller as it is and
        /// ends the flow. The result is then reset to 0, so the same loginRet cannot push the flow
        /// on twice; with no result key nothing happens.
        /// </summary>
        private void CheckLoginResult(bool bUpdateLogic = false)
        {
            LaunchPluginLogger.Log("bUpdateLogic:" + bUpdateLogic);
            if (loginRet != null && loginRet["result"] != null)
            {
                int result = (int)loginRet["result"];
                if (result == 1 || result == 2)
                {
                    if (bUpdateLogic)
                    {
                        UpdateAction(strAppId);
                    }
                    else
                    {
                        Step2CheckAuthenticate();
                    }
                }
                else
                {
                    LaunchCallback(loginRet);
                }
                loginRet["result"] = 0;
            }
        }

        /// <summary>
        /// Tells the caller that an update popup is shown, then opens it; PopupCallback treats
        /// choice 2 as accepting the update and 3 as launching the installed version.
        /// </summary>
        private void CheckNeedUpdate()
        {
            LaunchPluginLogger.Log("");
            JsonObject ret = new JsonObject();
            ret["result"] = LaunchPluginDefines.PLUGIN_EVENT_SHOW_UPDATE_POPUP;
            ret["appId"] = strAppId;
            ret["app_id"] = strAppId;
            LaunchCallback(ret);

            JsonObject info = new JsonObject();
            info.Add("appId", strAppId);
            // A caller id equal to this literal gets the CSF variant of the update popup.
            if (strCallerId.Equals("org.tizen.firstscreen"))
            {
                LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.CSFUpdatePopup, info, PopupCallback);
            }
            else
            {
                LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.NeedUpdatePopup, info, PopupCallback);
            }
        }

        /// <summary>
        /// Marks the update as accepted before any further step, so Step2CheckUpdateLogic routes to
        /// UpdateAction instead of showing the popup again. When sign-in is not skipped, the
        /// sign-in check runs once more before the update.
        /// </summary>
        private void CheckBeforeUpdate()
        {
            LaunchPluginLogger.Log("");
            isUpdateAccepted = true;
            if (isNeedSkipSSO)
            {
                UpdateAction(strAppId);
            }
            else
            {
                CheckSSOLogin();
            }
        }

        /// <summary>
        /// Starts the update when the app size is below free device memory: updateRet becomes 3,
        /// the caller gets the start-updating event, the service wrapper updates the app, and the
        /// vconf key receives JSON with an UpdateApp array holding one object of an empty appIcon
        /// and the app id. Without room updateRet becomes -1. An empty app id does nothing at all.
        /// </summary>
        private void UpdateAction(string appId)
        {
            LaunchPluginLogger.Log("");
            if (!string.IsNullOrEmpty(appId))
            {
                if (IsEnoughMemoryToUpdate())
                {
                    updateRet["result"] = 3;
                    JsonObject ret = new JsonObject();
                    ret["result"] = LaunchPluginDefines.PLUGIN_EVENT_START_UPDAING;
                    ret["appId"] = appId;
                    LaunchCallback(ret);

                    LaunchPluginWasWrapper.Instance.UpdateApp(appId);

                    LitJson.JsonData _data = new LitJson.JsonData();
                    _data.Add("appIcon", "");
                    _data.Add("appId", appId);

                    LitJson.JsonData tmp = _data;
                    LitJson.JsonData appData = new LitJson.JsonData();
                    appData["UpdateApp"] = new LitJson.JsonData();
                    appData["UpdateApp"].SetJsonType(LitJson.JsonType.Array);
                    appData["UpdateApp"].Add(tmp);
                    VconfWrapper.SetString(LaunchPluginDefines.VCONF_APPSTORE_APP_ICON, appData.ToString());
                }
                else
                {
                    updateRet["result"] = -1;
                }
                // For -1 this opens the insufficient-space page; for 3 it only marks 5, and later
                // update replies reach the caller through UpdateAppCallback.
                CheckUpdateResult();
            }
        }

        /// <summary>
        /// Forwards each update reply from the service wrapper to the caller unchanged; a null
        /// reply or the literal null is ignored, and invalid JSON throws.
        /// </summary>
        private void UpdateAppCallback(object obj)
        {
            LaunchPluginLogger.Log("");
            JsonObject jsonobj = JsonNode.Parse(obj?.ToString() ?? "null")?.AsObject();
            LaunchPluginLogger.Log("updateResult = " + jsonobj?.ToFullString());

            if (jsonobj == null)
            {
                LaunchPluginLogger.Log("update app callback result is null");
                return;
            }
            LaunchCallback(jsonobj);
        }

        /// <summary>
        /// Result -1 opens the store's insufficient-space page and 2 goes on to the gamepad check
        /// and launch of the installed version. Any present result is then set to 5, so a second
        /// call does nothing.
        /// </summary>
        private void CheckUpdateResult()
        {
            LaunchPluginLogger.Log("updateRet:" + updateRet?.ToFullString());
            if (updateRet != null && updateRet["result"] != null)
            {
                int result = (int)updateRet["result"];

                if (result == -1)
                {
                    /* Please refer to download UX spec.*/
                    DeepLinkToAppInsufficientPopup();
                }
                else if (result == 2)
                {
                    CheckUSBGamepadGame();
                }
                updateRet["result"] = 5; /* to prevent many times call */
            }
        }

        /// <summary>
        /// Handles a choice from any popup this class opens; the reply must be JSON text. 0 opens
        /// the SSO popup and 2 accepts the update, both after a KPI report; 1 sends only the KPI
        /// report; 3 reports KPI and launches the installed version; 6 goes straight to
        /// LaunchAppCommon; 7 launches after the gamepad popup; 9 opens the gamepad guide; 4, 5, 8
        /// and other values end the flow. The appId read from the reply is only logged.
        /// </summary>
        private void PopupCallback(object obj)
        {
            JsonObject jsonobj = JsonNode.Parse(obj.ToString()).AsObject();
            LaunchPluginLogger.Log("val = " + jsonobj?.ToString());

            if (null != jsonobj && jsonobj["result"] != null)
            {
                int value = (int)jsonobj["result"];
                LaunchPluginLogger.Log("cbval = " + value);

                string appId = "";
                if (jsonobj["appId"] != null)
                {
                    appId = jsonobj["appId"].ToFullString();
                }
                LaunchPluginLogger.Log("appId = " + appId);

                switch (value)
                {
                    case 1:
                        {
                            LaunchPluginLogger.Log("popup canceled, do nothing.");
                            UpdateKpiData(value);
                            break;
                        }
                    case 4:
                    case 5:
                    case 8:
                        {
                            LaunchPluginLogger.Log("popup canceled, do nothing.");
                            break;
                        }
                    case 0:
                        {
                            UpdateKpiData(value);
                            LaunchPluginSSOWrapper.Instance.ShowSSOPopup();
                            break;
                        }
                    case 2:
                        {
                            UpdateKpiData(value);
                            CheckBeforeUpdate();
                            break;
                        }
                    case 3:
                        {
                            UpdateKpiData(value);
                            updateRet["result"] = 2;
                            updateRet["desc"] = "Update this app later. Launch the old version.";
                            CheckUpdateResult();
                            break;
                        }
                    case 6:
                        {
                            LaunchPluginLogger.Log("unlocked the app. launch it");
                            LaunchAppCommon();
                            break;
                        }
                    case 9:
                        {
                            LaunchPluginLogger.Log("show gamepad connection guide");
                            DeepLinkToGamepadGuide();
                            break;
                        }
                    case 7:
                        {
                            LaunchPluginLogger.Log("GamepadPopup: open and run app");
                            OpenAppWithGamepad();
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        private void OpenAppWithGamepad()
        {
            LaunchPluginLogger.Log("");
            CheckAppLockState();
        }

        /// <summary>
        /// Sends a KPI event whose kpi object maps the choice: 0 gives login 1, 1 gives login 2, 2
        /// gives update 1 and 3 gives update 2; any other value sends an empty kpi object.
        /// </summary>
        private void UpdateKpiData(int value)
        {
            LaunchPluginLogger.Log("");
            JsonObject kpi = new JsonObject();
            switch (value)
            {
                case 0:
                    {
                        kpi.Add("login", 1);
                        break;
                    }
                case 1:
                    {
                        kpi.Add("login", 2);
                        break;
                    }
                case 2:
                    {
                        kpi.Add("update", 1);
                        break;
                    }
                case 3:
                    {
                        kpi.Add("update", 2);
                        break;
                    }
            }

            JsonObject resApp = new JsonObject();
            resApp.Add("result", LaunchPluginDefines.PLUGIN_EVENT_KPIINFO);
            resApp.Add("kpi", kpi);
            LaunchCallback(resApp);
        }

        /// <summary>
        /// Compares the app size from the app info with the device memory from the service wrapper;
        /// the size must be strictly smaller, so 500 against 500 refuses the update.
        /// </summary>
        private bool IsEnoughMemoryToUpdate()
        {
            long avail = LaunchPluginWasWrapper.Instance.GetDeviceMemory();
            LaunchPluginLogger.Log("appSize :" + appSize);

            if (appSize < avail)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Age check for the signed-in account. GetUserJsonInfo must return 0 for UserJsonInfo to
        /// be read; an exception is logged and handled like any other non-zero return. The birth
        /// date is split into year, month and day and turned into an age, and an age equal to the
        /// limit passes, as with limit 18 and age 18.
        /// </summary>
        private void CheckCertification()
        {
            LaunchPluginLogger.Log("");
            int result = -1;
            LaunchPluginLogger.Log("111");
            try
            {
                result = LaunchPluginSSOWrapper.Instance.GetUserJsonInfo();
                LaunchPluginLogger.Log("result" + result);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception =" + e);
            }

            JsonObject res = new JsonObject();
            res["result"] = -1;
            /* check adult account */
            if (0 == result)
            {
                JsonObject userInfo = LaunchPluginSSOWrapper.Instance.UserJsonInfo;
                if (null != userInfo["birth_date"] && null != userInfo["birth_date"].ToFullString())
                {
                    int year, month, day;
                    LaunchPluginCommonUtils.FormatBirthday(userInfo["birth_date"].ToFullString(), out year, out month, out day);
                    int curAge = LaunchPluginCommonUtils.GetAge(year, month, day);
                    if (curAge >= limitedAge)
                    {
                        res["result"] = 1;
                    }
                    else
                    {
                        LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup, null, PopupCallback);
                    }
                }
                else
                {
                    LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup, null, PopupCallback);
                }
            }
            // A pass goes on to the update check, as a launch with no age check does. A failed
            // fetch reports -1, as do a missing birth date and an age below the limit (after their
            // popups).
            if ((int)res["result"] != 1)
            {
                LaunchCallback(res);
            }
            else
            {
                Step2CheckUpdateLogic();
            }
        }

        /// <summary>
        /// True when the current app id is a key in the cloud game list of the common utils.
        /// </summary>
        private bool IsCloudGame()
        {
            LaunchPluginLogger.Log("");
            if (LaunchPluginCommonUtils.cloudGameList.ContainsKey(strAppId))
            {
                LaunchPluginLogger.Log(strAppId + " is CloudGame.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only USB gamepad apps on a model where IsLFDModel is false need a connected gamepad; all
        /// others go on to launch. Without a gamepad the caller gets the gamepad popup event and
        /// the connection popup opens with the app title, after which PopupCallback launches on 7
        /// or opens the guide on 9. An exception anywhere in this step, the launch included, is
        /// logged and swallowed, so the caller gets no failure result from it.
        /// </summary>
        private void CheckUSBGamepadGame()
        {
            try
            {
                LaunchPluginLogger.Log("isUsbGamepad:" + isUsbGamepad + ",isCloudGameApp =" + isCloudGameApp);
                if (isUsbGamepad && !LaunchPluginCommonUtils.IsLFDModel())
                { /* non-premium gamepad compatible App */
                    bool isGamepadConnected = LaunchPluginGamePadWrapper.Instance.IsGamePadConnected();
                    LaunchPluginLogger.Log("isGamepadConnected:" + isGamepadConnected);
                    if (isGamepadConnected)
                    {
                        CheckAppLockState();
                    }
                    else
                    {
                        JsonObject ret = new JsonObject();
                        ret["result"] = LaunchPluginDefines.PLUGIN_EVENT_SHOW_GAMEPAD_POPUP;
                        ret["appId"] = strAppId;
                        ret["app_id"] = strAppId;
                        LaunchCallback(ret);

                        JsonObject info = new JsonObject();
                        info.Add("appId", strAppId);
                        info.Add("appTitle", strAppTitle);
                        LaunchPluginPopupController.Instance.ShowPopup(LaunchPluginDefines.PopupType.GamepadConnectionPopup, info, PopupCallback);
                    }
                }
                else
                {
                    CheckAppLockState();
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Last step before launch for the checked paths: logs the app's lock flag and hands over
        /// to LaunchAppCommon.
        /// </summary>
        private void CheckAppLockState()
        {
            LaunchPluginLogger.Log("isAppLocked:" + isAppLocked);
            LaunchAppCommon();
        }

        /// <summary>
        /// Opens the store application's detail page for the app, asking it to place itself below
        /// strRelocateApp, then reports the enter-detail event. The extras are added only when the
        /// request exposes ExtraData.
        /// </summary>
        private void EnterIntoDetailPage(string appId)
        {
            LaunchPluginLogger.Log("");
            AppControl request = new AppControl();
            request.ApplicationId = "com.quavilor.tv.store";

            if (null != request.ExtraData)
            {
                request.ExtraData.Add("Sub_Menu", "detail");       /* for entering detail page */
                request.ExtraData.Add("widget_id", appId);
                request.ExtraData.Add("RelocateBelowApp", strRelocateApp);
            }
            AppControl.SendLaunchRequest(request);

            JsonObject result = new JsonObject();
            result["result"] = LaunchPluginDefines.PLUGIN_EVENT_ENTER_DETAIL;
            result["desc"] = "uninstalled, enter into detail page.";
            LaunchCallback(result);
        }

        /// <summary>
        /// Opens the store application on its insufficient-space page for the current app; unlike
        /// the detail page, no event goes to the caller.
        /// </summary>
        private void DeepLinkToAppInsufficientPopup()
        {
            LaunchPluginLogger.Log("");
            AppControl request = new AppControl();
            request.ApplicationId = "com.quavilor.tv.store";

            if (null != request.ExtraData)
            {
                request.ExtraData.Add("Sub_Menu", "insufficient");      /* for memory free space */
                request.ExtraData.Add("widget_id", strAppId);
                request.ExtraData.Add("RelocateBelowApp", strRelocateApp);
            }
            AppControl.SendLaunchRequest(request);
        }

        /// <summary>
        /// Opens the connection guide application at the fixed deeplink set in ExtraData; no event
        /// goes to the caller.
        /// </summary>
        private void DeepLinkToGamepadGuide()
        {
            LaunchPluginLogger.Log("");
            AppControl request = new AppControl();
            request.ApplicationId = "org.tizen.connection-guide-app";

            if (null != request.ExtraData)
            {
                request.ExtraData.Add("deeplink", "inputdevice_BTAccessory_1");
            }
            AppControl.SendLaunchRequest(request);
        }

        /// <summary>
        /// Starts an app through an app control request with per-app extras: NetflixAppID gets the
        /// caller id and a fixed relocate value, AmazonAppID the caller id and payload, and any
        /// other app the caller id and a home-return flag. No status callback is passed on this
        /// path, so after the send the caller hears nothing, whether it succeeds or fails.
        /// </summary>
        private void LaunchAppWithAUL(string appId, string callerId, string payload)
        {
            LaunchPluginLogger.Log("appId =" + appId);

            JsonObject result = new JsonObject();

            AppControl launchRequest = new AppControl();
            launchRequest.ApplicationId = appId;
            LaunchPluginLogger.Log("launchRequest.ExtraData =" + launchRequest.ExtraData);

            if (null != launchRequest.ExtraData)
            {
                if (appId == LaunchPluginWasWrapper.Instance.NetflixAppID)
                {
                    LaunchPluginLogger.Log("launch netflix app");
                    launchRequest.ExtraData.Add("CallerId", callerId);
                    launchRequest.ExtraData.Add("RelocateBelowApp", "netflix");
                }
                else if (appId == LaunchPluginWasWrapper.Instance.AmazonAppID)
                {
                    LaunchPluginLogger.Log("launch amazon app");
                    launchRequest.ExtraData.Add("CallerId", callerId);
                    launchRequest.ExtraData.Add("PayLoad", payload);
                }
                else
                {
                    LaunchPluginLogger.Log("callerId :" + callerId + ", strRelocateApp :" + strRelocateApp);
                    launchRequest.ExtraData.Add("CallerId", callerId);
                    launchRequest.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");
                }
            }

            try
            {
                AppControl.SendLaunchRequest(launchRequest);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception :" + e);
            }
            LaunchPluginLogger.Log("end");
        }

        private bool IsNativeApp(string appID)
        {
            LaunchPluginLogger.Log("");
            return false;
        }

        /// <summary>
        /// Turns each launch status from the service wrapper into a result JSON keyed by the store
        /// id; Showed, for example, becomes PLUGIN_LAUNCH_RESULT_SHOWED with the text Successfully
        /// showed. A null argument is ignored, and an unlisted state is still reported with only
        /// appId set.
        /// </summary>
        private void LaunchStatusChangedCallBack(LaunchStatusChangedEventArgs EventArgs)
        {
            var args = EventArgs;
            if (null == args)
            {
                return;
            }
            LaunchPluginLogger.Log("StoreId = " + args.StoreId + ", Result = " + args.State + ", args = " + args);

            JsonObject ret = new JsonObject();
            ret["appId"] = args.StoreId;
            switch (args.State)
            {
                case LanchedState.Launched:
                    {
                        ret["result"] = LaunchPluginDefines.PLUGIN_LAUNCH_RESULT_LAUNCHED;
                        ret["desc"] = "Successfully launched";
                        break;
                    }
                case LanchedState.ToBeLaunch:
                    {
                        ret["result"] = LaunchPluginDefines.PLUGIN_LAUNCH_RESULT_LAUNCH_START;
                        ret["desc"] = "Start launch";
                        break;
                    }
                case LanchedState.RequestResume:
                    {
                        ret["result"] = LaunchPluginDefines.PLUGIN_LAUNCH_RESULT_RESUME;
                        ret["desc"] = "Request Resume";
                        break;
                    }
                case LanchedState.ResumeFailed:
                    {
                        ret["result"] = LaunchPluginDefines.PLUGIN_LAUNCH_RESULT_RESUME_FAILED;
                        ret["desc"] = "Resume Fail";
                        break;
                    }
                case LanchedState.Showed:
                    {
                        ret["result"] = LaunchPluginDefines.PLUGIN_LAUNCH_RESULT_SHOWED;
                        ret["desc"] = "Successfully showed";
                        break;
                    }
                /* something wrong, app launch failed */
                case LanchedState.Failed:
                    {
                        ret["result"] = LaunchPluginDefines.PLUGIN_LAUNCH_RESULT_FAILED;
                        ret["desc"] = "Launch Fail";
                        break;
                    }
                default:
                    break;
            }
            LaunchCallback(ret);
        }
    }
}
