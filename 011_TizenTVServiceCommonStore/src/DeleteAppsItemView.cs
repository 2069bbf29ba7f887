using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A row of the delete popup's app list: a check box with the app's title and size; an app that cannot be
    /// deleted (size 0) is dimmed and cannot be checked.
    /// </summary>
    public class DeleteAppsItemView : Component
    {
        public DeleteAppsItemView() : base("C_ListItemCheckBox_01")
        {
            UnitSize = new UnitSize(OSDDefines.DELETE_APP_POPUP_W, OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_H);
            Focusable = true;
        }

        public bool Checked { get; set; }

        public string SizeText { get; private set; }

        public void LoadItem(object data)
        {
            if (data is ListItemModel model)
            {
                Text = model.MainText;
                SizeText = model.CustomSize == 0 ? "" : ConvertFunction.ConvertSize(model.CustomSize.ToString());
                Checked = model.CustomChecked;
                Disabled = model.CustomSize == 0;
            }
        }

        public override string DumpText => (Checked ? "[x] " : "[ ] ") + Text + (string.IsNullOrEmpty(SizeText) ? "" : " " + SizeText) + (Disabled ? " disabled" : "");
    }
}
