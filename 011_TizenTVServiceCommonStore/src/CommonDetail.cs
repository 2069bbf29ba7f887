namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The detail page hosted for another app ("common detail"): going back from it ends the
    /// hosting and hides the store, so that the caller is shown again.
    /// </summary>
    public static class CommonDetail
    {
        public static void ReturnFromDetail()
        {
            AppsLogger.Log("ReturnFromDetail", AppsLogger.LogLevel.LOG_ERROR);
            CommonStatusFunction.IsCommonDetail = false;
            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("EVENT_HIDE_APP", null);
        }
    }
}
