/*
 * Keeps the apps tab's preview data in step with the home, downloaded-app and recommended-app data
 * held by other managers. Init runs once per session: it initialises the shared services, attaches
 * handlers to their change events, starts a home-data fetch and starts a repeating timer. When
 * home data is ready, a worker-thread task walks every category row of ATHomeViewModel.ContentList
 * and pushes tiles, sections and category data into ATPreviewManager. Download and recommendation
 * changes are moved to the main thread and add, refresh or remove just one row. The timer only
 * raises a flag, which a later resume or switch to the tab consumes to refetch.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.AppsCommon;
using IntPtr = System.IntPtr;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Singleton with a private constructor, so the single instance is reached through the
    /// Singleton base; all state below is shared by every caller and by the timer and worker
    /// threads.
    /// </summary>
    public class AppsTabDataManager : Singleton<AppsTabDataManager>
    {
        /// <summary>
        /// Stops Init from running its setup twice; OnExit clears it so a later Init attaches the
        /// event handlers again.
        /// </summary>
        bool bInit = false;
        /// <summary>
        /// Cleared only after the one-time sync and storage setup finishes without throwing, so a
        /// failed attempt is retried on the next switch to the tab.
        /// </summary>
        private bool bChangedToAppsTabFirstTime = true;
        private global::System.Timers.Timer timer;
        /// <summary>
        /// Set by the timer's Elapsed handler and cleared by RefreshAppsHomeDataEvery2Hours; the
        /// interval itself comes from AppsCommonDefine.TimeOfRefreshAppsTab.
        /// </summary>
        private bool IsOverTwoHours = false;

        private AppsTabDataManager()
        {
            AppsCommonLogger.Debug("AppsTabDataUtil Constructor");
        }

        public void ClearData()
        {
        }

        /// <summary>
        /// Runs the one-time setup; a second call returns at once until OnExit has reset bInit.
        /// </summary>
        public void Init()
        {
            if (bInit)
                return;

            AppsCommonLogger.Debug("Init");
            AppsCommonLogger.Debug("========================================");

            // Device info and the installing-app manager are initialised before the language
            // resources, KPI logger and event subscriptions that follow.
            AppsDeviceInfo.Instance.Init("Business Process");
            InstallingAppManager.Instance.Init("Business Process");

            if(AppsCommonFunction.IsLanguageChanged())
            {
                AppsLanguageResources.LoadAppsLanguageResource();
            }

            AppsTabKPILogger.Init();
            // A device-info change forces a full refetch through ForceRefreshAppsData.
            AppsDeviceInfo.Instance.OnChangedEvent += ForceRefreshAppsData;

            // While the default terms are not agreed on a non-B2B device, only the live TV banner
            // row is pushed to the preview now; UpdateAppsTabData skips the full list under the
            // same condition.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
            {
                AppsCommonLogger.Debug("User has not agreed the terms.");
                UpdateLiveTVBanner();
            }

            // These handlers are attached before FetchData is called, so events raised once the
            // fetch has started reach them.
            AppsHomeDataManager.Instance.OnHomeDataReadyEvent += OnHomeDataReady;
            WASAppListManager.Instance.OnDownloadedListChangedEvent += OnUpdateDownloadedList;
            RecommendedListManager.Instance.OnRecommendedDataChangedEvent += OnRecommendedDataChange;

            Singleton<ATHomeViewModel>.GetInstance().FetchData();

            // Set only after every step above has succeeded, so an exception earlier leaves Init
            // free to be tried again.
            bInit = true;

            AppsCommonLogger.Debug("========================================");
            // CreateTimer first stops any existing timer, so repeated Init calls never leave more
            // than one timer running.
            this.CreateTimer();
        }

        /// <summary>
        /// Resets bInit and detaches the four event handlers attached in Init; any exception is
        /// logged rather than thrown to the caller.
        /// </summary>
        public void OnExit()
        {
            try
            {
                bInit = false;
                AppsCommonLogger.Debug("OnExit");


                AppsDeviceInfo.Instance.OnChangedEvent -= ForceRefreshAppsData;
                AppsHomeDataManager.Instance.OnHomeDataReadyEvent -= OnHomeDataReady;
                WASAppListManager.Instance.OnDownloadedListChangedEvent -= OnUpdateDownloadedList;
                RecommendedListManager.Instance.OnRecommendedDataChangedEvent -= OnRecommendedDataChange;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Runs when home data is ready and hands the full rebuild to the worker thread, so the row
        /// walk in UpdateAppsTabData does not run on the thread that raised the event.
        /// </summary>
        private void OnHomeDataReady()
        {
            AppsCommonLogger.Debug("OnHomeDataReady");
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(new WorkerTask(obj => {
                AppsCommonLogger.Debug("Send to worker Thread.");

                UpdateAppsTabData();

                return null;
            }), null);
        }

        /// <summary>
        /// System.Timers.Timer repeats by default, so TimerTick sets the refresh flag once every
        /// interval until StopTimer is called.
        /// </summary>
        private void CreateTimer()
        {
            this.StopTimer();

            AppsCommonLogger.Debug("CreateTimer! ");
            timer = new global::System.Timers.Timer(AppsCommonDefine.TimeOfRefreshAppsTab);
            timer.Elapsed += new global::System.Timers.ElapsedEventHandler(TimerTick);
            timer.Start();
        }

        private void StopTimer()
        {
            AppsCommonLogger.Debug("StopTimer! ");
            if (timer != null)
            {
                timer.Stop();
                // Removing a new delegate instance works because delegate equality compares target
                // and method, so this detaches the handler added in CreateTimer.
                timer.Elapsed -= new global::System.Timers.ElapsedEventHandler(TimerTick);
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and only raises the flag; the refetch itself waits until
        /// the app resumes or the tab is shown.
        /// </summary>
        private void TimerTick(Object source, EventArgs e)
        {
            IsOverTwoHours = true;
        }

        /// <summary>
        /// Rebuilds the whole preview: it clears the content ID list, lets ATHomeViewModel prepare
        /// its rows, then for each row pushes each section's tiles and the section itself, then the
        /// category, and notifies by the category's instance ID. The child list and composite tab
        /// are refreshed once after all rows. It returns early without touching the preview while
        /// the terms gate is closed, and logs any exception instead of throwing.
        /// </summary>
        public void UpdateAppsTabData()
        {
            try
            {
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                {
                    AppsCommonLogger.Debug("User has not agreed the terms.");
                    return;
                }

                AppsCommonLogger.Debug("display full list");

                // Cleared first so the ID list is rebuilt from the rows pushed below.
                Singleton<ATPreviewManager>.GetInstance().ClearContentIdList();
                Singleton<ATHomeViewModel>.GetInstance().PrepareAppsTabData();
                foreach (KeyValuePair<string, ATContentRowViewModel> keyValuePair in Singleton<ATHomeViewModel>.GetInstance().ContentList)
                {
                    ATContentRowViewModel cateRowViewModel = keyValuePair.Value;

                    foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                    {
                        // Sections with no entry in TileDataDic get no tile push here but are
                        // still passed to SetCategoryDataToPM with the rest of SectionDataList.
                        if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];
                            // The tile list is pushed before its section, and the section call is
                            // given the same list.
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(tileList, true);
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                        }
                    }

                    Singleton<ATPreviewManager>.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                    Singleton<ATPreviewManager>.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                }

                //Update ChildList
                AppsCommonLogger.Debug("UpdateChildList ");
                // Done once after the loop rather than per row, so the child list is refreshed
                // from the full set of pushed rows.
                Singleton<ATPreviewManager>.GetInstance().UpdateChildList();

                ATCommonFunction.UpdateCompAppsTab();
                AppsCommonLogger.Debug("UpdateAppsTabData end.");

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Runs the same clear and finish steps as UpdateAppsTabData with no rows pushed in
        /// between.
        /// </summary>
        public void ClearContentChildWhileTermsNotReady()
        {
            AppsCommonLogger.Debug("Begin");
            Singleton<ATPreviewManager>.GetInstance().ClearContentIdList();
            Singleton<ATPreviewManager>.GetInstance().UpdateChildList();
            ATCommonFunction.UpdateCompAppsTab();
            AppsCommonLogger.Debug("end.");
        }

        /// <summary>
        /// On resume, refetches home data only if the timer has fired since the last refetch.
        /// </summary>
        public void OnResume()
        {
            AppsCommonLogger.Debug("OnResume");

            try
            {
                RefreshAppsHomeDataEvery2Hours();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Applies the timed refetch check, then runs the one-time setup on the first switch to the
        /// tab; an exception in either is logged.
        /// </summary>
        public void OnChangedToAppsTab()
        {
            AppsCommonLogger.Debug("OnChangedToAppsTab");

            try
            {
                RefreshAppsHomeDataEvery2Hours();
                IsFirstTimeEnterAppsTab();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Despite its name this returns nothing: on the first call that gets through without an
        /// exception it initialises and starts app sync and initialises storage, and later calls do
        /// nothing.
        /// </summary>
        private void IsFirstTimeEnterAppsTab()
        {
            try
            {
                if (bChangedToAppsTabFirstTime)
                {
                    AppsCommonLogger.Debug("It's FirstTimeEnterAppsTab");

                    AppSyncManager.Init();
                    AppSyncManager.StartSync();
                    StorageWrapper.Instance.Init();

                    bChangedToAppsTabFirstTime = false;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Refetches only when the timer flag is set. For example, if the timer fires once and the
        /// tab is then shown twice, the first call clears the flag and calls FetchData and the
        /// second does nothing. The flag is cleared before FetchData, so a failing fetch is not
        /// retried until the next tick.
        /// </summary>
        public void RefreshAppsHomeDataEvery2Hours()
        {
            try
            {
                AppsCommonLogger.Debug("UpdateAppsHomeDataByTimeStamp");
                if (this.IsOverTwoHours)
                {
                    this.IsOverTwoHours = false;
                    Singleton<ATHomeViewModel>.GetInstance().FetchData();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Handler for device-info changes: when the terms gate is closed it first queues the live
        /// TV banner update on the main thread, then in every case resets the stored ETag, rebuilds
        /// the HTTP parameters and refetches.
        /// </summary>
        private void ForceRefreshAppsData()
        {
            AppsCommonLogger.Debug("ForceRefreshAppsData");

            try
            {
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                {
                    AppsCommonLogger.Debug("User has not agreed the terms.");
                    OnUpdateATPreviewGuide();
                }

                // The reset comes before SetHttpParm so the parameters are rebuilt after the
                // stored ETag has been overwritten.
                AppsCommonServerAPI.GetInstance().EtagValue = "";
                AppsCommonServerAPI.GetInstance().SetHttpParm();
                Singleton<ATHomeViewModel>.GetInstance().FetchData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
            
        }

        /// <summary>
        /// Same row walk as UpdateAppsTabData, but the rows come from LoadLiveTVBanner instead of
        /// PrepareAppsTabData and there is no terms check, since Init calls it exactly when the
        /// terms are not agreed.
        /// </summary>
        private void UpdateLiveTVBanner()
        {
            AppsCommonLogger.Debug("");
            try
            {
                Singleton<ATPreviewManager>.GetInstance().ClearContentIdList();
                Singleton<ATHomeViewModel>.GetInstance().LoadLiveTVBanner();

                foreach (KeyValuePair<string, ATContentRowViewModel> keyValuePair in Singleton<ATHomeViewModel>.GetInstance().ContentList)
                {
                    AppsCommonLogger.Debug(" keyValuePair.Key : " + keyValuePair.Key);
                    ATContentRowViewModel cateRowViewModel = keyValuePair.Value;

                    foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                    {
                        AppsCommonLogger.Debug("sectionData.InstanceID : " + sectionData.InstanceID);
                        if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(tileList, true);
                            Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                        }
                    }

                    Singleton<ATPreviewManager>.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                    Singleton<ATPreviewManager>.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                }

                //Update ChildList
                AppsCommonLogger.Debug("UpdateChildList ");
                Singleton<ATPreviewManager>.GetInstance().UpdateChildList();
                ATCommonFunction.UpdateCompAppsTab();
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception : " + ex.ToString());
            }

            AppsCommonLogger.Debug("end");
        }

        /// <summary>
        /// Queues work on the main thread that refreshes the live TV banner row: the tiles of
        /// section ATLIVETVBANNER-0 are replaced with the single tile from GetTVBannerTileData and
        /// the row is pushed again.
        /// </summary>
        private void OnUpdateATPreviewGuide()
        {
            AppsCommonLogger.Debug("");
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>(s =>
                {
                    AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : OnUpdateATPreviewGuide");
                    ATContentRowViewModel cateRowViewModel = null;
                    Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue("ATLIVETVBANNER", out cateRowViewModel);
                    AppsCommonLogger.Debug("cateRowViewModel : " + cateRowViewModel?.ToString());

                    if(cateRowViewModel != null)
                    {
                        SectionData ret = cateRowViewModel.SectionDataList.Find(section => section.InstanceID == "ATLIVETVBANNER-0");
                        AppsCommonLogger.Debug("ret : " + ret);
                        if (ret != null)
                        {
                            AppsCommonLogger.Debug("ret.InstanceID : " + ret.InstanceID);
                            List<TileData> tileList = cateRowViewModel.TileDataDic[ret.InstanceID];
                            if(tileList != null)
                            {
                                // The list is cleared and refilled in place, so the same list
                                // object stored in TileDataDic now holds only the new banner tile.
                                tileList.Clear();

                                TileData tileData = Singleton<ATHomeViewModel>.GetInstance().GetTVBannerTileData();
                                tileList.Add(tileData);
                            }
                        }
                    }
                    
                    // Called even when the banner row was not found; UpdateAppsTabCategory then
                    // finds no row and pushes nothing.
                    this.UpdateAppsTabCategory("ATLIVETVBANNER");
                    AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : OnUpdateATPreviewGuide");
                }, null, true);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Raised when the downloaded-app list changes; the row update is queued on the main
        /// thread.
        /// </summary>
        private void OnUpdateDownloadedList()
        {
            AppsCommonLogger.Debug("OnUpdateDownloadedList");

            Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>(s =>
            {
                AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : OnUpdateDownloadedList");
                AppsCommonLogger.Debug("update Downloaded list");
                UpdateDownloadCategroy("DOWNLOADED");
                AppsCommonLogger.Debug("update Downloaded list end.");
                AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : OnUpdateDownloadedList");
            }, null, true);
        }

        /// <summary>
        /// Raised when recommendation data changes; the row update is queued on the main thread.
        /// </summary>
        private void OnRecommendedDataChange()
        {
            AppsCommonLogger.Debug("");
            Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>(s =>
            {
                AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# start,  function : OnRecommendedDataChange");
                AppsCommonLogger.Debug("update Recommended list");
                UpdateRecommendedCategory("RECOMMENDED");
                AppsCommonLogger.Debug("update Recommended list end.");
                AppsCommonLogger.Debug("Debug for #SendTaskToMainThread# end,  function : OnRecommendedDataChange");
            }, null, true);
        }

        /// <summary>
        /// When both recommended sections are empty, the row is removed and its KPI entries
        /// dropped, and the remaining list indices are renumbered from 1. Otherwise AddCategory
        /// adds or refreshes the row.
        /// </summary>
        private void UpdateRecommendedCategory(string categoryId)
        {
            AppsCommonLogger.Debug("");
            if (RecommendedListManager.Instance.recommendedCategory.sectionData0.Count == 0
                && RecommendedListManager.Instance.recommendedCategory.sectionData1.Count == 0)
            {
                AppsCommonLogger.Debug("Remove recommended list");
                this.RemoveCategory(categoryId);

                /*Reduced one KPI category due to no data found*/
                int count = 0;
                if (AppsTabKPILogger.kpiListTitleInfo.ContainsKey("RECOMMENDED"))
                {
                    AppsTabKPILogger.kpiListTitleInfo.Remove("RECOMMENDED");
                }

                if (AppsTabKPILogger.kpiListIndexInfo.ContainsKey("RECOMMENDED"))
                {
                    AppsTabKPILogger.kpiListIndexInfo.Remove("RECOMMENDED");
                    // Renumbers in dictionary enumeration order: for instance A=1, RECOMMENDED=2,
                    // B=3 becomes A=1, B=2 once RECOMMENDED is removed.
                    foreach (KeyValuePair<string, int> keyValuePair in AppsTabKPILogger.kpiListIndexInfo)
                    {
                        count++;
                        AppsTabKPILogger.kpiListIndexInfo[keyValuePair.Key] = count;
                        AppsCommonLogger.Debug("list:" + keyValuePair.Key + " listIndex:" + count.ToString());
                    }
                }
                
            }
            else
            {
                AddCategory(categoryId);
            }
        }

        /// <summary>
        /// Brings an existing recommended row in line with the manager's two section lists and then
        /// pushes that row. Each of the two sections is removed when its source list is empty and
        /// added when missing. For example, with sectionData0 empty and sectionData1 holding three
        /// apps, RECOMMENDED-0 is removed and RECOMMENDED-1 is kept or added. A missing row is a
        /// no-op.
        /// </summary>
        private void UpdateCategoryWhileVMExists(string categoryId)
        {
            AppsCommonLogger.Debug("");

            try
            {
                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Debug("cateRowViewModel : " + cateRowViewModel?.ToString());

                if (cateRowViewModel != null)
                {
                    AppsCommonLogger.Debug("cateRowViewModel.SectionDataList.Count : " + cateRowViewModel.SectionDataList.Count.ToString());

                    if (RecommendedListManager.Instance.recommendedCategory.sectionData0.Count == 0)
                    {
                        AppsCommonLogger.Debug("remove RECOMMENDED-0");
                        this.RemoveSection(0, categoryId, cateRowViewModel);
                    }
                    else
                    {
                        this.AddSection(0, categoryId, cateRowViewModel);
                    }

                    if (RecommendedListManager.Instance.recommendedCategory.sectionData1.Count == 0)
                    {
                        AppsCommonLogger.Debug("remove RECOMMENDED-1");
                        this.RemoveSection(1, categoryId, cateRowViewModel);
                    }
                    else
                    {
                        this.AddSection(1, categoryId, cateRowViewModel);
                    }

                    AppsCommonLogger.Debug("cateRowViewModel.SectionDataList.Count : " + cateRowViewModel.SectionDataList.Count.ToString());
                    this.UpdateAppsTabCategory(categoryId);
                    AppsCommonLogger.Debug("end");
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Finds the section whose ID is categoryId plus "-" plus index and drops it from both
        /// SectionDataList and TileDataDic, so the two stay paired; a missing section or row does
        /// nothing.
        /// </summary>
        private void RemoveSection(int index, string categoryId, ATContentRowViewModel cateRowViewModel)
        {
            try
            {
                AppsCommonLogger.Debug("");
                if(cateRowViewModel == null)
                {
                    AppsCommonLogger.Debug("cateRowViewModel is null, just return.");
                    return;
                }

                SectionData ret = cateRowViewModel.SectionDataList.Find(section => section.InstanceID == categoryId + "-" + index.ToString());
                AppsCommonLogger.Debug("ret : " + ret);
                if (ret != null)
                {
                    cateRowViewModel.SectionDataList.Remove(ret);
                    cateRowViewModel.TileDataDic.Remove(ret.InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Adds the section with ID categoryId plus "-" plus index only when it is not already
        /// present, so an existing section keeps whatever tile list it already has.
        /// </summary>
        private void AddSection(int index, string categoryId, ATContentRowViewModel cateRowViewModel)
        {
            try
            {
                AppsCommonLogger.Debug("");
                if (cateRowViewModel == null)
                {
                    AppsCommonLogger.Debug("cateRowViewModel is null, just return.");
                    return;
                }

                SectionData ret = cateRowViewModel.SectionDataList.Find(section => section.InstanceID == categoryId + "-" + index.ToString());
                AppsCommonLogger.Debug("ret : " + ret);
                if (ret == null)
                {
                    AppsCommonLogger.Debug("add RECOMMENDED-"+ index.ToString());
                    ret = new SectionData();
                    ret.title = (index == 0) ? AppsLanguageResources.GetText("TV_SID_RECOMMENDED_ABBR_W9") : RecommendedListManager.Instance.recommendedCategory.sectionTitle1;
                    ret.InstanceID = categoryId + "-" + index.ToString();
                    // Math.Min keeps the insert position in range. Adding index 1 to an empty list
                    // inserts at 0, and adding index 0 ahead of an existing RECOMMENDED-1 puts it
                    // first.
                    cateRowViewModel.SectionDataList.Insert(Math.Min(index, cateRowViewModel.SectionDataList.Count), ret);

                    switch (index)
                    {
                        case 0:
                            // The dictionary stores a reference to the manager's list, so later
                            // changes to that list show in this row's tiles. Callers pass only 0
                            // or 1 here.
                            cateRowViewModel.TileDataDic.Add(ret.InstanceID, RecommendedListManager.Instance.recommendedCategory.sectionData0);
                            break;
                        case 1:
                            cateRowViewModel.TileDataDic.Add(ret.InstanceID, RecommendedListManager.Instance.recommendedCategory.sectionData1);
                            break;
                    }
                    AppsCommonLogger.Debug("cateRowViewModel.TileDataDic.Count = " + cateRowViewModel.TileDataDic.Count.ToString());
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Pushes a single row's sections, tiles and category and notifies it. Unlike
        /// UpdateAppsTabData, it does not clear the content ID list or refresh the child list, and
        /// it skips null tile lists.
        /// </summary>
        private void UpdateAppsTabCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Debug("UpdateAppsTabCategory: " + categoryId);

                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);

                if (cateRowViewModel != null)
                {
                    foreach (SectionData sectionData in cateRowViewModel.SectionDataList)
                    {
                        if (cateRowViewModel.TileDataDic.ContainsKey(sectionData.InstanceID))
                        {
                            List<TileData> tileList = cateRowViewModel.TileDataDic[sectionData.InstanceID];
                            AppsCommonLogger.Debug("tileList.Count : " + tileList?.Count);

                            if (tileList != null)
                            {
                                Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(tileList, true);
                                Singleton<ATPreviewManager>.GetInstance().SetModelDataToPM(sectionData, true, tileList);
                            }
                        }
                    }

                    Singleton<ATPreviewManager>.GetInstance().SetCategoryDataToPM(cateRowViewModel.CategoryData, cateRowViewModel.SectionDataList);
                    Singleton<ATPreviewManager>.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// The downloaded row follows sectionData0 alone. When it is empty the row and its KPI
        /// title are removed; otherwise the row is added or refreshed and the KPI title is
        /// registered from sectionTitle0 if not already present.
        /// </summary>
        private void UpdateDownloadCategroy(string categoryId)
        {
            AppsCommonLogger.Debug("downloadedCategory.sectionData0.Count: " + WASAppListManager.Instance.downloadedCategory.sectionData0.Count.ToString());
            if (WASAppListManager.Instance.downloadedCategory.sectionData0.Count == 0)
            {
                AppsCommonLogger.Debug("download category has no data. need remove this category.");
                this.RemoveCategory("DOWNLOADED");
                if (AppsTabKPILogger.kpiListTitleInfo.ContainsKey("DOWNLOADED"))
                    AppsTabKPILogger.kpiListTitleInfo.Remove("DOWNLOADED");
            }
            else
            {
                this.AddCategory("DOWNLOADED");
                if (!AppsTabKPILogger.kpiListTitleInfo.ContainsKey("DOWNLOADED"))
                    AppsTabKPILogger.kpiListTitleInfo.Add("DOWNLOADED", WASAppListManager.Instance.downloadedCategory.sectionTitle0);
            }
        }

        /// <summary>
        /// Removes a category row entirely. It empties its sections and tiles, drops it from
        /// ContentList and the preview manager, notifies, removes its child list by ComponentID,
        /// and then refreshes the child list and the composite tab. An unknown ID does nothing.
        /// </summary>
        private void RemoveCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Debug("RemoveCategory: " + categoryId);
                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);
                AppsCommonLogger.Debug("cateRowViewModel: " + cateRowViewModel?.ToString());
                if (cateRowViewModel != null)
                {
                    SectionData ret = cateRowViewModel.SectionDataList.Find(section => section.InstanceID == categoryId);
                    AppsCommonLogger.Debug("ret : " + ret);

                    // The row object is emptied as well as detached, so its section list and tile
                    // dictionary stay consistent with each other.
                    cateRowViewModel.SectionDataList.Clear();
                    cateRowViewModel.TileDataDic.Clear();

                    if(Singleton<ATHomeViewModel>.GetInstance().ContentList.ContainsKey(categoryId))
                    {
                        AppsCommonLogger.Debug("Remove from ContentList");
                        Singleton<ATHomeViewModel>.GetInstance().ContentList.Remove(categoryId);
                        Singleton<ATPreviewManager>.GetInstance().Remove(cateRowViewModel.CategoryData.InstanceID, false);
                    }


                    // These steps use the row object found earlier, which stays usable after its
                    // removal from ContentList.
                    Singleton<ATPreviewManager>.GetInstance().Notify(cateRowViewModel.CategoryData.InstanceID);
                    Singleton<ATPreviewManager>.GetInstance().RemoveChildList(cateRowViewModel.CategoryData.ComponentID);
                    Singleton<ATPreviewManager>.GetInstance().UpdateChildList();
                    ATCommonFunction.UpdateCompAppsTab();
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// When the row is not yet in ContentList, the whole tab is rebuilt through
        /// UpdateAppsTabData, which is still subject to the terms gate. When the row exists, only
        /// that row is updated by ID, and IDs other than RECOMMENDED and DOWNLOADED get no update.
        /// </summary>
        private void AddCategory(string categoryId)
        {
            try
            {
                AppsCommonLogger.Debug("AddCategory: " + categoryId);
                ATContentRowViewModel cateRowViewModel = null;
                Singleton<ATHomeViewModel>.GetInstance().ContentList.TryGetValue(categoryId, out cateRowViewModel);

                if (cateRowViewModel == null)
                {
                    this.UpdateAppsTabData();
                }
                else
                {
                    AppsCommonLogger.Debug(categoryId +" ViewModel exits, just update data.");
                    switch (categoryId)
                    {
                        case "RECOMMENDED":
                            this.UpdateCategoryWhileVMExists(categoryId);
                            break;
                        case "DOWNLOADED":
                            this.UpdateAppsTabCategory("DOWNLOADED");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }
    }
}
