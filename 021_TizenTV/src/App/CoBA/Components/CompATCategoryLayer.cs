/*
 * Drives one category layer of the apps tab. On Run it builds a single element from the
 * PreviewManager data stored under its instance ID, wires a child list through a ComponentControl
 * and registers for content status updates, all of which OnExit undoes. OnUpdate refreshes that
 * data and reloads the children on the main thread when a change arrives for the same ID. Child
 * events and moves feed KPI event logs, and for children whose instance ID contains DOWNLOADED-0,
 * focus stores the app ID and position that a later long-press menu log reads back. Reordering
 * downloaded apps also rewrites the PreviewManager child order and a comma-separated cache of app
 * IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Core.PreviewManager;
using Tizen.TV.Service.AppsCommon;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsTab;

using Tizen.TV.DownloadableApplications;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components

{
    class CompATCategoryLayer : Component, IContentStatusListener
    {
        /// <summary>
        /// Passed to the base constructor as the class ID; CompATCategoryList also builds its
        /// children's component IDs from it, so changing it changes those IDs.
        /// </summary>
        public static readonly string CLASS_ID = "d/apps.tab.content.layer"/*to be referred, don't modify*/;
        private CompATCategoryLayerList LayerList;
        /// <summary>
        /// Shared PreviewManager from GetInstance, which holds the JSON data and child lists keyed
        /// by instance ID that this layer reads.
        /// </summary>
        private PreviewManager pm = PreviewManager.GetInstance();

        public CompATCategoryLayer(Component parent, string instanceId)
            : base(parent, CompATCategoryLayer.CLASS_ID, instanceId)
        {
        }
        /// <summary>
        /// Factory taking the same arguments as the constructor and returning the new layer typed
        /// as its base Component.
        /// </summary>
        public static Component Alloc(Component parent,string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId);
            Component comp = new CompATCategoryLayer(parent, instanceId);
            AppsCommonLogger.Debug("comp.InstanceID = " + comp?.InstanceID);
            return comp;
        }

        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("Run : " + InstanceID + " / " + syncCount);

            // The list and the control built from it are created anew on every Run; OnExit
            // disposes the list and drops the control.
            LayerList = new CompATCategoryLayerList(this, InstanceID);
            LayerList.InstanceID = InstanceID;

            this.Elements = new Element[1]{
                new CompATCategoryLayerElement(this, pm.Data(InstanceID))
            };

            this.CurrentElement = Elements?[0];

            AppsCommonLogger.Debug("normal category");
            m_control = new ComponentControl(this, LayerList);

            // From here OnUpdate can be called for this instance ID; OnExit removes the
            // registration before tearing anything down.
            pm.RegisterContentStatusListener(this, InstanceID);
            
            if(InstanceID == "DOWNLOADED-0")
            {
                AppsCommonLogger.Debug("Download category");
            }

            try
            {
                if (this.CurrentElement != null)
                {
                    // Assigns the same data the element was constructed with, inside a try so a
                    // failure in the UIJson setter is only logged and base.Run still runs.
                    this.CurrentElement.UIJson = pm.Data(InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
            
            base.Run(syncCount);
        }
        public override void OnShow()
        {
            try
            {
                AppsCommonLogger.Debug("OnShow " + ID + ",AppsVersion :" + AppsCommonDefine.AppsVersion);
                base.OnShow();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }

        }

        public override void OnHide()
        {
            AppsCommonLogger.Debug("OnHide " + ID);
            base.OnHide();
        }

        public override void OnExit()
        {
            // Unregisters first so no OnUpdate arrives while the elements and control are being
            // set to null below.
            pm.UnregisterContentStatusListener(this, InstanceID);
            base.OnExit();
            AppsCommonLogger.Debug("OnExit : " + InstanceID);
            if (LayerList != null)
                LayerList.Dispose();

            this.Elements = null;
            this.CurrentElement = null;
            m_control = null;
        }


        public void OnUpdate(String id)
        {
            AppsCommonLogger.Debug("OnUpdate id:" + id + ", InstanceID: "+InstanceID);
            // Any ID other than this layer's own instance ID is ignored.
            if (id != InstanceID)
            {
                return;
            }
            
            if (this.CurrentElement != null)
            {
                this.CurrentElement.UIJson = pm.Data(InstanceID); //Update layer data
            }
            // The UIJson refresh happens on the calling thread, while ReloadChild and UpdateAll
            // are queued to the main thread; the lambda ignores its argument, so null is passed.
            ATThreadManager.GetInstance().SendTaskToMainThread<FSEventManager.Object>((o) =>
            {
                ReloadChild();
                this.UpdateAll();
            }, null); //Reload & Update all
        }
        
        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            /*Component process*/
            AppsCommonLogger.Debug(FSLogger.GetEnumName(type) + ", comp : " + comp + ", InstanceID :" + comp.InstanceID+ ",comp.ID : " + comp.ID);
            base.OnChildEvent(type, comp);

            // Focus on a child whose instance ID contains GENRE-0-1000000025 logs GENREFOCUSED
            // with the current count of kpiListIndexInfo, as a string, as the category position.
            if (comp.InstanceID != null && comp.InstanceID.Contains("GENRE-0-1000000025")
                && type == ChildEvent.Focused
                )
            {
                AppsCommonLogger.Debug("EV042 GENREFOCUSED:" + AppsTabKPILogger.kpiListIndexInfo.Count);

                int categoryPosition = AppsTabKPILogger.kpiListIndexInfo.Count;

                JsonObject keyValues = new JsonObject();
                keyValues["categoryposition"] = categoryPosition.ToString();
                AppsTabKPILogger.AddEventLog("GENREFOCUSED", keyValues);

            }

            // The switch below handles only children of the downloaded-apps category, matched by
            // substring.
            if (comp.InstanceID != null && comp.InstanceID.Contains("DOWNLOADED-0"))
            {
                switch (type)
                {
                    case ChildEvent.Add:
                        {
                                OnAddChild(comp);
                        }
                    break;

                    case ChildEvent.Focused:
                    {
                        Element element = comp.CurrentElement;
                        if (element == null) break;
                        AppsCommonLogger.Debug("element.UIJson :"+element.UIJson);
                        // Stores the focused app's extra_app_id and
                        // content_detail.content_position in static AppsTabKPILogger fields; a
                        // missing key stores null.
                        JsonObject rootNode = JsonNode.Parse(element.UIJson)!.AsObject();
                        if (rootNode == null) break;
                        AppsTabKPILogger.appid = rootNode["extra_app_id"]?.ToFullString();
                        AppsTabKPILogger.appposition = rootNode["content_detail"]?["content_position"]?.ToFullString();                  
                        break;
                    }

                    case ChildEvent.Menu:
                    {
                        AppsCommonLogger.Debug("LongMenu show");
                        JsonObject keyValues = new JsonObject();

                        // Reads the values stored by the last Focused case above, so the LONGPRESS
                        // log describes the most recently focused downloaded app.
                        keyValues["appid"] = AppsTabKPILogger.appid; 
                        keyValues["appposition"] = AppsTabKPILogger.appposition;
                        // ssostatus is n when GetSSOLoginState returns 0 and y for any other
                        // value.
                        if (SSOWrapper.GetSSOLoginState() == 0)
                        {
                            keyValues["ssostatus"] = "n";
                        }
                        else
                        {
                            keyValues["ssostatus"] = "y";
                        }
                                              
                        AppsTabKPILogger.AddEventLog("LONGPRESS", keyValues);
                        break;
                    }
                }

            }
        }

        private void OnAddChild(Component comp)
        {
            AppsCommonLogger.Debug("InstanceID :" + comp?.InstanceID+", comp.ID :"+comp?.ID);

            if (comp != null && comp.InstanceID != null && comp.InstanceID.Contains("DOWNLOADED-0"))
            {
                // Only downloaded-app children get the menu attached, while every non-null child
                // gets UpdateElements.
                ATLauncherCommon.AttachMenu(comp);
            }

            comp?.UpdateElements();
        }

        public override void OnMove(int from, int to)
        {
            AppsCommonLogger.Debug("OnMove from:" + from + " , to:" + to); 
            // A move to the same index logs nothing and leaves both the component order and the
            // cached order unchanged.
            if (from == to)
            {
                AppsCommonLogger.Debug("the order doesn't change,just return.");
                return;
            }

            int position = 0;
            string type = "";
            int index = 0;
            // The moved component is read at index from before base.OnMove reorders the list.
            Component comp = m_control.listComponent[from];
            AppsCommonLogger.Debug("InstanceID :" + comp?.InstanceID + ", comp.ID :" + comp?.ID);
            string appid = "";
            Element element = comp?.CurrentElement;
            if (element != null)
            {
                    var rootNode = JsonNode.Parse(element?.UIJson)!.AsObject();
                    if (rootNode != null)
                    {
                        appid = rootNode["extra_app_id"]?.ToFullString();     
                    }
            }

            JsonObject keyValues = new JsonObject();
            keyValues["appid"] = appid;
            // Positions are logged one-based: a move from 0 to 2 logs apppositionbefore 1 and
            // apppositionafter 3.
            keyValues["apppositionbefore"] = (from +1).ToString();
            keyValues["apppositionafter"] =  (to + 1).ToString();
            AppsTabKPILogger.AddEventLog("SETTINGSMOVE", keyValues);

            comp?.SetStatus(Status.NORMAL);
            comp?.PositionIndex(ref position, ref type, ref index);
            base.OnMove(from, to);

            // For downloaded apps the order is also stored: the first child of
            // CategoryID_Content_DOWNLOADED names the page whose child list is reordered with the
            // same from and to, cached, written back through ATPreviewManager and announced with
            // Notify.
            if (comp != null && comp.InstanceID != null && comp.InstanceID.Contains("DOWNLOADED-0"))
            {
                string[] pageData = PreviewManager.GetInstance().Childs("CategoryID_Content_DOWNLOADED");
                if (pageData != null)
                {
                    AppsCommonLogger.Debug("curData[0] :" + pageData[0]);
                    string[] curData = PreviewManager.GetInstance().Childs(pageData[0]);

                    var reOrderList = curData?.ToList();
                    List<string> newOrder = Swap(reOrderList, from, to);
                    if (newOrder != null)
                    {
                        SaveNewOrderToCache(newOrder);
                        ATPreviewManager.GetInstance().SetChilds(pageData[0], newOrder, true);
                        ATPreviewManager.GetInstance().Notify("CategoryID_Content_DOWNLOADED");
                    }
                }
            }
        }

        /// <summary>
        /// Logs the count and each entry of a list; a null list is logged and nothing else happens.
        /// </summary>
        private void PrintChild(List<string> list)
        {
            if (list == null)
            {
                AppsCommonLogger.Debug("list is null, just return");
                return;
            }

            AppsCommonLogger.Debug("list :" + list.Count);
            foreach (string child in list)
            {
                AppsCommonLogger.Debug("child :" + child);
            }
        }

        /// <summary>
        /// Moves rather than swaps: the item at from is removed and reinserted at to, shifting the
        /// items in between. For [A,B,C,D] with from 0 and to 2 the result is [B,C,A,D]. The list
        /// passed in is changed and returned, and both indexes must be valid for it.
        /// </summary>
        private List<string> Swap(List<string> list, int from, int to)
        {
            if (list == null)
            {
                AppsCommonLogger.Debug("list is null, just return");
                return null;
            }

            string swapItem = list[from];
            list.RemoveAt(from);
            list.Insert(to, swapItem);
            return list;
        }

        public void SaveNewOrderToCache(List<string> list)
        {
            if (list == null)
            {
                AppsCommonLogger.Debug("list is null, just return");
                return;
            }

            List<string> orderedAppIds = new List<string>();

            string prefixToRemove = "DOWNLOADED-0-";

            foreach (string item in list)
            {
                // Drops the first 13 characters, the length of DOWNLOADED-0-, to leave the app ID.
                var appId = item.Substring(prefixToRemove.Length);

                if (!orderedAppIds.Contains(appId))
                {
                    // Inserting at the front reverses the order and keeps only the first
                    // occurrence of each ID: DOWNLOADED-0-a, DOWNLOADED-0-b, DOWNLOADED-0-a gives
                    // b,a.
                    orderedAppIds.Insert(0, appId);
                }
            }

            string stringToSave = string.Join(",", orderedAppIds);
            AppsCommonLogger.Debug("orderedAppIds :" + stringToSave);
            // The comma-separated IDs replace whatever was stored under DB_APPSTORE_APP_CACHE.
            VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, stringToSave);
        }

    }
        
}
