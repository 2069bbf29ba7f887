/*
 * Helper routines the search service calls for app database lookups, system setting and
 * configuration reads, text-to-speech, debug logging, test data on USB storage and app launching.
 * Many methods wrap one platform call in try/catch, log the outcome through SearchLogger and
 * return a neutral default (false, 0, empty string or null) instead of letting the error escape.
 * One shared instance is exposed through a static field. Its instance state is an app database
 * handle, a launch helper and two cached flags: one records that lock info was read, the other
 * records that universal-domain support was found true. The static members need no instance and
 * read voice-assistant, language and feature settings directly.
 */
using System;
using Config = Tizen.TV.System.Config;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System.Information;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Uix.VoiceControl;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI.BaseComponents;
using System.Runtime.CompilerServices;
using Tizen.TV.System;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CommonSearch;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Function provider
    /// </summary>
    public class FunctionProvider
    {
        /// <summary>
        /// Function provider instance
        /// </summary>
        public static readonly FunctionProvider Instance = new FunctionProvider();
        /// <summary>
        /// Tag passed to InternalLog.Error by PerformanceCheck, so performance marks carry this tag
        /// and not the SearchLogger tag.
        /// </summary>
        const string LOG_TAG = "SearchAll";

        /// <summary>
        /// App version
        /// </summary>
        private static string appVersion = "";

        /// <summary>
        /// Set by GetAllDomainAppLockedInfo after its first lookup, so later calls skip the app
        /// database query unless forceGet is passed.
        /// </summary>
        private bool hasGotLockInfo = false;

        /// <summary>
        /// Launch type
        /// </summary>
        public static string LAUNCHTYPE_DEFAULT = "default";

        /// <summary>
        /// Launch type
        /// </summary>
        public static string LAUNCHTYPE_FORCE = "ForceLaunch";

        /// <summary>
        /// Launch type
        /// </summary>
        public static string LAUNCHTYPE_DEEPLINK = "DeepLink";

        /// <summary>
        /// Launch type
        /// </summary>
        public static string LAUNCHTYPE_PRELOAD = "PreLoad";

        /// <summary>
        /// Launch type
        /// </summary>
        public static string LAUNCHTYPE_BACKGROUND = "BackGround";

        /// <summary>
        /// Launch type
        /// </summary>
        public static string LAUNCHTYPE_BCANDDEEPLINK = "BackgroundAndDeeplink";

        /// <summary>
        /// AppDB
        /// </summary>
        AppDB appDB = new AppDB();

        /// <summary>
        /// Caches only a positive result of IsSupportUMD. A false result is not cached, so a
        /// negative answer triggers a fresh config read on every call.
        /// </summary>
        private bool isSupportUMDResult = false;

        /// <summary>
        /// AppLaunch
        /// </summary>
        AppLaunch appLaunch = new AppLaunch();

        /// <summary>
        /// Constructor
        /// </summary>
        public FunctionProvider()
        {
        }

        /// <summary>
        /// Get Tv Synchronization status
        /// </summary>
        /// <param name="state">Sync Status</param>
        /// <returns>Api result</returns>
        public bool GetTvSyncState(out WASDBSyncState state)
        {
            // An out parameter must be assigned on every path, including the exception path that
            // returns false.
            state = default;

            try
            {
                // If this throws, the method returns false and state keeps its default, so callers
                // must check the return value before trusting state.
                appDB.GetDBSyncStatus(out state);
                SearchLogger.Log("state " + state.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Is application local checking
        /// </summary>
        /// <param name="appID">Application ID</param>
        /// <returns>bool</returns>
        public bool AppIsInstalled(string appID)
        {
            // One specific store ID is swapped for another before the lookup, so a query for the
            // first ID reports the install state of the second.
            if (appID == "3201512006785")
            {
                SearchLogger.Log("-----server not update to new AMAZON APP ID, hard code for change amazon appid to new one");
                appID = "3201910019365";
            }

            // GetAppStateInfo returns 0 for not installed, 1 for installed and 2 for installed but
            // locked. Any non-zero value counts here, so a locked app still reports as installed.
            return GetAppStateInfo(appID) != 0;
        }

        /// <summary>
        /// To get Application ID by title
        /// </summary>
        /// <param name="appTitle">Application title</param>
        /// <returns>Application ID</returns>
        public String GetAppIdByTitle(String appTitle)
        {
            SearchLogger.Log("");
            // Stays null if the database call throws or does not set it, so callers get null
            // rather than an exception.
            String appId = null;

            try
            {
                // The database fills appId through an out parameter from the run title.
                appDB.GetStoreIdByRuntitle(appTitle, out appId);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exception: " + e.ToString());
            }

            SearchLogger.Log("appTitle = " + appTitle + ", appId = " + appId);
            return appId;
        }

        /// <summary>
        /// To get Application ID by storeId
        /// </summary>
        /// <param name="storeId">Store ID</param>
        /// <returns>Application ID</returns>
        private String GetAppIdByStoreId(String storeId)
        {
            SearchLogger.Log("");
            // Stays null when the lookup throws, which makes GetMetadataKey skip the application
            // lookup.
            String appId = null;

            try
            {
                appId = appDB.GetAppId(storeId);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exception: " + e.ToString());
            }

            SearchLogger.Log("storeId = " + storeId + ", appId = " + appId);
            return appId;
        }

        /// <summary>
        /// Get Meta Data Key
        /// </summary>
        /// <param name="key">String</param>
        /// <param name="storeId">Store ID</param>
        /// <returns>meta data value</returns>
        public string GetMetadataKey(string key, string storeId)
        {
            // Returned unchanged as an empty string whenever the store ID maps to no package, the
            // app is not installed, or the app lives under the excluded path.
            string metadataValue = "";

            // Two-step resolution: store ID to package/app ID through the app database, then app
            // ID to the installed ApplicationInfo.
            string packageId = GetAppIdByStoreId(storeId);
            if (!string.IsNullOrEmpty(packageId))
            {
                ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(packageId);
                if (null == appInfo)
                {
                    SearchLogger.E("appInfo is null pkgID: [" + packageId + "]");
                    return metadataValue;
                }

                // Apps whose executable is under /usr/apps are excluded and return an empty value.
                // Only apps installed elsewhere have their metadata read.
                if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                {
                    SearchLogger.D("Invalid install path : [" + appInfo.ExecutablePath + "]");
                }
                else
                {
                    // TryGetValue sets the out value to null when the key is missing, so the next
                    // check turns a missing key into an empty string.
                    appInfo.Metadata.TryGetValue(key, out metadataValue);
                    if (metadataValue == null)
                    {
                        metadataValue = "";
                    }
                }
                // The ApplicationInfo is disposed once its metadata has been read. The early
                // return for a null appInfo has nothing to dispose.
                appInfo.Dispose();
            }

            SearchLogger.Log("metadataValue: " + metadataValue);
            return metadataValue;
        }

        public bool GetNetworkState()
        {
            SearchLogger.Log("-----");
            // Stays false if any exception is thrown, so failure to query the profile is reported
            // as no connection.
            bool status = false;

            try
            {
                // The check reports through a ref parameter whether the default connection profile
                // has a gateway, which is what this method treats as network availability.
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref status);
            }
            catch (InvalidOperationException e)
            {
                SearchLogger.E("" + e.Message);
            }
            catch (MethodAccessException e)
            {
                SearchLogger.E("" + e.Message);
            }
            catch (Exception e)
            {
                SearchLogger.E("" + e.Message);
            }

            SearchLogger.Log("Network Connection : " + status.ToString());
            return status;
        }

        public int GetTermsAndCondition()
        {
            SearchLogger.Log("-----");
            // Returned as 0 when the settings read throws, so a failed read looks the same as a
            // zero setting.
            int termsAndConditionValue = 0;

            try
            {
                SystemSettings.GetValueInt(SystemSettingsKey.TERMS_AND_CONDITION, out termsAndConditionValue);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            return termsAndConditionValue;
        }

        /// <summary>
        /// Generate UUID
        /// </summary>
        /// <returns>UUID</returns>
        public string GenerateUUID()
        {
            // A fresh random GUID in the standard hyphenated 36-character form on every call.
            // Nothing is cached.
            string uuid = Guid.NewGuid().ToString();
            SearchLogger.Log("uuid = " + uuid);
            return uuid;
        }

        public void VoiceGuide(string text, bool isNeedQueue = false)
        {
            SearchLogger.Log("begin");
            // Returns before escaping or playing anything when the device reports no TTS support.
            if (!SystemSettingsWrapper.Instance.GetTtsSupport()) ///< Use wrapper to check if tts is support
            {
                SearchLogger.Log("does not support tts");
                return;
            }

            // Newlines, tabs, paragraph and break tags are collapsed to single spaces first, so
            // the length checked below is the length that will be spoken.
            string escapeText = EscapeHtml(text);
            SearchLogger.Log("escapeText = " + escapeText);

            int textLength = escapeText.Length;
            // Texts longer than this many characters are split into pieces of at most this size
            // and played one after another through PlayTts.
            int MaxTtsReadLength = 1900;
            SearchLogger.Log("textLength = " + textLength);

            try
            {
                if (textLength > MaxTtsReadLength)
                {
                    string cutText = "";
                    string readText = "";
                    string leftText = "";

                    List<string> readTextList = new List<string>();
                    string ttsString;
                    string[] readTextArray;
                    // Open-ended loop. Each pass speaks one piece of the remaining text and exits
                    // only when the remainder is shorter than the limit. Example with 4000
                    // characters and the last window space at 1850: pass 0 speaks characters 0 to
                    // 1849 and leaves 2150 characters (starting with that space), so a second pass
                    // runs on those.
                    for (int i = 0; ; i++)
                    {
                        SearchLogger.Log("i = " + i);

                        if (i == 0)
                        {
                            cutText = escapeText.Substring(0, MaxTtsReadLength);
                        }
                        else
                        {
                            // From the second pass on, the working text becomes the remainder from
                            // the previous pass, so Substring indexes are relative to that
                            // remainder.
                            escapeText = leftText;
                            cutText = escapeText.Substring(0, MaxTtsReadLength);
                        }

                        // Cuts at the last space in the window so a word is not split between two
                        // TTS calls.
                        int indexOfLastSpace = cutText.LastIndexOf(" ");
                        SearchLogger.Log("cutText = " + cutText);
                        SearchLogger.Log("indexOfLastSpace = " + indexOfLastSpace);

                        // With no space after the start of the window, the piece is the whole window.
                        if (indexOfLastSpace <= 0)
                        {
                            // A window whose only space is at index 0, or that has no space, is
                            // spoken whole at the full 1900 characters, even if a word is cut.
                            indexOfLastSpace = MaxTtsReadLength;
                        }

                        if (indexOfLastSpace > 0)
                        {
                            readText = cutText.Substring(0, indexOfLastSpace);
                            SearchLogger.Log("readText = " + readText);
                            PlayTts(readText, isNeedQueue);
                            readTextList.Add(readText);

                            // The remainder starts at the cut point, so it begins with the space
                            // the cut was made on. EscapeHtml already collapsed whitespace, so
                            // this is at most one space.
                            leftText = escapeText.Substring(indexOfLastSpace);
                            SearchLogger.Log("leftText = " + leftText);              
                        }
                        else
                        {
                            SearchLogger.Log("no Space");
                        }

                        // When the remainder fits within the limit it is spoken as the final piece
                        // and the loop ends. Otherwise another window is taken from it.
                        if (leftText.Length < MaxTtsReadLength)
                        {
                            SearchLogger.Log("leftText.Length < MaxTtsReadLength  readText=  " + leftText);
                            PlayTts(leftText, isNeedQueue);
                            readTextList.Add(leftText);
                            break;
                        }

                        SearchLogger.Log("go to next loop");
                    }

                    ttsString = "";
                    readTextArray = readTextList.ToArray();
                    for (int index = 0; index < readTextArray.Length; index++)
                    {
                        if (index == readTextArray.Length - 1)
                        {
                            ttsString = ttsString + readTextArray[readTextArray.Length - 1];
                            SearchLogger.Log("ttsString =  " + ttsString);
                        }
                        else
                        {
                            ttsString = ttsString + readTextArray[index];
                        }
                    }
                }
                else
                {
                    SearchLogger.Log("originalText.Length < MaxTtsReadLength ");

                    // Text at or below the limit is spoken in a single call.
                    PlayTts(escapeText, isNeedQueue);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the chunking, for example from Substring, is logged and stops
                // the remaining pieces. Pieces already sent to PlayTts are not withdrawn.
                SearchLogger.Log("Catch Exception : " + ex);
            }
        }

        private void PlayTts(string originalText, bool isNeedQueue = false)
        {
            try
            {
                // isNeedQueue is passed through to the TTS wrapper together with the text.
                TtsWrapper.GetInstance().Play(originalText, isNeedQueue);
            }
            catch (InvalidOperationException e)
            {
                // Only the message text tells a blocked audio policy apart from other
                // InvalidOperationException cases. Both are swallowed, but only the blocked case
                // is logged.
                if (e.Message == "AudioPolicyBlocked")
                {
                    SearchLogger.Log("----- InvalidOperationException !!!!!!!!!!! AudioPolicyBlocked do nothing");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- Exception : " + e);
            }
        }

        public string EscapeHtml(string descriptionText)
        {
            SearchLogger.Log("in");

            // Null or empty input returns an empty string, never null, so callers such as
            // VoiceGuide can read Length safely.
            string result = "";

            if (descriptionText != null && descriptionText != "")
            {
                // Line breaks and tabs become spaces before the tag replacements, so a tag split
                // across lines by whitespace can still match the \s+ patterns.
                result = Regex.Replace(descriptionText, "\n", " ");
                result = Regex.Replace(result, "\t", " ");
                /// Replace windows new line to " "
                result = Regex.Replace(result, "\r", " ");
                /// Replace <br > to " "
                result = Regex.Replace(result, @"<br\s+>", " ");
                /// Replace <p >, <p> to " "
                result = Regex.Replace(result, @"<p\s+>", " ");
                // Needed next to the previous pattern because \s+ needs at least one whitespace
                // character, so a bare paragraph tag would not match it.
                result = Regex.Replace(result, "<p>", " ");
                /// Collapse whitespace to a single space
                result = Regex.Replace(result, @"\s{1,}", " ");
                ///Remove space from start and end of the string.
                result = result.Trim();
            }

            // Example: "a\n<p>b  c " becomes "a  b  c " after the replacements, then "a b c "
            // after collapsing, then "a b c" after trimming.
            return result;
        }

        public string GetAppInstallPath()
        {
            // Starts from the directory that holds the entry assembly of the running process, not
            // the location of this class's assembly.
            string entryDirPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            SearchLogger.Log("entry dir = " + entryDirPath);

            string installPath = "";
            // Takes everything before the first occurrence of "bin" in the directory path. For
            // example, "/opt/usr/apps/x/bin" gives "/opt/usr/apps/x/".
            int binIndex = entryDirPath.IndexOf("bin");
            if (binIndex != -1)
            {
                // The result keeps its trailing slash when "bin" follows one. If "bin" is absent,
                // installPath stays empty.
                installPath = entryDirPath.Substring(0, binIndex);
            }

            SearchLogger.Log("install path = " + installPath);
            return installPath;
        }

        /// <summary>
        /// Get Searchall Version
        /// </summary>
        /// <returns> package version </returns>
        public string GetCommonSearchVer()
        {
            SearchLogger.Log("----- start ");
            // Lazily copies the build constant into the static field on first use. Later calls
            // return the cached copy.
            if (string.IsNullOrEmpty(appVersion))
            {
                appVersion = CommonDefine.SEARCHALL_VERSION;
            }

            SearchLogger.Log("----- end ");
            return appVersion;
        }

        /// <summary>
        /// Get Searchall path
        /// </summary>
        /// <returns> install path </returns>
        public string GetCommonSearchPath()
        {
            // A fixed absolute path with a trailing slash, independent of GetAppInstallPath, so
            // callers can append file names directly.
            return "/opt/usr/apps/com.quavilor.tv.searchall/";
        }

        public bool IsOSDReversed()
        {
            // Reads the current system UI direction, whereas GetUIDirection derives a direction
            // from a language code passed in.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                return true;
            }
            return false;
        }

        public UIDirection GetUIDirection(string language)
        {
            // Plain prefix match on the language code, so both "ar" and "ar-SA" return RTL. A null
            // language throws here, since StartsWith is called on it.
            if (language.StartsWith("ur") || language.StartsWith("fa") || language.StartsWith("ar")
                 || language.StartsWith("he") || language.StartsWith("ckb") || language.StartsWith("kk")
                 || language.StartsWith("ks") || language.StartsWith("ku")
                 || language.StartsWith("pa") || language.StartsWith("sd"))
            {
                return UIDirection.RTL;
            }
            // Every language code not matched by one of the listed prefixes is treated as
            // left-to-right.
            return UIDirection.LTR;
        }

        /// <summary>
        /// Print full str
        /// </summary>
        /// <param name="str">Print log string</param>
        public void PrintFullLog(string str)
        {
            SearchLogger.Log("*************************** start");
            try
            {
                // Null or empty input logs "string error" and prints no chunks.
                if (str != "" && str != null)
                {
                    int strLength = str.Length;
                    SearchLogger.Log("str Length = " + strLength);
                    // Strings of up to 140 characters are logged in one line.
                    if (strLength <= 140)
                    {
                        SearchLogger.Log("[0] : " + str);
                    }
                    else
                    {
                        // Number of chunks of 140 characters. Example: a 300-character string
                        // gives count 3, with chunks 0 to 139, 140 to 279 and 280 to 299.
                        int count = strLength / 140 + 1;
                        SearchLogger.Log("count = " + count);

                        for (int i = 0; i < count; i++)
                        {
                            int length = 140;
                            if (i == 0)
                            {
                                // The first chunk is always a full 140 characters, since this
                                // branch is only reached for strings longer than 140.
                                SearchLogger.Log("[" + i + "] : " + str.Substring(0, length));
                            }
                            else if (i == count - 1)
                            {
                                // The last chunk takes everything from its start index to the end,
                                // so it may be shorter than 140 characters.
                                SearchLogger.Log("[" + i + "] : " + str.Substring(i * length));
                            }
                            else if (i != 0 && i != count - 1)
                            {
                                SearchLogger.Log("[" + i + "] : " + str.Substring(i * length, 140));
                            }
                        }
                    }
                }
                else
                {
                    SearchLogger.Log("string error");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            SearchLogger.Log("*************************** end");
        }

        public bool IsUrl(string str)
        {
            // Null or empty input is never a URL.
            if (string.IsNullOrEmpty(str) || str.Length <= 0)
                return false;

            // Lowercasing first makes the suffix checks case-insensitive, so "Example.COM" matches
            // ".com".
            string lowerStr = str.ToLowerInvariant();
            SearchLogger.I("-----lowerStr : " + lowerStr);

            // Only the ending is examined, with no scheme or host parsing. A string of 3 or fewer
            // characters cannot match any suffix and returns false.
            if (lowerStr.Length > 3)
            {
                string tempStr = "";
                tempStr = lowerStr.Substring(lowerStr.Length - 3, 3);
                // A fixed list of two-letter endings. Any string ending in one of them counts as a
                // URL, for example "news.de".
                if (".in" == tempStr || ".jp" == tempStr || ".cn" == tempStr || ".ru" == tempStr || ".de" == tempStr
                    || ".hk" == tempStr || ".uk" == tempStr || ".fr" == tempStr || ".br" == tempStr || ".it" == tempStr
                    || ".es" == tempStr || ".mx" == tempStr || ".ca" == tempStr || ".co" == tempStr || ".id" == tempStr
                    || ".se" == tempStr || ".ly" == tempStr || ".tr" == tempStr || ".au" == tempStr || ".pl" == tempStr)
                {
                    SearchLogger.I("-----" + str + " is an url");
                    return true;
                }
                else
                {
                    // The four-character endings are checked only when the string has more than 4
                    // characters. A 4-character string that missed the two-letter list returns
                    // false.
                    if (lowerStr.Length > 4)
                    {
                        tempStr = lowerStr.Substring(lowerStr.Length - 4, 4);
                        if (".com" == tempStr || ".org" == tempStr || ".net" == tempStr)
                        {
                            SearchLogger.I("-----" + str + " is an url");
                            return true;
                        }
                    }
                    else
                        return false;
                }
            }
            else
                return false;

            // Reached when a string longer than 4 characters matched neither suffix list.
            return false;
        }

        /// <summary>
        /// Safe calling for instance's property, protect exception, repeat correct
        /// </summary>
        /// <param name="instance">The instance of object calling property</param>
        /// <param name="propertyName">The property name of instance</param>
        /// <returns>The property value with correct value, otherwide with null value</returns>
        public object SafeCallProperty(object instance, string propertyName)
        {
            try
            {
                // A null instance, or an empty or null property name, skips the lookup and falls
                // through to return null.
                if (instance != null && !string.IsNullOrEmpty(propertyName))
                {
                    // Finds only a public instance or static property by exact name. A missing
                    // property yields null rather than an exception.
                    var propertyInfo = instance.GetType().GetProperty(propertyName);
                    if (propertyInfo != null)
                    {
                        SearchLogger.Log(propertyName + " exited");
                        // Returns the property value, which may itself be null, so callers cannot
                        // tell a null value from a missing property by the result alone.
                        return propertyInfo.GetValue(instance);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown by the getter or by the lookup are logged here and the method
                // returns null.
                SearchLogger.Log("error : " + e);
            }

            SearchLogger.Log(propertyName + " not exited");
            return null;
        }

        /// <summary>
        /// Safe calling for instance's method, protect exception, repeat correct
        /// </summary>
        /// <param name="instance">The instance of object calling method</param>
        /// <param name="methodName">The method name of instance</param>
        /// <param name="invokeArgs">The sorted shcema representing the arguments passed to the method when the method was invoked</param>
        public void SafeCallMethod(object instance, string methodName, object[] invokeArgs)
        {
            try
            {
                if (instance != null && !string.IsNullOrEmpty(methodName))
                {
                    // Looks up a public method by name only. If several overloads share the name,
                    // GetMethod throws AmbiguousMatchException, which the catch below logs.
                    var methodInfo = instance.GetType().GetMethod(methodName);
                    if (methodInfo != null)
                    {
                        SearchLogger.Log(methodName + " exited");
                        // invokeArgs must match the method's parameter count and types, or Invoke
                        // throws and the error is logged. The return value is discarded.
                        methodInfo.Invoke(instance, invokeArgs);
                    }
                    else
                    {
                        SearchLogger.Log(methodName + " not exited");
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        /// <summary>
        /// Calling gene system API to get dummy data from USB
        /// </summary>
        /// <returns>dummy data</returns>
        public string GetDummyDataFromUSB()
        {
            SearchLogger.Log("");
            string dummyTxt = "";

            try
            {
                // The list allocated here is replaced by the one returned through the out
                // parameter.
                List<SourceItem> outSourceItemArr = new List<SourceItem>();
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out outSourceItemArr);
                for (int i = 0; i < outSourceItemArr.Count; i++)
                {
                    SourceItem item = outSourceItemArr[i];
                    SearchLogger.Log("[" + i + "]******************************");
                    SearchLogger.Log("item.connectionState : " + item.connectionState);
                    SearchLogger.Log("item.detectedName : " + item.detectedName);
                    SearchLogger.Log("item.editName : " + item.editName);
                    SearchLogger.Log("item.sourceType : " + item.sourceType);
                    SearchLogger.Log("item.uniqueKey : " + item.uniqueKey);

                    // Only source entries with this source type code are probed for the debug
                    // file. Others are logged and skipped.
                    if (item.sourceType == 53)
                    {
                        Tizen.TV.Service.SourceList.USBData outUsbData;
                        Tizen.TV.Service.SourceList.SourceList.GetUsbData(item.uniqueKey, out outUsbData);
                        SearchLogger.Log("outUSBData.devicePath : " + outUsbData.devicePath);
                        SearchLogger.Log("outUSBData.deviceType : " + outUsbData.deviceType);

                        // The file is looked up in a fixed searchdebug subfolder under the device
                        // path reported for that source.
                        string dummyTxtPath = outUsbData.devicePath + "/searchdebug/dummy_tvinfo.txt";

                        if (File.Exists(dummyTxtPath))
                        {
                            SearchLogger.Log("have dummy_tvinfo.txt");
                            var tvinfoStorage = new SearchStorage(dummyTxtPath);
                            dummyTxt = tvinfoStorage.GetItem("dummy_data");
                            SearchLogger.Log("dummyTxt : " + dummyTxt);

                            // Returns on the first device whose file has a non-empty dummy_data
                            // item. Otherwise the scan moves on to the next matching source.
                            if (dummyTxt != "")
                            {
                                return dummyTxt;
                            }
                        }
                        else
                        {
                            SearchLogger.Log("do not have dummy_tvinfo.txt");
                        }
                    }
                }

                outSourceItemArr.Clear();
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }

            // Empty when no matching device holds a non-empty value or when an exception
            // interrupts the scan.
            return dummyTxt;
        }

        /// <summary>
        /// Calling gene system API to save dummy data to USB
        /// </summary>
        /// <param name="dummyTxt">dummy data txt</param>
        public void SaveDataToUSB(string dummyTxt)
        {
            SearchLogger.Log("");

            try
            {
                List<SourceItem> outSourceItemArr = new List<SourceItem>();
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out outSourceItemArr);
                for(int i = 0; i < outSourceItemArr.Count; i++)
                {
                    SourceItem item = outSourceItemArr[i];
                    SearchLogger.Log("[" + i + "]******************************");
                    SearchLogger.Log("item.connectionState : " + item.connectionState);
                    SearchLogger.Log("item.editName : " + item.editName);
                    SearchLogger.Log("item.sourceType : " + item.sourceType);
                    SearchLogger.Log("item.uniqueKey : " + item.uniqueKey);

                    // Writes only to the first source with this type code. The break after writing
                    // stops the loop.
                    if (item.sourceType == 53)
                    {
                        Tizen.TV.Service.SourceList.USBData outUsbData;
                        Tizen.TV.Service.SourceList.SourceList.GetUsbData(item.uniqueKey, out outUsbData);
                        SearchLogger.Log("outUSBData.devicePath : " + outUsbData.devicePath);
                        SearchLogger.Log("outUSBData.deviceType : " + outUsbData.deviceType);

                        string folderPath = outUsbData.devicePath + "/searchdebug";
                        // Creates the searchdebug folder when it is missing, so the file write
                        // below has a parent directory.
                        if (!Directory.Exists(folderPath))
                        {
                            Directory.CreateDirectory(folderPath);
                        }

                        string filePath = folderPath + "/dummy_tvinfo.txt";
                        int times = 1;
                        // Avoids overwriting earlier captures by numbering the file name:
                        // dummy_tvinfo.txt, then dummy_tvinfo(1).txt, dummy_tvinfo(2).txt and so
                        // on, until a name not yet in use is found.
                        while (File.Exists(filePath))
                        {
                            filePath = outUsbData.devicePath + "/searchdebug/dummy_tvinfo(" + times++ + ").txt";
                        }
                        var tvinfoStorage = new SearchStorage(filePath);
                        // Stores the text under the same dummy_data key that GetDummyDataFromUSB
                        // reads, so a saved file can later be loaded by that method.
                        tvinfoStorage.SetItem("dummy_data", dummyTxt);

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        /// <summary>
        /// Get PIN code number
        /// </summary>
        /// <returns>number pin code</returns>
        public string GetPinCode()
        {
            SearchLogger.Log("start");
            // Read directly from the vconf key with no try/catch, so a failure in Vconf.GetString
            // reaches the caller.
            string pinCode = Vconf.GetString("db/menu/system/change_pin");
            SearchLogger.Log("system pin pinCode read");

            return pinCode;
        }

        /// <summary>
        /// Check if support universal domain
        /// </summary>
        /// <returns>true is support universal domain</returns>
        public bool IsSupportUMD()
        {
            SearchLogger.Log("");
            try
            {
                // Once a true result has been cached, the config is not read again for the
                // lifetime of this instance.
                if (isSupportUMDResult == true)
                {
                    return true;
                }

                string ugConfigRaw = SystemSettingsWrapper.Instance.GetUGConfig(); ///< Use wrapper to replace GeneMaintainAPI.GetConfigs
                SearchLogger.Log("ugConfigRaw = " + ugConfigRaw);

                // Parses the raw config as JSON and reads the SupportUGCountry member as a string.
                // A parse failure or missing member goes to the catch and yields false.
                string supportUGCountry = (string)SafeJsonElement.Parse(ugConfigRaw)["SupportUGCountry"];
                SearchLogger.Log("supportUGCountry: " + supportUGCountry);

                // Only the text "true", compared case-insensitively, enables support. Any other
                // value, empty or missing, falls through to false.
                if (!string.IsNullOrEmpty(supportUGCountry) && supportUGCountry.ToLowerInvariant() == "true")
                {
                    isSupportUMDResult = true;
                    return true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception: " + e.Message);
            }

            // Clears the cache on every negative path, including exceptions, so a false result is
            // reported but never cached.
            isSupportUMDResult = false;
            return false;
        }

        public int GetAppStateInfo(string appID)
        {
            DownloadableApp downLoadableApp = null;
            try
            {
                // The database signals a missing app by throwing DownLoadableAppException, which
                // this method maps to state 0.
                downLoadableApp = appDB.GetDownloadableApp(appID);
            }
            catch (DownLoadableAppException)
            {
                SearchLogger.Log("-----App[" + appID + "] is not been installed");
                // Only DownLoadableAppException is caught here. Any other exception from the
                // lookup reaches the caller.
                return 0;
            }

            SearchLogger.Log("-----App[" + appID + "] has been installed");
            // A returned app that is locked reports 2. A returned null counts as installed and
            // reports 1.
            if ((downLoadableApp != null) && (downLoadableApp.IsLocked))
            {
                return 2;
            }

            return 1;
        }

        public void GetAllDomainAppLockedInfo(bool forceGet = false)
        {
            // Skips the query once lock info has been read, unless forceGet asks for a fresh read.
            if (this.hasGotLockInfo && !forceGet)
            {
                return;
            }

            // Sets the shared locked flag on the search result view state from one fixed app ID,
            // true only for state 2. Not installed (0) and installed (1) both leave it false.
            if (this.GetAppStateInfo("111299001912") == 2)
            {
                StateMachine.SearchResultViewState.isYoutubeLocked = true;
            }
            else
            {
                StateMachine.SearchResultViewState.isYoutubeLocked = false;
            }

            // Set after the flag is written, so a later call without forceGet keeps the value read
            // here.
            this.hasGotLockInfo = true;
        }

        public bool IsRecoverableError(string errorCode)
        {
            ///< Predict as certain container error from backend
            if(errorCode == "1024103" || errorCode == "1024104" || errorCode == "1024001")
            {
                SearchLogger.Log("atoken error, tigger to update valid atoken");
                // Stores the code without its first three characters as the token status. For
                // example, "1024103" stores "4103".
                Vconf.SetString(VconfWrapper.StringKeys.ATOKEN_STATUS, errorCode.Substring(3));
            }
            
            // The three codes handled above are also in this list, so they both update the token
            // status and count as recoverable. Any code not listed returns false.
            if (errorCode == "1024101" || errorCode == "1024102" || errorCode == "1024103" || errorCode == "1024104" || errorCode == "1024105" ||
                errorCode == "1024106" || errorCode == "1024107" || errorCode == "1024012" || errorCode == "1024001")
            {
                return true;
            }
            return false;
        }

        public string ReplaceString(string input, string pattern, string replacement)
        {
            SearchLogger.Log("input = " + input);
            string result = "";

            // Null or empty input returns an empty string without running the regex, so pattern
            // errors are only raised for non-empty input.
            if (input != null && input != "")
            {
                result = Regex.Replace(input, pattern, replacement);
            }

            SearchLogger.Log("output = " + result);
            return result;
        }

        /// <summary>
        /// Print performance check log and trace marks with the given message
        /// </summary>
        /// <param name="message">Performance check message</param>
        public void PerformanceCheck(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // The file, member and line arguments are filled in by the compiler at each call site
            // through the caller-info attributes, so callers pass only the message.
            string LogStr = "[PERFORMANCE CHECK] " + message;

            // Logged at error level with the caller's file, member and line, so the mark shows up
            // even when lower log levels are filtered.
            InternalLog.Error(LOG_TAG, LogStr, file, member, line);

            try
            {
                string traceStr = "[SEARCHALL:" + message +  "]";
                // The trace string is passed with its length to a native prctl call and to the
                // tracer. A failure in either is logged and does not stop the annotation below.
                Tizen.TV.Service.CommonSearch.Interop.HWClockLog.prctl(666, traceStr, traceStr.Length);
                Tracer.TraceValue(0, traceStr);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            // The channel annotation is outside the try block, so an exception here reaches the
            // caller.
            Streamline.Instance.AnnotateChannelColor(1017, Streamline.AnnotateColor.Blue, message);
            Streamline.Instance.AnnotateChannelEnd(1017);
        }

        public string GetFirmwareBuildType()
        {
            SearchLogger.Log("----- start");
            string imageType = "";

            try
            {
                // Marker files are checked in the order debug, perf, release, and the first one
                // found decides. With none present, the result is an empty string.
                if (File.Exists("/etc/debug"))
                {
                    imageType = "debug";
                }
                else if (File.Exists("/etc/perf"))
                {
                    imageType = "perf";
                }
                else if (File.Exists("/etc/release"))
                {
                    imageType = "release";
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception = " + e);
            }

            SearchLogger.Log("----- imageType " + imageType);
            return imageType;
        }

        public bool IsDebugOrPerfFirmwareBuildType()
        {
            // Each comparison calls GetFirmwareBuildType again, so the marker files may be checked
            // twice.
            if (GetFirmwareBuildType() == "debug" || GetFirmwareBuildType() == "perf")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Update Latyout
        /// </summary>
        /// <param name="comp">component</param>
        /// <param name="addinfo">log addinfo</param>
        public void UpdateLayout(ComponentBase comp, string addinfo = "")
        {
            // A null component is logged and ignored rather than throwing.
            if (null == comp)
            {
                SearchLogger.Log("null comp!");
                return;
            }
            else
            {
                SearchLogger.Log("Name = " + comp.Name + ", addinfo : " + addinfo);
            }

            try
            {
                // Only StackOverflowException is caught around the layout update. Other exception
                // types reach the caller, and the end log below is then skipped.
                comp.UpdateLayout();
            }
            catch (StackOverflowException e)
            {
                SearchLogger.Log("Exception: " + e);
            }

            SearchLogger.Log("end " + comp.Name + ", addinfo : " + addinfo);
        }

        public int GetCPIconPixelSize()
        {
            // Converts the logo size constant from layout units to pixels at the current display
            // scale.
            return DisplayMetrics.Instance.UnitToPixel(CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H);
        }

        public bool IsLiteMode()
        {
            //platform_smart_type == 1 LITE
            int platformSmartType = Config.system_info.GetInt(Config.SystemInfoKeye.PLATFORM_SMART_TYPE);
            SearchLogger.Log("platformSmartType = " + platformSmartType);
            // Any other platform type value, including 0, is not lite mode.
            if (platformSmartType == 1)
            {
                return true;
            }
            return false;
        }

        public static bool CheckDefaultImage(string URL)
        {
            // Matches by substring, so any URL containing the default thumbnail name counts,
            // wherever it appears in the URL.
            if (URL.Contains("home_i_icon_content_thumbnail_default"))
            {
                return true;
            }
            return false;
        }
        public static string GetVoiceAssistant()
        {
            try
            {
                // Reads the configured default assistant app ID. On failure the method logs and
                // returns null, which callers treat as no assistant set.
                string vaAppId = Vconf.GetString("db/multi-assistant/default_assistant_appid");
                SearchLogger.Log("Seleted VA = " + vaAppId);
                return vaAppId;
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            return null;
        }
        public static int GetVoiceAssistantByYouTubeRequirement()
        {
            // An unset or unreadable assistant maps to 0, the same code as an unrecognized app ID.
            string vaAppId = GetVoiceAssistant();
            if (string.IsNullOrEmpty(vaAppId))
            {
                return 0;
            }

            // Maps three known assistant app IDs to the codes 3, 2 and 1. Any other ID falls to
            // the default and gives 0.
            switch (vaAppId)
            {
                case "org.tizen.voice-app":
                    return 3;
                case "com.quavilor.tv.alexa-client":
                    return 2;
                case "com.quavilor.tv.google-assistant":
                    return 1;
                default:
                    return 0;
            }
        }

        /* Get Lanugage Start */
        public static string GetVALanguage()
        {
            try
            {
                // When no assistant is configured, the menu language setting is used instead of an
                // assistant language.
                string currentVA = GetVoiceAssistant();
                if (string.IsNullOrEmpty(currentVA))
                {
                    ///< VA is not set, use OSD setting instead
                    SystemSettings.GetValueString(SystemSettingsKey.REGIONALINFO_LANGUAGE, out string menuLang);
                    // Drops any suffix after the first dot. For example, "en_US.UTF-8" becomes
                    // "en_US".
                    if (menuLang.Contains("."))
                    {
                        menuLang = menuLang.Substring(0, menuLang.IndexOf('.'));
                    }
                    SearchLogger.Log("Menu Lang = " + menuLang);
                    return menuLang;
                }

                //Bixby
                if (currentVA == "org.tizen.voice-app")
                {
                    SearchLogger.Log("Init VoiceControlClient...");
                    // The voice control client is initialized before its current language is read,
                    // and this happens again on every call that takes this branch.
                    VoiceControlClient.Initialize();
                    SearchLogger.Log("Init VoiceControlClient... end.");
                    ///< Language may be "en-US", "ko-KR" or "fr-FR"
                    string bixbyLang = VoiceControlClient.CurrentLanguage;
                    SearchLogger.Log("Bixby Lang = " + bixbyLang);
                    return bixbyLang;
                }
                else
                {
                    //MVA
                    string mvaResult = Vconf.GetString("db/multi-assistant/mva_language");
                    SearchLogger.Log("MVA Language Setting = " + mvaResult);

                    SafeJsonElement json = SafeJsonElement.Parse(mvaResult);

                    if (json.Count > 0)
                    {
                        for (int i = 0; i < json.Count; i++)
                        {
                            // Entries belonging to other assistants are skipped. The first
                            // matching entry with a non-empty language is returned.
                            if ((string)json[i]["app_id"] != currentVA)
                            {
                                continue;
                            }

                            string vaLang = (string)json[i]["language"];
                            if (!string.IsNullOrEmpty(vaLang))
                            {
                                SearchLogger.Log("MVA Lang = " + vaLang);
                                return vaLang;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            // Null when no entry matches, when the matching entries have no language, or when any
            // exception occurs, including a parse failure.
            return null;
        }
        /* Get Lanugage End */

        /* Check Voice Hint Showing Condition Start */
        ///< Check that voice is supported and the VA language matches the typical language of the country
        public static bool CheckVoiceHintShowingCondition(out string lang)
        {
            // Stays null unless every check passes, so callers should only read lang when the
            // method returns true.
            lang = null;

            try
            {
                //1. Check Setting Voice Support
                bool isVoiceSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/voice.voice_recognition_support");
                SearchLogger.Log("IsVoiceSupported = " + isVoiceSupported);
                if (!isVoiceSupported)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                SearchLogger.E("Exception : " + ex.Message);
                return false;
            }

            //2. Check VA is matching with system setting lang
            string VALanguage = GetVALanguage();
            SearchLogger.Log("VALanguage = " + VALanguage);

            string countryCode = SystemSettingsWrapper.Instance.GetCountrycode();
            SearchLogger.Log("countryCode = " + countryCode);

            // Exact string comparison, so the assistant language must be in the same form that
            // GetTypicalLanguage returns for the country. A null assistant language only matches a
            // null typical language.
            if (CommonFunction.GetTypicalLanguage(countryCode) == VALanguage)
            {
                SearchLogger.Log("CheckVoiceHintShowingCondition result: True");
                lang = VALanguage;
                return true;
            }

            SearchLogger.Log("CheckVoiceHintShowingCondition result: False");
            return false;
        }
        /* Check Voice Hint Showing Condition End */

        /* Print Backend Response Start */
        public static void PrintWholeResponse(string str)
        {
            SearchLogger.Log("********************************************************************************");
            SearchLogger.Log("PrintWholeResponse Start...");
            SearchLogger.Log("********************************************************************************");

            // Splits the text into log lines of 140 characters. Example: 300 characters print as 0
            // to 139, 140 to 279 and 280 to 299.
            int pageStep = 140;
            int strLength = str.Length;
            int startIdx = 0;

            while (startIdx < strLength)
            {
                // The last page takes the rest of the string, so a final page may be shorter than
                // pageStep. An empty string prints no pages between the banners.
                if (startIdx + pageStep >= strLength) {
                    SearchLogger.Log(str.Substring(startIdx));
                }
                else {
                    SearchLogger.Log(str.Substring(startIdx, pageStep));
                }

                startIdx += pageStep;
            }

            SearchLogger.Log("********************************************************************************");
            SearchLogger.Log("PrintWholeResponse End!");
            SearchLogger.Log("********************************************************************************");
        }
        /* Print Backend Response End */

        /// <summary>
        /// Launch app with WAS
        /// </summary>
        /// <param name="appId">App ID</param>
        /// <param name="callerId">Caller ID</param>
        /// <param name="payload">Extra data</param>
        /// <param name="operation">Launch type, ex.DeepLink</param>
        public void LaunchWebAppWithWAS(string appId, string callerId, string payload, string operation = "default")
        {
            SearchLogger.Log("operation :" + operation);
            // The launch runs on a background task and the method returns at once, so callers get
            // no result, and exceptions inside the task are only logged.
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("payload :" + payload);

                // An empty handler is attached to the static launch-status event for the duration
                // of the request and detached after the call returns or throws.
                AppLaunch.LaunchStatusChangedEventHandler eventHandler = (eventArgs) =>
                {
                };
                AppLaunch.LaunchStatusChanged += eventHandler;
                try
                {
                    AppControl launchRequest = new AppControl();
                    launchRequest.ApplicationId = appId;
                    SearchLogger.Log("launchRequest.ExtraData :" + launchRequest.ExtraData);
                    // The call data is added only when ExtraData exists. Otherwise the request is
                    // sent with just the application ID.
                    if (launchRequest.ExtraData != null)
                    {
                        launchRequest.ExtraData.Add("CallerId", callerId);
                        launchRequest.ExtraData.Add("Operation", operation);
                        // The caller ID is sent twice, as CallerId and as RelocateBelowApp. The
                        // operation defaults to "default", the same value as LAUNCHTYPE_DEFAULT.
                        launchRequest.ExtraData.Add("RelocateBelowApp", callerId);

                        // PayLoad is added only when it is non-empty, so the launched app sees no
                        // PayLoad key for an empty payload.
                        if (!string.IsNullOrEmpty(payload))
                        {
                            launchRequest.ExtraData.Add("PayLoad", payload);
                        }
                    }
                    // Sent through the instance launch helper rather than
                    // AppControl.SendLaunchRequest, which LaunchAppWithAul uses.
                    appLaunch.SendLaunchRequest(launchRequest);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("exceptin:" + e);
                }
                AppLaunch.LaunchStatusChanged -= eventHandler;
            });
        }

        /// <summary>
        /// Launch app with AUL
        /// </summary>
        /// <param name="appId">App ID</param>
        /// <param name="param">Extra data</param>
        public void LaunchAppWithAul(string appId, Dictionary<string, string> param = null)
        {
            // The null-conditional operator logs an empty count when no parameter dictionary is
            // given.
            SearchLogger.Log("param count :" + param?.Count);

            try {
                AppControl control = new AppControl();
                control.ApplicationId = appId;
                if (control.ExtraData != null && param != null)
                {
                    foreach (var item in param)
                    {
                        // Pairs with an empty or null key or value are skipped and never reach the
                        // launch request.
                        if (!string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value))
                        {
                            SearchLogger.Log("Add ExtraData(" + item.Key + "," + item.Value + ")");
                            control.ExtraData.Add(item.Key, item.Value);
                        }
                    }
                }
                // Sent directly through AppControl on the calling thread, unlike the task-based
                // launch above. Exceptions are logged and not rethrown.
                AppControl.SendLaunchRequest(control);
            } catch (Exception e) {
                SearchLogger.Log("exceptin:" + e);
            }
        }

        /// <summary>
        /// Check if it is USB keyboard event
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        /// <returns>result</returns>
        public static bool IsUSBKeyboard(Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // The gamepad service check comes first, so a device whose name contains both that
            // service name and a keyboard word is not treated as a keyboard.
            if (e.Key.DeviceName.Length > 0 && e.Key.DeviceName.Contains("gamepad-service"))
            {
                return false;
            }
            // The name test "eyboard" matches both "Keyboard" and "keyboard". Otherwise a
            // keyboard-class device with no subclass also counts.
            if ((e.Key.DeviceName.Length > 0 && e.Key.DeviceName.Contains("eyboard")) || (e.Key.DeviceClass == Tizen.NUI.DeviceClassType.Keyboard && e.Key.DeviceSubClass == Tizen.NUI.DeviceSubClassType.None))
            {
                return true;
            }
            return false;
        }

        public static bool IsDetentKeyDevice(Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Exact name match only. The length check before it does not change the result for an
            // exact comparison.
            if (e.Key.DeviceName.Length > 0 && e.Key.DeviceName == "detent_key_device")
            {
                return true;
            }
            return false;
        }

        public static int GetThumbnailImageHeight()
        {
            try
            {
                // Reads the thumbnail height from a custom feature configuration key.
                return Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_height");
            }
            catch (Exception e)
            {
                SearchLogger.Log(e.ToString());
                // Falls back to a fixed height of 184 when the feature key cannot be read.
                return 184;
            }
        }

    }
}
