using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The voice assistant's link: while open, its deep-link action (TVAppStore.Deeplink, with the launch request's
    /// keys Sub_Menu, widget_id, category_id, category_Type and Keyword) reaches the store as
    /// EVENT_BIXBY_ACTION_DEEPLINK, which routes it as a launch request would; the action is answered at once.
    /// </summary>
    public static class BixbyMgr
    {
        private const string DeeplinkAction = "TVAppStore.Deeplink";

        public static bool IsOpen { get; private set; }

        public static void Initialize()
        {
            IsOpen = true;
            Tizen.Bixby.Bixby.Instance.ActionExecutionRequestedEventHandler[DeeplinkAction] = OnDeeplinkAction;
        }

        public static void Close()
        {
            IsOpen = false;
            Tizen.Bixby.Bixby.Instance.ActionExecutionRequestedEventHandler.Remove(DeeplinkAction);
        }

        private static void OnDeeplinkAction(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            var deeplink = new Program.AulEventArgs
            {
                SubMenu = Parameter(e, "Sub_Menu"),
                AppId = Parameter(e, "widget_id"),
                CategoryId = Parameter(e, "category_id"),
                CategoryType = Parameter(e, "category_Type"),
                Keyword = Parameter(e, "Keyword"),
            };
            AppsLogger.Log("Bixby deeplink: " + deeplink.SubMenu, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger(CommonDefines.EVENT_BIXBY_ACTION_DEEPLINK, deeplink);
            Tizen.Bixby.Bixby.Instance.CompleteExecutionRequestHandler(e.ActionHandlerKey, deeplink.SubMenu != null ? "success" : "fail");
        }

        private static string Parameter(Tizen.Bixby.ActionRequestEventArgs e, string key)
        {
            return e.Parameters.Contains(key) ? e.Parameters.GetItem<string>(key) : null;
        }
    }
}
