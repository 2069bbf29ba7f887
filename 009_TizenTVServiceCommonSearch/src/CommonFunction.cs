/*
 * Static helpers for the search app: placeholder filling in localized strings, conversion of
 * platform locale names to .NET culture names, a country-to-language lookup, fixed application
 * ids, a JSON snapshot of the current search state for debugging, and a stored caller id. It also
 * keeps a static counter of loaded landing page images. Each CheckMainPageReady call counts one
 * load, and when the count equals GetLandingPageImageCount it clears transparency if needed, then
 * shows and activates the window. The counter is shared across calls, so
 * ResetLandingPageImageloadedCount has to run before a new landing page loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TextResources = SearchTextResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Service.CommonSearch;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using System.Net.Http;
using System.Collections;
using System.Resources;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Common function to provide support to the application
    /// </summary>
    internal static class CommonFunction
    {
        /// <summary>
        /// Replaces every literal {0} with data0, then every {1} with data1: "Found {0} in {1}"
        /// with "3" and "USB" gives "Found 3 in USB". The template is only read when data0 is not
        /// null; otherwise the result starts as an empty string. A null data1 leaves {1} in place.
        /// </summary>
        public static string TransferMultiLanguage(string multiText, string data0, string data1 = null)
        {
            string retString = "";
            if (data0 != null)
            {
                retString = multiText.Replace("{0}", data0);
                SearchLogger.Log("data0 = " + retString);
            }

            if (data1 != null)
            {
                retString = retString.Replace("{1}", data1);
                SearchLogger.Log("data1 = " + retString);
            }
		
            return retString;
        }

        /// <summary>
        /// Converts a platform locale such as "en_US.UTF8" into a .NET culture name. Everything
        /// from the first '.' is cut ("en_US"), names listed in the switch are swapped for another
        /// form, and underscores become hyphens ("en-US").
        /// </summary>
        public static string TizenToDotnetLocale(string locale)
        {
            SearchLogger.Log("menu language : " + locale);

            // remove '.UTF8' text from locale 
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }
            SearchLogger.Log("locale before change : " + locale);

            // if current locale is not supported by .Net, change it to similar one.
            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ha_NG":
                    locale = "ha";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
            }

            // change "_" to "-" because .Net locale has format of 'en-US'
            locale = locale.Replace('_', '-');

            SearchLogger.Log("locale after change : " + locale);

            return locale;

        }

        /// <summary>
        /// Maps an upper-case two-letter country code to an underscore-form locale such as "ko_KR".
        /// The match is case-sensitive, so "kr" or any code not listed returns an empty string.
        /// </summary>
        public static string GetTypicalLanguage(string countryCode)
        {
            string typicalLanguage = "";
            switch (countryCode)
            {
                case "KR":
                    typicalLanguage = "ko_KR";
                    break;
                case "US":
                    typicalLanguage = "en_US";
                    break;
                case "GB":
                    typicalLanguage = "en_GB";
                    break;
                case "DE":
                    typicalLanguage = "de_DE";
                    break;
                case "IT":
                    typicalLanguage = "it_IT";
                    break;
                case "ES":
                    typicalLanguage = "es_ES";
                    break;
                case "FR":
                    typicalLanguage = "fr_FR";
                    break;
                case "BR":
                    typicalLanguage = "pt_BR";
                    break;
                case "IN":
                    typicalLanguage = "en_IN";
                    break;
                default:
                    break;
            }
            SearchLogger.Log("typicalLanguage = " + typicalLanguage);

            return typicalLanguage;
        }
        /// <summary>
        /// Removes every run of characters outside ASCII letters and digits, including spaces and
        /// accented letters, so "Café 2!" becomes "Caf2".
        /// </summary>
        public static string RemoveSpecialCharacters(string str) {
            return Regex.Replace(str, "[^a-zA-Z0-9]+", "", RegexOptions.Compiled);
        }

        /// <summary>
        /// Returns a fixed application id string; the next three methods do the same for their own
        /// ids.
        /// </summary>
        public static string GetStoreAppName()
        {
            return "com.quavilor.tv.store";
        }

        public static string GetEdenAppName()
        {
            return "com.quavilor.tv.csfs";
        }

        public static string GetVoiceAppName()
        {
            return "org.tizen.voice-app";
        }

        public static string GetSearchAllAppName()
        {
            return "com.quavilor.tv.searchall";
        }

        /// <summary>
        /// Every key is always present in the result. Null or empty text values are stored as empty
        /// strings, and voiceKeywords is joined with commas, so ["a","b"] gives "a,b".
        /// </summary>
        public static SafeJsonElement GetVIFDebugInfo()
        {
            IDictionary<string, Object> jsonData = new Dictionary<string, Object>();
            if (!String.IsNullOrEmpty(StateMachine.VIFState.rawData))
            {
                jsonData.Add("rawData", StateMachine.VIFState.rawData);
            }
            else
            {
                jsonData.Add("rawData", "");
            }
            jsonData.Add("isDeepMediaSearchResult", StateMachine.SearchQueryState.isDeepMediaSearchResult);
            jsonData.Add("isVoiceQuery", StateMachine.SearchQueryState.isVoiceQuery);
            if (StateMachine.SearchQueryState.voiceKeywords != null)
            {
                jsonData.Add("voiceKeywords", String.Join(",", StateMachine.SearchQueryState.voiceKeywords));
            }
            else 
            {
                jsonData.Add("voiceKeywords", "");
            }
            jsonData.Add("numOfVoiceKeywords", StateMachine.SearchQueryState.numOfVoiceKeywords);
            if (!String.IsNullOrEmpty(StateMachine.SearchQueryState.currentQuery))
            {
                jsonData.Add("queryParams", StateMachine.SearchQueryState.currentQuery);
            }
            else
            {
                jsonData.Add("queryParams", "");
            }
            // Only an exactly empty body gets the GET note below; any other value, including null,
            // is stored as it is.
            if (StateMachine.SearchQueryState.currentBody != "")
            {
                jsonData.Add("body", StateMachine.SearchQueryState.currentBody);
            }
            else
            {
                jsonData.Add("body", "[INFO] It is GET query, so there is no body data.");
            }
            return jsonData.ToSafeJsonElement();

        }

        /// <summary>
        /// Starts empty and lives for the process lifetime; GetCallerID returns whatever
        /// SetCallerID stored last.
        /// </summary>
        private static string callerID = "";
        public static void SetCallerID(string caller)
        {
            SearchLogger.Log("CallerID = " + caller);
            callerID = caller;
        }

        public static string GetCallerID()
        {
            return callerID;
        }

        private static int landingPageImageloadedCount = 0;

        /// <summary>
        /// While this is true, CheckMainPageReady still counts each load but never reaches the show
        /// step.
        /// </summary>
        public static bool CheckMainPageReadyEarlyReturnFlag { get; set; } = false;

        public static void IncreaseLandingPageImageloadedCount()
        {
            CommonFunction.landingPageImageloadedCount++;
        }

        public static int GetLandingPageImageloadedCount()
        {
            SearchLogger.Log("landingPageImageloadedCount = " + landingPageImageloadedCount.ToString());
            return CommonFunction.landingPageImageloadedCount;
        }

        /// <summary>
        /// Number of landing page thumbnails that must load before the window is shown. It is 0
        /// when IsSupportUMD is false, and each recommendation row contributes at most
        /// FIRST_SHOW_THUMB_COUNT items.
        /// </summary>
        public static int GetLandingPageImageCount()
        {
            int expectedCount = 0;
            if (FunctionProvider.Instance.IsSupportUMD())
            {
                // When there are recent searches, the total is all of them plus row 0; otherwise
                // rows 0 and 1 are used. With 3 recent searches and a row 0 of 2 items, smaller
                // than FIRST_SHOW_THUMB_COUNT, the total is 3 + 2 = 5 before the reduction below.
                if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
                {
                    expectedCount = RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount();
                    expectedCount += RecommendationRowsCollection.Instance.GetRecommendationDataCount(0) >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : RecommendationRowsCollection.Instance.GetRecommendationDataCount(0);
                }
                else
                {
                    var popularDataCount = RecommendationRowsCollection.Instance.GetRecommendationDataCount(0);
                    var recommendedDataCount = RecommendationRowsCollection.Instance.GetRecommendationDataCount(1);
                    expectedCount = popularDataCount >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : popularDataCount;
                    expectedCount += recommendedDataCount >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : recommendedDataCount;
                }
            }
            // 2nd row item should be decreased 4 because of item selection view in 2nd row.
            if (expectedCount >= 4)
            {
                // A total of 5 becomes 1 here, while a total of 3 goes to the else branch and
                // becomes 0.
                expectedCount -= 4;
            }
            else // item should not be negative
            {
                expectedCount = 0;
            }

            SearchLogger.Log("expectedCount = " + expectedCount.ToString());
            return expectedCount;
        }

        public static void ResetLandingPageImageloadedCount()
        {
            SearchLogger.Log("Reset landingPageImageloadedCount = 0");
            CommonFunction.landingPageImageloadedCount = 0;
        }

        /// <summary>
        /// Called once for each loaded landing page image. The count rises before any early return,
        /// so loads skipped by those returns still count toward the total.
        /// </summary>
        public static void CheckMainPageReady()
        {
            CommonFunction.IncreaseLandingPageImageloadedCount();

            if (StateMachine.EnterPointState.launchFromBixby && !StateMachine.BixbyActionType.isNeedShowSearchResultView)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, don't show root view");
                return;
            }

            if(CheckMainPageReadyEarlyReturnFlag)
            {
                return;
            }

            // Because this tests exact equality, the window is shown only on the load that reaches
            // the expected count; later loads exceed it and skip this block until the counter is
            // reset.
            if (CommonFunction.GetLandingPageImageloadedCount() == CommonFunction.GetLandingPageImageCount())
            {
                SearchLogger.Log("Window.Instance.IsOpaqueState() = " + Window.Instance.IsOpaqueState().ToString());
                // Transparency is cleared before Show and Activate. This step is skipped when the
                // window is already opaque (as after Back from the full results); the window is
                // shown either way.
                if (!Window.Instance.IsOpaqueState())
                {
                    SearchLogger.Log("call Window.Instance.SetTransparency(false);");
                    Window.Instance.SetTransparency(false);
                }
                Window.Instance.Show();
                Window.Instance.Activate();
                SearchLogger.Log("");
            }
        }

        /// <summary>
        /// Returns FocusEffectEnabled as the answer after logging its value; no other input state
        /// is read.
        /// </summary>
        public static bool IsLastInputDeviceRemoteControl()
        {
            SearchLogger.Log("InputDeviceManager.Instance.FocusEffectEnabled = " + InputDeviceManager.Instance.FocusEffectEnabled.ToString());
            return InputDeviceManager.Instance.FocusEffectEnabled;
        }
    }
}
