/*
 * Static helpers for the TV UI. They convert the platform menu locale to a .NET culture name,
 * detect landscape orientation and right-to-left menu languages, and mirror Left/Right key names
 * for those languages. They also build or update NUI/FLUX text widgets. When no language is
 * passed, IsReverseOSD reads the menu language through VconfUtil, and ReverseKey calls it for each
 * Left or Right key. Several helpers log exceptions and return a default such as false or an empty
 * string instead of rethrowing.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.FLUX.Component;


namespace CSServiceProvider
{
    internal class UIUtil
    {
        /// <summary>
        /// Drops everything from the first '.', remaps a fixed set of names, and then turns
        /// underscores into hyphens. For example, "ko_KR.UTF-8" becomes "ko_KR", matches no case,
        /// and returns "ko-KR", while "pa_IN" returns "pa". A null locale throws at the Contains
        /// call.
        /// </summary>
        public static string TizenToDotnetLocale(string locale)
        {
            Log.Info("menu language : " + locale);
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            Log.Info("locale before change : " + locale);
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
                // These short forms only get their region completed here; the underscore
                // replacement below finishes them, so "ckb_I" ends as "ckb-IQ".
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

            // Runs after the switch, so mapped values are converted too; values with no
            // underscore, such as "uz-Cyrl-UZ", pass through unchanged.
            locale = locale.Replace('_', '-');

            Log.Err("locale after change : " + locale);
            return locale;
        }

        /// <summary>
        /// Acts only when template and component are non-null and partName is not empty; a null
        /// partName is not stopped by this check. The component is disposed right after removal, so
        /// the caller must not use it again.
        /// </summary>
        public static void RemoveTemplateItem(ref Template template, string partName, Component component)
        {
            Log.Start();

            if (template != null && component != null && partName != string.Empty)
            {
                Log.Err("remove item.");

                template.RemoveItem(partName, component);

                component.Dispose();

                component = null;
            }
        }

        public static bool IsLandScapeViewMode()
        {
            Log.Start();

            bool bLadscape = true;
            /*
             *  portrait mode  GetCurrentOrientation: Orientation0 || Orientation180
             *  landscape mode GetCurrentOrientation: Orientation90 || Orientation270
             */
            Tizen.NUI.Window.WindowOrientation winOrientation = Window.Instance.GetCurrentOrientation();
            Log.Err(winOrientation.ToString());
            // Only Orientation90 and Orientation270 count as landscape; every other value,
            // including Orientation0 and Orientation180, gives false.
            bLadscape = winOrientation == Tizen.NUI.Window.WindowOrientation.Orientation90 || winOrientation == Tizen.NUI.Window.WindowOrientation.Orientation270;

            Log.End($"IsLandScape: {bLadscape}");
            return bLadscape;
        }

        /// <summary>
        /// Falls back to the stored menu language when inputLanguage is null or empty, then tests
        /// five case-sensitive prefixes that each include the underscore. For example, "ar_AE"
        /// gives true, while "AR_AE", "en_US" or a bare "ar" give false. An empty read and any
        /// logged exception both give false.
        /// </summary>
        public static bool IsReverseOSD(string inputLanguage = "")
        {
            try
            {
                string curLang = inputLanguage;
                if (string.IsNullOrEmpty(curLang))
                {
                    curLang = VconfUtil.GetString("db/menu_widget/language");
                }

                if (curLang != null &&
                    (curLang.StartsWith("ur_", false, System.Globalization.CultureInfo.InvariantCulture) ||
                    curLang.StartsWith("fa_", false, System.Globalization.CultureInfo.InvariantCulture) ||
                    curLang.StartsWith("ar_", false, System.Globalization.CultureInfo.InvariantCulture) ||
                    curLang.StartsWith("he_", false, System.Globalization.CultureInfo.InvariantCulture) ||
                    curLang.StartsWith("ckb_", false, System.Globalization.CultureInfo.InvariantCulture)))
                {
                    return true;
                }

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Only the exact names "Left" and "Right" are swapped, and only while IsReverseOSD reports
        /// true. Each matching call reads the language again, so a language change applies from the
        /// next key; other names come back unchanged.
        /// </summary>
        public static string ReverseKey(string keyName)
        {
            Log.Err("KeyName : " + keyName);

            if (keyName == "Left" && IsReverseOSD())
            {
                return "Right";
            }

            if (keyName == "Right" && IsReverseOSD())
            {
                return "Left";
            }

            return keyName;
        }

        /// <summary>
        /// Builds the widget from the preset name first, then assigns sizing, text style, text and
        /// both resize policies from textBoxInfor.
        /// </summary>
        public static TextBox CreateTextBox(TextBoxInfor textBoxInfor, string preset = "C_TextBoxSingleLine_01")
        {
            TextBox textBox = new TextBox(preset);
            textBox.UnitSize = textBoxInfor.UnitSize;
            textBox.MinimumUnitSize = textBoxInfor.MinimumUnitSize;
            textBox.MaximumUnitSize = textBoxInfor.MaximumUnitSize;
            textBox.TextWeight = textBoxInfor.TextWeight;
            textBox.ThemeTextColorChip = textBoxInfor.ThemeTextColorChip;
            textBox.PointSize = textBoxInfor.PointSize;
            textBox.Text = textBoxInfor.Text;
            textBox.LayoutParam.WidthResizePolicy = textBoxInfor.WidthResizePolicy;
            textBox.LayoutParam.HeightResizePolicy = textBoxInfor.HeightResizePolicy;

            return textBox;
        }

        /// <summary>
        /// A null button is only logged, and nothing is set.
        /// </summary>
        static public void SetButtonText(ref ButtonBasicText btn, string text)
        {
            Log.Err("text: " + text);

            if (btn != null)
            {
                btn.Text = text;
            }
        }

        static public void SetTextBoxText(ref TextBox textBox, string text)
        {
            Log.Err("text: " + text);

            if (textBox != null)
            {
                textBox.Text = text;
            }
        }

        /// <summary>
        /// Exceptions from the platform call are logged and turned into an empty string.
        /// </summary>
        public static string GetFocusedAppId()
        {
            try
            {
                string curFocusedApp = AppManagerExtension.GetFocusedAppId();
                Log.Err("[curFocusedApp] " + curFocusedApp);
                return curFocusedApp;
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Plain concatenation with no existence check: "icon.png" yields PKG_PATH followed by
        /// "/shared/res/icon.png".
        /// </summary>
        static public string GetImageResourceURL(string filename)
        {
            string fullPath = CommonData.PKG_PATH + "/shared/res/" + filename;

            Log.Info("fullPath：" + fullPath);
            return fullPath;
        }

    }
}
