/*
 * Base type for popups: subclasses override ShowPopup to build their view under a root layout, and
 * HidePopup to tear it down and report closing through the stored hidecallback.
 */
using LitJson;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    public class PopupBaseView
    {
        public class MsgBoxEvent
        {
            public string msgBoxType;
            public int buttonIndex;
            public JsonData param;
        }
        public delegate void HidePopupcallback();
        protected HidePopupcallback hidecallback;

        public PopupBaseView()
        {
        }

        public virtual void HidePopup()
        {

        }

        public virtual void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {

        }

    }
}
