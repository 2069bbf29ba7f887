/*
 * Vertical scroll page holding its rows in pageData; after a window resize it drops focus,
 * refreshes every row through the bridge, then refocuses the first row unless the IME, a popup or
 * the detail view is up, or a text field had focus.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI.Components;

namespace Tizen.TV.Service.CommonSearch
{
    public class PageViewBase:NScrollViewV
    {
        public int lastFocusIndex=0;
        public List<NScrollViewData> pageData=new List<NScrollViewData>();
        /// <summary>
        /// Aligned placeholder row that cannot take focus.
        /// </summary>
        public NScrollViewData loadingData = new NScrollViewData("Loading",""){
                ScrollType = ScrollTypes.Align,Focusable = false,
            };
        public NScrollViewData gototop = new NScrollViewData("GotoTop","" ){
            ScrollType = ScrollTypes.Align,Focusable = true,
        };
        public PageViewBase() : base("C_NScrollViewV_01")
        {
        }

        /// <summary>
        /// setDeault is unused; focus always goes to 0,0.
        /// </summary>
        public virtual void SetFocus(bool setDeault = false)
        {
            SearchLogger.Log();
            SetFocusTo(0,0);
        }

        public virtual void OnWindowResize()
        {
            SearchLogger.Log();
            // Without an NScrollViewBridge nothing can be refreshed, so the resize is ignored.
            if (GetBridge() is not NScrollViewBridge viewBridge)
            {
                return;
            }
            // Read before KillFocus so the text-field check below still sees the earlier focus.
            var lastFocusView = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView();
            SearchLogger.I("LastFocus View ==>"+lastFocusView);
            
            KillFocus();
            
            for (int i = 0; i < pageData.Count; i++)
            {
                // One single-item update per index: three rows give calls for 0, 1 and 2.
                viewBridge.NotifyDataChanged(BridgeDataUpdateType.ITEM_UPDATE,i,1);
            }
            SearchLogger.Log($"StateMachine.EntryViewState.isIMEShown = {StateMachine.EntryViewState.isIMEShown}");
            SearchLogger.Log($"PopupManager.Instance.isPopupCreated = {PopupManager.Instance.isPopupCreated}");
            SearchLogger.Log($"StateMachine.DetailViewState.isShown = {StateMachine.DetailViewState.isShown}");

            if(!StateMachine.EntryViewState.isIMEShown && !PopupManager.Instance.isPopupCreated && !StateMachine.DetailViewState.isShown)
            {
                // If nothing was focused, Name is null and focus is reset.
                if(lastFocusView?.Name != "TextField")
                {
                    
                    SetFocus();
                }
            }

        }
    }
}
