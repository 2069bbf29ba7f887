using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One AppModel per app id, shared by every screen, so that an install or lock change seen by one
    /// screen is seen by all. A model is made and initialised on its first request.
    /// </summary>
    public static class AppModelContainer
    {
        private static readonly Dictionary<string, AppModel> appModels = new Dictionary<string, AppModel>();

        public static AppModel GetAppModel(string appId)
        {
            if (appId == null)
            {
                appId = "";
            }
            if (!appModels.TryGetValue(appId, out AppModel model))
            {
                model = new AppModel(appId);
                appModels[appId] = model;
                model.Init();
            }
            return model;
        }

        /// <summary>
        /// Apps added to or removed from the installed list re-read their install state.
        /// </summary>
        public static void UpdateAppModel(List<ChangeItem> changeList)
        {
            if (changeList == null)
            {
                return;
            }
            foreach (ChangeItem item in changeList)
            {
                if (item?.appId != null && appModels.TryGetValue(item.appId, out AppModel model))
                {
                    model.Reset();
                }
            }
        }
    }
}
