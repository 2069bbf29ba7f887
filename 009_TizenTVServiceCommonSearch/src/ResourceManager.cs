/*
 * Builds absolute paths to the search colour table and image resources, and picks the image
 * variant that suits the current TV. Every path is a static readonly string composed once from
 * FunctionProvider's common search path when the class is first used. The getters choose a variant
 * by querying TVStatusGetter, SystemSettingsWrapper and StateMachine on each call. They test for a
 * 4K TV first, then a license model (720p folder, mostly .webp files), and otherwise use the base
 * folder. Some getters first split on the high-contrast setting or on screen layout. A shared
 * counter lets the default-thumbnail getter cycle through four images.
 */
using Tizen.NUI;
using Tizen.TV.Service.CommonSearch;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Image resource path manager.
    /// </summary>
    class ResourceManager
    {
        /// <summary>
        /// The common search path is concatenated directly, with no separator inserted before
        /// "shared/res/".
        /// </summary>
        public static readonly string SEARCH_CUSTOM_COLORTABLE = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/search_custom_colortable.json";
        /// <summary>
        /// Static initializers run in textual order, so RESOURCE_PATH and its two subfolder fields
        /// must stay declared above every field built from them, or those fields would be built
        /// from null.
        /// </summary>
        public static readonly string RESOURCE_PATH = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/images/";
        public static readonly string RESOURCE_PATH_4K = RESOURCE_PATH + "4K/";
        public static readonly string RESOURCE_PATH_720P = RESOURCE_PATH + "720p/";

        /// <summary>
        /// These icons have a single variant, and no getter in this class switches them by
        /// resolution.
        /// </summary>
        public static readonly string ICON_LOCKED = RESOURCE_PATH + "r_icon_thumbnailinfo_lock.png";
        public static readonly string CONTENTLOCK = RESOURCE_PATH + "home_i_icon_content_lock.webp";

        public static readonly string ICON_SEARCH_CH_DEFAULT_LOGO = RESOURCE_PATH + "search_i_default_ch.svg";
        public static readonly string ICON_SEARCH_TVPLUS_DEFAULT_LOGO = RESOURCE_PATH + "search_tvplus_default_logo_F_72.png";
        public static readonly string ICON_SEARCH_APP_DEFAULT_LOGO = RESOURCE_PATH + "search_i_app_default.svg";

        public static readonly string ICON_PARTIAL_VIEW_ARROW_UP = RESOURCE_PATH + "r_icon_l_arrow_t_b_00.png";
        public static readonly string ICON_SEARCH_QUAVILOR_LOGO = RESOURCE_PATH + "search_header_img_logo.svg";
        public static readonly string ICON_DELETE_RECENT_KEYWORD = RESOURCE_PATH + "search_keyword_i_delete.svg";
        public static readonly string ICON_SEARCH_DIVIDER = RESOURCE_PATH + "home_i_icon_list_text_divider.svg";
        public static readonly string ICON_SEARCH_DISCOUNT_DOWN_ARROW = RESOURCE_PATH + "home_i_icon_discount_down_arrow.svg";
        public static readonly string ICON_SEARCH_HEAD = RESOURCE_PATH + "search_header_i_search.svg";
        public static readonly string ICON_SEARCH_SETTING = RESOURCE_PATH + "search_settings.svg";

        /// <summary>
        /// 720p counterparts of the icons above, under RESOURCE_PATH_720P. Only the channel and app
        /// logo getters below choose between the two sets.
        /// </summary>
        public static readonly string ICON_SEARCH_CH_DEFAULT_LOGO_720P = RESOURCE_PATH_720P + "search_i_default_ch.svg";
        public static readonly string ICON_SEARCH_APP_DEFAULT_LOGO_720P = RESOURCE_PATH_720P + "search_i_app_default.svg";
        public static readonly string ICON_SEARCH_QUAVILOR_LOGO_720P = RESOURCE_PATH_720P + "search_header_img_logo.svg";
        public static readonly string ICON_DELETE_RECENT_KEYWORD_720P = RESOURCE_PATH_720P + "search_keyword_i_delete.svg";
        public static readonly string ICON_SEARCH_HEAD_720P = RESOURCE_PATH_720P + "search_header_i_search.svg";
        public static readonly string ICON_SEARCH_SETTING_720P = RESOURCE_PATH_720P + "search_settings.svg";
        
        /// <summary>
        /// Voice banner variants used by GetDefaultBannerImageResource: three layouts (plain, 21_9,
        /// P), each with and without high contrast, in three resolution folders, for 18 paths.
        /// </summary>
        private static readonly string IMG_BANNER_VOICE = RESOURCE_PATH + "search_img_banner_voice.png";
        private static readonly string IMG_BANNER_VOICE_4K = RESOURCE_PATH_4K + "search_img_banner_voice.png";
        private static readonly string IMG_BANNER_VOICE_21_9 = RESOURCE_PATH + "search_img_banner_voice_21_9.png";
        private static readonly string IMG_BANNER_VOICE_21_9_4K = RESOURCE_PATH_4K + "search_img_banner_voice_21_9.png";
        private static readonly string IMG_BANNER_VOICE_P = RESOURCE_PATH + "search_img_banner_voice_p.png";
        private static readonly string IMG_BANNER_VOICE_P_4K = RESOURCE_PATH_4K + "search_img_banner_voice_p.png";
        private static readonly string IMG_BANNER_VOICE_HC = RESOURCE_PATH + "search_img_banner_voice_hc.png";
        private static readonly string IMG_BANNER_VOICE_HC_4K = RESOURCE_PATH_4K + "search_img_banner_voice_hc.png";
        private static readonly string IMG_BANNER_VOICE_21_9_HC = RESOURCE_PATH + "search_img_banner_voice_21_9_hc.png";
        private static readonly string IMG_BANNER_VOICE_21_9_HC_4K = RESOURCE_PATH_4K + "search_img_banner_voice_21_9_hc.png";
        private static readonly string IMG_BANNER_VOICE_P_HC = RESOURCE_PATH + "search_img_banner_voice_p_hc.png";
        private static readonly string IMG_BANNER_VOICE_P_HC_4K = RESOURCE_PATH_4K + "search_img_banner_voice_p_hc.png";
        private static readonly string IMG_BANNER_VOICE_720P = RESOURCE_PATH_720P + "search_img_banner_voice.webp";
        private static readonly string IMG_BANNER_VOICE_21_9_720P = RESOURCE_PATH_720P + "search_img_banner_voice_21_9.webp";
        private static readonly string IMG_BANNER_VOICE_P_720P = RESOURCE_PATH_720P + "search_img_banner_voice_p.webp";
        private static readonly string IMG_BANNER_VOICE_HC_720P = RESOURCE_PATH_720P + "search_img_banner_voice_hc.webp";
        private static readonly string IMG_BANNER_VOICE_21_9_HC_720P = RESOURCE_PATH_720P + "search_img_banner_voice_21_9_hc.webp";
        private static readonly string IMG_BANNER_VOICE_P_HC_720P = RESOURCE_PATH_720P + "search_img_banner_voice_p_hc.webp";

        /// <summary>
        /// The voice guide icon has a base and a 720p variant but no getter here.
        /// </summary>
        public static readonly string SEARCH_VOICE_GUIDE = RESOURCE_PATH + "search_voice_guide.svg";
        public static readonly string SEARCH_VOICE_GUIDE_720P = RESOURCE_PATH_720P + "search_voice_guide.svg";

        /// <summary>
        /// The .9 suffix is the nine-patch naming that NUI treats as a stretchable image.
        /// </summary>
        private static readonly string SEARCH_IMG_BANNER_NO_HINT = RESOURCE_PATH + "search_img_banner_no_hint.9.png";
        private static readonly string SEARCH_IMG_BANNER_NO_HINT_4K = RESOURCE_PATH_4K + "search_img_banner_no_hint.9.png";
        private static readonly string SEARCH_IMG_BANNER_NO_HINT_720P = RESOURCE_PATH_720P + "search_img_banner_no_hint.9.webp";

        /// <summary>
        /// Promotion backgrounds come in three layouts and three resolution folders, with no
        /// high-contrast variants.
        /// </summary>
        private static readonly string BG_PROMOTION = RESOURCE_PATH + "search_bg_promotion.png";
        private static readonly string BG_PROMOTION_4K = RESOURCE_PATH_4K + "search_bg_promotion.png";
        private static readonly string BG_PROMOTION_720P = RESOURCE_PATH_720P + "search_bg_promotion.webp";
        private static readonly string BG_PROMOTION_21_9 = RESOURCE_PATH + "search_bg_promotion_21_9.png";
        private static readonly string BG_PROMOTION_21_9_4K = RESOURCE_PATH_4K + "search_bg_promotion_21_9.png";
        private static readonly string BG_PROMOTION_21_9_720P = RESOURCE_PATH_720P + "search_bg_promotion_21_9.webp";
        private static readonly string BG_PROMOTION_P = RESOURCE_PATH + "search_bg_promotion_p.png";
        private static readonly string BG_PROMOTION_P_4K = RESOURCE_PATH_4K + "search_bg_promotion_p.png";
        private static readonly string BG_PROMOTION_P_720P = RESOURCE_PATH_720P + "search_bg_promotion_p.webp";

        /// <summary>
        /// Header backgrounds come in two contrast modes, each in three resolution folders.
        /// </summary>
        private static readonly string HEADER_BG = RESOURCE_PATH + "search_header_bg.9.png";
        private static readonly string HEADER_BG_4K = RESOURCE_PATH_4K + "search_header_bg.9.png";
        private static readonly string HEADER_BG_720P = RESOURCE_PATH_720P + "search_header_bg.9.webp";
        private static readonly string HEADER_BG_HC = RESOURCE_PATH + "search_header_bg_hc.9.png";
        private static readonly string HEADER_BG_4K_HC = RESOURCE_PATH_4K + "search_header_bg_hc.9.png";
        private static readonly string HEADER_BG_720P_HC = RESOURCE_PATH_720P + "search_header_bg_hc.9.webp";

        private static readonly string KEYWORD_GUIDE_BG = RESOURCE_PATH + "search_keyword_guide_bg.9.png";
        private static readonly string KEYWORD_GUIDE_BG_4K = RESOURCE_PATH_4K + "search_keyword_guide_bg.9.png";
        private static readonly string KEYWORD_GUIDE_BG_720P = RESOURCE_PATH_720P + "search_keyword_guide_bg.9.webp";

        /// <summary>
        /// Partial-view backgrounds have high-contrast variants in all three folders, unlike the
        /// base backgrounds further below.
        /// </summary>
        private static readonly string SEARCH_PARTIAL_BG = RESOURCE_PATH + "search_partial_bg.9.png";
        private static readonly string SEARCH_PARTIAL_BG_HC = RESOURCE_PATH + "search_partial_bg_hc.9.png";
        private static readonly string SEARCH_PARTIAL_BG_4K = RESOURCE_PATH_4K + "search_partial_bg.9.png";
        private static readonly string SEARCH_PARTIAL_BG_4K_HC = RESOURCE_PATH_4K + "search_partial_bg_hc.9.png";
        private static readonly string SEARCH_PARTIAL_BG_720P = RESOURCE_PATH_720P + "search_partial_bg.9.webp";
        private static readonly string SEARCH_PARTIAL_BG_720P_HC = RESOURCE_PATH_720P + "search_partial_bg_hc.9.webp";

        private static readonly string SEARCH_PARTIAL_BASE_BG = RESOURCE_PATH + "search_partial_bg_base.9.png";
        private static readonly string SEARCH_PARTIAL_BASE_BG_4K = RESOURCE_PATH_4K + "search_partial_bg_base.9.png";
        private static readonly string SEARCH_PARTIAL_BASE_BG_720P = RESOURCE_PATH_720P + "search_partial_bg_base.9.webp";

        /// <summary>
        /// Only two variants exist, so a 4K TV that is not a license model gets the base-folder
        /// logo.
        /// </summary>
        public static string GetIconSearchCHDefaultLogo()
        {
            if (TVStatusGetter.Instance.IsLicenseModel())
            {
                return ICON_SEARCH_CH_DEFAULT_LOGO_720P;
            }
            else
            {
                return ICON_SEARCH_CH_DEFAULT_LOGO;
            }
        }

        public static string GetIconSearchAppDefaultLogo()
        {
            if (TVStatusGetter.Instance.IsLicenseModel())
            {
                return ICON_SEARCH_APP_DEFAULT_LOGO_720P;
            }
            else
            {
                return ICON_SEARCH_APP_DEFAULT_LOGO;
            }
        }

        /// <summary>
        /// The layout is chosen first: sero gives P, a wide screen gives 21_9, otherwise the plain
        /// layout. High contrast is chosen next, then the resolution folder. Example: a non-sero
        /// 2560x1080 set with high contrast on, not 4K but a license model, returns
        /// IMG_BANNER_VOICE_21_9_HC_720P.
        /// </summary>
        public static string GetDefaultBannerImageResource()
        {
            // High contrast is read once and compared only with HIGH_CONTRAST_ON, so any other
            // value selects the normal images.
            int highContrastConfiguration = SystemSettingsWrapper.Instance.GetHighContrast();
            // The sero test comes before the screen-shape test, so a sero TV gets the P variant
            // whatever its resolution or ratio.
            if (StateMachine.EnterPointState.isSeroTV)
            {
                if (highContrastConfiguration == (int)HighContrast.HIGH_CONTRAST_ON)
                {
                    // 4K is tested before license model, so a set reporting both gets the 4K file.
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_P_HC_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return IMG_BANNER_VOICE_P_HC_720P;
                    }
                    else
                    {
                        return IMG_BANNER_VOICE_P_HC;
                    }

                }
                else
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_P_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return IMG_BANNER_VOICE_P_720P;
                    }
                    else
                    {
                        return IMG_BANNER_VOICE_P;
                    }
                }
            }
            else if (TVStatusGetter.Instance.GetScreenResolution() == (int)ScreenResourceType.TYPE_2560x1080 || (1.0 * TVStatusGetter.Instance.GetScreenRatio()) > 1.0)
            {
                // Reached when the set is not sero and either the resolution is 2560x1080 or
                // GetScreenRatio() is above 1.0. The 1.0 * makes the comparison floating-point.
                if (highContrastConfiguration == (int)HighContrast.HIGH_CONTRAST_ON)
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_21_9_HC_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return IMG_BANNER_VOICE_21_9_HC_720P;
                    }
                    else
                    {
                        return IMG_BANNER_VOICE_21_9_HC;
                    }
                }
                else
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_21_9_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return IMG_BANNER_VOICE_21_9_720P;
                    }
                    else
                    {
                        return IMG_BANNER_VOICE_21_9;
                    }
                }
            }
            else
            {
                // Fallback layout for sets that are neither sero nor wide.
                if (highContrastConfiguration == (int)HighContrast.HIGH_CONTRAST_ON)
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_HC_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return IMG_BANNER_VOICE_HC_720P;
                    }
                    else
                    {
                        return IMG_BANNER_VOICE_HC;
                    }
                }
                else
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return IMG_BANNER_VOICE_720P;
                    }
                    else
                    {
                        return IMG_BANNER_VOICE;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses by resolution folder only, with no contrast or layout split.
        /// </summary>
        public static string GetSearchImgBannerNoHint()
        {
            if (TVStatusGetter.Instance.Is4KTV())
            {
                return SEARCH_IMG_BANNER_NO_HINT_4K;
            }
            else if (TVStatusGetter.Instance.IsLicenseModel())
            {
                return SEARCH_IMG_BANNER_NO_HINT_720P;
            }
            else
            {
                return SEARCH_IMG_BANNER_NO_HINT;
            }
        }

        /// <summary>
        /// Uses the same layout rules as the banner, with the sero test negated so the wide and
        /// plain layouts come first, and no high-contrast split. Each branch logs the same marker
        /// before choosing a folder.
        /// </summary>
        public static string GetSearchPromotionBg()
        {
            if (!StateMachine.EnterPointState.isSeroTV)
            {
                // The wide-screen condition is repeated from GetDefaultBannerImageResource and
                // must stay in step with it for banner and promotion layouts to match.
                if (TVStatusGetter.Instance.GetScreenResolution() == (int)ScreenResourceType.TYPE_2560x1080 || (1.0 * TVStatusGetter.Instance.GetScreenRatio()) > 1.0)
                {
                    SearchLogger.Log("----");
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return BG_PROMOTION_21_9_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return BG_PROMOTION_21_9_720P;
                    }
                    else
                    {
                        return BG_PROMOTION_21_9;
                    }
                }
                else
                {
                    SearchLogger.Log("----");
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return BG_PROMOTION_4K;
                    }
                    else if (TVStatusGetter.Instance.IsLicenseModel())
                    {
                        return BG_PROMOTION_720P;
                    }
                    else
                    {
                        return BG_PROMOTION;
                    }
                }
            }
            else
            {
                // Sero TVs get the P promotion background regardless of screen shape.
                SearchLogger.Log("----");
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return BG_PROMOTION_P_4K;
                }
                else if (TVStatusGetter.Instance.IsLicenseModel())
                {
                    return BG_PROMOTION_P_720P;
                }
                else
                {
                    return BG_PROMOTION_P;
                }
            }
        }

        /// <summary>
        /// Contrast is read on each call, so a settings change takes effect the next time the
        /// header background is requested.
        /// </summary>
        public static string GetHeaderBg()
        {
            if (SystemSettingsWrapper.Instance.GetHighContrast() == (int)HighContrast.HIGH_CONTRAST_ON)
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return HEADER_BG_4K_HC;
                }
                else if (TVStatusGetter.Instance.IsLicenseModel())
                {
                    return HEADER_BG_720P_HC;
                }
                else
                {
                    return HEADER_BG_HC;
                }
            }
            else
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return HEADER_BG_4K;
                }
                else if (TVStatusGetter.Instance.IsLicenseModel())
                {
                    return HEADER_BG_720P;
                }
                else
                {
                    return HEADER_BG;
                }
            }
        }

        public static string GetKeywordGuideBG()
        {
            if (TVStatusGetter.Instance.Is4KTV())
            {
                return KEYWORD_GUIDE_BG_4K;
            }
            else if (TVStatusGetter.Instance.IsLicenseModel())
            {
                return KEYWORD_GUIDE_BG_720P;
            }
            else
            {
                return KEYWORD_GUIDE_BG;
            }
        }

        /// <summary>
        /// The initial value is overwritten on every branch; the chosen path is logged before
        /// returning.
        /// </summary>
        public static string GetSearchPartialBG()
        {
            string resource = SEARCH_PARTIAL_BG;
            if (SystemSettingsWrapper.Instance.GetHighContrast() == (int)HighContrast.HIGH_CONTRAST_ON)
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    resource = SEARCH_PARTIAL_BG_4K_HC;
                }
                else if (TVStatusGetter.Instance.IsLicenseModel())
                {
                    resource = SEARCH_PARTIAL_BG_720P_HC;
                }
                else
                {
                    resource = SEARCH_PARTIAL_BG_HC;
                }
            }
            else
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    resource = SEARCH_PARTIAL_BG_4K;
                }
                else if (TVStatusGetter.Instance.IsLicenseModel())
                {
                    resource = SEARCH_PARTIAL_BG_720P;
                }
                else
                {
                    resource = SEARCH_PARTIAL_BG;
                }
            }
            SearchLogger.Log("img : " + resource);
            return resource;
        }

        /// <summary>
        /// Unlike the partial background, no contrast variant exists. The initial value stays as
        /// the fallback when the set is neither 4K nor a license model.
        /// </summary>
        public static string GetSearchPartialBaseBG()
        {
            string resource = SEARCH_PARTIAL_BASE_BG;
            if (TVStatusGetter.Instance.Is4KTV())
            {
                resource = SEARCH_PARTIAL_BASE_BG_4K;
            }
            else if (TVStatusGetter.Instance.IsLicenseModel())
            {
                resource = SEARCH_PARTIAL_BASE_BG_720P;
            }
            SearchLogger.Log("img : " + resource);
            return resource;
        }

        /* default thumbnail */
        static string[] default_thumbnails = { "home_i_icon_content_thumbnail_default_1.webp", "home_i_icon_content_thumbnail_default_2.webp", "home_i_icon_content_thumbnail_default_3.webp", "home_i_icon_content_thumbnail_default_4.webp" };
        /// <summary>
        /// A shared static counter that is incremented on each call and never reset, so successive
        /// callers get successive images. The divisor 4 in GetDefaultThumbnailSequentially is the
        /// array length written out and must match default_thumbnails.
        /// </summary>
        static int cur_default_thumbnail_index = 0;
        /// <summary>
        /// Example: the first five calls return the _1, _2, _3, _4 and then _1 thumbnails, all from
        /// the base resource folder.
        /// </summary>
        public static string GetDefaultThumbnailSequentially()
        {
            return RESOURCE_PATH + default_thumbnails[cur_default_thumbnail_index++ % 4];
        }

        /// <summary>
        /// Always returns the fourth thumbnail and leaves the sequential counter untouched.
        /// </summary>
        public static string GetCSFSDefaultThumbnail()
        {
            return RESOURCE_PATH + default_thumbnails[3];
        }
    }
}
