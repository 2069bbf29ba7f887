/*
 * Helpers for the provider-selection step: two fixed-size single-line text boxes, a menu switch
 * read from vconf, and writing the chosen provider configuration. CleanMsoData and
 * SetRemoteContentConfig both update the shared CommonData.curSettingViewInfo. They then push it,
 * in the same order, to SliveProvider, to vconf and to MbrApi. The Notify methods do nothing
 * beyond a single log line.
 */
using Tizen.NUI;
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI.Binding;
using System.Linq;
using Tizen.TV.System;
using CSServiceProvider.Filter;
using Tizen.TV.Network;
using Tizen.TV.Logger;
using System.Net.Sockets;
using System.ComponentModel;
using Tizen.TV.Application;

namespace CSServiceProvider
{
    internal static class ProviderSelPageUtil
    {
        /// <summary>
        /// Builds a centred, non-focusable, single-line box. It is 109 units wide, may grow to 119,
        /// is fixed at 8 units high and uses T44 text at weight 600. Adding it to parent and
        /// updating the layout resolves its size before the box is returned.
        /// </summary>
        public static TextBox CreateZipCodeTextBox(ref Layout parent)
        {
            TextBox textBox1 = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(109, 8),
                MaximumUnitSize = new UnitSize(119, 8),
                MinimumUnitSize = new UnitSize(109, 8),
                EnableMarkup = true,
                PointSize = Constant.T44,
                TextWeight = "QuavilorOneUI_600",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = TextBox.Overflow.Ellipsis,
                MultiLine = false,
                Focusable = false,
                Opacity = 100.0f,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.VariableSize,
                    HeightResizePolicy = ResizePolicyTypes.StaticSize
                }
            };

            parent.Add(textBox1);
            parent.UpdateLayout();
            return textBox1;
        }

        /// <summary>
        /// Same pattern as CreateZipCodeTextBox, but 10 units high, with smaller T24 text aligned
        /// to the top, weight 400 and a different colour chip.
        /// </summary>
        public static TextBox CreateCityNameTextBox(ref Layout parent)
        {
            TextBox textBox1 = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(109, 10),
                MaximumUnitSize = new UnitSize(119, 10),
                MinimumUnitSize = new UnitSize(109, 10),
                EnableMarkup = true,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Point180",
                OverflowOption = TextBox.Overflow.Ellipsis,
                MultiLine = false,
                Focusable = false,
                Opacity = 100.0f,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.VariableSize,
                    HeightResizePolicy = ResizePolicyTypes.StaticSize
                }
            };
            parent.Add(textBox1);
            parent.UpdateLayout();

            return textBox1;
        }

        /// <summary>
        /// Replaces the current lineup with an empty SettingViewInfo. The same object then goes to
        /// SliveProvider, the MSO cache, vconf (with the primary settings alongside) and the member
        /// name in MbrApi.
        /// </summary>
        public static void CleanMsoData()
        {
            Log.Err("clear providervconf & sliveprovider");

            CommonData.curSettingViewInfo.SetLineUpInfo(new SettingViewInfo());
            Log.All(JObject.Parse(JsonConvert.SerializeObject(CommonData.curSettingViewInfo)).ToString());

            SliveProvider.Instance.SetMsoConfig(CommonData.curSettingViewInfo, Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Active);
            CommonData.SetCacheMsoConfig(CommonData.curSettingViewInfo);

            CommonUtil.CCommonUtil.SetVconfsConfig(CommonData.curSettingViewInfo, CommonData.primarySettingViewInfo);

            MbrApi.SetMbrNameToMbr(CommonUtil.CCommonUtil.wizardEntryMode, CommonData.curSettingViewInfo);
        }

        public static bool CheckIfMenuSwitchOff()
        {
            // The result is true only when int_item_enable reads exactly 0; every other value
            // gives false.
            int menuEntrySupportEnableValue = VconfUtil.GetIntField("db/ontv/menu_entry_support", "int_item_enable");
            return menuEntrySupportEnableValue == 0 ? true : false;
        }

        public static void NotifyStepChanged(string curStep, string preStep)
        {
            Log.Err("pre[preStep], cur[curStep]");
        }

        public static void NotifyPreButtonClicked()
        {
        }

        public static void NotifyNextButtonClicked()
        {
        }

        public static void NotifySkipButtonClicked()
        {
        }

        /// <summary>
        /// Maps a list index to a next step. For example, with 5 entries, indices 0 to 2 fill in
        /// fixed provider data and return NEXT_STEP_SUCESS. Index 3 returns PROVIDER_NOT_LIST and
        /// index 4 returns HAVE_NO_PROVIDER. Indices -1 or 5 return SKIP. Every case except the
        /// first also clears the lineup.
        /// </summary>
        public static CommonUtil.NextStepType SetRemoteContentConfig(int selectedIndex)
        {
            Log.Start();

            List<CommonUtil.LineupInfo> lineupList = Filter.Filter.Instance.GetFilterResult();
            // A null filter result returns SKIP before any settings are touched.
            if (lineupList == null)
            {
                Log.Err("lineupList == null");
                return CommonUtil.NextStepType.NEXT_STEP_SKIP;
            }
            Log.Err($"selectedIndex = {selectedIndex},Count = {lineupList.Count}");
            SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;

            // The last two entries, an empty list and any out-of-range index all fall into this
            // branch. With 1 entry, Count - 2 is -1, so index 0 lands here too and returns
            // HAVE_NO_PROVIDER.
            if (lineupList.Count == 0 || selectedIndex < 0 || selectedIndex >= lineupList.Count - 2)
            {
                SettingViewInfo tmpSettingViewInfo = new SettingViewInfo();

                settingViewInfo.SetLineUpInfo(tmpSettingViewInfo);

                // Only an index pointing at one of the last two entries carries a member name; an
                // out-of-range index leaves the name from the empty SettingViewInfo.
                if (selectedIndex >= 0 && selectedIndex >= lineupList.Count - 2 && selectedIndex < lineupList.Count)
                {
                    Log.Err("mbr_name: " + lineupList[selectedIndex].msoMbrName);
                    settingViewInfo.strMbrName = lineupList[selectedIndex].msoMbrName;
                }
                // The zip code is kept (bClrZipCode is false) before the cleared lineup is pushed
                // out, in the same order as CleanMsoData but without the cache update.
                settingViewInfo.bClrZipCode = false;
                SliveProvider.Instance.SetMsoConfig(settingViewInfo, Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Active);

                CommonUtil.CCommonUtil.SetVconfsConfig(settingViewInfo, CommonData.primarySettingViewInfo);

                MbrApi.SetMbrNameToMbr(CommonUtil.CCommonUtil.wizardEntryMode, settingViewInfo);

                if (selectedIndex == lineupList.Count - 2)
                {
                    return CommonUtil.NextStepType.NEXT_STEP_PROVIDER_NOT_LIST;
                }
                else if (selectedIndex == lineupList.Count - 1)
                {
                    return CommonUtil.NextStepType.NEXT_STEP_HAVE_NO_PROVIDER;
                }
                else
                {
                    return CommonUtil.NextStepType.NEXT_STEP_SKIP;
                }
            }
            else
            {
                // An index below Count - 2 is a regular provider, and SliveProvider fills the
                // shared settings from it through the ref argument.
                SliveProvider.Instance.SetFixedMsoData(ref settingViewInfo, selectedIndex);
                return CommonUtil.NextStepType.NEXT_STEP_SUCESS;
            }
        }
    }
}
