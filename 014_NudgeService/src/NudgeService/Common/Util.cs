/*
 * Static helpers shared by the nudge UI. They look up SSO resource paths, make UTC timestamps,
 * mark brackets for right-to-left screens, launch a system toast, join TTS fragments and check
 * connectivity. InitMenuLanguage reads the system locale, turns it into a .NET culture name with
 * TizenToDotnetLocale, and sets that culture on the text resources, so it should run before any
 * localized string is read.
 */
using System;
using System.Linq;
using Tizen.TV.Logger;
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Tizen.NUI;
using Tizen.TV.FLUX;
using TextResources;
using System.Globalization;
using System.Threading;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace NudgeService.Common
{
    public class Util
    {
        public static string GetImageUrlInSSOResource(string filename)
        {
            string imgUrl = ResourceUtility.GetResourcePath("org.tizen.sso", filename);
            return imgUrl;
        }

        public static int GetTimestamp()
        {
            // Whole seconds since 1970-01-01 UTC; the fractional part is cut off by the int cast.
            int epoch = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            Logger.Info("Time stamp: " + epoch.ToString());
            return epoch;
        }

        public static string GetKPITimeStamp()
        {
            // The 's' format is the sortable pattern yyyy-MM-ddTHH:mm:ss, here in UTC with no zone
            // suffix.
            string time = DateTime.UtcNow.GetDateTimeFormats('s')[0];
            return time;
        }

        public static bool IsOSDReversed()
        {
            return (SystemProperty.Instance.UIDirection == UIDirection.Reversed);
        }

        /// <summary>
        /// The result is markup text: '&amp;' is escaped in every case, and the directional marks
        /// are added only when IsOSDReversed is true.
        /// </summary>
        public static string ConvertBracketIfReverseOSD(string text)
        {
            string publishText = text;

            // This runs before the mark insertion below, so the '&' of each added "&#x200e;"
            // entity is never escaped again.
            publishText = publishText.Replace("&", "&#38;"); // & must be placed as first

            if (IsOSDReversed())
            {
                // In a reversed UI, a left-to-right mark goes before each opening bracket and
                // after each closing one, so "(a)" becomes "&#x200e;(a)&#x200e;".
                publishText = publishText.Replace("(", "&#x200e;(");
                publishText = publishText.Replace(")", ")&#x200e;");
                publishText = publishText.Replace("[", "&#x200e;[");
                publishText = publishText.Replace("]", "]&#x200e;");
            }

            return publishText;
        }

        public static void LaunchSystemToast(string message)
        {
            Logger.Start();
            var control = new AppControl();
            control.ApplicationId = "org.tizen.alert-syspopup";
            control.Operation = AppControlOperations.Default;
            control.ExtraData.Add("type", "toast");   // "noti", "toast"
            control.ExtraData.Add("text", message);
            // The request asks the alert popup app for a toast that closes after 4 seconds; after
            // sending it, the calling thread blocks for one second.
            control.ExtraData.Add("timeout", "4");    // 0 ~ 15s (0 : noti)

            AppControl.SendLaunchRequest(control);
            Thread.Sleep(1000);
            Logger.End();
        }

        /// <summary>
        /// Compares against the two resource strings in the current resource culture.
        /// </summary>
        static bool IsNotPauseSymbol(String s)
        {
            return (s == ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") ||
                s == ResourceText.R("TV_SID_DISABLED"));
        }

        /// <summary>
        /// An empty s1 returns s2 alone. ("A", "B") gives "A, B", while an s2 equal to one of the
        /// IsNotPauseSymbol strings is joined with a comma and no space.
        /// </summary>
        public static string ConcatTtsText(string s1, string s2)
        {
            Logger.Info(" ");
            if (s1 == "") //Location of first text view
            {
                return s2;
            }
            else if (IsNotPauseSymbol(s2))
            {
                return (s1 + "," + s2);
            }
            else
            {
                return (s1 + ", " + s2);
            }
        }

        public static string GetAppVersion()
        {
            // Gives null when GetPackage returns null, because of the ?. access.
            return PackageManager.GetPackage("com.quavilor.tv.AccountNudgeService")?.Version;
        }

        /// <summary>
        /// A case-sensitive prefix check with en-US rules, so the result doesn't change with the
        /// device culture. A null src throws.
        /// </summary>
        public static bool IsTextStartsWithEN(String src, String str)
        {
            CultureInfo cultures = new CultureInfo("en-US");
            return src.StartsWith(str, false, cultures);
        }

        /// <summary>
        /// Used to check if there is an active internet connection
        /// </summary>
        /// <returns></returns>
        public static bool GetInternetConnState()
        {
            Logger.Start();
            bool netOnline = false;
            // netOnline stays false unless the call sets it through the ref argument.
            NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref netOnline);
            Logger.End();
            return netOnline;
        }

        /// <summary>
        ///   Set Menu language
        /// </summary>
        public static void InitMenuLanguage()
        {
            Logger.Start();
            // Convert tizen locale to dotnet locale.
            // tizen locale : en_US, en_GB, en_AU
            // dotnet local : en-US, en-GB, en-AU

            string menuLanguage = null;
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
            string loadedLocaleWinCE = TizenToDotnetLocale(menuLanguage);

            Logger.Err("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + loadedLocaleWinCE);

            TextResources.TextResources.Resources.Culture = new CultureInfo(loadedLocaleWinCE);
            Logger.End();
        }

        /// <summary>
        /// "en_US.UTF-8" loses its codeset to become "en_US" and then turns into "en-US".
        /// "uz_UZ@cyrillic" maps to "uz-Cyrl-UZ", and "ckb_I" becomes "ckb_IQ" and then "ckb-IQ".
        /// Locales not listed in the switch only have '_' replaced with '-'.
        /// </summary>
        public static string TizenToDotnetLocale(string locale)
        {
            Logger.Err("menu language : " + locale);
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            Logger.Err("locale before change : " + locale);


            switch (locale)
            {
                //Add Tizen.NET NCL and Language Mapping Table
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
                // CN7.0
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


            locale = locale.Replace('_', '-');
            Logger.Err("locale after change : " + locale);

            return locale;
        }
    }
}
