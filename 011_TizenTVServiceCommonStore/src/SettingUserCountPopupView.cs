namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The settings page's EU user-count popup: the notice the settings page fetched from the store server and
    /// keeps in the store's local storage ("EUUserCountData"), shown as the copyright popup shows its text.
    /// </summary>
    internal class SettingUserCountPopupView : SettingCopyRightPopupView
    {
        public SettingUserCountPopupView()
        {
            ViewName = "SettingUserCountPopupView";
        }

        protected override string GetContentText()
        {
            return StoreLocalStorage.Instance.GetItem("EUUserCountData") as string ?? "";
        }
    }
}
