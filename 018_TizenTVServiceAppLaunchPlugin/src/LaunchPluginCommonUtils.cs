/*
 * Provides shared helpers for the launch plugin: device-condition checks that read system settings
 * or system info, string conversions for locales, launch types and birthdays, and popup and
 * cloud-game state. Every probe catches its own exceptions and falls back to false or an empty
 * value, so callers never see a settings failure. The popup root layout is created lazily on first
 * use by GetPopupParent or GetTextHeightForWidth, and the same instance is reused for the life of
 * the process. GetCloudGame rebuilds the shared cloudGameList each time it runs, so readers see
 * only the result of the latest call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Extension helper that turns a JsonNode into text, with a separate case for scalar values.
    /// </summary>
    public static class AppsJsonNode
    {
        public static String ToFullString(this JsonNode jsonNodeForPlugin)
        {
            // A JsonValue goes through ToString, so a JSON string yields its bare text without
            // quotes. GetCloudGame relies on this so that app ids and names are stored unquoted.
            if (jsonNodeForPlugin is JsonValue)
                return jsonNodeForPlugin.ToString();
            return jsonNodeForPlugin.ToJsonString(new global::System.Text.Json.JsonSerializerOptions
            {
                Encoder = global::System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = true
            }
            );
        }
    }

    internal class LaunchPluginCommonUtils
    {
        /// <summary>
        /// Lazily created by CreatePopupRootLaylout and reused afterwards; it is never reset to
        /// null here.
        /// </summary>
        private static RootLayout popupRootLayout = null;
        /// <summary>
        /// Holds the last non-null view passed to SetLastFocusWgt. It stays null until the first
        /// such call.
        /// </summary>
        private static View lastFocusWgt = null;
        /// <summary>
        /// Maps cloud-game app id to app name; filled only by GetCloudGame.
        /// </summary>
        public static Dictionary<string, string> cloudGameList = new Dictionary<string, string>();

        public static bool GetAtoken()
        {
            String strValue = string.Empty;
            try
            {
                // Only an exactly empty value counts as a missing token; any other result, or a
                // failed read, decides the return below.
                SystemSettings.GetValueString(SystemSettingsKey.AccountAtoken, out strValue);
                LaunchPluginLogger.I(string.Format(" Atoken exists {0}", !string.IsNullOrEmpty(strValue)));
                if (string.Empty == strValue)
                {
                    return false;
                }
            }
            catch
            {
                LaunchPluginLogger.E("get db/comss/atoken value error ");
                return false;
            }


            return true;
        }

        public static void SetTerms()
        {
            int val = 0;
            const SystemSettingsKey skey = SystemSettingsKey.MenuSmartHubHomedatacontrolDefaultdisclaimeragree;
            try
            {
                // If the read fails, the method returns before writing, so the setting is never
                // written blindly.
                SystemSettings.GetValueInt(skey, out val);
            }
            catch
            {
                LaunchPluginLogger.E("get db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree value error ");
                return;
            }

            LaunchPluginLogger.Log(string.Format("terms {0}", val));
            // Only a stored 0 is changed to 1; any other value is left untouched, so calling this
            // again does nothing.
            if (val == 0)
            {
                try
                {
                    SystemSettings.SetValueInt(skey, 1);
                }
                catch
                {
                    LaunchPluginLogger.E("set db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree  error ");
                    return;
                }
            }
            return;
        }


        /// <summary>
        /// Converts a Tizen-style locale to a .NET culture name by dropping any suffix after the
        /// first dot, remapping a few special codes, and then turning underscores into hyphens. For
        /// example, "en_US.UTF-8" becomes "en_US" and then "en-US", and "ckb_I" becomes "ckb_IQ"
        /// and then "ckb-IQ". A null locale throws on Contains.
        /// </summary>
        public static String TizenToDotnetLocale(String locale)
        {
            if (locale.Contains("."))
                locale = locale.Substring(0, locale.IndexOf('.'));
            // The cases match the underscore form, so the mapped values that still contain
            // underscores are converted by the Replace below like any other input.
            switch (locale)
            {
                case "az_AZ": locale = "az-Cyrl-AZ"; break;

                case "bs_BA": locale = "bs"; break;

                case "ckb-I":
                case "ckb_I": locale = "ckb_IQ"; break;

                case "kok_I": locale = "kok_IN"; break;

                case "sr_RS": locale = "sr"; break;

                case "uz_UZ":
                case "uz_UZ@cyrillic": locale = "uz-Cyrl-UZ"; break;

                case "pa_PK": locale = "pa-IN"; break;

                case "ha_NG": locale = "ha-Latn-NG"; break;

                case "ku_TR": locale = "ku"; break;

                case "mni_I": locale = "mni_IN"; break;

                case "ks_IN": locale = "ks"; break;

                case "sat_I": locale = "sat_IN"; break;

                case "mai_I": locale = "mai_IN"; break;
            }

            return locale.Replace('_', '-');
        }

        public static string GetEdenAppName()
        {
            LaunchPluginLogger.Log("");
            String strValue = string.Empty;

            try
            {
                // On failure the empty string set above is returned, so callers cannot tell a
                // failed read from an unset value.
                SystemSettings.GetValueString(SystemSettingsKey.MenuFirstScreenType, out strValue);
                LaunchPluginLogger.I("edenAppName :" + strValue);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.E("get SYSTEM_SETTINGS_KEY_FIRST_SCREEN_TYPE exception, e :" + e.ToString());
            }

            return strValue;
        }

        public static bool IsNeedSkipSSO()
        {
            bool bSkip = false;

            // The checks short-circuit left to right, so once one is true the later system queries
            // are not made. The country comparison is case-sensitive.
            if (IsHotelMode() || LaunchPluginCommonUtils.GetCountryCode() == "CN" || IsB2BSupport() || IsSDKEmulator() || IsLFDModel())
            {
                bSkip = true;
            }

            LaunchPluginLogger.Log("bSkip: " + bSkip);
            return bSkip;
        }

        public static string GetCountryCode()
        {
            string country_code = string.Empty;

            try
            {
                // Returns the empty string when the read throws, which never equals "CN" in
                // IsNeedSkipSSO.
                SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry, out country_code);
                LaunchPluginLogger.Log("countryCode: " + country_code);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("GetCountryCode error: " + e.ToString());
            }

            return country_code;
        }

        public static bool IsHotelMode()
        {
            try
            {
                int isHotelMode = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.HotelMode); //TCPL-HOTEL-MODE
                LaunchPluginLogger.Log("IsHotelMode: " + isHotelMode);
                // Any nonzero value counts as hotel mode; a read error counts as not hotel mode.
                if (isHotelMode == 0)
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        public static bool IsB2BSupport()
        {
            try
            {
                bool isB2BSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                LaunchPluginLogger.Log("IsB2BSupport: " + isB2BSupport);
                return isB2BSupport;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        public static bool IsSDKEmulator()
        {
            try
            {
                int val = 0;
                // Only the value 1 marks the emulator; 0, other values and read errors all give
                // false.
                SystemSettings.GetValueInt(SystemSettingsKey.EmulBin, out val);
                LaunchPluginLogger.Log("Is SDKEmulator = " + val);
                if (val == 1)
                {
                    LaunchPluginLogger.Log("Is SDKEmulator.");
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        public static bool IsLFDModel()
        {
            LaunchPluginLogger.Log("");
            try
            {
                LaunchPluginLogger.Log("Check whether this is LFD Model Signage product or Flip product.");

                int nProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type"); // 4 : Flip , 8: Signage
                LaunchPluginLogger.Log("ProductType = " + nProductType);

                // Returns true for this product type whether or not the flip flag is set. The flag
                // only chooses which line is logged, unlike IsFlipProduct, which also requires the
                // flag.
                if (nProductType == 4) //PRODUCT_TYPE_PPLIP  4
                {
                    bool bIsFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    LaunchPluginLogger.Log("IsFlip = " + bIsFlip);
                    if (bIsFlip == true)
                    {
                        LaunchPluginLogger.Log("This is Flip product.");
                    }
                    else
                    {
                        LaunchPluginLogger.Log("This is Signage product.");
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        public static bool IsFlipProduct()
        {
            try
            {
                LaunchPluginLogger.Log("Check whether this is LFD Model Flip product.");

                int nProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type"); // 4 : Flip , 8: Signage
                LaunchPluginLogger.Log("ProductType = " + nProductType);

                // True only when the product type matches and the flip flag is set; every other
                // path falls through to false.
                if (nProductType == 4) //PRODUCT_TYPE_PPLIP  4 
                {
                    bool bIsFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    LaunchPluginLogger.Log("IsFlip = " + bIsFlip);
                    if (bIsFlip == true)
                    {
                        LaunchPluginLogger.Log("This is Flip product.");

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        public static bool IsSupportUpdateNotification()
        {
            LaunchPluginLogger.Log("");
            // Only the exact string "1" enables the feature; null, empty or any other text gives
            // false.
            if (!String.IsNullOrEmpty(LaunchPluginDeviceInfo.Instance.IsUpdateNotification) && LaunchPluginDeviceInfo.Instance.IsUpdateNotification == "1")
            {
                LaunchPluginLogger.Log("This country supports UpdateNotification.");
                return true;
            }

            return false;
        }

        public static LaunchPluginDefines.LaunchType GetLaunchType(string launchType)
        {
            // Matching ignores case, so "ForceLaunch" and "forcelaunch" both map to eForce. A null
            // argument throws here.
            string userType = launchType.ToLowerInvariant();
            LaunchPluginLogger.Log("launchType =" + launchType + ",userType = " + userType);
            LaunchPluginDefines.LaunchType type = LaunchPluginDefines.LaunchType.eNormal;
            switch (userType)
            {
                case "deeplink":
                    type = LaunchPluginDefines.LaunchType.eDeeplink;
                    break;
                case "force":
                case "forcelaunch":
                    type = LaunchPluginDefines.LaunchType.eForce;
                    break;
                case "native":
                    type = LaunchPluginDefines.LaunchType.eNative;
                    break;
                case "preload":
                    type = LaunchPluginDefines.LaunchType.ePreload;
                    break;
                case "background":
                    type = LaunchPluginDefines.LaunchType.eBackground;
                    break;
                case "backgroundanddeeplink":
                    type = LaunchPluginDefines.LaunchType.eBackgroundAndDeeplink;
                    break;
                // Any unrecognized string yields eEmpty, so the eNormal starting value above is
                // always replaced and never returned.
                default:
                    type = LaunchPluginDefines.LaunchType.eEmpty;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Expects a yyyyMMdd string; for example, "19850712" gives year 1985, month 7 and day 12.
        /// </summary>
        public static void FormatBirthday(string birth, out int year, out int month, out int day)
        {
            year = month = day = 0;
            try
            {
                // A string shorter than 8 characters makes a later Substring throw. The catch then
                // keeps the parts parsed so far and leaves the rest at 0, and a non-numeric part
                // parses as 0.
                int.TryParse(birth.Substring(0, 4), NumberStyles.Integer, CultureInfo.InvariantCulture, out year);
                int.TryParse(birth.Substring(4, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out month);
                int.TryParse(birth.Substring(6, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out day);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("FormatBirthday: " + e.ToString());
            }

            return;
        }

        public static int GetAge(int birthYear, int birthMonth, int birthDay)
        {
            int age = 0;
            DateTime utcNow = DateTime.UtcNow;
            LaunchPluginLogger.Log("utcNow: " + utcNow.ToString());

            // Compares against the current UTC date. If this year's birthday has not arrived yet,
            // one is added to the birth year, which lowers the age by one. For example, on
            // 2024-03-10 a birth date of 2000-05-20 gives 2024 - 2001 = 23, while 2000-01-05 gives
            // 2024 - 2000 = 24.
            if (utcNow.Month > birthMonth || (utcNow.Month == birthMonth && utcNow.Day >= birthDay))
            {
                age = birthYear;
            }
            else
            {
                age = birthYear + 1;
            }

            age = utcNow.Year - age;

            LaunchPluginLogger.Log("age: " + age);
            return age;
        }

        public static void CreatePopupRootLaylout()
        {
            // Creates the layer only once. The screen size is copied into Multi_SCREEN_W and
            // Multi_SCREEN_H only at that point, so those values reflect the first creation.
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "pluginPopupRoot";
                // Raised to the top of the default layer so that popups parented here draw above
                // the rest of the plugin's views.
                popupRootLayout.RaiseToTop();
                popupRootLayout.Focusable = true;
                LaunchPluginLogger.Log("popupRootLayout UnitSize W:" + popupRootLayout.UnitSize.Width
                                                                     + ",H:" + popupRootLayout.UnitSize.Height);

                LaunchPluginOSDDefines.Multi_SCREEN_W = popupRootLayout.UnitSize.Width;
                LaunchPluginOSDDefines.Multi_SCREEN_H = popupRootLayout.UnitSize.Height;

            }
        }

        /// <summary>
        /// Ensures the shared root exists before returning it, so callers may use the result as a
        /// parent right away.
        /// </summary>
        public static Layout GetPopupParent()
        {
            CreatePopupRootLaylout();
            return popupRootLayout;
        }

        /// <summary>
        /// Measures a text's height by laying it out in a temporary multi-line TextBox of the given
        /// width. The box is attached to the shared root so it gets a size, its height is read, and
        /// it is then detached and disposed. The -1 start value is always overwritten by the
        /// measured height.
        /// </summary>
        public static int GetTextHeightForWidth(String text, int width, int fontSize = 32)
        {
            LaunchPluginLogger.Log("");
            CreatePopupRootLaylout();

            int textHeight = -1;
            TextBox tb = new TextBox("C_TextBoxMultiLine_01");
            tb.UnitSizeWidth = width;
            tb.Text = text;
            tb.PointSize = fontSize;
            tb.OverflowOption = 3;
            // The box must be in the tree before UnitSize.Height is read. Removing it before
            // Dispose keeps the disposed object out of the root's children.
            popupRootLayout.Add(tb);
            textHeight = tb.UnitSize.Height;
            popupRootLayout.Remove(tb);
            tb.Dispose();
            LaunchPluginLogger.Log("textHeight :" + textHeight);
            return textHeight;
        }

        //delete garbage data to prevent coredump
        public static void ComponentDispose(object mObj)
        {
            // Detaches a view from its parent first and then calls a public Dispose method found
            // by reflection, so any object with such a method is handled, not only views. Null
            // input does nothing, and any exception, including one from reflection or from Dispose
            // itself, is logged and swallowed.
            try
            {
                LaunchPluginLogger.I("");
                if (mObj != null)
                {
                    View viewObj = mObj as View;
                    if (null != viewObj && null != viewObj.GetParent())
                    {
                        viewObj.GetParent()?.Remove(viewObj);
                    }

                    MethodInfo methodInfo = mObj.GetType().GetMethod("Dispose");
                    if (null != methodInfo)
                    {
                        methodInfo.Invoke(mObj, null);
                    }
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.I("ComponentDispose ex = " + ex.Message);
            }
        }

        public static void SetLastFocusWgt(View focusedWgt)
        {
            // A null argument is ignored, so the previous view stays remembered.
            if (focusedWgt != null)
            {
                lastFocusWgt = focusedWgt;
            }
        }

        public static View GetLastFocusWgt()
        {
            return lastFocusWgt;
        }

        public static void GetCloudGame()
        {
            LaunchPluginLogger.Log("");
            // The list is cleared before reading, so an empty setting or a parse error leaves it
            // empty or partly filled rather than stale.
            cloudGameList.Clear();
            try
            {
                String str = VconfWrapper.GetString(LaunchPluginDefines.DB_GAMINGHUB_SUPPORTED_CLOUDGAMES);
                if (string.IsNullOrEmpty(str))
                {
                    LaunchPluginLogger.Log("vconf string is null, just return.");
                    return;
                }

                // Expects an object with a "cloudgamelist" array of entries that carry app_id and
                // app_name. A non-object root makes the cast yield null and adds nothing; a
                // cloudgamelist that is not an array throws on the cast and is logged by the
                // catch.
                JsonObject jobj = JsonNode.Parse(str) as JsonObject;
                if (jobj != null && jobj["cloudgamelist"] != null)
                {
                    JsonArray list = (JsonArray)jobj["cloudgamelist"];
                    LaunchPluginLogger.Log("list = " + list.GetType()?.ToString() + ",list.Count = " + list.Count.ToString());
                    foreach (JsonNode obj in list)
                    {
                        string key = null;
                        string value = null;
                        if (obj["app_id"] != null)
                        {
                            key = AppsJsonNode.ToFullString(obj["app_id"]);
                        }
                        if (obj["app_name"] != null)
                        {
                            value = AppsJsonNode.ToFullString(obj["app_name"]);
                        }
                        // When an entry's app_id is missing (a null key) or repeats an earlier
                        // one, Add throws. The catch then ends the loop, and the entries added
                        // before it are kept.
                        cloudGameList.Add(key, value);
                    }
                    LaunchPluginLogger.Log("cloudGameList.Count = " + cloudGameList.Count.ToString());
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception = " + e.ToString());
            }
        }
    }
}
