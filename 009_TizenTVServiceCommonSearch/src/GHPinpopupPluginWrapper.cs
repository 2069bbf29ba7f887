/*
 * Provides one shared, eagerly created instance of a PinPopupPluginWrapperBase subclass whose
 * private constructor only sets the inherited pluginName to a fixed plugin name.
 */
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    class GHPinpopupPluginWrapper : PinPopupPluginWrapperBase
    {
        static GHPinpopupPluginWrapper instance = new GHPinpopupPluginWrapper();
        GHPinpopupPluginWrapper()
        {
            this.pluginName = "GHRatingLockPinPopupPlugin";
        }

        public static GHPinpopupPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
