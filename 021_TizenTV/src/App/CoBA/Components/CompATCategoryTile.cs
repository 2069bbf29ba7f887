/*
 * Renders one Apps-tab tile and handles what happens when the user selects it. Run builds a single
 * element and fills it with preview JSON from PreviewManager for this instance, or hides the
 * component when there is none. OnSelected parses that JSON, gates on disclaimer agreement and the
 * nudge popup, logs a KPI event and then dispatches on the tile's "type": it deep-links into the
 * store application, launches or updates an installed app, or opens settings and age-lock popups.
 * Popups are raised through AppsServiceManager.InvokeService with a reply callback, and several
 * callbacks read the tile's app id from the element field, so they rely on Run having set it and
 * OnExit not yet having cleared it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using LitJson;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;
using Tizen.TV.Service.CoBA.Core.Util;
using Core = Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Component that owns a single tile element and turns its selection into deep links, app
    /// launches, updates or popups.
    /// </summary>
    internal class CompATCategoryTile : Core.Component
    {
        /// <summary>
        /// Class identifier handed to the base Component constructor together with the instance id.
        /// </summary>
        public static readonly string CLASS_ID = "d/apps.tab.content.layer.tile";

        /// <summary>
        /// The only element of this component; created in Run, set to null in OnExit, and read
        /// again by the popup callbacks when they need the selected app id.
        /// </summary>
        private CompATCategoryTileElement element;
        /// <summary>
        /// Set in OnSelected to the instance id of the selected element's parent, or null when that
        /// parent is null.
        /// </summary>
        private string instanceID;
        /// <summary>
        /// Replaced by AppsTabKPILogger.kpiListIndexInfo on every getListIndex call, so the empty
        /// dictionary created here is only what it holds before the first lookup.
        /// </summary>
        private Dictionary<string, int> kpiListInformation = new Dictionary<string, int>();
        public CompATCategoryTile(Core.Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Debug("CompATCategoryTile InstanceID = " + InstanceID);
        }

        /// <summary>
        /// Static creator with the same parameters as the constructor; it simply returns a new
        /// CompATCategoryTile.
        /// </summary>
        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompATCategoryTile(parent, instanceId);
        }

        /// <summary>
        /// Registers the same handler for five vconf launcher-list keys, so a change to any one of
        /// them triggers a full refresh of this component.
        /// </summary>
        private void ListenHomeLauncherCallback()
        {
            AppsCommonLogger.Debug("ListenHomeLauncherCallback in, InstanceID = " + InstanceID);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST, OnEdenLauncherListChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST, OnEdenLauncherListChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST, OnEdenLauncherListChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST, OnEdenLauncherListChange);
        }

        /// <summary>
        /// Native vconf callback; the key node and user data pointers are ignored and the whole
        /// component is refreshed through UpdateAll.
        /// </summary>
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Debug("There is app change in Launcher list,  update LongPress Menu. InstanceID = " + InstanceID);
            UpdateAll();
        }

        /// <summary>
        /// Builds the element before looking up data, so Elements is set even when the preview data
        /// turns out to be empty. An exception is only logged, and base.Run is still called with
        /// the same syncCount.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("Run : " + InstanceID + " / " + syncCount);

            try
            {
                // CheckTime is disposed at the end of this block, so only element construction
                // falls inside the timed region, not the data lookup below.
                using (new CheckTime("CompATCategoryTile:" + InstanceID))
                {
                    this.element = new CompATCategoryTileElement(this);

                    this.Elements = new Element[] {
                        this.element
                    };
                }

                AppsCommonLogger.Debug("CompATCategoryTile  InstanceID = " + InstanceID);
                // Preview data is keyed by this component's InstanceID; the same lookup is
                // repeated later in DisplaySetLockAgePopup to pass the data to the lock-age popup.
                string data = PreviewManager.GetInstance().Data(this.InstanceID);
                // Null, empty or whitespace-only data hides the tile instead of leaving an element
                // with no UI JSON; CurrentElement is set only on the non-empty path.
                if (string.IsNullOrWhiteSpace(data))
                {
                    Visible = false;
                }
                else
                {
                    AppsCommonLogger.Debug("  DATA: " + data);
                    this.element.UIJson = data;
                    CurrentElement = element;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }

            // Runs after the try/catch on every path, including after an exception while building
            // the element.
            base.Run(syncCount);
        }

        /// <summary>
        /// Calls the base first, then drops the element and the Elements array; callbacks that
        /// arrive after this point find element null.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            AppsCommonLogger.Debug("OnExit " + InstanceID);
            this.element = null;
            this.Elements = null;
        }

        /// <summary>
        /// Maps a parent element id to a category key by substring, then looks up that key's row
        /// position in the shared KPI index table.
        /// </summary>
        private int getListIndex(string elementParId)
        {
            AppsCommonLogger.Debug("");
            string categoryId = "";
            int index = 1;
            try
            {
                // Tests run in this fixed order and the first match wins, so an id containing both
                // "DOWNLOADED" and "GENRE" maps to DOWNLOADED. Any change to the order changes
                // which category is reported.
                if (elementParId.Contains("RECOMMENDED"))
                {
                    categoryId = "RECOMMENDED";
                }
                else if (elementParId.Contains("DOWNLOADED"))
                {
                    categoryId = "DOWNLOADED";
                }
                else if (elementParId.Contains("POPULAR_THIS_WEEK"))
                {
                    categoryId = "POPULAR_THIS_WEEK";
                }
                else if (elementParId.Contains("EDITORSCHOICE"))
                {
                    categoryId = "EDITORSCHOICE";
                }
                else if (elementParId.Contains("GROUPCONTENT"))
                {
                    categoryId = "GROUPCONTENT";
                }
                else if (elementParId.Contains("GENRE"))
                {
                    categoryId = "GENRE";
                }
                else if (elementParId.Contains("BESTAPPS"))
                {
                    categoryId = "BESTAPPS";
                }
                else if (elementParId.Contains("SETTING"))
                {
                    categoryId = "SETTING";
                }
                else
                {
                    AppsCommonLogger.Debug("Can not get categoryId");
                }

                // Takes the table by reference from AppsTabKPILogger rather than copying it, so
                // later changes made through the logger are visible here.
                kpiListInformation = AppsTabKPILogger.kpiListIndexInfo;
                // TryGetValue overwrites index with 0 when the key is missing, including the empty
                // key left by an unmatched id, so the initial 1 survives only when an exception is
                // thrown before this line, for example when elementParId is null.
                kpiListInformation.TryGetValue(categoryId, out index);
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e.ToString());
            }
            // Example: a parent id containing "GENRE" whose table entry is 3 returns 3; an id
            // matching no category returns 0.
            return index;
        }

        /// <summary>
        /// Selection handler. Order matters: parse the tile JSON, compute the row position, apply
        /// the disclaimer gate, apply the nudge gate, then act on the tile type. Early returns skip
        /// base.OnSelected, and any exception, including invalid UI JSON, is caught and only
        /// logged.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
            {
                if (element == null)
                {
                    AppsCommonLogger.Debug("element is invalid.");
                    return;
                }

                AppsCommonLogger.Debug("OnSelected, element.Parent : " + element.Parent + ", id : " + element.Parent?.ID);
                AppsCommonLogger.Debug("element : " + element.UIJson);

                // Null-conditional access means a parent-less element stores null here and also
                // passes null to getListIndex below.
                instanceID = element.Parent?.InstanceID;
                // AsObject throws when the UI JSON is not an object; that is caught by the outer
                // catch, so nothing is logged to KPI and nothing is launched.
                JsonObject obj = JsonNode.Parse(element.UIJson).AsObject();
                AppsCommonLogger.Debug("type:" + obj["type"]?.ToFullString());

                // The category position is computed once here and reused by every KPI event in the
                // switch below.
                int index = getListIndex(element.Parent?.ID);

                // Terms not agreed and the device is neither B2B nor retail: every tile stops
                // here, and only the preview-guide tile goes on to open the Smart Hub setup
                // screen.
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault()
                    && !FSSystemProperty.IsB2BSupport
                    && !AppsCommonFunction.Instance.IsSystemRetailMode())
                {
                    AppsCommonLogger.Debug("User has not agreed the terms.");
                    // Any other tile type returns silently without logging or launching.
                    if (obj["type"]?.ToFullString() == "VPATPreviewGuide")
                    {
                        DisplaySmartHubSetup();
                    }
                    return;
                }

                //No need  display Nudge popup if in B2B/Hotel/Emulator mode.
                if (FSSystemProperty.IsB2BSupport || AppsDeviceInfo.Instance.IsHotelMode
                    || AppsCommonFunction.Instance.IsSDKEmulator())
                {
                    // In B2B, hotel or SDK emulator mode the nudge check is skipped entirely and
                    // control falls through to the type switch.
                    AppsCommonLogger.Debug("B2B/Hotel/Emulator mode , no need display Nudge popup.");
                }
                else if (AppsCommonFunction.Instance.IsSystemRetailMode())
                {
                    // Retail mode shows the nudge for everything except downloaded-app tiles whose
                    // app id is allowed to run directly in retail mode.
                    AppsCommonLogger.Debug("Retail mode , need display Nudge popup except EnforceRun app.");
                    if (obj["type"]?.ToFullString() == "VPATDownloadaedAppTile"
                        && AppsCommonFunction.Instance.IsSupportEnforceRuninRetailMode(obj["extra_app_id"]?.ToFullString()))
                    {
                        AppsCommonLogger.Debug("This is EnforceRun app,  launch it directly.");
                    }
                    else
                    {
                        // Message.Show returning true means the nudge was shown, and selection
                        // stops there; false lets the tile action proceed.
                        if (Message.Show(Message.Type.NudgeScreen, "com.quavilor.tv.store", true))
                        {
                            AppsCommonLogger.Debug("Nudge popup is shown");
                            return;
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("Normal mode ,check Nudge popup first.");
                    // Normal mode gives every tile type the same nudge check before its action.
                    if (Message.Show(Message.Type.NudgeScreen, "com.quavilor.tv.store", true))
                    {
                        AppsCommonLogger.Debug("Nudge popup is shown");
                        return;
                    }
                }

                // The type string selects the action; each branch logs its own KPI event before
                // acting, and the default case only logs an error.
                string eleType = obj["type"]?.ToFullString();
                switch (eleType)
                {
                    case "VPATAppContentTile":
                        // Content tile: logs APPLISTCLICK with app id, position in row, row title
                        // and the row index from getListIndex.
                        JsonObject jsonAppHome = new JsonObject();
                        jsonAppHome["appid"] = obj["extra_app_id"]?.ToFullString();
                        jsonAppHome["appposition"] = obj["content_detail"]?["content_position"]?.ToFullString();
                        jsonAppHome["categoryname"] = obj["content_detail"]?["row_title"]?.ToFullString();
                        jsonAppHome["categoryposition"] = index.ToString();
                        AppsTabKPILogger.AddEventLog("APPLISTCLICK", jsonAppHome);

                        string appAge = obj["limitedAge"]?.ToFullString();
                        AppsCommonLogger.Debug("appAge: " + obj["limitedAge"]?.ToFullString());
                        // A missing limitedAge skips the age check; when the lock image is needed,
                        // a PIN popup is requested and its reply callback opens the detail page
                        // afterwards.
                        if (appAge != null && BrazilLockManager.Instance.IsNeedShowLockImage(appAge))
                        {
                            AppsCommonLogger.Debug("");
                            string strCommand11 = "AppsTabPinPopupInfo";

                            Dictionary<string, string> addParams = new Dictionary<string, string>
                            {
                                { "command", "AppsTabPinPopupInfo" },
                                { "title", obj["title"]?.ToFullString() }
                            };

                            // The break here leaves the switch right away; the same break is
                            // reached after the direct deep link on the else path.
                            Singleton<AppsServiceManager>.GetInstance().InvokeService(strCommand11, addParams, AppClickPinPopupCallback);
                            break;
                        }
                        else
                        {
                            DeeplinkAppsDetail(element);
                        }
                        break;

                    // Downloaded-app tile: the KPI event depends on this component's own
                    // InstanceID, not the parent's; ids containing "DOWNLOADED" log
                    // DOWNLOADEDAPPSCLICK without a category name, and all others log APPLISTCLICK
                    // with one.
                    case "VPATDownloadaedAppTile":
                        JsonObject jsonAppList = new JsonObject();
                        jsonAppList["appid"] = obj["extra_app_id"]?.ToFullString();
                        jsonAppList["appposition"] = obj["content_detail"]?["content_position"]?.ToFullString();
                        if (InstanceID != null && InstanceID.Contains("DOWNLOADED"))
                        {
                            jsonAppList["categoryposition"] = index.ToString();
                            AppsTabKPILogger.AddEventLog("DOWNLOADEDAPPSCLICK", jsonAppList);
                        }
                        else
                        {
                            jsonAppList["categoryname"] = obj["content_detail"]?["row_title"]?.ToFullString();
                            jsonAppList["categoryposition"] = index.ToString();
                            AppsTabKPILogger.AddEventLog("APPLISTCLICK", jsonAppList);
                        }

                        // Installed apps go through the expiry and update check, which may launch
                        // them; apps not installed follow the same age-lock and detail-page path
                        // as content tiles.
                        if (WasWrapper.IsInstalledApp(obj["extra_app_id"]?.ToFullString()))
                        {
                            CheckNeedUpdate(element);
                        }
                        else
                        {
                            string appAgeDownloadable = obj["limitedAge"]?.ToFullString();
                            AppsCommonLogger.Debug("appAge: " + obj["limitedAge"]?.ToFullString());
                            if (appAgeDownloadable != null && BrazilLockManager.Instance.IsNeedShowLockImage(appAgeDownloadable))
                            {
                                AppsCommonLogger.Debug("");
                                string strCommand12 = "AppsTabPinPopupInfo";

                                Dictionary<string, string> addParams = new Dictionary<string, string>
                                {
                                    { "command", "AppsTabPinPopupInfo" },
                                    { "title", obj["title"]?.ToFullString() }
                                };

                                Singleton<AppsServiceManager>.GetInstance().InvokeService(strCommand12, addParams, AppClickPinPopupCallback);
                                break;
                            }
                            else
                            {
                                DeeplinkAppsDetail(element);
                            }
                        }
                        break;

                    // Group tile: logs the title and position, then opens the store's group page
                    // with category type CATEGORY.
                    case "VPATGroupContentTile":
                        JsonObject json = new JsonObject();
                        json["title"] = obj["title"]?.ToFullString();
                        json["grouptitleposition"] = obj["content_detail"]?["content_position"]?.ToFullString();
                        json["categoryposition"] = index.ToString();
                        AppsTabKPILogger.AddEventLog("GROUPCONTENTSCLICK", json);
                        DeeplinkAppsGroupPage(element, "CATEGORY");
                        break;

                    // Genre tile: logs the genre name, then opens the same group page with
                    // category type GENRE.
                    case "VPATGenreContentTile":
                        JsonObject jsonGenre = new JsonObject();
                        jsonGenre["genrename"] = obj["title"]?.ToFullString();
                        jsonGenre["categoryposition"] = index.ToString();
                        AppsTabKPILogger.AddEventLog("GENRECLICK", jsonGenre);
                        DeeplinkAppsGroupPage(element, "GENRE");
                        break;

                    // Setting tile: the option id in extra_app_id decides between the settings
                    // page and the age-lock flow.
                    case "VPATSettingOptionTile":
                        DoActionOnSettingOptions(element);
                        break;

                    default:
                        AppsCommonLogger.Debug("Error type, type = " + obj["type"]?.ToFullString()
                            + ",  appid = " + obj["extra_app_id"]?.ToFullString());
                        break;
                }

                // Reached after every switch branch, including the default and the PIN-popup
                // branches, but not after the disclaimer or nudge early returns.
                base.OnSelected(element);
            }
            catch (Exception e)
            {
                // Catches parse failures and service errors from any step above; the user sees no
                // feedback beyond this log.
                AppsCommonLogger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Handles the two known setting option ids; any other id does nothing.
        /// </summary>
        private void DoActionOnSettingOptions(Element element)
        {
            AppsCommonLogger.Debug("");
            if (element == null) return;

            JsonObject obj = JsonNode.Parse(element.UIJson).AsObject();
            if (obj == null) return;

            // Unlike the other lookups, extra_app_id is read here without a null-conditional.
            string optonId = obj["extra_app_id"].ToFullString();
            if (optonId == null) return;

            AppsCommonLogger.Debug("OnSelected, optonId :" + optonId);

            // Settings option logs SETTINGSCLICK with "y" or "n" for the SSO login state, then
            // opens the store's settings page.
            if (optonId == "AppsSetting")
            {
                JsonObject json = new JsonObject();
                if (SSOWrapper.GetSSOLoginState() == (int)SSOStatus.LOGGED_IN)
                {
                    json["ssostatus"] = "y";
                }
                else
                {
                    json["ssostatus"] = "n";
                }
                AppsTabKPILogger.AddEventLog("SETTINGSCLICK", json);
                DeeplinkAppsSettingPage();
            }
            else if ( optonId == "AppsAppLock")
            {
                // App-lock option does nothing unless age lock is supported; otherwise a PIN popup
                // runs first and its callback chains on to the lock-age popup.
                if (BrazilLockManager.Instance.IsAgeLockSupport())
                {
                    string title = obj["title"]?.ToFullString();
                    DisplayPinPopup(AppsLockClickPinPopupCallback, title);
                }
            }
        }

        /// <summary>
        /// Sends the PIN popup request with the given reply callback; the title is added only when
        /// non-empty, and entry is always SettingAgeLock.
        /// </summary>
        private void DisplayPinPopup(ReplyCallback replyCB, string title)
        {
            AppsCommonLogger.Debug("");
            string strCommand = "AppsTabPinPopupInfo";

            Dictionary<string, string> addParams = new Dictionary<string, string>
            {
                { "command", "AppsTabPinPopupInfo" }
            };
            if (!string.IsNullOrEmpty(title))
            {
                addParams["title"] = title;
            }
            // Set after the optional title so it is present whether or not a title was supplied.
            addParams["entry"] = "SettingAgeLock";
            Singleton<AppsServiceManager>.GetInstance().InvokeService(strCommand, addParams, replyCB);
        }

        /// <summary>
        /// Opens the lock-age selection popup and passes this instance's preview data along; the
        /// reply goes to UpdateAppLockRatingOnScreen.
        /// </summary>
        private void DisplaySetLockAgePopup()
        {
            AppsCommonLogger.Debug("");
            string strCommand = "AppsTabBRSetLockAgePopupInfo";

            Dictionary<string, string> addParams = new Dictionary<string, string>
            {
                { "command", "AppsTabBRSetLockAgePopupInfo" },
                { "data", PreviewManager.GetInstance().Data(this.InstanceID) }
            };

            Singleton<AppsServiceManager>.GetInstance().InvokeService(strCommand, addParams, UpdateAppLockRatingOnScreen);
        }

        /// <summary>
        /// Reply to the app-lock PIN popup; the reply content is ignored and the lock-age popup is
        /// opened next.
        /// </summary>
        private void AppsLockClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Debug("");
            DisplaySetLockAgePopup();
        }

        /// <summary>
        /// Handles the lock-age popup reply. Expects a string dictionary whose button_clicked entry
        /// holds JSON with buttonIdx; anything else is ignored, and parse or index errors are
        /// caught and logged.
        /// </summary>
        private void UpdateAppLockRatingOnScreen(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("UpdateAppLockRatingOnScreen");
                Dictionary<string, string> dict = obj as Dictionary<string, string>;
                // Requires a dictionary reply with a non-empty button_clicked value; other reply
                // shapes leave the stored age lock unchanged.
                if (dict != null && dict.TryGetValue("button_clicked", out string retParam) && !String.IsNullOrEmpty(retParam))
                {
                    AppsCommonLogger.Debug("retParam: " + retParam);

                    JsonObject jsonObj = JsonNode.Parse(retParam).AsObject();
                    if (jsonObj != null)
                    {
                        string btnIndex = jsonObj["buttonIdx"]?.ToFullString();
                        switch (btnIndex)
                        {
                            // Lock button: turns the selected index into the age text and stores
                            // it.
                            case "0":
                                AppsCommonLogger.Debug("lock");
                                string vconfAgeText = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);

                                // The cast throws when defaultSelectedIndex is missing or not a
                                // number, and the array access throws when the index is out of
                                // range; both end in the catch below.
                                int dafaultIndex = (int)jsonObj["defaultSelectedIndex"];
                                string ageLockText = AppsDeviceInfo.Instance.AgeLockTextArray[dafaultIndex];

                                AppsCommonLogger.Debug("vconfAgeText: " + vconfAgeText + ", ageLockText :" + ageLockText);
                                // Writes the vconf value and signals an app change only when the
                                // text differs. Example: index 2 with AgeLockTextArray[2] equal to
                                // the stored text writes nothing.
                                if (vconfAgeText != ageLockText)
                                {
                                    VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK, ageLockText);
                                    WasWrapper.SetAppChange();
                                }
                                break;

                            case "1":
                                AppsCommonLogger.Debug("cancel, nothing to do.");
                                break;

                            // Third button launches the system menu app on its change-pin item.
                            case "2":
                                AppControl appControl = new AppControl();
                                appControl.ApplicationId = "org.tizen.menu";
                                appControl.ExtraData?.Add("menuitem", "change-pin");
                                AppControl.SendLaunchRequest(appControl);
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("UpdateAppLockRatingOnScreen: " + ex.Message);
            }
        }

        /// <summary>
        /// Reply callback that opens the store settings page, whatever the reply contains.
        /// </summary>
        private void SettingClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Debug("SettingClickPinPopupCallback");
            DeeplinkAppsSettingPage();
        }

        /// <summary>
        /// Reply to an app-tile PIN popup; it opens the detail page for the element field, not for
        /// an element passed in.
        /// </summary>
        private void AppClickPinPopupCallback(object obj)
        {
            AppsCommonLogger.Debug("AppClickPinPopupCallback");
            DeeplinkAppsDetail(element);
        }

        /// <summary>
        /// Opens the disclaimer setup full screen; failures are logged and otherwise swallowed.
        /// </summary>
        private void DisplaySmartHubSetup()
        {
            try
            {
                AppsCommonLogger.Debug("");

                Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.FullScreen, null, null, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Requests the update-required message box; the choice comes back in UpdatePopupCallback.
        /// </summary>
        private void ShowAppsTabNeedUpdatePopup()
        {
            AppsCommonLogger.Debug("");
            string strCommand = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> addParams = new Dictionary<string, string>
            {
                { "type", ((int)AppsTabMsgBox.APPS_TAB_PORTAL_UPDATE_POPUP).ToString() },
                { "command", "AppsTabMessageBoxPopupInfo" }
            };
            Singleton<AppsServiceManager>.GetInstance().InvokeService(strCommand, addParams, UpdatePopupCallback);
        }

        /// <summary>
        /// Handles the update popup reply. The app id comes from the element field, so this relies
        /// on OnExit not having run; exceptions are logged only.
        /// </summary>
        private void UpdatePopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("UpdatePopupCallback");
                Dictionary<string, string> retParams = obj as Dictionary<string, string>;
                if (retParams != null && retParams.TryGetValue("button_clicked", out string retParam) && !String.IsNullOrEmpty(retParam))
                {
                    // Reads extra_app_id directly from the parsed node; the same id goes into the
                    // KPI event and the install request.
                    string elementId = JsonNode.Parse(this.element.UIJson)["extra_app_id"]?.ToFullString();
                    JsonObject json = new JsonObject();
                    json["appid"] = elementId;
                    // "0" means update now; "1" means launch the installed version; any other
                    // value does nothing.
                    if (retParam == "0")
                    {
                        AppsCommonLogger.Debug("Update now");
                        if (SSOWrapper.GetSSOLoginState() == (int)SSOStatus.LOGGED_IN)
                        {
                            json["ssostatus"] = "y";
                        }
                        else
                        {
                            json["ssostatus"] = "n";
                        }
                        AppsTabKPILogger.AddEventLog("UPDATE", json);

                        // Install starts only when app info exists, with the title and icon taken
                        // from it; the vconf write below happens either way.
                        JsonData appInfoJson = WasWrapper.GetAppInfo(elementId);
                        if (appInfoJson != null)
                        {
                            InstallManager.Instance.InstallApp(elementId, "", false, false,
                                appInfoJson["app_title"]?.ToString(), appInfoJson["app_icon_path"]?.ToString());
                        }

                        // first add empty app icon path info
                        JsonData data = new JsonData()
                        {
                            {"appIcon", "" },
                            {"appId", elementId }
                        };
                        // Builds an object whose UpdateApp member is forced to array type holding
                        // one entry with an empty icon and the app id.
                        JsonData updateappdata = new JsonData();
                        updateappdata["UpdateApp"] = new JsonData();
                        updateappdata["UpdateApp"].SetJsonType(JsonType.Array);
                        updateappdata["UpdateApp"].Add(data);
                        // Stores the string form of updateappdata under the app-store icon key.
                        VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, updateappdata.ToString());
                    }
                    else if (retParam == "1")
                    {
                        // Logs UPDATELATER and launches the app as it is now, using the element
                        // field.
                        AppsCommonLogger.Debug("Update latter, just launch the app");
                        AppsTabKPILogger.AddEventLog("UPDATELATER", json);
                        LaunchWebApp(element);
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("UpdatePopupCallback: " + ex.Message);
            }
        }

        /// <summary>
        /// Decides between expiry popup, update popup and direct launch for an installed app; when
        /// the app info lookup returns null, nothing happens at all.
        /// </summary>
        private void CheckNeedUpdate(Element SelectedElement)
        {
            AppsCommonLogger.Debug("");
            string elementId = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();
            JsonData appInfoJson = WasWrapper.GetAppInfo(elementId);
            if (appInfoJson != null)
            {
                // Uninstall-required apps are stopped here and the expired-app popup is shown,
                // before the update flag is even read.
                if ((bool)appInfoJson["is_need_uninstall"])
                {
                    AppsCommonLogger.Debug("This app has been terminated and is no longer available.");
                    ShowAppsExpiredPopup();
                    return;
                }

                // Compared as a string; a boolean JsonData turns into "True" or "False", so a true
                // flag matches the check below.
                string IsNeedUpdate = appInfoJson["is_need_update"]?.ToString();
                AppsCommonLogger.Debug("IsNeedUpdate = " + IsNeedUpdate);

                // The in-app update popup is shown only when an update is needed and update
                // notification is not supported; otherwise the app is launched directly.
                if (IsNeedUpdate == "True" && !AppsCommonFunction.IsSupportUpdateNotification())
                {
                    AppsCommonLogger.Debug("This app needs to be updated");
                    ShowAppsTabNeedUpdatePopup();
                }
                else       // App has been updated to the latest version
                {
                    AppsCommonLogger.Debug("It has updated to the latest version");
                    // Refreshes the component's own element before launching the selected one.
                    element.Update();
                    LaunchWebApp(SelectedElement);
                }
            }
        }

        /// <summary>
        /// Launches the app named by the tile's extra_app_id, adding a CallerId extra on both
        /// paths; built-in apps go through AppControl, all others through AppLaunch.
        /// </summary>
        private void LaunchWebApp(Element SelectedElement)
        {
            string elementId = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();
            AppsCommonLogger.Debug("LaunchWebApp appid = " + elementId);

            AppControl launchRequest = new AppControl();
            launchRequest.ApplicationId = elementId;

            if (BetaTestDataManager.Instance.IsBuiltInApp(elementId))
            {
                AppsCommonLogger.Debug("launch built in app.");
                launchRequest.ExtraData?.Add("CallerId", "com.quavilor.tv.store");
                AppControl.SendLaunchRequest(launchRequest);
            }
            else
            {
                AppsCommonLogger.Debug("launchRequest.ExtraData :" + launchRequest?.ExtraData);
                AppLaunch appLaunch = new AppLaunch();
                launchRequest?.ExtraData?.Add("CallerId", "com.quavilor.tv.store");
                appLaunch.SendLaunchRequest(launchRequest);
            }
        }

        /// <summary>
        /// Opens the store application on its detail sub-menu for the tile's app id, passed as
        /// widget_id.
        /// </summary>
        private void DeeplinkAppsDetail(Element SelectedElement)
        {
            AppsCommonLogger.Debug("[Perf][Appstore Detail Entering] Start");

            string elementId = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();
            AppsCommonLogger.Debug("DeeplinkAppsDetail detail appid = " + elementId);

            AppControl deepLink = new AppControl();
            deepLink.ApplicationId = "com.quavilor.tv.store";
            deepLink.ExtraData?.Add("Sub_Menu", "detail");
            deepLink.ExtraData?.Add("widget_id", elementId);

            AppControl.SendLaunchRequest(deepLink);
        }

        /// <summary>
        /// Opens the store's group sub-menu; categoryType is CATEGORY or GENRE from OnSelected, and
        /// the tile's extra_app_id is sent as the category id.
        /// </summary>
        private void DeeplinkAppsGroupPage(Element SelectedElement, string categoryType)
        {
            string elementId = JsonNode.Parse(SelectedElement.UIJson).AsObject()["extra_app_id"]?.ToFullString();
            AppsCommonLogger.Debug("DeeplinkAppsGroupPage category_id = " + elementId);

            AppControl deepLink = new AppControl();
            deepLink.ApplicationId = "com.quavilor.tv.store";
            deepLink.ExtraData?.Add("Sub_Menu", "group");
            deepLink.ExtraData?.Add("category_Type", categoryType);
            deepLink.ExtraData?.Add("category_id", elementId);

            AppControl.SendLaunchRequest(deepLink);
        }

        /// <summary>
        /// Opens the store application on its setting sub-menu; no app id is passed.
        /// </summary>
        private void DeeplinkAppsSettingPage()
        {
            AppsCommonLogger.Debug("[Perf][Appstore Setting Entering] Start");
            AppsCommonLogger.Debug("DeeplinkAppsSettingPage");

            AppControl deepLink = new AppControl();
            deepLink.ApplicationId = "com.quavilor.tv.store";
            deepLink.ExtraData?.Add("Sub_Menu",
                "setting");

            AppControl.SendLaunchRequest(deepLink);
        }
        /// <summary>
        /// Requests the expired-app message box; the reply goes to AppsExpiredPopupCallback.
        /// </summary>
        private void ShowAppsExpiredPopup()
        {
            AppsCommonLogger.Debug("");
            string strCommand = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> addParams = new Dictionary<string, string>
            {
                { "type", ((int)AppsTabMsgBox.APPS_TAB_EXPIRED_APP_POPUP).ToString() },
                { "command", "AppsTabMessageBoxPopupInfo" }
            };
            Singleton<AppsServiceManager>.GetInstance().InvokeService(strCommand, addParams, AppsExpiredPopupCallback);
        }

        /// <summary>
        /// Handles the expired-app reply: "0" uninstalls the app taken from the element field, "1"
        /// only logs, and anything else is ignored.
        /// </summary>
        private void AppsExpiredPopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("");
                Dictionary<string, string> retParams = obj as Dictionary<string, string>;
                if (retParams != null && retParams.TryGetValue("button_clicked", out string retParam) && !String.IsNullOrEmpty(retParam))
                {
                    // Parsed from the element field, so this also relies on Run having set it; a
                    // null field throws and ends in the catch.
                    string elementId = JsonNode.Parse(this.element.UIJson)["extra_app_id"]?.ToFullString();
                    AppsCommonLogger.Debug("buttonIndex :" + retParam);
                    if (retParam == "0")
                    {
                        InstallManager.Instance.UninstallApp(elementId);
                    }
                    else if (retParam == "1")
                    {
                        AppsCommonLogger.Debug("Cancel");
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("AppsExpiredPopupCallback: " + ex.Message);
            }
        }
    }
}
