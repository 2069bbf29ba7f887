/*
 * Builds the apps tab's row model: a dictionary from category id to ATContentRowViewModel, where
 * each row carries layout values and one or two sections of tiles. FetchData only starts
 * AppsHomeDataManager's fetch on a worker thread. PrepareAppsTabData then rebuilds the dictionary
 * from AppsHomeData.Instance.AppsData. It skips empty categories, records each kept category's
 * position and title for KPI logging, and appends a fixed SETTING row at the end. Per-category
 * width, height, gap, scales and layer type come from switch lookups, whose defaults mostly match
 * EDITORSCHOICE. LoadLiveTVBanner adds a banner row; because PrepareAppsTabData clears the
 * dictionary, the banner is kept only if it is added after the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab
{
    public class ATHomeViewModel : Singleton<ATHomeViewModel>
    {
        /// <summary>
        /// Keys are category ids, and Dictionary.Add throws on a repeated key, so each id can be
        /// added only once per rebuild.
        /// </summary>
        private Dictionary<string, ATContentRowViewModel> contentList = new Dictionary<string, ATContentRowViewModel>();

        /// <summary>
        /// Returns the same dictionary object, not a copy, so callers holding it see every later
        /// Clear and rebuild.
        /// </summary>
        public Dictionary<string, ATContentRowViewModel> ContentList => contentList;

        public ATHomeViewModel()
        {
            AppsCommonLogger.Debug("");
            InstallManager.Instance.Init("Business Process");

            contentList.Clear();
        }

        public void FetchData()
        {
            AppsCommonLogger.Debug("FetchData");
            // Returns at once, and the fetch runs on the worker thread; it does not rebuild
            // ContentList, which is left to PrepareAppsTabData.
            ATThreadManager.Instance.SendTaskToWorkerThread((object o) =>
            {
                AppsHomeDataManager.Instance.FetchAppsHomeData();
                return null;
            });
        }

        public void PrepareAppsTabData()
        {
            AppsCommonLogger.Debug("PrepareAppsTabData");
            // The row list and both KPI maps are emptied first, so each call reflects only the
            // current AppsData, and any row added earlier, such as the banner, is dropped.
            contentList.Clear();
            AppsTabKPILogger.kpiListIndexInfo.Clear();
            AppsTabKPILogger.kpiListTitleInfo.Clear();
            int index = 0;
            string key;
            ATContentRowViewModel vm;
            foreach (KeyValuePair<string, AppsCategoryData> item in AppsHomeData.Instance.AppsData)
            {
                key = item.Key;
                AppsCategoryData value = item.Value;
                AppsCommonLogger.Debug("categoryId = " + key +", categoryTitle = " + value.sectionTitle0);
                // A category is skipped only when sectionData0 exists and holds zero tiles; if
                // sectionData0 is null the comparison is false and the row is still built.
                if(value?.sectionData0?.Count == 0)
                {
                    AppsCommonLogger.Debug("categoryId = " + key +" have no data,  just skip this category.");
                    continue;
                }

                // index counts only kept categories, so KPI positions start at 1 and have no gaps:
                // with A (3 tiles), B (0 tiles) and C (2 tiles), A gets 1 and C gets 2.
                index++;

                // The ContainsKey checks keep Add from throwing if a key is already recorded in
                // either KPI map.
                if (!AppsTabKPILogger.kpiListIndexInfo.ContainsKey(key))
                {
                    AppsTabKPILogger.kpiListIndexInfo.Add(key, index);
                }
                if (!AppsTabKPILogger.kpiListTitleInfo.ContainsKey(key))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Add(key, value.sectionTitle0);
                }

                // Each layout value is looked up separately by the same category id; an unknown id
                // gets the EDITORSCHOICE width, height, gap and focus scale, a selected scale of
                // 1.0 and layer type list.
                int expected_width = GetExpectedWidth(key);
                int list_h = GetListHeight(key);
                int item_gap = GetListItemGap(key);
                float focus_scale = GetListItemfocusScale(key);
                float selected_scale = GetListItemSelectedScale(key);

                string layerType = GetListLayerType(key);

                vm = new ATContentRowViewModel();
                // The row title argument is empty for data-driven rows; the section titles come
                // from the category data instead.
                vm.SetCategoryData(key, "", expected_width, list_h , item_gap, focus_scale, selected_scale, layerType);
                // RECOMMENDED is the only category given two sections, RECOMMENDED-0 and
                // RECOMMENDED-1, filled from sectionData0 and sectionData1; the skip check above
                // looks only at sectionData0.
                if (key == "RECOMMENDED")
                {
                    vm.AddSection(key + "-0", value.sectionTitle0, key + "-1", value.sectionTitle1);
                    vm.SetSectionTileData(key + "-0", value.sectionData0);
                    vm.SetSectionTileData(key + "-1", value.sectionData1);
                }
                else
                {
                    // All other categories use section 0 only, so their sectionTitle1 and
                    // sectionData1 are not read.
                    vm.AddSection(key + "-0", value.sectionTitle0);
                    vm.SetSectionTileData(key + "-0", value.sectionData0);
                }

                ContentList.Add(key, vm);
            }

            //Settings
            key = "SETTING";
            vm = new ATContentRowViewModel();
            // The SETTING row passes a fixed width of 22 and height of 38 instead of calling
            // GetExpectedWidth and GetListHeight, while its gap and both scales equal what those
            // lookups return for SETTING.
            vm.SetCategoryData(key, "Settings", 22, 38, AppsCommonDefine.APPS_SETTING_OPTION_ITEM_GAP, AppsCommonDefine.APPS_FOCUSED_SCALE_120, AppsCommonDefine.APPS_FOCUSED_SCALE_110, "list");

            //Section
            vm.AddSection(key + "-0", AppsLanguageResources.GetText("COM_SID_SETTINGS"));

            List<TileData> tiles = new List<TileData>();
            TileData tileData = LoadAppsSettingTile();
            tiles.Add(tileData);
            // The settings section always starts with the app settings tile; the app lock tile is
            // appended only when age lock is supported, so the section holds one or two tiles.
            if (BrazilLockManager.Instance.IsAgeLockSupport())
            {
                tileData = LoadAppLockTile();
                tiles.Add(tileData);
            }
            vm.SetSectionTileData(key + "-0", tiles);

            // If AppsData itself contained a SETTING key, this Add would throw, because that key
            // was already added in the loop.
            ContentList.Add(key, vm);

        }

        /// <summary>
        /// The setting tiles built in this form share the type VPATSettingOptionTile and an
        /// InstanceID of the form SETTING-0-n: row id, section 0, then the tile's position.
        /// </summary>
        TileData LoadAppsSettingTile()
        {
            TileData tileData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_APPS_CDSEP_APP_SETTINGS"),
                extra_app_id = "AppsSetting",
                subtitle = ("").ToString(),
                action_type = "AppsSetting",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_appsettings.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-0"
            };
            return tileData;
        }

        /// <summary>
        /// Position 1 in the SETTING-0-n scheme; both action_type and extra_app_id carry
        /// AppsUpdateAll.
        /// </summary>
        TileData LoadUpdateAllTile()
        {
            TileData tileData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_UPDATE_ALL"),
                extra_app_id = "AppsUpdateAll",
                subtitle = ("").ToString(),
                action_type = "AppsUpdateAll",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_updateall.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-1"
            };
            return tileData;
        }

        /// <summary>
        /// Position 2 in the SETTING-0-n scheme; both action_type and extra_app_id carry
        /// AppsAutoUpdate.
        /// </summary>
        TileData LoadAutoUpdateSwitcherTile()
        {
            TileData tileData = new TileData()
            {
                title = AppsLanguageResources.GetText("COM_AUTO_UPDATE"),
                extra_app_id = "AppsAutoUpdate",
                subtitle = ("").ToString(),
                action_type = "AppsAutoUpdate",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_autoupdate.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-2"
            };
            return tileData;
        }

        /// <summary>
        /// Unlike the other setting tiles, its InstanceID is AppsAppLock rather than SETTING-0-n,
        /// and its subtitle is the age-lock text read at build time, so it changes only when
        /// PrepareAppsTabData runs again.
        /// </summary>
        TileData LoadAppLockTile()
        {
            TileData tileData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_SETTINGS_CBJUL_APP_LOCK_SETTINGS"),
                extra_app_id = "AppsAppLock"
            };
            string curAgeSet = AppsCommonFunction.Instance.GetAgeLockText();
            AppsCommonLogger.Debug("curAgeSet :" + curAgeSet);
            tileData.subtitle = curAgeSet;
            tileData.action_type = "AppsAppLock";
            tileData.focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_applock.json";
            tileData.type = "VPATSettingOptionTile";
            tileData.InstanceID = "AppsAppLock";
            return tileData;
        }

        /// <summary>
        /// Position 4 in the SETTING-0-n scheme; both action_type and extra_app_id carry
        /// AppsCopyright.
        /// </summary>
        TileData LoadCopyRightTile()
        {
            TileData tileData = new TileData()
            {
                title = AppsLanguageResources.GetText("TV_SID_COPYRIGHT"),
                extra_app_id = "AppsCopyright",
                subtitle = ("").ToString(),
                action_type = "AppsCopyright",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_copyright.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-4"
            };
            return tileData;
        }

        /// <summary>
        /// The title is a fixed English string rather than a lookup through AppsLanguageResources,
        /// so it is not localized.
        /// </summary>
        TileData LoadEUDSATile()
        {
            TileData tileData = new TileData()
            {
                title = "Digital Service Acts",
                extra_app_id = "AppsEUDSA",
                subtitle = ("").ToString(),
                action_type = "AppsEUDSA",
                focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_dsa.json",
                type = "VPATSettingOptionTile",
                InstanceID = "SETTING-0-5"
            };
            return tileData;
        }

        public void LoadLiveTVBanner()
        {
            AppsCommonLogger.Debug("");
            // Any failure is logged and swallowed; a second call without a rebuild in between
            // fails at Add because ATLIVETVBANNER already exists, which leaves the dictionary
            // unchanged.
            try
            {
                ATContentRowViewModel vm = new ATContentRowViewModel();
                string key = "ATLIVETVBANNER";
                // Uses the preview guide width and height constants, an item gap of 2, the focus
                // scale constant named 100 and the selected scale constant named 110.
                vm.SetCategoryData(key, "ATLiveTVBanner", AppsCommonDefine.APPS_PREVIEW_GUIDE_WIDTH, AppsCommonDefine.APPS_PREVIEW_GUIDE_HEIGHT, 2,
                    AppsCommonDefine.APPS_FOCUSED_SCALE_100,
                    AppsCommonDefine.APPS_FOCUSED_SCALE_110, "list");

                // The banner row has one untitled section holding exactly one tile.
                vm.AddSection(key + "-0", "");
                List<TileData> tiles = new List<TileData>();
                TileData tileData = GetTVBannerTileData();
                tiles.Add(tileData);
                vm.SetSectionTileData(key + "-0", tiles);
                ContentList.Add(key, vm);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        public TileData GetTVBannerTileData()
        {
            TileData tileData = new TileData();
            tileData.title = AppsLanguageResources.GetText("COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN");
            tileData.extra_app_id = "ATLIVETVBANNER-0Tile";
            tileData.action_type = "AppsPreview";
            tileData.focused_icon = "";
            tileData.subtitle = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
            tileData.type = "VPATPreviewGuide";
            tileData.InstanceID = "ATLIVETVBANNER-0Tile-0";

            // content_title joins the title and subtitle with no separator, then adds a comma and
            // the button text: title T, subtitle S and button text B give TS,B.
            StringBuilder str1 = new StringBuilder(tileData.title);
            str1.Append(tileData.subtitle);
            str1.Append(",");
            str1.Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));

            tileData.content_detail.content_title = str1.ToString();

            return tileData;
        }

        private int GetExpectedWidth(string categoryId)
        {

            AppsCommonLogger.Debug("GetExpectedWidth categoryId = " + categoryId);
            // Every case, including default, overwrites this starting value of 0.
            int expected_width = 0;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    expected_width = AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_W;
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    expected_width = AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W;
                    break;
                case "GROUPCONTENT":
                    expected_width = AppsCommonDefine.GROUP_CATEGORY_TILE_W;
                    break;
                case "GENRE":
                    expected_width = AppsCommonDefine.GENRE_CATEGORY_TILE_W;
                    break;
                case "SETTING":
                    expected_width = AppsCommonDefine.SETTING_CATEGORY_TILE_W;
                    break;

                // Unknown ids fall back to the EDITORSCHOICE width, just as the height, gap and
                // focus scale lookups fall back to EDITORSCHOICE values.
                default:
                    AppsCommonLogger.Debug("For other applist,  use same expected_width with EditorsChoice");
                    expected_width = AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W;
                    break;
            }

            AppsCommonLogger.Debug("expected_width = " + expected_width.ToString());
            return expected_width;
        }

        private int GetListHeight(string categoryId)
        {
            AppsCommonLogger.Debug("GetListHeight categoryId = " + categoryId);
            int listHeight = 0;
            switch (categoryId)
            {
                // RECOMMENDED and POPULAR_THIS_WEEK share one height while DOWNLOADED has its own,
                // unlike the width lookup, where all three share a value.
                case "RECOMMENDED":

                    listHeight = AppsCommonDefine.APP_RECOMMEND_CATEGORY_LIST_H;
                    break;
                case "POPULAR_THIS_WEEK":
                    listHeight = AppsCommonDefine.APP_RECOMMEND_CATEGORY_LIST_H;
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    listHeight = AppsCommonDefine.APP_APPS_CONTENT_CATEGORY_LIST_H;
                    break;
                case "DOWNLOADED":
                    listHeight = AppsCommonDefine.APP_DOWNLOADED_CATEGORY_LIST_H;
                    break;
                case "GROUPCONTENT":
                    listHeight = AppsCommonDefine.APP_GROUP_CONTENT_CATEGORY_LIST_H;
                    break;
                case "GENRE":
                    listHeight = AppsCommonDefine.APP_GENRE_CATEGORY_LIST_H;
                    break;
                case "SETTING":
                    listHeight = AppsCommonDefine.APP_SETTING_CATEGORY_LIST_H;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use same list height with EditorsChoice");
                    listHeight = AppsCommonDefine.APP_APPS_CONTENT_CATEGORY_LIST_H;
                    break;
            }

            AppsCommonLogger.Debug("listHeight = " + listHeight.ToString());
            return listHeight;
        }

        private int GetListItemGap(string categoryId)
        {
            AppsCommonLogger.Debug("GetListHeight categoryId = " + categoryId);
            int itemGap = 0;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    itemGap = AppsCommonDefine.APPS_DOWNLOAD_LIST_ITEM_GAP;
                    break;

                case "EDITORSCHOICE":
                case "BESTAPPS":
                    itemGap = AppsCommonDefine.APPS_APP_LIST_ITEM_GAP;
                    break;
                case "GROUPCONTENT":
                    itemGap = AppsCommonDefine.APPS_GROUP_CONTENT_LIST_ITEM_GAP;
                    break;

                case "GENRE":
                    itemGap = AppsCommonDefine.APPS_GENRE_LIST_ITEM_GAP;
                    break;
                case "SETTING":
                    itemGap = AppsCommonDefine.APPS_SETTING_OPTION_ITEM_GAP;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use same itemGap with EditorsChoice");
                    itemGap = AppsCommonDefine.APPS_APP_LIST_ITEM_GAP;
                    break;
            }

            AppsCommonLogger.Debug("itemGap = " + itemGap.ToString());
            return itemGap;
        }

        private float GetListItemfocusScale(string categoryId)
        {
            AppsCommonLogger.Debug("GetListItemfocusScale categoryId = " + categoryId);
            // Every branch overwrites 1.1f, so this starting value never reaches the caller.
            float focusScale = 1.1f;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_138;
                    break;

                case "EDITORSCHOICE":
                case "BESTAPPS":
                case "GROUPCONTENT":
                case "GENRE":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
                case "SETTING":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_120;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use 110");
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
            }

            AppsCommonLogger.Debug("focusScale = " + focusScale.ToString());
            return focusScale;
        }

        private float GetListItemSelectedScale(string categoryId)
        {
            AppsCommonLogger.Debug("GetListItemSelectedScale categoryId = " + categoryId);
            // Only the three download-style categories and SETTING get their own selected scale;
            // all other ids, including EDITORSCHOICE, keep 1.0.
            float selectedScale = 1.0f;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    selectedScale = AppsCommonDefine.APPS_SELECTED_SCALE_122;
                    break;
                case "SETTING":
                    selectedScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  not define , keep normal");
                    selectedScale = 1.0f;
                    break;
            }

            AppsCommonLogger.Debug("selectedScale = " + selectedScale.ToString());
            return selectedScale;
        }

        private string GetListLayerType(string categoryId)
        {
            AppsCommonLogger.Debug("GetListLayerType categoryId = " + categoryId);
            var layertype = "";
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                    layertype = "list";
                    break;
                // DOWNLOADED is the only category that returns applist; every other id, known or
                // not, returns list.
                case "DOWNLOADED":
                    layertype = "applist";
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                case "GROUPCONTENT":
                case "GENRE":
                    layertype = "list";
                    break;
                case "SETTING":
                    layertype = "list";
                    break;
                default:
                    layertype = "list";
                    break;
            }

            AppsCommonLogger.Debug("layertype = " + layertype);
            return layertype;
        }
    }
}
