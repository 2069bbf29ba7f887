namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Names of the store's own events and of the widgets they name.
    /// </summary>
    public static class StoreEventNames
    {
        public const string EVENT_MYAPP_ITEM_ADDED = "EVENT_MYAPP_ITEM_ADDED";
        public const string EVENT_SETTING_OPTION_HIDE = "EVENT_SETTING_OPTION_HIDE";
        public const string EVENT_SETTING_OPTION_LIST_REFRESH = "EVENT_SETTING_OPTION_LIST_REFRESH";
        public const string EVENT_START_MOVE = "EVENT_START_MOVE";
        public const string EVENT_RESET_FOCUS_FOR_MODEL_REMOVED = "EVENT_RESET_FOCUS_FOR_MODEL_REMOVED";
        public const string MovePromotion = "MovePromotion";
        public const string SettingView = "SettingView";
    }
}
