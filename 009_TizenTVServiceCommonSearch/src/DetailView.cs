/*
 * Hosts detail pages supplied by other applications' libraries. It owns a root layout that fills
 * its parent, and remembers whether something had focus before a detail page opened.
 * CreateRootView must run before ShowRootView, which shows the layout, hides the IME and ends KPI
 * page timing. LoadDetail finds and caches the library assembly, and CreateDetailInstance builds a
 * view type from it by reflection. HideDetail and ExitDetailCB undo the shown state, restoring
 * fullscreen, focus, UI type and transparency as the search state requires.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using System.Runtime.Loader;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.Applications;
using System.IO;
using System.Reflection;
using Tizen.TV.Service.VoiceInteraction;
using Page = Tizen.NUI.BaseComponents.View;


namespace Tizen.TV.Service.CommonSearch
{
    internal class DetailView
    {
        public DetailView() { }

        /// <summary>
        /// Loaded once and kept for the life of the object; LoadDetail skips loading while it is
        /// non-null.
        /// </summary>
        protected Assembly detailAssembly;
        protected Layout detailRootLayout;   // Root view of detail
        /// <summary>
        /// Captured by ShowRootView; HideDetail only checks that it is non-null before asking for
        /// focus to be restored.
        /// </summary>
        private View lastFocusedView;
        /// <summary>
        /// Set only by CreateRootView; DestroyDetail removes the root from it.
        /// </summary>
        private Layout parentLayout;

        /// <summary>
        /// Detaches and disposes the root layout; a later CreateRootView can then build a new one.
        /// </summary>
        public void DestroyDetail()
        {
            if (detailRootLayout != null)
            {
                detailRootLayout.Hide();
                parentLayout.Remove(detailRootLayout);
                detailRootLayout.Dispose();
                detailRootLayout = null;
            }
        }

        public virtual void HideDetail()
        {
            SearchLogger.Log("");

            // When the detail page was opened in the AOV flow, closing it switches the result view
            // to fullscreen before anything else.
            if (StateMachine.DetailViewState.launchFromAOV)
            {
                SearchLogger.Log("[AOV] Detail View is shown by AOV scenario, return will be fullscreen mode.");
                StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, 0U);
            }

            if (detailRootLayout != null)
            {
                detailRootLayout.Hide();
            }

            StateMachine.DetailViewState.isShown = false;

            // The event carries null rather than the stored view, so whoever handles it chooses
            // what gets focus.
            if (lastFocusedView != null)
            {
                SearchLogger.Log("-----lastFocusedView focus VIEW: " + lastFocusedView);
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, null);
            }

            // UI type is moved back from Background to Foreground only when the partial result
            // view is active; in fullscreen it is left unchanged.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                var uiType = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                if (uiType == UIType.Background)
                {
                    AppContextExtension.SetUIType(UIType.Foreground);
                    uiType = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                    SearchLogger.Log("----- UIType " + uiType.ToString());
                }
            }
        }

        /// <summary>
        /// Passed to detail pages as their exit callback. Transparency is set before HideDetail,
        /// and the delayed KPI enter time is reset after it.
        /// </summary>
        protected void ExitDetailCB()
        {
            SearchLogger.Log("-----start");

            // Per the log text, transparency keeps the TV sound audible behind the partial search
            // view.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                // Only for partial view search
                SearchLogger.Log("SetTransparency to true to enable the tv sound in background");
                Window.Instance.SetTransparency(true);
            }
            HideDetail();

            // Reset delayed KpiCounting
            KpiLogger.Instance.UpdateKpiPGEnterTime("na");

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Returns true when an assembly is available, either cached from an earlier call or loaded
        /// now. It returns false if the app info has no shared resource path, if the file is
        /// missing, or if loading throws.
        /// </summary>
        protected bool LoadDetail(string callerApp, string dllName)
        {
            SearchLogger.Log("-----start");

            //Load Detail Dynamic Library
            if (null == detailAssembly)
            {
                var appInfo = new ApplicationInfo(callerApp);
                if (appInfo == null || string.IsNullOrEmpty(appInfo.SharedResourcePath))
                {
                    try
                    {
                        appInfo.Dispose();
                    }
                    catch(Exception e)
                    {
                        SearchLogger.Log("Catch Exception : "+e);
                    }
                    SearchLogger.Log("-----no app info or SharedResourcePath for " + callerApp);
                    return false;
                }
                // For dllName "ContentsBrowserDetailCommon" the first path tried is
                // SharedResourcePath + "lib/net6.0-tizen8.0/ContentsBrowserDetailCommon.dll". If
                // that file is missing, the same file name under "lib/netcoreapp2.0/" is used.
                var defaultNet_path = appInfo.SharedResourcePath + "lib/netcoreapp2.0/";
                var net8_path = appInfo.SharedResourcePath + "lib/net6.0-tizen8.0/" + dllName + ".dll";
                var file = net8_path;
                if (!File.Exists(file))
                {
                    file = defaultNet_path + dllName + ".dll";
                }
                SearchLogger.Log("----- Load " + callerApp + " DetailAssembly, file = " + file);

                if (File.Exists(file))
                {
                    try
                    {
                        // Loads into the default context, so the assembly stays loaded for the
                        // life of the process.
                        detailAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(file);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("----- load " + callerApp + " DetailAssembly exception. Message = " + e);
                    }

                }
                else
                {
                    SearchLogger.Log("----- Common Detail file: " + file + ", is not exists");
                }

                if (appInfo != null)
                {
                    appInfo.Dispose();
                    appInfo = null;
                }
            }

            // Covers the missing-file and failed-load cases above, since neither one returns
            // early.
            if (detailAssembly == null)
            {
                SearchLogger.Log("----- detailAssembly == null !!!");
                return false;
            }

            SearchLogger.Log("-----end");

            return true;
        }

        /// <summary>
        /// Requires detailRootLayout to exist, because it is shown with no null check.
        /// </summary>
        protected void ShowRootView()
        {
            //Store last focused view
            lastFocusedView = (View)FocusManager.Instance.GetCurrentFocusView(); // get the current focused view
            if (lastFocusedView != null)
            {
                SearchLogger.Log("-----lastFocusedView focus VIEW: " + lastFocusedView);
            }

            // An IME that is open behind the detail page is hidden before the page is shown.
            if (StateMachine.EntryViewState.isIMEShown)
            {
                // if IME shown in BG, destroy IME
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, null);
            }

            //Show detail view
            detailRootLayout.Show();

            // Stop Kpi logging when entering PlayGuide
            KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
        }

        /// <summary>
        /// Returns null if the assembly is null, if the type name is not found, if no matching
        /// constructor exists, if construction throws, or if the object is not an SAFBaseView.
        /// </summary>
        protected SAFBaseView CreateDetailInstance(string detailType, Type[] typeArr, object[] objArr)
        {
            SearchLogger.Log("-----start");

            Type detailType_ = null;
            try
            {
                // With no assembly loaded this throws inside the try, and the method returns null.
                detailType_ = detailAssembly.GetType(detailType);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : "+e);
                return null;
            }

            SAFBaseView safView = null;
            if (detailType_ != null)
            {
                SearchLogger.Log("-----Type.string = " + detailType_.FullName);
                try
                {
                    // The parameterized path needs both arrays non-null, non-empty and of equal
                    // length. Otherwise, for example 5 types with 4 objects, it falls back to the
                    // parameterless constructor.
                    if (typeArr != null && objArr != null && typeArr.Length > 0 && objArr.Length == typeArr.Length)
                    {
                        SearchLogger.Log("-----Deliver specified parameter to create instance");

                        // GetConstructor matches the exact parameter types, so a constructor
                        // declared with different but compatible types is not found.
                        if (detailType_.GetConstructor(typeArr) != null)
                        {
                            SearchLogger.Log("-----Create Instance [" + detailType_.FullName + "] with specified parameter contructor");
                            // The "as" cast yields null rather than throwing when the created type
                            // does not derive from SAFBaseView.
                            safView = Activator.CreateInstance(detailType_, objArr) as Tizen.TV.Service.Flux.SAF.SAFBaseView;
                        }
                        else
                        {
                            SearchLogger.Log("-----Not find constructor includes specified parameter");
                            safView = null;
                        }
                    }
                    else
                    {
                        SearchLogger.Log("-----Create Instance with no parameter contructor");
                        safView = Activator.CreateInstance(detailType_) as Tizen.TV.Service.Flux.SAF.SAFBaseView;
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.Log("-----Create Instance error: " + e);
                }
            }

            if (safView == null)
            {
                SearchLogger.Log("-----Not find Detail");
            }

            SearchLogger.Log("-----end");
            return safView;
        }

        /// <summary>
        /// Does nothing while a root layout exists, so the first baseLayout passed in stays the
        /// parent until DestroyDetail clears the root.
        /// </summary>
        public void CreateRootView(Layout baseLayout)
        {
            if (detailRootLayout == null)
            {
                parentLayout = baseLayout;

                detailRootLayout = new Layout();
                detailRootLayout.Name = "detailRootLayout";
                detailRootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                detailRootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                detailRootLayout.LayoutParam.Align = Aligns.TOP_LEFT;
                parentLayout.Add(detailRootLayout);
                // The root starts hidden and filling its parent from the top-left, and stays
                // hidden until ShowRootView.
                detailRootLayout.Hide();
            }
        }
    }
}
