/*
 * Declares the text colors for the typed search keyword, in the same way as the hint preset: one
 * named palette entry per widget state. Disabled and disabled-focused states use the same entries
 * as the hint, while normal and focused states use their own pair. Checked and pressed states
 * repeat the entry of the matching plain state.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    public class CP_Search_Input_keyword : ColorPreset
    {
        public CP_Search_Input_keyword()
        {
            // Selected, checked and pressed variants repeat Normal's entry, so only focus and
            // disabled state change the keyword's color.
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Selected] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalPressed] = "CC_Basic1100";
            ColorPresetSet[StateUtility.NormalFocusedPressed] = "CC_Basic2100";
        }
    }
}
