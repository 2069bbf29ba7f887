/*
 * Builds the Apps tab home component: it reacts to lifecycle events from BPI and to changes of the
 * current-tab vconf key, keeps a resume flag, and logs page KPIs. The constructor sets up a
 * control backed by CompAppsTabCache and a single CompAppsTabElement. Run then registers the
 * listeners and initializes AppsTabDataManager, and OnExit unregisters the BPI events. OnBPIEvent
 * reads and writes CurrentState.IsResume so the data manager's resume handling runs once per show.
 * The vconf callback uses inTab_KPI to pair each KPI enter-page with one leave-page. The cache
 * reports whether PreviewManager already holds child entries for this component, and the element
 * rebuilds its UI JSON in the current language.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using System;
using System.Linq;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.AppsTab;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Core.Util.AppLauncher;
using System.Text.Json.Nodes;
using LitJson;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Home component for the Apps tab; it is a BPI listener for show, hide and resume events and
    /// an IChangeValue listener registered for the Vdb CURRENT_PAGE key.
    /// </summary>
    public class CompAppsTab : Component, OnBPIListener, IChangeValue
    {
        /// <summary>
        /// Class id passed to the base constructor; it is also compared against the vconf
        /// current-tab value and the CURRENT_PAGE config, and used as the PreviewManager key in the
        /// cache.
        /// </summary>
        public static readonly string CLASS_ID = "d/apps.tab";
        /// <summary>
        /// Becomes true only when the tab-change callback enters this tab with the terms agreed or
        /// B2B supported; it makes sure leave-page KPI logging runs once for each recorded entry.
        /// </summary>
        private bool inTab_KPI = false;
        /// <summary>
        /// Refreshed from AppsTabKPILogger.kpiListTitleInfo on every UpdateKPIOption call, keyed by
        /// list type with the list title as value.
        /// </summary>
        private Dictionary<string, string> kpiInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompAppsTab"/> class.
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="instanceId">instanceId</param>
        public CompAppsTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Debug("This is Apps Component process.");
            AppsCommonLogger.Error("CompAppsTab AppsVersion = " + AppsCommonDefine.AppsVersion);
            // The using block keeps the CheckTime object alive only for the control and element
            // setup, and disposes it as soon as that setup ends.
            using (CheckTime checktime = new CheckTime("CompAppsTab Parent: " + this.Parent?.ID + " / ID: " + this.ID))
            {
                AppsCommonLogger.Debug("CompAppsTab Parent = " + this.Parent?.ID + ", ID = " + this.ID + ", instanceId = " + instanceId);

                // set Control
                m_control = new ComponentControl(this, new CompAppsTabCache(this, instanceId));

                // set Elements
                Elements = new Element[] { new CompAppsTabElement(this) };
                // Elements was just given exactly one element, so CurrentElement becomes that
                // element and the null-conditional never yields null here.
                CurrentElement = Elements?[0];
            }
        }

        /// <summary>
        /// The finalizer only logs, and it catches any exception so that nothing is thrown from
        /// finalization.
        /// </summary>
        ~CompAppsTab()
        {
            try
            {
                AppsCommonLogger.Debug("");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.Message);
            }
        }

        /// <summary>
        /// Factory with the same arguments as the constructor, returning the instance typed as the
        /// base Component.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsTab(parent, instanceId);
        }

        /// <summary>
        /// OnBPIEvent is called when another component request actions or change property of this component. <br/>
        /// </summary>
        /// <param name="e"></param>
        public void OnBPIEvent(BPIEvent e)
        {
            AppsCommonLogger.Debug("CompAppsTab::OnBPIEvent BEGIN, BPIEvent :" + e.ToString());

            // In sidebar mode every event is ignored and CurrentState.IsResume is left as it was.
            if (ATCommonFunction.IsSidebarMode)
            {
                AppsCommonLogger.Debug("current is SidebarMode, just return!");
                return;
            }

            // If the Apps tab is not in resume state, any event clears IsResume. The next Show or
            // Resume after the tab resumes then runs the show path again.
            if (AppsCommonFunction.Instance.IsAppsTabResumeState() == false)
            {
                AppsCommonLogger.Debug("current page is not " + CLASS_ID + ", just return!");
                OnHidePreCondition();
                return;
            }

            try
            {
                AppsCommonLogger.Debug("BPIEvent e : " + e);
                switch (e)
                {
                    case BPIEvent.Hide:
                        AppsCommonLogger.Debug("---- BPIEvent.Hide");
                        OnHidePreCondition();
                        break;
                    case BPIEvent.Show:
                    case BPIEvent.Resume:
                        AppsCommonLogger.Debug("---- BPIEvent.Show, CurrentState.IsResume : " + CurrentState.IsResume);
                        // The guard makes repeated Show or Resume events call
                        // AppsTabDataManager.OnResume once. For example, Show with IsResume false
                        // sets it true and resumes, and a following Resume sees true and skips.
                        // Only Hide or the not-resumed branch above clear the flag.
                        if (!CurrentState.IsResume)
                        {
                            OnShowPreCondition();
                            Singleton<AppsTabDataManager>.GetInstance().OnResume();
                        }
                        break;
                    // Exit and any other event value fall through with no action.
                    case BPIEvent.Exit:
                    default:
                        break;
                }
            }
            catch (Exception x)
            {
                AppsCommonLogger.Debug(x.Message);
            }
            AppsCommonLogger.Debug("CompAppsTab::OnBPIEvent END");
        }
        /// <summary>
        /// Callback for VCONF_EDEN_CURRENT_TAB, registered in Run; it ignores its pointer arguments
        /// and reads the key's current string value.
        /// </summary>
        private void OnVconTabChangedEvent(IntPtr node, IntPtr userData)
        {
            try
            {
                string v = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB);
                AppsCommonLogger.Debug("OnVconTabChangedEvent current Tab is : " + v + ", AppsVersion: " + AppsCommonDefine.AppsVersion);

                if (v == CLASS_ID)
                {
                    // Entering the tab needs the default disclaimer agreed or B2B support.
                    // Otherwise it only logs, inTab_KPI stays false, and leaving later logs no
                    // leave-page.
                    if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                    {
                        AppsCommonLogger.Debug("User has not agreed the terms.");
                    }
                    else
                    {
                        AppsTabKPILogger.EnterPage("P01_MAIN");
                        inTab_KPI = true;
                        AppsCommonLogger.Debug("kpi EnterPage");
                        Singleton<AppsTabDataManager>.GetInstance().OnChangedToAppsTab();
                    }
                }
                else
                {
                    // Runs only after a recorded entry. It first attaches the list option to
                    // P01_MAIN, then leaves the page and clears both page names, so switching
                    // between two other tabs logs nothing more.
                    if (inTab_KPI)
                    {
                        UpdateKPIOption();
                        AppsTabKPILogger.LeavePage("");
                        AppsTabKPILogger.prePageName = "";
                        AppsTabKPILogger.curPageName = "";
                        inTab_KPI = false;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Asks AppsServiceManager to run the AppsTabMessageBoxPopupInfo service with a type and
        /// command parameter; the service's result comes back through TermsAgreementCallback.
        /// </summary>
        private void DisplayTermsAgreePopup()
        {
            AppsCommonLogger.Debug("");

            string command = "AppsTabMessageBoxPopupInfo";
            Dictionary<string, string> outputParams = new Dictionary<string, string>();
            outputParams["type"] = "51";
            outputParams["command"] = "AppsTabMessageBoxPopupInfo";
            Singleton<AppsServiceManager>.GetInstance().InvokeService(command, outputParams, TermsAgreementCallback);
        }

        /// <summary>
        /// Expects a string dictionary holding "button_clicked". Only the value "0" launches the
        /// disclaimer with the default launch type; a null result, another object type, a missing
        /// key or an empty value does nothing.
        /// </summary>
        private void TermsAgreementCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("");
                var result = obj as Dictionary<string, string>;
                if (result != null && result.TryGetValue("button_clicked", out var val))
                {
                    if (!string.IsNullOrEmpty(val))
                    {
                        if (val == "0")
                        {//Terms and Agreement
                            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.Default);
                        }
                    }
                }
            }
            catch (Exception e) { AppsCommonLogger.Debug("exception : " + e.Message); }
        }

        /// <summary>
        /// Clears the resume flag that OnBPIEvent checks before running the show path.
        /// </summary>
        private void OnHidePreCondition()
        {
            AppsCommonLogger.Debug("");

            CurrentState.IsResume = false;
        }

        /// <summary>
        /// Sets the resume flag so that later Show or Resume events skip
        /// AppsTabDataManager.OnResume until a hide clears it.
        /// </summary>
        private void OnShowPreCondition()
        {
            AppsCommonLogger.Debug("");

            CurrentState.IsResume = true;
        }

        public override void OnShow()
        {
            AppsCommonLogger.Debug("CompAppsTab::OnShow BEGIN");
            base.OnShow();
            AppsCommonLogger.Debug("CompAppsTab::OnShow END");
        }

        /// <summary>
        /// Builds a JsonData option for page P01_MAIN from the KPI list titles and the downloaded
        /// section count, then hands it to SetPageOptionD; the tab-change callback calls it just
        /// before LeavePage.
        /// </summary>
        public void UpdateKPIOption()
        {
            AppsCommonLogger.Debug("");
            try
            {
                int index = 0;  // number of the popular list
                string popularList = ""; // the list of the popular list
                string downloadOpenState = "false";
                int dataCount = 0; // number of the download list
                int categoryCount = 0; // number of the category list
                string categoryList = ""; // the list of the category list
                int NumCollectList = 0;
                string CollectList = "";
                // This count goes into da_sum. If reading it throws, the catch below logs the
                // message and no option is set.
                dataCount = WASAppListManager.Instance.downloadedCategory.sectionData0.Count;

                kpiInformation = AppsTabKPILogger.kpiListTitleInfo;
                // With no title info it returns before any option is built, and the caller still
                // logs the leave-page.
                if (kpiInformation == null)
                {
                    AppsCommonLogger.Debug("kpi info is null, can not get list information.");
                    return;
                }
                JsonData option = new JsonData();

                // category_sum counts every entry, including keys that only hit the default case.
                int num = kpiInformation.Count;
                option["category_sum"] = num.ToString();

                // The banner fields are always a count of 0 and an empty title list.
                int bannerNum = 0;
                option["banner_sum"] = bannerNum.ToString();
                option["banner_titles"] = "";

                // Example: entries RECOMMENDED=A, DOWNLOADED=B, GENRE=C and OTHER=D give
                // category_sum 4, ac_sum 2, ac_titles "A,B,", da_onoff "true", gc_sum 1 and
                // gc_titles "C,". Each title keeps a trailing comma, in dictionary enumeration
                // order.
                foreach (KeyValuePair<string, string> kv in kpiInformation)
                {
                    switch (kv.Key)
                    {
                        case "RECOMMENDED":
                        case "POPULAR_THIS_WEEK":
                        case "EDITORSCHOICE":
                        case "BESTAPPS":
                            index = index + 1;
                            popularList = popularList + kv.Value + ",";
                            break;
                        case "DOWNLOADED":
                            index = index + 1;
                            popularList = popularList + kv.Value + ",";
                            downloadOpenState = "true";
                            break;
                        case "GROUPCONTENT":
                        case "GENRE":
                            categoryCount = categoryCount + 1;
                            categoryList = categoryList + kv.Value + ",";
                            break;
                        default:
                            break;
                    }
                }

                option["ac_sum"] = index.ToString();
                option["ac_titles"] = popularList;

                option["da_onoff"] = downloadOpenState;
                option["da_sum"] = dataCount.ToString();

                option["gc_sum"] = categoryCount.ToString();
                option["gc_titles"] = categoryList;

                // The cg fields always carry 0 and an empty string.
                option["cg_sum"] = NumCollectList.ToString();
                option["cg_title"] = CollectList;

                AppsCommonLogger.Debug("option :" + option);
                AppsTabKPILogger.SetPageOptionD("P01_MAIN", option);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("e = " + e.Message);
            }
        }
        public override void OnHide()
        {
            AppsCommonLogger.Debug("CompAppsTab::OnHide BEGIN");
            base.OnHide();
            AppsCommonLogger.Debug("CompAppsTab::OnHide END");
        }

        /// <summary>
        /// Called whenever this compoent is selected.
        /// </summary>
        /// <param name="element"></param>
        public override void OnSelected(Element element)
        {
            AppsCommonLogger.Debug("CompAppsTab::OnSelected BEGIN");
            base.OnSelected(element);
            // After the base handling, it launches an app with the option focustotab=defaultrow,
            // the request the log line above describes.
            AppsCommonLogger.Debug(this.ID + " Selected, it needs to move focus to First row default tile.");

            Dictionary<string, string> options = new Dictionary<string, string>();
            options.Add("focustotab", "defaultrow");
            AppLauncher.LaunchApp("com.quavilor.tv.csfs", options);
            AppsCommonLogger.Debug("CompAppsTab::OnSelected END");
        }

        /// <summary>
        /// Execute Component Flow
        /// </summary>
        /// <param name="syncCount">sync count for screen sync</param>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("CompAppsTab.Run");

            try
            {
                AppsCommonLogger.Debug("Initialize for Apps Tab.");

                // Registers for CURRENT_PAGE changes in Vdb; the matching OnChangeValue overload
                // only logs the key and value.
                Singleton<Vdb>.GetInstance().RegisterListener(Vdb.StringKey.CURRENT_PAGE, this);
                BPIFactory.GetInstance().RegisterEvent(this);

                // Starts tab-change notifications. IsResume is then seeded from the current tab
                // state, so the first Show or Resume event is neither skipped nor run twice.
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB, OnVconTabChangedEvent, null);
                CurrentState.IsResume = AppsCommonFunction.Instance.IsAppsTabResumeState();

                Singleton<AppsTabDataManager>.GetInstance().Init();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.Message);
            }
            // base.Run is outside the try, so it still runs when any registration or the data
            // manager Init throws.
            base.Run();
        }

        /// <summary>
        /// Called once this component is selected.
        /// </summary>
        public override void OnExit()
        {
            // Calls base.OnExit first. The network-changed callback is removed only when the
            // CURRENT_PAGE config equals CLASS_ID, while the BPI unregistration always runs.
            AppsCommonLogger.Debug("CompAppsTab.OnExit");
            base.OnExit();

            string curPage;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_PAGE, out curPage);
            AppsCommonLogger.Debug("Current Page: " + curPage);

            if (curPage == CLASS_ID)
            {
                AppsDeviceInfo.Instance.RemoveNetworkChangedCB();
            }
            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        #region IChangeValue implementation

        /// <summary>
        /// OnChangeValue is called when database value is changed. <br/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
            AppsCommonLogger.Debug("OnChangeValue key:" + key);
            AppsCommonLogger.Debug("OnChangeValue value: " + value);
        }

        /// <summary>
        /// OnChangeValue is called when database value is changed. <br/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {

        }

        /// <summary>
        /// OnChangeValue is called when config value is changed. <br/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void OnChangeValue(string key, object value)
        {

        }

        #endregion

        public override bool WantToFocus(ref int priority)
        {
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Always declines to add sources and reports priority 0.
        /// </summary>
        public override bool WantToAddSource(ref int priority, string componentId)
        {
            priority = 0;
            return false;
        }

        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            base.AddSource(componentId, from);
        }

        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            base.AddSourceBG(componentId, from);
        }

        /// <summary>
        /// Always declines to add apps and reports priority 0.
        /// </summary>
        public override bool WantToAddApp(ref int priority, string storeId)
        {
            priority = 0;
            return false;
        }

        public override void AddApp(string storeId)
        {
            base.AddApp(storeId);
        }

        /// <summary>
        /// SwitchToMediaHome when apps category is not existing.
        /// </summary>
        private void SwitchToMediaHome()
        {
            AppsCommonLogger.Debug("");

            List<Component> components = new List<Component>();
            AppListManager.GetInstance().GetComponents("d/media.category", ref components);
            if (components.Count == 0)
            {
                AppsCommonLogger.Debug("d/media.category category has not created yet.");
                return;
            }

            try
            {
                BPIFactory.GetExtInstance()?.RequestLoadPage(components[0].Node);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
        }
    }

    /// <summary>
    /// Cache for the Apps tab control; it stores the instance id and the owning component.
    /// </summary>
    public class CompAppsTabCache : ComponentCache
    {
        public string InstanceID
        {
            get; set;
        }
        private Component parent;

        public CompAppsTabCache(Component component, string instanceId) : base(component)
        {
            AppsCommonLogger.Debug("CompAppsTabCache BEGIN");
            AppsCommonLogger.Debug("instanceId: " + instanceId);
            this.InstanceID = instanceId;
            parent = component;
            AppsCommonLogger.Debug("CompAppsTabCache END");
        }

        /// <summary>
        /// Reads the child ids stored under CLASS_ID from PreviewManager and records in
        /// AppsDeviceInfo.bAppsTabCacheExist whether any exist. It always returns true, whatever it
        /// found.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            AppsCommonLogger.Debug("CompAppsTabCache::GetItems BEGIN");
            items = PreviewManager.GetInstance().Childs(CompAppsTab.CLASS_ID);
            AppsCommonLogger.Debug("item count = " + items?.Length);
            for (int i = 0; i < items?.Length; i++)
            {
                AppsCommonLogger.Debug("item = " + items[i]);
            }
            // A null array makes items?.Length null, which is not equal to 0, so it takes the else
            // branch and sets the flag to true. An empty array sets it to false.
            if (items?.Length == 0)//there is no cache data in PreviewManager
            {
                AppsCommonLogger.Debug("There is no cache data in PreviewManager.");
                AppsDeviceInfo.Instance.bAppsTabCacheExist = false;
            }
            else
            {
                AppsCommonLogger.Debug("Already contain Apps Tab cache.");
                AppsDeviceInfo.Instance.bAppsTabCacheExist = true;
            }

            AppsCommonLogger.Debug("CompAppsTabCache::GetItems End");
            return true;
        }
    }

    /// <summary>
    /// The tab's single UI element; its UIJson is rebuilt on every Update.
    /// </summary>
    public class CompAppsTabElement : Element
    {
        public CompAppsTabElement(Entity parent, string json = null) : base(parent, json)
        {
            AppsCommonLogger.Debug("CompAppsTabElement BEGIN");
            AppsCommonLogger.Debug("CompAppsTabElement END");
        }

        /// <summary>
        /// Update each style of element.
        /// </summary>
        /// <returns></returns>
        public override void Update()
        {
            AppsCommonLogger.Debug("CompAppsTabElement::Update BEGIN");
            // The culture is refreshed first, so GetText returns the title in the current
            // language.
            AppsLanguageResources.UpdateCulture();
            JsonObject uiJson = new JsonObject
            {
                { "title", AppsLanguageResources.GetText("COM_SID_HOME_CEFEB_APPS") },
                { "type", "MultiTab" },
                { "unfocused_bg_icon", AppsResourceManager.GetImagePath() + "home_i_bg_tab_selected.webp" }
            };
            // UIJson holds the serialized object: the localized title, type MultiTab, and the
            // unselected background icon path built from the resource image folder.
            UIJson = AppsJsonNode.ToFullString(uiJson);
            AppsCommonLogger.Debug("CompAppsTabElement::Update END. UIJson = " + UIJson);


        }
    }
}
