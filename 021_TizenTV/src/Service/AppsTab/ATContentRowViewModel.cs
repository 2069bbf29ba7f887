/*
 * Builds the data for one content row of the apps tab: a category, its sections and each section's
 * tiles. SetCategoryData fills the single CategoryData object with layout values and id-specific
 * overrides. AddSection appends SectionData entries, and SetSectionTileData files each section's
 * tile list under its id. The filled objects are read back through the three properties, for
 * example by ATPreviewManager.SetCategoryDataToPM and SetModelDataToPM. SetCategoryData has to run
 * before AddSection, because AddSection branches on the id it stores.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class ATContentRowViewModel
    {
        public CategoryData CategoryData
        {
            get { return categoryData; }
        }
        public List<SectionData> SectionDataList
        {
            get { return sectionDataList; }
        }
        /// <summary>
        /// Returns the tileDataList field, which holds tile lists keyed by the section id given to
        /// SetSectionTileData.
        /// </summary>
        public Dictionary<string, List<TileData>> TileDataDic
        {
            get { return tileDataList; }
        }

        CategoryData categoryData = new CategoryData();
        List<SectionData> sectionDataList = new List<SectionData>();
        Dictionary<string, List<TileData>> tileDataList = new Dictionary<string, List<TileData>>();
        string contentAppID = string.Empty;
        string categoryId;

        public ATContentRowViewModel()
        {

        }


        ///<summary>
        ///Set category data.
        ///</summary>
        ///<param name="id">id</param>
        /// <param name="title">category title</param>
        public void SetCategoryData(string id, string title, int expected_width, int listHeight, int itemGap, float focusedScale, float selectedScale, string layertype)
        {
            AppsCommonLogger.Debug("id = " + id + ", title = " + title);
            // Kept for AddSection; if SetCategoryData never runs, this stays null and AddSection
            // takes the single-section path.
            categoryId = id;
            // For id "RECOMMENDED" the instance id becomes "CategoryID_Content_RECOMMENDED".
            categoryData.InstanceID = "CategoryID_Content_" + id;
            categoryData.title = title;
            // The caller's height goes into both orientations here; the projector branch below may
            // raise only the landscape value.
            categoryData.extension.layer_height = listHeight;
            categoryData.extension.portrait_layer_height = listHeight;
            categoryData.extension.item_gap = itemGap;
            categoryData.extension.focused_scale = focusedScale;
            categoryData.extension.selected_scale = selectedScale;
            categoryData.extension.portrait_scroll_offset = 60;
            categoryData.extension.expected_width = expected_width;
            categoryData.extension.layer_type = layertype;
            // The flag is only ever set here, never cleared, so once a call sets it on this
            // instance, later calls with other ids leave it true.
            if (categoryId == "RECOMMENDED" || categoryId == "POPULAR_THIS_WEEK")
            {
                categoryData.extension.list_pushback = true;
            }

            if(id == "ATLIVETVBANNER")
            {
                categoryData.extension.title_height = 1;
                categoryData.extension.list_top_padding = 0;
                categoryData.extension.layer_focus_type = "fixed";
            }
            // Runs after the banner branch, so on a projector title_height ends as 6 even for
            // "ATLIVETVBANNER". With listHeight 55, layer_height becomes 56 while
            // portrait_layer_height stays 55.
            if(AppsCommonFunction.IsProjectorFeatureSupport())
            {
                categoryData.extension.title_color_chip = AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;
                categoryData.extension.title_height = 6;
                categoryData.extension.title_font_size = AppsCommonDefine.FONT_SIZE_28;
                categoryData.extension.title_weight = AppsCommonDefine.FONT_TYPE_700;
                categoryData.extension.layer_height = listHeight + 1;

            }
        }

        /// <summary>
        /// Add section data
        /// </summary>
        /// <param name="sectionId0">section id</param>
        /// <param name="sectionTitle0">section title</param>
        /// <param name="sectionId1">second section id, used for the recommended category</param>
        /// <param name="sectionTitle1">second section title, used for the recommended category</param>
        public void AddSection(string sectionId0, string sectionTitle0, string sectionId1 = "", string sectionTitle1 = "")
        {
            AppsCommonLogger.Debug("sectionId0 = " + sectionId0 + ", sectionTitle0 = " + sectionTitle0);
            // The recommended category always gets two sections, in the order sectionId0 then
            // sectionId1. If the second pair is omitted, a section with an empty id and title is
            // still added.
            if (categoryId == "RECOMMENDED")
            {

                SectionData sectionData0 = new SectionData();
                sectionData0.InstanceID = sectionId0;
                sectionData0.title = sectionTitle0;
                sectionDataList.Add(sectionData0);

                SectionData sectionData1 = new SectionData();
                sectionData1.InstanceID = sectionId1;
                sectionData1.title = sectionTitle1;
                sectionDataList.Add(sectionData1);
                return;
            }
            SectionData sectionData = new SectionData();
            sectionData.InstanceID = sectionId0;
            sectionData.title = sectionTitle0;
            sectionDataList.Add(sectionData);
        }

        /// <summary>
        /// Set tile data list of a section
        /// </summary>
        /// <param name="sectionid">section id</param>
        /// <param name="tileDataList">tile data list</param>
        public void SetSectionTileData(string sectionid, List<TileData> tileDataList)
        {
            AppsCommonLogger.Debug("id = " + sectionid);
            // tileDataList must not be null, because its Count is read here before anything is
            // stored.
            AppsCommonLogger.Debug("tileDataList.Count = " + tileDataList.Count);
            // Dictionary.Add throws ArgumentException when the section id is already present, so
            // each section's tiles can be set only once per instance.
            TileDataDic.Add(sectionid, tileDataList);
        }
    }
}
