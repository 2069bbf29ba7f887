using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's part of AppsCommon's BetaTestDataManager (the beta-test records, which the store's WasWrapper
    /// fills as it reads WAS's app lists): the two requests whose answers the store's screens wait for, read
    /// through the store's own WasWrapper and text resources and announced as the store's events.
    /// </summary>
    public static class BetaTestDataManagerExtensions
    {
        /// <summary>Reads WAS's app lists into the records, then tells the screens that they are ready.</summary>
        public static void GetSupportedAppsData(this BetaTestDataManager manager)
        {
            WasWrapper.GetAppListWithBetaTestApp();
            EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY, null);
        }

        /// <summary>The terms of the beta programme, as the settings screen shows them.</summary>
        public static void GetBetaTestTermsData(this BetaTestDataManager manager)
        {
            manager.BetaTermsInformation = StoreResources.GetText("COM_SID_BETA_TEST_TERMS");
            EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_TERMS_DATA_READY, null);
        }
    }
}
