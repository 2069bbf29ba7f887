/*
 * Declares the text colors for the search input's hint text. The constructor maps each widget
 * state to a named color-palette entry. Focused states get different entries from unfocused ones,
 * and disabled states get their own pair. Checked and pressed states reuse the entry of the
 * matching plain state.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    public class CP_Search_Input_hint : ColorPreset
    {
        public CP_Search_Input_hint()
        {
            // Unfocused states, including the checked and pressed variants further down, share
            // this entry and Selected matches Normal; only the disabled and focused groups differ.
            ColorPresetSet[StateUtility.Normal] = "CC_Basic150";
            ColorPresetSet[StateUtility.Selected] = "CC_Basic150";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic250";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic250";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic150";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic150";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic250";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic250";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalPressed] = "CC_Basic150";
            ColorPresetSet[StateUtility.NormalFocusedPressed] = "CC_Basic250";
        }
    }
}
