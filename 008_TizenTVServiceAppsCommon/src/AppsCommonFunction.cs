/*
 * Collects shared helpers for the apps screens. They read device feature flags, system settings
 * and vconf keys to work out the product type, retail, hotel and B2B modes, and mouse or touch
 * support. They pick icon files and thumbnail sizes by graphics resolution. They also decide which
 * long-press options and Add to Home actions an app may get. App data arrives as LitJson objects
 * from WasWrapper.GetAppInfo, and launcher and category lists arrive as JSON strings from vconf.
 * Most methods keep no state. The exceptions are Language, the saved locale that IsLanguageChanged
 * compares against, and the shared popupRootLayout that the text-measuring methods create and
 * dispose on each call. Most device reads catch exceptions and fall back to a fixed default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Globalization;
using LitJson;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Applications;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Color = Tizen.NUI.Color;
using Tizen.TV.Service.ViewPlugin.Page;
using Window = Tizen.NUI.Window;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Holds both instance helpers, reached through Instance, and static helpers. Only the fields
    /// below carry state between calls.
    /// </summary>
    public class AppsCommonFunction
    {
        /// <summary>
        /// Created eagerly when the type is first used. The constructor is public, so other
        /// instances can also exist, each with its own Language value.
        /// </summary>
        private static AppsCommonFunction instance = new AppsCommonFunction();
        /// <summary>
        /// Shared off-screen parent used only while measuring text. GetTextWidth and
        /// GetTextHeightForWidth create it when it is null and dispose it again before they return,
        /// so it is normally null between calls.
        /// </summary>
        private static RootLayout popupRootLayout = null;
        public static AppsCommonFunction Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Does nothing except write an empty debug log line.
        /// </summary>
        public AppsCommonFunction()
        {
            AppsCommonLogger.Debug("");
        }

        /// <summary>
        /// The long-press options by their CheckOptionAvailable index.
        /// </summary>
        public enum OptionType
        {
            /// <summary>
            /// CheckOptionAvailable treats the value 1 as its uninstall case, so this option's
            /// availability is decided by CheckAppRemovable.
            /// </summary>
            DELETE = 1,
            /// <summary>
            /// The value 3 has no case in CheckOptionAvailable. It falls to default and reports
            /// available for any non-null appId.
            /// </summary>
            VIEW_DETAILS = 3
        }

        /// <summary>
        /// Casts the enum to its int and forwards it, so both overloads share one switch.
        /// </summary>
        public static bool CheckOptionAvailable(OptionType option, string appId)
        {
            return CheckOptionAvailable((int)option, appId);
        }

        /// <summary>
        /// Disposes the view, which takes it off the screen, and clears the reference.
        /// </summary>
        public static void ComponentDispose<T>(ref T component) where T : View
        {
            // A null reference is allowed here; the null-conditional call then skips Dispose and
            // the field is still set to null.
            component?.Dispose();
            component = null;
        }
        /// <summary>
        /// Overwritten with the raw vconf language value on every GetLanguage or GetLanguageCode
        /// call. It can hold null when vconf returns none, and it keeps any encoding suffix such as
        /// ".UTF-8".
        /// </summary>
        public string Language
        {
            get;
            set;
        }

        /// <summary>
        /// Turns the vconf menu language into a culture-style name. Any encoding suffix after a dot
        /// is cut. Seven region codes are mapped to hyphenated names, and every other value keeps
        /// only the part before '_'. Examples: "fr_CA.UTF-8" becomes "fr_CA" and then "fr-US";
        /// "ko_KR.UTF-8" becomes "ko"; "en_GB" becomes "en-GB".
        /// </summary>
        public string GetLanguage()
        {
            // Returned unchanged when vconf gives null.
            string strLang = "en";

            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Debug("this.Lang: " + Language);

            if (Language != null)
            {
                // "fr-CA" issue. .net dll doesn't support fr_CA...
                string refinedLanguage = Language;
                // The encoding suffix must be removed first; otherwise "zh_CN.UTF-8" would match
                // none of the exact comparisons below and would collapse to "zh".
                int dotPosition = refinedLanguage.IndexOf('.');
                if (dotPosition != -1)
                {
                    refinedLanguage = refinedLanguage.Substring(0, dotPosition);
                }
                // These exact matches take priority over the generic subtag stripping below. They
                // are the only values that keep a region, written with '-' instead of '_'.
                if (refinedLanguage == "fr_CA")
                {
                    refinedLanguage = "fr-US";
                }
                else if (refinedLanguage == "es_MX")
                {
                    refinedLanguage = "es-US";
                }
                else if (refinedLanguage == "pt_BR")
                {
                    refinedLanguage = "pt-US";
                }
                else if (refinedLanguage == "en_GB")
                {
                    refinedLanguage = "en-GB";
                }
                else if (refinedLanguage == "zh_CN")
                {
                    refinedLanguage = "zh-CN";
                }
                else if (refinedLanguage == "zh_HK")
                {
                    refinedLanguage = "zh-HK";
                }
                else if (refinedLanguage == "zh_TW")
                {
                    refinedLanguage = "zh-TW";
                }
                else
                {
                    // Remove subtags if they exist
                    int subtag = refinedLanguage.IndexOf('_');
                    if (subtag != -1)
                    {
                        // Keeps the language part only; for example "de_DE" becomes "de". A value
                        // with no '_' passes through as it is.
                        refinedLanguage = refinedLanguage.Substring(0, subtag);
                    }
                }
                strLang = refinedLanguage;
            }

            AppsCommonLogger.Debug("strLang: " + strLang);
            return strLang;
        }

        /// <summary>
        /// Unlike GetLanguage, this keeps the region with its underscore and only drops the
        /// encoding. "en_GB.UTF-8" gives "en_GB".
        /// </summary>
        public string GetLanguageCode()
        {
            string strLangCode = "en";

            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Debug("this.Language: " + Language);

            if (Language != null)
            {
                int dotPosition = Language.IndexOf('.');
                // Only a value that contains a dot replaces the default. A value such as "ko_KR"
                // without a dot therefore returns "en", as does null.
                if (dotPosition != -1)
                {
                    strLangCode = Language.Substring(0, dotPosition);
                }
            }

            AppsCommonLogger.Debug("strLangCode: " + strLangCode);
            return strLangCode;
        }

        /// <summary>
        /// Writes a long string to the debug log in 800-character pieces, between a header line
        /// with the name and a closing "end~" line. A null or empty string logs nothing at all, not
        /// even the header.
        /// </summary>
        public void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            int subLength = 800;
            AppsCommonLogger.Debug(name + ":");

            string printStr;
            for (int index = 0; index < str.Length;)
            {
                // Shrinks the final piece so Substring stays inside the string. For a
                // 1900-character string the pieces are 800, 800 and 300.
                if (index + subLength >= str.Length)
                {
                    subLength = str.Length - index;
                }
                printStr = str.Substring(index, subLength);
                AppsCommonLogger.Debug(printStr);
                index += subLength;
            }
            AppsCommonLogger.Debug("end~");
        }

        /// <summary>
        /// Non-B2B devices always report true. On B2B devices the result comes from the hotel PVOD
        /// apps visibility system key, read by the method below.
        /// </summary>
        public bool CheckNetflixVisible()
        {
            AppsCommonLogger.Debug("Check Netflix Visible");

            if (IsB2BSupport())
            {
                AppsCommonLogger.Debug("IsB2BSupport");

                bool bVisible = IsNetflixVisible();

                AppsCommonLogger.Debug("SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY = " + bVisible.ToString());

                return bVisible;
            }

            return true;
        }

        /// <summary>
        /// Reads the product.b2b_option_support custom feature flag. Any exception from the lookup
        /// is logged and treated as not B2B.
        /// </summary>
        public bool IsB2BSupport()
        {
            try
            {
                AppsCommonLogger.Debug("");

                bool isB2BModel = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                AppsCommonLogger.Debug("IsB2BSupport: " + isB2BModel.ToString());
                return isB2BModel;

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// A product_type of 4 counts as this model type. The pensee_support flag is read only to
        /// write a log line and does not change the result. Any exception, and any other product
        /// type, returns false.
        /// </summary>
        public static bool IsLFDModel()
        {
            try
            {
                AppsCommonLogger.Debug("Check whether this is Signage product or Flip product.");

                int ProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsCommonLogger.Debug("ProductType = " + ProductType.ToString());

                // The pensee_support lookup sits inside the same try block, so an exception there
                // also makes the method return false.
                if (ProductType == 4)
                {
                    // check whether this is Flip product or signage product.
                    bool IsFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    AppsCommonLogger.Debug("IsFlip = " + IsFlip.ToString());
                    if (IsFlip)
                    {
                        AppsCommonLogger.Debug("This is Flip product.");
                    }
                    else
                    {
                        AppsCommonLogger.Debug("This is Signage product.");
                    }

                    // Reached for both pensee_support values.
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Check Netflix visible or not.
        /// </summary>
        /// <returns>true : visible, false :in visible</returns>
        public bool IsNetflixVisible()
        {
            // Defaults to visible. Both the key-absent branch and any exception return true, so
            // only an explicit false from system_info hides the apps.
            try
            {
                AppsCommonLogger.Debug("");
                // Checks that the enum key is defined before reading the system value.
                bool bExist = Enum.IsDefined(typeof(SystemInfoKeye), (uint)SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY);

                AppsCommonLogger.Debug("bExist = " + bExist.ToString());
                if (bExist == true)
                {
                    AppsCommonLogger.Debug("");

                    bool bVisible = Tizen.TV.System.Config.system_info.GetBoolean(SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY);
                    AppsCommonLogger.Debug("IsNetflixVisible : " + bVisible.ToString());
                    return bVisible;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("IsNetflixVisible Exception = " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Reads the projector_feature_support custom flag; any exception is logged and counted as
        /// unsupported.
        /// </summary>
        public static bool IsProjectorFeatureSupport()
        {
            try
            {
                AppsCommonLogger.Debug("");
                bool projectorFeatureSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                AppsCommonLogger.Debug("IsProjectorFeatureSupport: " + projectorFeatureSupport.ToString());
                return projectorFeatureSupport;

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds the local icon path for a downloaded app from its JSON info. The candidate base
        /// is app_icon_path when that is non-empty, otherwise app_panel_icon_path. Size files are
        /// tried in order: 448x448.png on 4k UI only, 104x104.png on License TV only, then
        /// 304x304.png and 224x224.png. The first one that exists is returned. If none exists, the
        /// path of the app's default icon.png is returned without checking that the file exists.
        /// </summary>
        public string GetDownloadAppThumbnail(JsonData jData)
        {
            try
            {
                // A null input gives an empty string, as does any exception caught below.
                if (jData == null)
                {
                    return "";
                }
                string appid = "";
                // A missing or empty app_id leaves appid empty, so the final fallback path would
                // have an empty folder name.
                if (jData["app_id"] != null && jData["app_id"].ToString().Length > 0)
                {
                    appid = jData["app_id"].ToString();
                }
                AppsCommonLogger.Debug("GetDownloadAppThumbnail appid = " + appid);

                string iconpath = "";
                string tempPath = "";
                // app_icon_path takes priority over app_panel_icon_path. Only a non-empty value is used.
                if (jData["app_icon_path"] != null && jData["app_icon_path"].ToString().Length > 0)
                {
                    tempPath = jData["app_icon_path"].ToString();
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail app_icon_path = " + tempPath);
                }
                else if (jData["app_panel_icon_path"] != null && jData["app_panel_icon_path"].ToString().Length > 0)
                {
                    tempPath = jData["app_panel_icon_path"].ToString();
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail panel_icon = " + tempPath);
                }

                bool bFileExist;

                // The 4k candidate is checked only when the graphics UI type is exactly "4k";
                // every other device starts at the License TV check.
                string resolution = GetGraphicsUIType();
                if (resolution == "4k")
                {
                    // Size names are appended straight to the base path. The base path must
                    // therefore end with a separator or a file-name prefix. With neither icon key
                    // set, the names are checked as relative file names.
                    iconpath = tempPath + "448x448.png";
                    bFileExist = File.Exists(iconpath);
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                        return iconpath;
                    }
                }

                // Runs on both 4k and 2k devices when the 448 file is missing, so a 4k License TV
                // can still fall to the 104 icon.
                if (IsLicenseTVResolution())
                {
                    iconpath = tempPath + "104x104.png";
                    bFileExist = File.Exists(iconpath);
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail on LicenseTV, bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                        return iconpath;
                    }
                }

                // Common fallback for every resolution.
                iconpath = tempPath + "304x304.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                    return iconpath;
                }

                iconpath = tempPath + "224x224.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                    return iconpath;
                }

                //Get default app icon from app package
                AppsCommonLogger.Debug("Get default app icon from app package.");
                // Uses the fixed per-app icon folder, not the JSON path, and is returned without a
                // File.Exists check.
                iconpath = "/opt/share/webappservice/apps_icon/all/" + appid + "/icon.png";
                AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }
            catch (Exception e)
            {
                // Any exception, for example while reading the JSON fields, is logged and yields
                // an empty path.
                AppsCommonLogger.Error("GetDownloadAppThumbnail Exception = " + e.Message);
                return "";
            }
        }
        /// <summary>
        /// Same size search as GetDownloadAppThumbnail, except that the folder comes from the app
        /// id and there is no License TV step. The order is 448 on 4k only, then 304, then 224, and
        /// finally the unchecked icon.png path. There is no try block, so File.Exists and the
        /// resolution lookup are called directly.
        /// </summary>
        public string GetDownloadAppIconWhileInstallFromServer(string appId)
        {
            string iconpath = "";
            string tempPath = "";
            // The trailing slash makes the appended size names land inside the app's folder.
            tempPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/";

            bool bFileExist;

            string resolution = GetGraphicsUIType();
            if (resolution == "4k")
            {
                iconpath = tempPath + "448x448.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Debug("GetDownloadAppThumbnail 4k iconpath = " + iconpath);
                    return iconpath;
                }
            }

            iconpath = tempPath + "304x304.png";
            bFileExist = File.Exists(iconpath);
            AppsCommonLogger.Debug("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
            if (bFileExist)
            {
                AppsCommonLogger.Debug("GetDownloadAppThumbnail 2k iconpath = " + iconpath);
                return iconpath;
            }

            iconpath = tempPath + "224x224.png";
            bFileExist = File.Exists(iconpath);
            AppsCommonLogger.Debug("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist.ToString());
            if (bFileExist)
            {
                AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }

            //Get default app icon from app package
            AppsCommonLogger.Debug("Get default app icon from app package.");
            // The same folder as tempPath, but named icon.png.
            iconpath = "/opt/share/webappservice/apps_icon/all/" + appId + "/icon.png";
            AppsCommonLogger.Debug("GetDownloadAppThumbnail iconpath = " + iconpath);
            return iconpath;
        }

        /// <summary>
        /// Maps the panel size to "8k" or "4k" only on an exact match of 7680x4320 or 3840x2160.
        /// Every other size, 1920x1080 included, returns an empty string, unlike GetGraphicsUIType
        /// which never returns empty.
        /// </summary>
        public string GetPanelResolution()
        {
            AppsCommonLogger.Debug("");
            string resolution = "";
            int panelWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
            int panelHeigth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");

            AppsCommonLogger.Debug("GetPanelResolution width : " + panelWidth.ToString());
            AppsCommonLogger.Debug("GetPanelResolution height : " + panelHeigth.ToString());

            // 8k & 4k
            if (panelWidth == 7680 && panelHeigth == 4320)
            {
                resolution = "8k";
            }
            // Written as a separate if rather than an else; the two sizes cannot both match, so
            // the result is the same.
            if (panelWidth == 3840 && panelHeigth == 2160)
            {
                resolution = "4k";
            }

            AppsCommonLogger.Debug("resolution : " + resolution);
            return resolution;
        }

        /// <summary>
        /// Get UI Graphics Type.
        /// </summary>
        /// <returns>4K / 2K</returns>
        public string GetGraphicsUIType()
        {
            string resolution = "";

            // Uses the graphics maximum resolution, not the panel size. A 4k panel driven by a 2k
            // UI therefore reports "2k" here.
            int width = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
            int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");

            AppsCommonLogger.Debug("GetGraphicsUIType width : " + width.ToString() + ", height : " + height.ToString());

            // Only exactly 3840x2160 is "4k". Both 1920x1080 and any other size give "2k", so
            // callers comparing against "4k" or "2k" always hit one of them.
            if (width == 3840 && height == 2160)
            {
                resolution = "4k";
            }
            else if (width == 1920 && height == 1080)
            {
                resolution = "2k";
            }
            else
            {
                resolution = "2k";
            }
            AppsCommonLogger.Debug("This model's UI type is : " + resolution);
            return resolution;
        }

        /// <summary>
        /// Get Valid Thumbnail Url.
        /// </summary>
        /// <param name="thumbnailtype">
        /// - For Recommend / Popular This week / Downloaded / Setting app's icon.
        /// - For app contents's ICON.
        /// - For Detail big Icon.
        /// - For Detail Related App's icon.
        /// - For app contents's Thumbnail.
        /// - For detail app's screenshot.
        /// </param>
        ///<param name="originalServerUrl">
        ///Thumbnail url return from server.
        ///</param>
        public string GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType thumbnailtype, string originalServerUrl)
        {
            // Fills the {w} and {h} placeholders of a server thumbnail URL with sizes chosen by UI
            // type and thumbnail type. The License TV table is checked last and overrides the
            // other tables, but only for the types it lists. For example, on a 4k UI with
            // eRecommendedIcon, "img_{w}_{h}.png" becomes "img_448_448.png"; on a License TV the
            // same call gives "img_104_104.png".
            AppsCommonLogger.Debug("originalServerUrl = " + originalServerUrl);
            string validThumbnailUrl = "";
            string resolution = GetGraphicsUIType();
            string widthSize = "";
            string heightSize = "";

            // GetGraphicsUIType returns only "2k" or "4k", so exactly one of these two tables
            // applies.
            if (resolution == "2k")
            {
                AppsCommonLogger.Debug("2K model,  normal image.");
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentIcon:
                        widthSize = "80";
                        heightSize = "80";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailBigIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "224";
                        heightSize = "224";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        widthSize = "352";
                        heightSize = "198";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "392";
                        heightSize = "221";
                        break;
                    default:
                        break;
                }
            }

            if (resolution == "4k")
            {
                AppsCommonLogger.Debug("This is 4K model,  use 4K image.");
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                        widthSize = "448";
                        heightSize = "448";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailBigIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        widthSize = "420";
                        heightSize = "236";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailScreenShotThumbnail:
                        // On 4k the screenshot is requested at full 1920x1080 rather than a scaled
                        // thumbnail size.
                        widthSize = "1920";
                        heightSize = "1080";
                        break;
                    default:
                        break;
                }
            }
            // Leaves the earlier sizes in place for types it does not list, such as
            // eDetailBigIcon, which keeps its 2k or 4k value.
            if (IsLicenseTVResolution())
            {
                AppsCommonLogger.Debug("Need Update Apps Thumbnail size for License TV resolution." +
                    "ThumbnailType ：" + thumbnailtype.ToString());
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                        widthSize = "104";
                        heightSize = "104";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        widthSize = "261";
                        heightSize = "147";
                        break;
                    default:
                        break;
                }
            }
            AppsCommonLogger.Debug("Image Resolution : widthSize = " + widthSize + ", heightSize = " + heightSize);
            // A type that matches no case leaves both sizes empty, so the placeholders are removed
            // rather than filled. String.Replace needs a non-null originalServerUrl.
            validThumbnailUrl = originalServerUrl.Replace("{w}", widthSize).Replace("{h}", heightSize);
            AppsCommonLogger.Debug("thumbnailtype = " + thumbnailtype.ToString() + ", validThumbnailUrl = " + validThumbnailUrl);
            return validThumbnailUrl;
        }

        /// <summary>
        /// License TV is recognised only by the basic thumbnail size being exactly 219x123. Any
        /// other size, or an exception from the lookup, returns false. Both icon selection and
        /// thumbnail sizing call this method.
        /// </summary>
        private bool IsLicenseTVResolution()
        {
            AppsCommonLogger.Debug("IsLicenseTVResolution");

            try
            {
                int basic_thumbnail_width =
                    Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_width");
                int basic_thumbnail_height =
                    Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_height");
                AppsCommonLogger.Debug("eden.basic_thumbnail_width = " + basic_thumbnail_width.ToString() +
                    ", basic_thumbnail_height = " + basic_thumbnail_height.ToString());
                if (basic_thumbnail_width == 219
                    && basic_thumbnail_height == 123)
                {
                    AppsCommonLogger.Debug("This is License TV resolution,  need Update Apps Thumbnail size.");
                    return true;
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns true only in the limited retail case, where just the downloaded list should be
        /// shown. That case needs factory config 1 together with either terms not agreed (0), or
        /// terms agreed (1) but no network. For example, mode 1 with terms 1 and the network up
        /// returns false and Apps opens normally. Any factory config other than 0 or 1 also returns
        /// false.
        /// </summary>
        public bool IsRetailMode()
        {
            AppsCommonLogger.Debug("");

            SystemSettings.GetValueInt(SystemSettingsKey.TizenInformationSetupFactoryConfigSettings, out int bRetailMode);
            AppsCommonLogger.Debug("bRetailMode = " + bRetailMode.ToString());
            // Returning here skips the network and terms lookups entirely.
            if (bRetailMode == 0)
            {
                AppsCommonLogger.Debug("This is not Retail mode,  enter Apps normally.");
                return false;
            }

            // Retail mode is enabled
            // check terms agreement and network status
            bool NetWorkStatus = NetworkUtilPluginWrapper.Instance.GetNetworkStatus();
            AppsCommonLogger.Debug("NetworkStatus = " + NetWorkStatus.ToString());

            int termsAgree = VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE);
            AppsCommonLogger.Debug("termsAgree = " + termsAgree.ToString());
            if (bRetailMode == 1)
            {
                // A termsAgree value other than 0 or 1 never takes this branch.
                if (termsAgree == 0 || (termsAgree == 1 && NetWorkStatus == false))
                {
                    AppsCommonLogger.Debug("It's retail mode, only show downloaded list.");
                    return true;
                }
            }

            AppsCommonLogger.Debug("Enter Apps normally.");
            return false;
        }

        /// <summary>
        /// Reports the raw retail setting, without the terms and network checks that IsRetailMode
        /// adds. Only the value 1 counts.
        /// </summary>
        public bool IsSystemRetailMode()
        {
            AppsCommonLogger.Debug("");

            SystemSettings.GetValueInt(SystemSettingsKey.TizenInformationSetupFactoryConfigSettings, out int bRetailMode);
            AppsCommonLogger.Debug("IsSystemRetailMode = " + bRetailMode.ToString());
            if (bRetailMode == 1)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Looks up the app's package name through WasWrapper, then the installed package's
        /// metadata. It returns true only when the enforce-run metadata key is present with a value
        /// of "true" or "True". Other spellings such as "TRUE", a missing key, a missing package,
        /// or any exception return false.
        /// </summary>
        public bool IsSupportEnforceRuninRetailMode(string appid)
        {
            try
            {
                AppsCommonLogger.Debug("appid = " + appid);
                string enforceRunFlag = "http://quavilor.com/tv/metadata/sso/enforce.run.on.retailmode";
                JsonData appInfo = WasWrapper.GetAppInfo(appid);
                if (appInfo != null && appInfo["app_package_name"] != null)
                {
                    string appPackageName = appInfo["app_package_name"].ToString();
                    AppsCommonLogger.Debug("app_package_name = " + appPackageName);

                    ApplicationInfo appInfoTemp = ApplicationManager.GetInstalledApplication(appPackageName);
                    if (appInfoTemp != null && appInfoTemp.Metadata != null && appInfoTemp.Metadata.ContainsKey(enforceRunFlag))
                    {
                        string isSupportEnforceRun = appInfoTemp.Metadata[enforceRunFlag];
                        AppsCommonLogger.Debug("metadata value = " + isSupportEnforceRun);
                        if (isSupportEnforceRun == "true" || isSupportEnforceRun == "True")
                        {
                            AppsCommonLogger.Debug("This app support Enforce run!");
                            AppsCommonLogger.Debug("Appid = " + appid + ", isSupportEnforceRun = " + isSupportEnforceRun);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Only the setting value 1 counts as emulator mode.
        /// </summary>
        public bool IsSDKEmulator()
        {
            SystemSettings.GetValueInt(SystemSettingsKey.SdkEmulatorMode, out int bSDKEmulator);
            AppsCommonLogger.Debug("Is SDKEmulator = " + bSDKEmulator.ToString());
            if (bSDKEmulator == 1)
            {
                AppsCommonLogger.Debug("Is SDKEmulator.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks four vconf states: first screen shown (1), the show status "full", the current
        /// page "d/media.category" and the current tab "d/apps.tab". Every check runs and logs even
        /// after one fails, and any failure makes the result false. An exception from a vconf read
        /// returns false.
        /// </summary>
        public bool IsAppsTabResumeState()
        {
            try
            {
                bool isResumeState = true;

                int firstscreen = VconfWrapper.GetInt(AppsCommonDefine.VCONF_FIRSTSCREEN_STATE);
                if (firstscreen != 1)
                {
                    AppsCommonLogger.Debug("firstscreen state is not show state");
                    isResumeState = false;
                }

                string edenShow = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_SHOW_STATUS);
                if (edenShow != "full")
                {
                    AppsCommonLogger.Debug("eden show status is not full");
                    isResumeState = false;
                }

                string edenCurPage = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_PAGE);

                if (edenCurPage != "d/media.category")
                {
                    AppsCommonLogger.Debug("eden current page is not media");
                    isResumeState = false;
                }

                string edenCurTab = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB);
                if (edenCurTab != "d/apps.tab")
                {
                    AppsCommonLogger.Debug("eden current page is not media");
                    isResumeState = false;
                }

                AppsCommonLogger.Debug("Is Apps Tab in resume state?  " + isResumeState.ToString());

                return isResumeState;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception occured : " + e.ToString());

                return false;
            }

        }
        #region Supporting Update Notification
        /// <summary>
        /// Supported when the device country code is "FR", or when the device's update notification
        /// flag is exactly "1".
        /// </summary>
        public static bool IsSupportUpdateNotification()
        {
            AppsCommonLogger.Debug("");
            if ((AppsDeviceInfo.Instance.Countrycode == "FR") ||
                 (!string.IsNullOrEmpty(AppsDeviceInfo.Instance.IsUpdateNotification) &&
                 AppsDeviceInfo.Instance.IsUpdateNotification == "1"))
            {
                AppsCommonLogger.Debug("This country supports UpdateNotification.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the week number as a string, using weeks that start on Monday. The days before
        /// the first full Monday-to-Sunday week count as the last week of the previous year, so
        /// early January can report 52 or 53.
        /// </summary>
        public static string GetCurrentWeek()
        {
            AppsCommonLogger.Debug("");

            // Define Calendar object.
            GregorianCalendar calendarObj = new GregorianCalendar();
            int currentWeek = calendarObj.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
            AppsCommonLogger.Debug("currentWeek = " + currentWeek.ToString());
            return currentWeek.ToString();
        }
        #endregion
        #region Creating and Initializing Root layout
        /// <summary>
        /// Creates the shared transparent layout on the default window layer and raises it to the
        /// top, only when none exists. The parentLayout argument is not used by this body.
        /// </summary>
        public static void CreatePopupRootLaylout(Tizen.TV.FLUX.Component.Layout parentLayout = null)
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.FreeLayout) { BackgroundColor=Color.Transparent,Name= "tempRoot"};
                popupRootLayout.RaiseToTop();
            }
        }
        #endregion
        #region Get width of Textbox
        /// <summary>
        /// Measures how wide text renders at the given height and point size. It places a
        /// single-line TextBox in the shared root layout and reads its UnitSize. The TextBox and
        /// the root layout are then removed and disposed, so every call builds a fresh root layout.
        /// The -1 initial value is always replaced by the measured width.
        /// </summary>
        public static int GetTextWidth(string text, int height, int pointSize)
        {
            AppsCommonLogger.Debug("");

            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }

            int textWidth = -1;
            TextBox txtSize = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSizeHeight = height,
                PointSize = pointSize,
                Text = text,
                OverflowOption = TextComponent.Overflow.None // we don't want to show ellipsis in this case.
            };
            // The box must be attached to the layout before UnitSize is read; the reading is taken
            // while it is attached.
            popupRootLayout.Add(txtSize);
            textWidth = txtSize.UnitSize.Width;
            popupRootLayout.Remove(txtSize);
            txtSize.Dispose();
            // Disposing and clearing the shared field here means a popup layout made earlier by
            // CreatePopupRootLaylout does not survive this call.
            popupRootLayout.Dispose();
            popupRootLayout = null;
            AppsCommonLogger.Debug("textWidth :" + textWidth.ToString());
            return textWidth;
        }
        #endregion
        #region Get Height of Textbox
        /// <summary>
        /// Multi-line counterpart of GetTextWidth. It fixes the width, defaults the point size to
        /// 32 and returns the wrapped height. It uses the same create, measure and dispose sequence
        /// on the shared root layout.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            AppsCommonLogger.Debug("");
            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }

            int textHeight = -1;
            // Overflow is set to None so that the full wrapped height is measured rather than cut
            // off with an ellipsis.
            TextBox txtSize = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSizeWidth = width,
                Text = text,
                PointSize = fontSize,
                OverflowOption = TextComponent.Overflow.None // we don't want to show ellipsis in this case.
            };

            popupRootLayout.Add(txtSize);
            textHeight = txtSize.UnitSize.Height;
            popupRootLayout.Remove(txtSize);
            txtSize.Dispose();
            popupRootLayout.Dispose();
            popupRootLayout = null;
            AppsCommonLogger.Debug("textHeight :" + textHeight.ToString());
            return textHeight;
        }
        #endregion

        /// <summary>
        /// The KPI data service counts as ready only when its vconf value is 1; any other value or
        /// an exception returns false.
        /// </summary>
        public static bool IsKpiServiceReady()
        {
            AppsCommonLogger.Debug("");
            try
            {
                int isReady = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_DATA_SERVICE_READY);
                AppsCommonLogger.Debug("KPI data service isReady = " + isReady.ToString());
                if (isReady == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e.ToString());

                return false;
            }

        }

        /// <summary>
        /// Delegates to the Disclaimer singleton and only adds a log line.
        /// </summary>
        public bool IsDisclaimerAgreeDefault()
        {
            bool bAgreed = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            AppsCommonLogger.Debug("bAgreed = " + bAgreed.ToString());
            return bAgreed;
        }

        /// <summary>
        /// Logs every frame of the current call stack as method, file and line. The StackTrace is
        /// built with file information requested; without debug symbols the file name is null and
        /// the line number is 0.
        /// </summary>
        public static void GetStackInfo()
        {
            AppsCommonLogger.Debug("");

            StackTrace st = new StackTrace(true);
            AppsCommonLogger.Debug("st.FrameCount = " + st.FrameCount.ToString());
            for (int i = 0; i < st.FrameCount; i++)
            {
                StackFrame sf = st.GetFrame(i);
                AppsCommonLogger.Debug($"{sf.GetMethod()}:{sf.GetFileName()}:{sf.GetFileLineNumber()}");
            }
        }
        /// <summary>
        /// Stores the current locale country setting as the baseline for IsLanguageChanged.
        /// </summary>
        public static void SetCurrentLanguage()
        {
            AppsCommonLogger.Debug("");
            string menuLanguage = "";
            SystemSettings.GetValueString(SystemSettingsKey.TizenInformationLocaleCountry, out menuLanguage);
            AppsCommonLogger.Debug("menuLanguage :" + menuLanguage);
            savedMenuLanguage = menuLanguage;
        }
        /// <summary>
        /// Starts empty, so the first IsLanguageChanged call before SetCurrentLanguage reports a
        /// change whenever the setting is non-empty.
        /// </summary>
        private static string savedMenuLanguage = "";
        /// <summary>
        /// Compares the locale country setting with the stored value. On a difference it stores the
        /// new value and returns true, so a single change is reported only once.
        /// </summary>
        public static bool IsLanguageChanged()
        {
            string menuLanguage = "";
            SystemSettings.GetValueString(SystemSettingsKey.TizenInformationLocaleCountry, out menuLanguage);
            if (savedMenuLanguage != menuLanguage)
            {
                AppsCommonLogger.Debug("Language has Changed");
                savedMenuLanguage = menuLanguage;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the pensee_support custom flag as read. There is no try block, so an exception
        /// from the lookup reaches the caller.
        /// </summary>
        public static bool IsFlipProduct()
        {
            AppsCommonLogger.Debug("Check whether it is FlipProduct");
            bool isFlipProduct = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            AppsCommonLogger.Debug("pensee_support = " + isFlipProduct.ToString());

            if (isFlipProduct)
            {
                AppsCommonLogger.Debug("This is Flip product");
                return true;
            }
            else
            {
                AppsCommonLogger.Debug("This is not Flip product");
                return false;
            }
        }

        #region Launcher functional start
        /// <summary>
        /// Check whether current app can be added to home or not..
        ///  1. Media App / Game App - custom list / AOT list
        ///  2. App properties:exclusive = true → disable Add to Home，others->enable
        /// </summary>
        public static bool IsAvailableAddToHome(string appId,out bool bAvailable,out bool bReachMax)
        {
            // Both outputs are set first, so they hold defined values on every return path,
            // including after a caught exception.
            bAvailable = true;
            bReachMax = false;
            AppsCommonLogger.Debug("appId = " + appId);
            try
            {
                string wasWgtCate = "";
                // Only an installed app supplies a widget category. A null or uninstalled id
                // leaves the category empty and uses the media launcher list below.
                if ( appId != null && WasWrapper.IsInstalledApp(appId))
                {
                    AppsCommonLogger.Debug("current app is installed");
                    JsonData appInfo = WasWrapper.GetAppInfo(appId);
                    if (appInfo != null)
                    {
                        wasWgtCate = appInfo["app_widget_category"]?.ToString();
                        AppsCommonLogger.Debug("wasWgtCate :" + wasWgtCate);
                    }
                }

                // The category's own launcher list is used only when the category string is
                // non-empty and appears in the vconf category list. Otherwise the media launcher
                // list is checked instead.
                string category_list_data = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_CATEGORY_LIST);
                if (category_list_data != null 
                    && !string.IsNullOrEmpty(wasWgtCate)
                    && IsCategoryExist(wasWgtCate,category_list_data))
                {
                    // The two game categories share one list, as do the two lifeplus categories. A
                    // known category with no case here checks no list at all and ends as
                    // available.
                    switch (wasWgtCate)
                    {
                    case "d/media.category":
                        string media_launcher = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                        AppsCommonFunction.Instance.PrintfWholeStr("Media Launcher value :", media_launcher);
                        if (FindAppInHome(appId, media_launcher))
                        {
                            AppsCommonLogger.Debug("Find this app in Media Launcher list,  just return!");
                            bAvailable = false;
                            return false;
                        }
                        break;
                    case "d/work.category":
                        string workspace_launcher = VconfWrapper.GetString(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST);
                        AppsCommonFunction.Instance.PrintfWholeStr("WorkSpaceList Launcher value :", workspace_launcher);
                        if (FindAppInHome(appId, workspace_launcher))
                        {
                            AppsCommonLogger.Debug("Find this app in Work Space List,  just return!");
                            bAvailable = false;
                            return false;
                        }
                        break;
                    case "d/game.category":
                    case "d/game.cnaot.category":
                        string game_launcher = VconfWrapper.GetString(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST);
                        AppsCommonFunction.Instance.PrintfWholeStr("Game Launcher value :", game_launcher);
                        if (FindAppInHome(appId, game_launcher))
                        {
                            AppsCommonLogger.Debug("Find this app in Media Launcher list,  just return!");
                            bAvailable = false;
                            return false;
                        }
                        break;
                    case "d/lifeplus.category":
                    case "d/lifeplus.aot.category":
                        string lifeplus_launcher = VconfWrapper.GetString(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST);
                        AppsCommonFunction.Instance.PrintfWholeStr("LifePlusList Launcher value :", lifeplus_launcher);
                        if (FindAppInHome(appId, lifeplus_launcher))
                        {
                            AppsCommonLogger.Debug("Find this app in LifePlusList,  just return!");
                            bAvailable = false;
                            return false;
                        }
                        break;
                    case "d/art.category":
                        string art_launcher = VconfWrapper.GetString(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST);
                        AppsCommonFunction.Instance.PrintfWholeStr("AmbientList Launcher value :", art_launcher);
                        if (FindAppInHome(appId, art_launcher))
                        {
                            AppsCommonLogger.Debug("Find this app in AmbientList,  just return!");
                            bAvailable = false;
                            return false;
                        }
                        break;
                    default:
                        break;
                    }
                }
                else 
                {
                   // Fallback for apps without a listed category. For example, an app whose
                   // category is missing from the category list is checked only against the media
                   // launcher list.
                   string media_launcherOld = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                    AppsCommonFunction.Instance.PrintfWholeStr("Media Launcher value :", media_launcherOld);
                    if (FindAppInHome(appId, media_launcherOld))
                    {
                        AppsCommonLogger.Debug("Find this app in Media Launcher list,  just return!");
                        bAvailable = false;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the method continues to the available result below;
                // it does not report the app as blocked.
                AppsCommonLogger.Debug("Exception Happen! ex = " + ex);
            }

            bAvailable = true;
            AppsCommonLogger.Debug("Didn't Find this app in home,  Available AddToHome");
            return true;
        }

        /// <summary>
        /// Check widget category exist or not.
        /// If exist return true, else return false.
        /// </summary>
        private static bool IsCategoryExist(string cateId, string cateListData)
        {
            try
            {
                // Expects JSON of the form {"categories":[{"id":...}, ...]} and compares each id
                // exactly, case included. Any parse or lookup exception is logged and counted as
                // not found.
                JsonData jsonData = LitJson.JsonMapper.ToObject(cateListData);
                if (jsonData != null && jsonData["categories"] != null)
                {
                    JsonData categorylist = jsonData["categories"];
                    int count = 0;
                    {
                        count = categorylist.Count;
                        AppsCommonLogger.Debug("list count = " + count);
                        for (int i = 0; i < count; i++)
                        {

                            JsonData category = categorylist[i];

                            if (category != null && category["id"] != null)
                            {
                                AppsCommonLogger.Debug("category id:" + category["id"]?.ToString());

                                // Returns on the first match, so duplicate ids in the list do not
                                // matter.
                                if (  category["id"].ToString().Equals(cateId))
                                {
                                    AppsCommonLogger.Debug("Find this category, category id is : " + cateId);
                                    return true;
                                }
                            }
                        }
                    }
                }
                AppsCommonLogger.Debug("Didn't find this category.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("FindAppInHome Exception Happen! e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Find app in home
        /// </summary>
        /// <returns>true: find app ,false: not find app </returns>
        private static bool FindAppInHome(string appId, string homeData)
        {
            try
            {
                // Expects JSON of the form {"app_layer":{"list":[{"id":...,"exclusive":...}]}}.
                // Any parse or lookup exception, such as null or malformed homeData, is logged and
                // returns false.
                JsonData jsonData = LitJson.JsonMapper.ToObject(homeData);
                if (jsonData != null && jsonData["app_layer"] != null)
                {
                    JsonData applist = jsonData["app_layer"];
                    if (applist != null && applist["list"] != null)
                    {
                        int count = 0;
                        {
                            count = applist["list"].Count;
                            AppsCommonLogger.Debug("list count = " + count);
                            for (int i = 0; i < count; i++)
                            {
                                JsonData app = applist["list"][i];

                                if (app != null && app["id"] != null)
                                {
                                    AppsCommonLogger.Debug("id:" + app["id"]?.ToString());
                                    // A matching id counts as found only when its exclusive value
                                    // is "T" or missing. With exclusive "F" the loop moves on, so
                                    // the app stays addable unless a later entry with the same id
                                    // qualifies.
                                    if (app["id"].ToString().Equals(appId))
                                    {
                                        AppsCommonLogger.Debug("Find this app in home,  app id is : " + appId);
                                        AppsCommonLogger.Debug("exclusive is : " + (app["exclusive"] != null ? app["exclusive"]?.ToString() : ""));
                                        if (app["exclusive"] != null)
                                        {
                                            if (app["exclusive"]?.ToString() == "T")
                                            {
                                                AppsCommonLogger.Debug("This app is exclusive,  can't add to other launcher list,  disable AddToHome button.");
                                                return true;
                                            }
                                        }
                                        if (app["exclusive"] == null)
                                        {
                                            AppsCommonLogger.Debug("There is no exclusive parameter,  disable AddToHome button.");
                                            return true;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                AppsCommonLogger.Debug("Didn't find this app.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("FindAppInHome Exception Happen! e = " + e.Message);
            }

            return false;
        }
        #endregion

        #region Option Dialog functional start

        /// <summary>
        /// Check App removable or not.
        /// AppInfo.isRemovable & preloaded list(C-Model: removable = false), non-removable app list.
        /// </summary>
        /// <returns> true : is removable, false : is non-removable</returns>
        public static bool CheckAppRemovable(string appId)
        {
            // A null id is reported as not removable; a null app info leaves the default true. The
            // checks below run in priority order: the manual id or a built-in app, then the
            // country-wide removable flag, then the browser ids, then the featured value and a few
            // fixed ids. Any exception inside the try also leaves the default true.
            if (appId == null)
            {
                AppsCommonLogger.Debug("appId is null!");
                return false;
            }

            AppsCommonLogger.Debug("CheckAppRemovable appId = " + appId + ", WasWrapper.EManualId :" + WasWrapper.EManualId);
            bool bRemovable = true;
            JsonData appInfo = WasWrapper.GetAppInfo(appId);
            if (appInfo != null)
            {
                try
                {
                    string app_featured = appInfo["app_featured"]?.ToString();
                    // Throws inside the try when is_removable is not a valid bool string, which
                    // leaves bRemovable at its default of true.
                    bool isAppInfoRemovable = bool.Parse(appInfo["is_removable"].ToString());
                    // Blocks removal even in countries where apps are otherwise removable, because
                    // this check comes first.
                    if (appId.Equals(WasWrapper.EManualId) || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                    {
                        bRemovable = false;
                    }
                    else if (AppsDeviceInfo.Instance.IsRemovableByCountry)
                    {
                        // Overrides every featured and app-id rule below.
                        bRemovable = true;
                    }
                    else
                    {
                        // Internet app cases:
                        // App featured == "2" or not removable: can't be deleted
                        if ((appId.Equals("org.tizen.browser") || appId.Equals("3202010022079"))
                            && (app_featured.Equals("2") || (!isAppInfoRemovable)))
                        {
                            // The browser ids are blocked when featured is "2" or when
                            // is_removable is false.
                            AppsCommonLogger.Debug("internet removable");
                            bRemovable = false;
                        }
                        else if (app_featured.Equals("2")
                            || (app_featured.Equals("1") && (!isAppInfoRemovable))
                            || appId.Equals("3202106024199")
                            || appId.Equals("Ja2mti1oVw.PSBWebApp")
                            )
                        {
                            // Featured "1" blocks removal only when is_removable is false, while
                            // featured "2" always blocks it. For example, featured "1" with
                            // is_removable true stays removable. A null app_featured throws on
                            // Equals, leaving the default true.
                            bRemovable = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Debug("CheckAppRemovable e = " + e.Message);
                }
            }
            AppsCommonLogger.Debug("CheckAppRemovable bRemovable = " + bRemovable.ToString());
            return bRemovable;
        }

        /// <summary>
        /// Decides whether one long-press option is enabled for an app. The index selects the case:
        /// 0 update, 1 uninstall, 2 remove, 4 move, 5 lock, 6 reinstall. Any other index stays
        /// available. A null appId returns false, while a null app info returns true without
        /// checking any rules.
        /// </summary>
        public static bool CheckOptionAvailable(int optionIndex, string appId)
        {
            if (appId == null)
            {
                return false;
            }

            bool bAvailable = true;

            AppsCommonLogger.Debug(
                "appId = " + appId + ",WasWrapper.EManualId = " + WasWrapper.EManualId);

            JsonData appInfo = WasWrapper.GetAppInfo(appId);
            // These fields are read outside any try, so the move and lock cases rely on
            // installed_source_type being present.
            if (appInfo != null)
            {
                string installed_source_type = appInfo["installed_source_type"]?.ToString();
                bool is_usb_app = bool.Parse(appInfo["is_usb_app"].ToString());
                string appAge = "";
                // The age limit is read only when age lock is supported. Otherwise appAge stays
                // empty when passed to IsNeedShowLockImage.
                if (BrazilLockManager.Instance.IsAgeLockSupport())
                {
                    try
                    {
                        JsonData appRateInfo = WasWrapper.GetAppInfo(appId);
                        if (appRateInfo != null)
                        {
                            appAge = appRateInfo["app_age_limit"]?.ToString();
                        }
                    }
                    catch (Exception e)
                    {
                        AppsCommonLogger.Debug("exception :" + e.ToString());
                    }
                }
                switch (optionIndex)
                {
                    // Reinstall
                    case 6:
                        // Reinstall has no rules and stays available.
                        break;
                    // Update_Now
                    case 0:
                        // Update needs every condition: not hotel mode, not installing, not
                        // built-in, and either no enforced login or a logged-in user.
                        if (!AppsDeviceInfo.Instance.IsHotelMode
                            && !InstallingAppManager.Instance.IsAppInstalling(appId)
                            && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId)
                            && (!SSOWrapper.CheckEnforceLogin() || SSOWrapper.IsLogin()))
                        {
                            break;
                        }
                        bAvailable = false;
                        break;
                    //Remove
                    case 2:
                        AppsCommonLogger.Debug(
                            "IsHotelMode = " + AppsDeviceInfo.Instance.IsHotelMode.ToString() +
                            " ,IsParentalLock = " + AppsDeviceInfo.Instance.bParentalLock.ToString());

                        // Remove needs every condition at once. Among them, AppsDeviceInfo's
                        // bParentalLock must be true, IsLFDModel must be false, the lock image
                        // must not be shown for appAge, and the app must not be one of three fixed
                        // ids.
                        if (!AppsDeviceInfo.Instance.IsHotelMode
                            && !IsLFDModel()
                            && AppsDeviceInfo.Instance.bParentalLock
                            && !InstallingAppManager.Instance.IsAppInstalling(appId)
                            && !appId.Equals("3202106024199")
                            && !appId.Equals("Ja2mti1oVw.PSBWebApp")
                            && !appId.Equals("3202108024633")
                            && !BrazilLockManager.Instance.IsNeedShowLockImage(appAge)
                            && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            break;
                        }
                        bAvailable = false;
                        break;

                    //Uninstall
                    case 1:
                        // Uninstall availability equals CheckAppRemovable, so the rules of that
                        // method apply here.
                        if (CheckAppRemovable(appId))
                        {
                            bAvailable = true;
                            break;
                        }
                        bAvailable = false;
                        break;
                    //Move
                    case 4:
                        // Move is blocked while installing, for installed_source_type "3", the
                        // browser ids, the manual id, USB apps, and built-in apps.
                        if (!(InstallingAppManager.Instance.IsAppInstalling(appId)
                            || installed_source_type.Equals("3")
                            || appId.Equals("org.tizen.browser")
                            || appId.Equals("3202010022079")
                            || appId.Equals(WasWrapper.EManualId)
                            || is_usb_app)
                            && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId)
                            )
                        {
                            break;
                        }
                        bAvailable = false;
                        break;
                    //Lock
                    case 5:
                        // Lock starts available and is turned off only for the listed sources and
                        // ids. Unlike move, it does not check installing state or USB apps.
                        if (installed_source_type.Equals("3")
                            || appId.Equals("org.tizen.browser")
                            || appId.Equals("3202010022079")
                            || appId.Equals(WasWrapper.EManualId)
                            || appId.Equals("3202106024199")
                            || appId.Equals("Ja2mti1oVw.PSBWebApp")
                            || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            bAvailable = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            AppsCommonLogger.Debug("CheckOptionAvailable, optionIndex = " + optionIndex.ToString()
                + ", bAvailable = " + bAvailable.ToString());
            return bAvailable;
        }
        #endregion

        /// <summary>
        /// Hotel mode and built-in apps get a not-supported message box. An app already on a home
        /// list gets a failure box whose extraParams hold {"appId":...}, and a reached maximum gets
        /// its own box. In every other case it sends a launch request to the AddToHomePkgName app,
        /// carrying the app id, title and the icon URL as both focus and unfocus icon. Each message
        /// box goes through AppsServiceManager with the command "AppsTabMessageBoxPopupInfo".
        /// </summary>
        public static void AddToHome(string appId, string appTitle, string iconURL)
        {
            // Checked before IsAvailableAddToHome, so these devices never read the launcher lists.
            if (AppsDeviceInfo.Instance.IsHotelMode
                        || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId)
                        )
            {
                AppsCommonLogger.Debug("Hotel Mode / builtin app doesn't support!");
                String message1 = "AppsTabMessageBoxPopupInfo";

                Dictionary<string, string> param1 = new Dictionary<string, string>();
                param1["type"] = ((int)AppsCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport).ToString();
                param1["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(message1, param1);
                return;
            }
            AppsCommonLogger.Debug("AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" + iconURL);
            bool bAvailable = false;
            bool bReachMax = false;
            // The return value is ignored; only the out values steer the branches below.
            IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
            if (false == bAvailable)
            {
                AppsCommonLogger.Debug("It has already added to home,failed to add to home. ");
                string Msg2 = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> param2 = new Dictionary<string, string>();
                param2["type"] = ((int)AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome).ToString();
                param2["command"] = "AppsTabMessageBoxPopupInfo";
                // The JsonObject serialises the app id for the popup's extra parameters; the other
                // two boxes send only type and command.
                JsonObject jsonObject = new JsonObject();
                jsonObject["appId"] = appId;
                param2["extraParams"] = jsonObject.ToFullString();
                Singleton<AppsServiceManager>.GetInstance().InvokeService(Msg2, param2);
                return;
            }
            // Checked after the availability test, so an app that is already added reports that
            // failure, not the maximum.
            if (true == bReachMax)
            {
                AppsCommonLogger.Debug("It has reached to max count,failed to add to home. ");
                String Msg2 = "AppsTabMessageBoxPopupInfo";

                Dictionary<string, string> param2 = new Dictionary<string, string>();
                param2["type"] = ((int)AppsCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed).ToString();
                param2["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(Msg2, param2);
                return;
            }

            AppsCommonLogger.Debug("Add to home");
            String pkgName = AppsDeviceInfo.Instance.AddToHomePkgName;
            try
            {
                AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = pkgName;
                AppsCommonLogger.Debug("ApplicationId : " + pkgName);
                // Extra data is added only when the AppControl provides a bundle; the launch
                // request is sent either way.
                if (appControl.ExtraData != null)
                {
                    // The --root value is built from the same package name as ApplicationId,
                    // wrapped in "/usr/apps/" and a trailing slash.
                    appControl.ExtraData.Add("--root", "/usr/apps/" + AppsDeviceInfo.Instance.AddToHomePkgName + "/");
                    appControl.ExtraData.Add("type", "web_app");
                    appControl.ExtraData.Add("appId", appId);
                    appControl.ExtraData.Add("title", appTitle);
                    appControl.ExtraData.Add("iconPathFocus", iconURL);
                    appControl.ExtraData.Add("iconPathUnfocus", iconURL);
                }
                // A launch failure is caught and logged, and the method still logs its normal end.
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("SendLaunchRequest exception e: " + e.ToString());
            }
            AppsCommonLogger.Debug("Add to home end");
        }

        /// <summary>
        /// Prepare the "Add to home" text for the button.
        /// </summary>
        /// <param name="appWidgetCategory"> Current app target category</param>
        /// <param name="appId"> current app id </param>
        /// <returns>Add to home</returns>
        public string GetTargetCategory(string appWidgetCategory, string appId, bool bAvailable)
        {
            // The button text comes only from the TV_SID_ADD_TO_HOME resource; the category, app
            // id and availability arguments do not change it.
            StringBuilder finalStr = new StringBuilder("");
            finalStr.Append(AppsLanguageResources.GetText("TV_SID_ADD_TO_HOME"));

            AppsCommonLogger.Debug("GetTargetCategory finalStr: " + finalStr.ToString());
            return finalStr.ToString();
        }

        /// <summary>
        /// Returns the vconf age-lock value as display text, with empty or "OFF" values turned into
        /// the localized off label.
        /// </summary>
        public string GetAgeLockText()
        {
            AppsCommonLogger.Debug("");
            // Kept as the result if the vconf read or the conversion throws.
            string ageLockText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");

            try
            {
                ageLockText = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                AppsCommonLogger.Debug("ageLockText == " + ageLockText);

                ageLockText = GetConvertedLockText(ageLockText);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
            return ageLockText;
        }

        /// <summary>
        /// Null, empty and exactly "OFF" map to the localized off label; any other text, such as a
        /// rating name, is returned unchanged.
        /// </summary>
        public string GetConvertedLockText(string ageLockText)
        {
            string lockItemText = null;
            // The first comparison is already covered by IsNullOrEmpty; together with the "OFF"
            // check this covers the three off cases.
            if (ageLockText == "" || string.IsNullOrEmpty(ageLockText)
                || ageLockText == "OFF")
            {
                lockItemText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            }
            else
            {
                lockItemText = ageLockText;
            }
            return lockItemText;
        }

        /// <summary>
        /// Finds the position of the vconf age-lock text in AgeLockTextArray and returns it as the
        /// list selection. It returns 0 when there is no match, when the text is null (Equals on
        /// null throws and is caught), or on any exception. So an unknown value selects the first
        /// entry.
        /// </summary>
        public int GetRatingIndexInVconf()
        {
            int ratingIndex = 0;
            try
            {
                string ageLockText = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                AppsCommonLogger.Debug("ageLockText :" + ageLockText);

                // Stops at the first equal entry, so with duplicate texts the lower index wins.
                for (int i = 0; i < AppsDeviceInfo.Instance.AgeLockTextArray.Length; i++)
                {
                    if (ageLockText.Equals(AppsDeviceInfo.Instance.AgeLockTextArray[i]))
                    {
                        ratingIndex = i;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception :" + e.ToString());
            }
            AppsCommonLogger.Debug("Select list index: " + ratingIndex.ToString());

            return ratingIndex;
        }

        /// <summary>
        /// Get mouse pointing supported or not.
        /// </summary>
        /// <returns>true: Smart Monitor, mouse support or IR touch product</returns>
        public static bool IsMousePointingSupport()
        {
            // Three feature flags are checked in order: smart monitor, default mouse support, and
            // IR touch detection. The first true one returns true. If all are false, or a lookup
            // throws, the result is false.
            try
            {
                bool bSupport = false;
                bSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                AppsCommonLogger.Debug("smart_monitor_feature_support: " + bSupport.ToString());
                if (bSupport)
                {
                    AppsCommonLogger.Debug("This is Smart Monitor product,  need support Mouse Pointing.");
                    return true;
                }

                bSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.default_mouse_support");
                AppsCommonLogger.Debug("default_mouse_support: " + bSupport.ToString());
                if (bSupport)
                {
                    AppsCommonLogger.Debug("This is Mouse support product,  need support Mouse Pointing.");
                    return true;
                }
                bSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/touch_detection.ir_touch_detection_support");
                AppsCommonLogger.Debug("ir_touch_detection_support: " + bSupport.ToString());
                if (bSupport)
                {
                    AppsCommonLogger.Debug("This is Projector Touch model,  need support touch.");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception : " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Get touch supported or not.
        /// </summary>
        /// <returns>true: touch is supported</returns>
        public static bool IsTouchSupport()
        {
            // The pensee_support flag alone enables touch. Otherwise only product_type 4 can
            // enable it, and then it needs both the lfd_touch_support flag and the vconf
            // touch_enable setting. Every other product type, and any exception, returns false.
            try
            {
                AppsCommonLogger.Debug("Check whether it is support touch.");
                bool isTouchSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                AppsCommonLogger.Debug("pensee_support = " + isTouchSupport.ToString());

                if (isTouchSupport)
                {
                    AppsCommonLogger.Debug("This is Flip product, support touch.");
                    return true;
                }

                int ProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsCommonLogger.Debug("ProductType = " + ProductType.ToString());
                // The second condition always holds here, because a true flag has already returned
                // above.
                if (ProductType == 4 && !isTouchSupport)
                {
                    bool isLFDTouchSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    AppsCommonLogger.Debug("lfd_touch_support = " + isLFDTouchSupport.ToString());
                    if (!isLFDTouchSupport)
                    {
                        AppsCommonLogger.Debug("This is LFD model and not support touch functional!");
                        return false;
                    }

                    // Runtime user setting, read only after the device flag confirms the hardware
                    // can support touch.
                    bool touchEnable = VconfWrapper.GetBool("db/menu/system/touch_control/touch_enable");
                    AppsCommonLogger.Debug("touchEnable = " + touchEnable.ToString());

                    if (touchEnable)
                    {
                        AppsCommonLogger.Debug("This is LFD model and support touch.");
                        return true;
                    }
                }


            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
            return false;
        }
        #region TTS Playback
        /// <summary>
        /// Speaks the text through TtsPlayer only when its enable flag is on. Empty or null text is
        /// logged and skipped. The text is played with ContentPosition.AfterCurrentSpeech, so it
        /// follows any speech already in progress.
        /// </summary>
        public static void TtsPlay(string voiceText = "")
        {
            AppsCommonLogger.Debug("");
            {
                if (TtsPlayer.FlagEnable())
                {
                    AppsCommonLogger.Debug(voiceText);
                    // Checked after the enable flag, so with TTS disabled nothing at all is logged
                    // except the entry line.
                    if (string.IsNullOrEmpty(voiceText))
                    {
                        return;
                    }
                    TtsPlayer.Play(voiceText, TtsPlayer.ContentPosition.AfterCurrentSpeech);
                }
            }
        }
        #endregion
    }
}
