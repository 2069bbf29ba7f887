/*
 * Static helpers shared across the store UI. They pick placeholder and downloaded-app icon paths,
 * turn server thumbnail URL templates into sized URLs based on resolutions read from system_info,
 * and measure text by briefly attaching a temporary TextBox to the popup root. The class also
 * keeps process-wide state in static fields: the main and popup root layouts, a caller ID, a
 * comma-joined message buffer, a cached default account icon and the list registered for repeat
 * keys. CreatePopupRootLaylout must run before any text-measuring call, and CreateRootLaylout
 * before FindListByName, because those methods read the roots without creating them. Icon lookups
 * probe the file system from the largest size down and end at a per-app icon.png path.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NUIG = Tizen.NUI;
using System.IO;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using System.Reflection;
using LitJson;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using System.Text.RegularExpressions;
using NUIU = Tizen.Uix.Tts;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Every member but one private instance method is static, so all callers share the same roots,
    /// buffer, caller ID and repeat-key list.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// Main root created once by CreateRootLaylout and returned by GetRootParent;
        /// FindListByName searches its children.
        /// </summary>
        private static MainRoot rootLayout = null;
        /// <summary>
        /// Popup root created once by CreatePopupRootLaylout; the text-measuring methods attach
        /// their temporary TextBoxes to it.
        /// </summary>
        private static RootLayout popupRootLayout = null;

        /// <summary>
        /// Starts empty and holds whatever SetCallerID stored last.
        /// </summary>
        private static string callerID = "";

        /// <summary>
        /// Process-wide buffer that UpdateWholeMsg appends to; only ClearWholeMsg empties it.
        /// </summary>
        private static StringBuilder wholeMsg = new StringBuilder();
        /// <summary>
        /// Cache filled by GetDefaultSSOIcon on first use.
        /// </summary>
        private static string defaultUserSSOIcon = null;
        /// <summary>
        /// List registered by SetResponseRepeatKeyObject for repeat-key handling; null when none is
        /// set.
        /// </summary>
        private static ListBase repeatKeyObject = null;

        /// <summary>
        /// Maps a list type to a bundled placeholder image under the resource image path.
        /// eLinearMainBanner gets an empty string, and any type not listed falls through to the
        /// 16:9 placeholder.
        /// </summary>
        public static string GetDefaultImg(CommonDefines.LinearType type)
        {
            string imgPath = "";
            switch (type)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                case CommonDefines.LinearType.eLinearMainCategory:
                case CommonDefines.LinearType.eLinearMainDeeplink:
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    imgPath = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_16_9.png";
                    break;
                case CommonDefines.LinearType.eLinearMainDownload:
                case CommonDefines.LinearType.eLinearMainGenre:
                    imgPath = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_250.png";
                    break;
                case CommonDefines.LinearType.eLinearDetailThumbnail:
                case CommonDefines.LinearType.eLinearSetting:
                    imgPath = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
                    break;
                case CommonDefines.LinearType.eLinearDetail:
                    imgPath = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_198.png";
                    break;
                case CommonDefines.LinearType.eLinearMainBanner:
                    break;
                default:
                    imgPath = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_16_9.png";
                    break;
            }

            return imgPath;
        }

        /// <summary>
        /// Picks a local icon file for a downloaded app from its JSON record. With an app_id it
        /// uses app_icon_path, or else panel_icon, as a prefix and tries 448x448.png (only on a 4k
        /// UI), then 304x304.png, then 224x224.png, returning the first that exists. Example:
        /// prefix "/x/" on a 2k UI with only /x/224x224.png present returns that file once the 304
        /// check fails. Null input returns an empty string, and a missing or empty app_id returns
        /// the download placeholder.
        /// </summary>
        public static string GetDownloadAppThumbnail(JsonData jData)
        {
            if (jData == null)
            {
                return "";
            }

            string id = "";
            if (jData["app_id"] != null && jData["app_id"].ToString().Length > 0)
            {
                id = jData["app_id"].ToString();
            }
            AppsLogger.Log("GetDownloadAppThumbnail appid = " + id);

            string iconPath = "";
            string rawIconPath = "";
            if (id != "")
            {
                if (jData["app_icon_path"] != null && jData["app_icon_path"].ToString().Length > 0)
                {
                    rawIconPath = jData["app_icon_path"].ToString();
                    AppsLogger.Log("GetDownloadAppThumbnail app_icon_path = " + rawIconPath);
                }
                else if (jData["panel_icon"] != null && jData["panel_icon"].ToString().Length > 0)
                {
                    rawIconPath = jData["panel_icon"].ToString();
                    AppsLogger.Log("GetDownloadAppThumbnail panel_icon = " + rawIconPath);
                }

                // If neither key holds a value the prefix stays empty, so the probes test bare
                // names such as 304x304.png relative to the working directory.
                if (GetGraphicsUIType() == "4k")
                {
                    iconPath = rawIconPath + "448x448.png";
                    bool bFileExist = File.Exists(iconPath);
                    AppsLogger.Log("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                        return iconPath;
                    }
                }

                iconPath = rawIconPath + "304x304.png";
                bool bFileExist2 = File.Exists(iconPath);
                AppsLogger.Log("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist2.ToString());
                if (bFileExist2)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                    return iconPath;
                }

                iconPath = rawIconPath + "224x224.png";
                bool bFileExist3 = File.Exists(iconPath);
                AppsLogger.Log("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist3.ToString());
                if (bFileExist3)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                    return iconPath;
                }

                AppsLogger.Log("Get default app icon from app package.");
                // This fallback is returned without an existence check, so the caller may get a
                // path that is not on disk.
                iconPath = "/opt/share/webappservice/apps_icon/all/" + id + "/icon.png";
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                return iconPath;
            }
            else
            {
                return GetDefaultImg(CommonDefines.LinearType.eLinearMainDownload);
            }
        }

        /// <summary>
        /// Runs the same size cascade as GetDownloadAppThumbnail, but the prefix is always the
        /// per-app folder built from appId, so the final icon.png fallback sits in that same
        /// folder. appId is not checked; a null or empty value yields a folder path ending in
        /// all//.
        /// </summary>
        public static string GetDownloadAppIconWhileInstallFromServer(string appId)
        {
            string iconPath = "";

            bool isFileExist = false;
            string rawIconPath = "";
            rawIconPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/";

            if (GetGraphicsUIType() == "4k")
            {
                iconPath = rawIconPath + "448x448.png";
                isFileExist = File.Exists(iconPath);
                AppsLogger.Log("GetDownloadAppThumbnail 4k isFileExist = " + isFileExist.ToString());
                if (isFileExist)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                    return iconPath;
                }
            }

            iconPath = rawIconPath + "304x304.png";
            isFileExist = File.Exists(iconPath);
            AppsLogger.Log("GetDownloadAppThumbnail 2k isFileExist = " + isFileExist.ToString());
            if (isFileExist)
            {
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                return iconPath;
            }

            iconPath = rawIconPath + "224x224.png";
            isFileExist = File.Exists(iconPath);
            AppsLogger.Log("GetDownloadAppThumbnail 224x224 bFileExist = " + isFileExist.ToString());
            if (isFileExist)
            {
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                return iconPath;
            }

            AppsLogger.Log("Get default app icon from app package.");
            iconPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/icon.png";
            AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
            return iconPath;
        }


        /// <summary>
        /// Reads the panel width and height from system_info and returns the label set for one of
        /// the two exact pairs below. Any other pair, including 1920x1080 or zeros, returns an
        /// empty string.
        /// </summary>
        public static string GetPanelResolution()
        {
            AppsLogger.Log("");
            string resolution = "";

            int w = system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
            int h = system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");

            AppsLogger.Log("GetPanelResolution width : " + w.ToString());
            AppsLogger.Log("GetPanelResolution height : " + h.ToString());

            /*
             * panel_resolution_width = 7680   panel_resolution_height = 4320 : 8K resolution is 7680 * 4320
             * panel_resolution_width = 3840   panel_resolution_height = 2160 : 4K resolution is 3840 * 2160
             * panel_resolution_width = 1920   panel_resolution_height = 1080 : 2K resolution is 1920 * 1080
             */

            if (w == 7680 && h == 4320)
            {
                resolution = "4k";
            }
            if (w == 3840 && h == 2160)
            {
                resolution = "2k";
            }

            AppsLogger.Log("resolution : " + resolution);
            return resolution;
        }

        /// <summary>
        /// Classifies the graphics plane from system_info. Exactly 3840x2160 gives "4k", and every
        /// other pair, including zeros or unknown sizes, gives "2k", so this never returns an empty
        /// string.
        /// </summary>
        public static string GetGraphicsUIType()
        {
            AppsLogger.Log("GetGraphicsUIType");
            string uiType = "";

            int w = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
            int h = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
            AppsLogger.Log("GetGraphicsUIType width : " + w.ToString());
            AppsLogger.Log("GetGraphicsUIType height : " + h.ToString());

            if (w == 3840 && h == 2160)
            {
                uiType = "4k";
            }
            else if (w == 1920 && h == 1080)
            {
                uiType = "2k";
            }
            else
            {
                uiType = "2k"; // default value
            }
            AppsLogger.Log("This model's UI type is : " + uiType);

            return uiType;
        }

        /// <summary>
        /// Fills the {w} and {h} placeholders of a server thumbnail URL with pixel sizes chosen by
        /// thumbnail type and UI type. Example: on a 4k UI, eDetailBigIcon with "icon_{w}x{h}.png"
        /// gives "icon_304x304.png". A type not listed in the switch leaves both sizes empty, so
        /// the placeholders are removed rather than filled. originalServerUrl must not be null,
        /// because Replace is called on it.
        /// </summary>
        public static string GetReplacedThumbnailUrl(CommonDefines.ThumbnailType thumbnailtype, string originalServerUrl)
        {
            AppsLogger.Log("GetReplacedThumbnailUrl originalServerUrl = " + originalServerUrl);
            string retUrl = "";

            string uiType = GetGraphicsUIType();

            string widthSize = "";
            string heightSize = "";

            if (uiType == "2k")
            {
                AppsLogger.Log("2K model,  normal image.");
                switch (thumbnailtype)
                {
                    case CommonDefines.ThumbnailType.eRecommendedIcon:
                    case CommonDefines.ThumbnailType.ePopularThisWeekIcon:
                    case CommonDefines.ThumbnailType.eDownloadedIcon:
                    case CommonDefines.ThumbnailType.eSettingIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentIcon:
                        widthSize = "80";
                        heightSize = "80";
                        break;

                    case CommonDefines.ThumbnailType.eDetailBigIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;

                    case CommonDefines.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "224";
                        heightSize = "224";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentThumbnail:
                        widthSize = "352";
                        heightSize = "198";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "392";
                        heightSize = "221";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail:
                        widthSize = "1206";
                        heightSize = "678";
                        break;
                }
            }
            else if (uiType == "4k")
            {
                AppsLogger.Log("This is 4K model,  use 4K image.");
                switch (thumbnailtype)
                {
                    case CommonDefines.ThumbnailType.eRecommendedIcon:
                    case CommonDefines.ThumbnailType.ePopularThisWeekIcon:
                    case CommonDefines.ThumbnailType.eDownloadedIcon:
                    case CommonDefines.ThumbnailType.eSettingIcon:
                        widthSize = "448";
                        heightSize = "448";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;

                    case CommonDefines.ThumbnailType.eDetailBigIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentThumbnail:
                        widthSize = "420";
                        heightSize = "236";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "800";
                        heightSize = "450";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail:
                        widthSize = "1920";
                        heightSize = "1080";
                        break;
                }
            }

            // This check runs after both switches, so it overrides the sizes of either UI type for
            // app content thumbnails, giving 261x147 on devices whose basic thumbnail size is
            // 219x123.
            if (thumbnailtype == CommonDefines.ThumbnailType.eAppContentThumbnail &&
                IsLicenseTVResolution())
            {
                AppsLogger.Log("Need Update Apps Thumbnail size for License TV resolution.");

                widthSize = "261";
                heightSize = "147";
            }

            AppsLogger.Log("Image Resolution : widthSize = " + widthSize + ", heightSize = " + heightSize);

            // Replace swaps every occurrence, so a template that repeats a placeholder gets each
            // copy filled.
            retUrl = originalServerUrl.Replace("{w}", widthSize).Replace("{h}", heightSize);

            AppsLogger.Log("GetReplacedThumbnailUrl thumbnailtype = " + thumbnailtype.ToString() + ", validThumbnailUrl = " + retUrl);

            return retUrl;
        }

        /// <summary>
        /// True only when the two eden.basic_thumbnail keys read exactly 219 and 123. Any exception
        /// while reading them is logged and treated as false.
        /// </summary>
        private static bool IsLicenseTVResolution()
        {
            AppsLogger.Log("IsLicenseTVResolution");

            try
            {
                int width = system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_width");
                int height = system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_height");
                AppsLogger.Log("eden.basic_thumbnail_width = " + width.ToString());
                AppsLogger.Log("eden.basic_thumbnail_height = " + height.ToString());

                if (width == 219 && height == 123)
                {
                    AppsLogger.Log("This is License TV resolution,  need Update Apps Thumbnail size.");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Forces a layout pass on the given layout. layoutName only changes the log text, and a
        /// null layout is logged and skipped.
        /// </summary>
        public static void UpdateLayout(Layout targetLayout, string layoutName = "")
        {
            if (targetLayout != null)
            {
                if (layoutName == "")
                {
                    AppsLogger.Log("UpdateLayout start, targetLayout.Name : " + targetLayout.Name);
                }
                else
                {
                    AppsLogger.Log("UpdateLayout start, targetLayout.Name : " + targetLayout.Name + " and  Layout name parm  : " + layoutName);
                }

                targetLayout.UpdateLayout();

                AppsLogger.Log("UpdateLayout end");
            }
            else
            {
                AppsLogger.Log("targetLayout is null");
            }
        }

        /// <summary>
        /// Detaches obj from its parent when it is a NUI View, then calls its public Dispose
        /// through reflection, so any object with a parameterless Dispose can be passed. Detaching
        /// first means the parent no longer holds the child once it is disposed. Every exception is
        /// logged and swallowed. That includes the AmbiguousMatchException GetMethod throws when a
        /// type has more than one public Dispose overload, and a parameter-count error when the
        /// Dispose found takes arguments.
        /// </summary>
        public static void ComponentDispose(object obj)
        {
            try
            {
                AppsLogger.I("");

                if (obj != null)
                {
                    NUIG.BaseComponents.View childView = obj as NUIG.BaseComponents.View;
                    if (null != childView)
                    {
                        if (null != childView.GetParent())
                        {
                            childView.GetParent()?.Remove(childView);
                        }
                    }

                    MethodInfo disposeMethod = obj.GetType().GetMethod("Dispose");
                    if (null != disposeMethod)
                    {
                        disposeMethod.Invoke(obj, null);
                    }
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("ComponentDispose ex = " + ex.Message);
            }
        }

        /// <summary>
        /// Measures the width of single-line text at a given height and point size. It adds a
        /// temporary TextBox to the popup root, reads its UnitSize, then removes and disposes it,
        /// so the popup root ends as it started. popupRootLayout must already exist; if it does
        /// not, Add throws and nothing here catches it.
        /// </summary>
        public static int GetTextWidth(string text, int height, int pointSize)
        {
            AppsLogger.Log("");
            int textWidth = -1;
            TextBox textBox = new TextBox("C_TextBoxSingleLine_01");
            textBox.UnitSizeHeight = height;

            textBox.PointSize = pointSize;
            textBox.Text = text;
            textBox.OverflowOption = 3;
            popupRootLayout.Add(textBox);

            textWidth = textBox.UnitSize.Width;
            popupRootLayout.Remove(textBox);
            textBox.Dispose();

            AppsLogger.Log("textWidth :" + textWidth.ToString());
            return textWidth;
        }

        /// <summary>
        /// Same measurement as the overload above, but the point size stays at the TextBox style's
        /// default.
        /// </summary>
        public static int GetTextWidth(string text, int height)
        {
            AppsLogger.Log("");
            int textWidth = -1;
            TextBox textBox = new TextBox("C_TextBoxSingleLine_01");
            textBox.UnitSizeHeight = height;
            textBox.OverflowOption = 3;
            textBox.Text = text;
            popupRootLayout.Add(textBox);

            textWidth = textBox.UnitSize.Width;
            popupRootLayout.Remove(textBox);
            textBox.Dispose();

            AppsLogger.Log("textWidth :" + textWidth.ToString());
            return textWidth;
        }

        /// <summary>
        /// Measures the height text takes at a fixed width, using the multi-line TextBox style;
        /// fontSize defaults to 32. It uses the same add, read, remove and dispose sequence and
        /// needs the popup root to exist in the same way.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            AppsLogger.Log("");
            int textHeight = -1;
            TextBox textBox = new TextBox("C_TextBoxMultiLine_01");
            textBox.UnitSizeWidth = width;

            textBox.Text = text;
            textBox.PointSize = fontSize;
            textBox.OverflowOption = 3;
            popupRootLayout.Add(textBox);

            textHeight = textBox.UnitSize.Height;
            popupRootLayout.Remove(textBox);
            textBox.Dispose();

            AppsLogger.Log("textHeight :" + textHeight.ToString());
            return textHeight;
        }

        /// <summary>
        /// Creates the MainRoot on the first call only; later calls do nothing, so GetRootParent
        /// keeps returning the same object. Until this runs, GetRootParent returns null.
        /// </summary>
        public static void CreateRootLaylout()
        {
            AppsLogger.Log("");
            if (rootLayout == null)
            {
                rootLayout = new MainRoot();
                AppsLogger.Log("CreateRootLaylout end");
            }
        }
        public static MainRoot GetRootParent()
        {
            return rootLayout;
        }
        /// <summary>
        /// Creates the popup root once on the window's default layer, sets it transparent, names it
        /// popupRoot, raises it to the top and makes it focusable. In common detail mode it also
        /// copies its unit size into OSDDefines.Multi_SCREEN_W and Multi_SCREEN_H, so those values
        /// are set only on the first call. parentLayout has no effect on the result.
        /// </summary>
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(NUIG.Window.Instance.GetDefaultLayer());
                popupRootLayout.BackgroundColor = NUIG.Color.Transparent;
                popupRootLayout.Name = "popupRoot";
                popupRootLayout.RaiseToTop();
                popupRootLayout.Focusable = true;

                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("popupRootLayout UnitSize W:" + popupRootLayout.UnitSize.Width + ",H:" + popupRootLayout.UnitSize.Height);
                    OSDDefines.Multi_SCREEN_W = popupRootLayout.UnitSize.Width;
                    OSDDefines.Multi_SCREEN_H = popupRootLayout.UnitSize.Height;
                }
            }
        }

        /// <summary>
        /// Returns null until CreatePopupRootLaylout has run.
        /// </summary>
        public static Layout GetPopupParent()
        {
            return popupRootLayout;
        }

        /// <summary>
        /// Overwrites the process-wide caller ID; GetCallerID returns the last value stored.
        /// </summary>
        public static void SetCallerID(string caller)
        {
            AppsLogger.Log("CallerID = " + caller);
            callerID = caller;
        }
        public static string GetCallerID()
        {
            return callerID;
        }

        /// <summary>
        /// Names the view the user is on. When a basic popup is showing, the popup type decides the
        /// name, and any type other than the three listed leaves "Not Found". Otherwise the
        /// Router's current view name is returned as it is.
        /// </summary>
        public static string GetCurrentViewName()
        {
            AppsLogger.Log("");
            string currentViewName = "Not Found";

            if (PopupController.BIsBasicPopupShow == true)
            {
                switch (PopupController.CurrentBasicType)
                {
                    case CommonDefines.PopupType.MessageBox:
                        currentViewName = "MessageBoxPopup";
                        break;

                    case CommonDefines.PopupType.RatingPopup:
                        currentViewName = "RatingPopup";
                        break;

                    case CommonDefines.PopupType.ContextMenu:
                        currentViewName = "ContextMenuPopup";
                        break;
                }
            }
            else
            {
                AppsLogger.Log("get viewname from router");
                currentViewName = Router.GetInstance().GetCurViewName();
            }

            AppsLogger.Log("currentViewName:" + currentViewName);
            return currentViewName;
        }

        /// <summary>
        /// Finds a list widget by taking the text before the first comma of widgetName and
        /// searching the main root's children for that name. Example: "AppList,3" searches for
        /// "AppList". With no comma, IndexOf gives -1 and Substring throws, which the catch turns
        /// into null. A missing main root, a view that is not a ListBase, or a null name also gives
        /// null.
        /// </summary>
        public static ListBase FindListByName(string widgetName)
        {
            try
            {
                AppsLogger.Log("Find name = " + widgetName);
                ListBase findList = null;
                if (widgetName != null)
                {
                    int position = widgetName.IndexOf(",");
                    AppsLogger.Log(", position is : " + position.ToString());

                    string currentName = widgetName.Substring(0, position);
                    AppsLogger.Log("currentName : " + currentName);

                    NUIG.BaseComponents.View obj = GetRootParent().FindChildByName(currentName);
                    if (obj != null)
                    {
                        findList = obj as ListBase;
                        AppsLogger.Log("findList.Name : " + findList?.Name);
                    }
                }

                return findList;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Appends str to the shared buffer, with a comma before it when the buffer already holds
        /// text. The pattern removes only CR LF pairs, so a lone CR or LF stays. Example: "a" CR LF
        /// "b" added after "x" leaves the buffer as "x,ab". Null or empty input is ignored and adds
        /// no comma.
        /// </summary>
        public static void UpdateWholeMsg(string str)
        {
            // Remove data with some special characters to avoid failure of convert binary
            if (str != null && str.Length > 0)
            {

                string trimStr = Regex.Replace(str, "\\r\\n", "");
                if (wholeMsg.Length > 0)
                {
                    wholeMsg.Append(",");
                }
                wholeMsg.Append(trimStr);

            }
        }
        /// <summary>
        /// Returns the live buffer rather than a copy, so any change a caller makes appears in
        /// later reads and appends.
        /// </summary>
        public static StringBuilder GetWholeMsg()
        {
            return wholeMsg;
        }
        /// <summary>
        /// After clearing, the next UpdateWholeMsg starts without a leading comma.
        /// </summary>
        public static void ClearWholeMsg()
        {
            wholeMsg.Clear();
        }

        /// <summary>
        /// Logs str in chunks of 800 characters, between a name header line and an end marker.
        /// Example: 1700 characters log as characters 0 to 799, then 800 to 1599, then the last
        /// 100, because step shrinks to the remainder once i + step reaches the length. Null or
        /// empty input logs nothing at all.
        /// </summary>
        public static void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            int step = 800;

            AppsLogger.Log(name + ":" );
            for (int i = 0; i < str.Length;)
            {
                if (i + step >= str.Length)
                {
                    step = str.Length - i;
                }
                
                AppsLogger.Log(str.Substring(i, step));
                i += step;
            }

            AppsLogger.Log("end~");
        }

        /// <summary>
        /// Looks up the default account icon path on first use and caches it. An empty result is
        /// not treated as cached, so the lookup runs again on the next call.
        /// </summary>
        public static string GetDefaultSSOIcon()
        {
            AppsLogger.Log("defaultUserSSOIcon = " + defaultUserSSOIcon);
            if (string.IsNullOrEmpty(defaultUserSSOIcon))
            {
                defaultUserSSOIcon = ResourceManager.GetCommonResourcePath("i_icon_function_account");
            }

            return defaultUserSSOIcon;
        }

        /// <summary>
        /// Shows the message box popup of the PRESS_RETURN_FOR_EXIT kind; the kind is passed as an
        /// int under msgBoxType in the JsonData.
        /// </summary>
        public static void DisplayPressReturnPopup()
        {
            JsonData jData = new JsonData();
            jData["msgBoxType"] = (int)CommonDefines.MATContentTypes.PRESS_RETURN_FOR_EXIT;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, jData);
        }

        /// <summary>
        /// Records which list handles repeated key presses; calling with no argument clears it.
        /// </summary>
        public static void SetResponseRepeatKeyObject(ListBase listBase = null)
        {
            AppsLogger.Log("listBase = " + listBase?.Name);
            repeatKeyObject = listBase;
        }
        /// <summary>
        /// Returns the recorded list, or null when none is set.
        /// </summary>
        public static ListBase GetResponsedRepeatKeyObject()
        {
            if (repeatKeyObject != null)
            {
                return repeatKeyObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Logs each frame of the current call stack as method, file and line. StackTrace(true)
        /// only fills in file names and line numbers when debug symbols are present; without them
        /// the file is empty and the line is 0.
        /// </summary>
        private void GetStackInfo()
        {
            AppsLogger.Log("");
            StackTrace st = new StackTrace(true);
            AppsLogger.Log("st.FrameCount = " + st.FrameCount);
            for (int i = 0; i < st.FrameCount; i++)
            {
                StackFrame sf = st.GetFrame(i);
                AppsLogger.Log($"{sf.GetMethod()}:{sf.GetFileName()}:{sf.GetFileLineNumber()}");
            }
        }
    }
}
