namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One app added to or removed from the installed-apps list (EVENT_APP_NUMBER_CHANGE).
    /// </summary>
    public class ChangeItem
    {
        public string appId;
        public CommonDefines.ChangeType changeType;
    }
}
