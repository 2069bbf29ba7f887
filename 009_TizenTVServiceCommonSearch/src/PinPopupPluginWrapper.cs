namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The parental PIN popup (the SAFPinPopupPlugin UI plug-in).
    /// </summary>
    class PinPopupPluginWrapper : PinPopupPluginWrapperBase
    {
        static PinPopupPluginWrapper instance = new PinPopupPluginWrapper();

        PinPopupPluginWrapper()
        {
            this.pluginName = "SAFPinPopupPlugin";
        }

        public static PinPopupPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
