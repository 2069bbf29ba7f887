/*
 * Shows one content's detail page by loading an external detail library and creating its view
 * object through reflection. Launch loads the library, puts the app UI in the background, shows
 * the shared root layout and builds the view with an exit callback. It then renders and shows the
 * view with the search uuid and a voice tag. HideDetail tears the view down and then runs the base
 * hide logic.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CommonSearch;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI;
using Page = Tizen.NUI.BaseComponents.View;
using Tizen.TV.Service.Sso;
using LitJson;
namespace Tizen.TV.Service.CommonSearch
{
    internal class DHDetailView : DetailView
    {
        /// <summary>
        /// Null whenever no detail page is open; Launch sets it and HideDetail clears it.
        /// </summary>
        public SAFBaseView DHdetailInstance;

        public DHDetailView()
        {
            SearchLogger.Log("-----");
        }

        //CB Detail
        public bool Launch(string contentID)
        {
            SearchLogger.Log("-----start contentID = " + contentID);
            // The loaded assembly is cached in the base class, so this only touches the file
            // system on the first launch; a failure returns before any UI state is changed.
            if (!LoadDetail("com.quavilor.tv.ContentsBrowserDetail", "ContentsBrowserDetailCommon"))
            {
                SearchLogger.Log("----- detailAssembly == error !!!, return !!!");
                return false;
            }

            try
            {
                // Only the partial-result branch of HideDetail sets the UI type back to
                // Foreground.
                AppContextExtension.SetUIType(UIType.Background);
                var uiType = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + uiType.ToString());
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : "+e);
            }

            // ShowRootView dereferences detailRootLayout straight away, so this event must leave
            // the root layout created before the next line runs.
            if (detailRootLayout == null)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, "ContentsBrowserDetail");
            }

            ShowRootView();

            // ExitDetailCB calls the virtual HideDetail, so when the detail page exits through
            // this callback it reaches this class's override and the instance is destroyed.
            var callback_action = new Action(ExitDetailCB);
            // Five types paired with five arguments, so CreateDetailInstance takes its
            // parameterized path and needs a public constructor with exactly these parameter
            // types.
            var typePattern = new Type[] { typeof(NUI.BaseComponents.View), typeof(string), typeof(string), typeof(Action), typeof(string) };
            var objectPattern = new object[] { detailRootLayout, CommonFunction.GetSearchAllAppName(), contentID, callback_action, "detail" };

            //Create Common Detail instance
            DHdetailInstance = CreateDetailInstance("Tizen.TV.ContentsBrowserDetail.CommonTerra", typePattern, objectPattern);
            if (DHdetailInstance != null)
            {
                //PlayGuide use RenderView & ShowView here
                try
                {
                    JsonData navigateParam = new JsonData();
                    // The uuid of the current search query is passed on to the detail page.
                    navigateParam.Add("uuid", StateMachine.SearchQueryState.uuid);

                    // Voice queries add "&launch_tag=voice" under a separate key.
                    if (StateMachine.SearchQueryState.isVoiceQuery)
                    {
                        var addtionalParam = "&launch_tag=voice";
                        navigateParam.Add("SearchYouTubeAdditionalParam", addtionalParam);
                    }

                    SearchLogger.Log("-- Handover param to CBDetail... " + navigateParam.ToJson());

                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.Parameter = navigateParam;

                    DHdetailInstance.RenderView(viewInfo);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("----- DHdetailInstance.RenderView() error  : " + e);
                }
                
                // ShowView has its own try block, so a RenderView failure still lets the page be
                // shown, and isShown below is set even if both calls threw.
                try
                {
                    DHdetailInstance.ShowView(null);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("----- DHdetailInstance.ShowView() error  : " + e);
                }

                StateMachine.DetailViewState.isShown = true;

                // Only when the app was launched from voice input and an utterance is playing is
                // the window activated.
                if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, load ContentsBrowserDetail dll ");
                    Window.Instance.Activate();
                }

                SearchLogger.Log("-----end return true");
                return true;
            }

            SearchLogger.Log("-----end return false");
            return false;
        }



        public override void HideDetail()
        {
            SearchLogger.Log("-----start");

            //Destroy DH CBDetail
            if (DHdetailInstance != null)
            {
                SearchLogger.Log("-----Destroy DHdetailInstance");
                // Teardown order is hide, pause, destroy. The field is then cleared, so a second
                // HideDetail skips this block and the next Launch builds a new instance.
                DHdetailInstance.HideView(null);

                DHdetailInstance.PauseView(null);

                DHdetailInstance.DestroyView(null);
                DHdetailInstance = null;
            }

            base.HideDetail();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Shared instance; the constructor is public, so other instances can still be created.
        /// </summary>
        public static readonly DHDetailView Instance = new DHDetailView();
    }
}
