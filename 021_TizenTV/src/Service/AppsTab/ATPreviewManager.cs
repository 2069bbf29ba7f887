using System;
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Wraps the shared PreviewManager and keeps the ordered child list of the "d/apps.tab" node.
    /// Every row added to the tab is recorded here, so the list can be sent back in one call.
    /// </summary>
    public class ATPreviewManager : Singleton<ATPreviewManager>
    {
        /// <summary>
        /// Starts empty, so ClearContentIdList must run before the first AddToContentIDList.
        /// Inserting at Count - 1 needs at least one entry.
        /// </summary>
        private List<string> contentIdList = new List<string>();
        PreviewManager pm = PreviewManager.GetInstance();

        private ATPreviewManager()
        {
            AppsCommonLogger.Debug("LPPreviewManager Constructor");
        }

        /// <summary>
        /// Set data to PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <param name="key">preview key</param>
        /// <param name="value">preview value</param>
        public void Set(string id, string key, string value)
        {
            AppsCommonLogger.Debug("Set data to PM, id: " + id + ", key: " + key + " , value: " + value);
            // A blank id is only logged and dropped. Nothing is sent, and the call is never saved.
            if (string.IsNullOrWhiteSpace(id))
            {
                AppsCommonLogger.Debug("id IsNullOrWhiteSpace");
                return;
            }
            pm.Set(id, key, value, false);
        }

        /// <summary>
        /// Set data to PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <param name="values">preview values</param>
        public void Set(string id, string values)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                AppsCommonLogger.Debug("id IsNullOrWhiteSpace");
                return;
            }
            pm.Set(id, values, false);
        }

        /// <summary>
        /// Set child list data to PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <param name="childList">child list data</param>
        public void SetChilds(string id, List<string> childList)
        {
            // Failures are logged and swallowed, so callers never see an exception. Child lists
            // sent from here are always saved.
            try
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    AppsCommonLogger.Debug("id IsNullOrWhiteSpace");
                }
                else
                {
                    // Duplicates are removed before sending. A null list sends nothing.
                    List<string> noDuplicatelist = RemoveDuplicated(childList);
                    if (noDuplicatelist != null)
                    {
                        pm.SetChilds(id, noDuplicatelist, true);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("noDuplicatelist is null.");
                    }
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Keeps the first occurrence of each id and the original order, e.g. [a, b, a, c] becomes
        /// [a, b, c]. Returns null for a null list or on an exception, and callers then send
        /// nothing.
        /// </summary>
        private List<string> RemoveDuplicated(List<string> childList)
        {
            if (childList == null)
            {
                return null;
            }
            try
            {
                List<string> noDuplicatedlist = new List<string>();
                foreach (string child in childList)
                {
                    if (!noDuplicatedlist.Exists(delegate(string x)
                    {
                        return x.Equals(child);
                    }))
                    {
                        noDuplicatedlist.Add(child);
                    }
                }
                AppsCommonLogger.Debug("childList.Count = " + childList.Count + ",after remove duplicated, Count = " + noDuplicatedlist.Count);
                return noDuplicatedlist;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
                return null;
            }

        }

        /// <summary>
        /// Notify preview
        /// </summary>
        /// <param name="id"></param>
        public void Notify(string id)
        {
            AppsCommonLogger.Debug("Notify, id : " + id);
            pm.Notify(id);
        }

        /// <summary>
        /// Set AT CategoryData to PM
        /// </summary>
        /// <param name="categoryData">categoryData</param>
        /// <param name="childList">childList, no child list is set if it is null.</param>
        public void SetCategoryDataToPM(ATBaseModel categoryData, List<string> childList = null)
        {
            // The data goes to PM first, then the row's component id joins the tab's content list.
            // The tab itself only changes on the next UpdateChildList.
            SetModelDataToPM(categoryData, true, childList);
            AddToContentIDList(Component.ComponentID(categoryData.ClassID, categoryData.InstanceID));
        }

        /// <summary>
        /// Set AT CategoryData to PM
        /// </summary>
        /// <param name="categoryData">categoryData</param>
        /// <param name="childList"></param>
        public void SetCategoryDataToPM(ATBaseModel categoryData, List<SectionData> childList)
        {
            AppsCommonLogger.Debug("SetCategoryDataToPM, childList.Count = " + childList?.Count);
            // A null or empty section list sends no child list at all, rather than an empty one.
            if (childList != null && childList.Count != 0)
            {
                List<string> childIDList = childList.ConvertAll(x => x.InstanceID);
                AppsCommonLogger.Debug("SetCategoryDataToPM, categoryData.InstanceID = "
                  + categoryData.InstanceID + ",childIDList.Count = " + childIDList.Count);
                SetModelDataToPM(categoryData, true, childIDList);
            }
            else
            {
                SetModelDataToPM(categoryData, true, null);
            }
            AddToContentIDList(Component.ComponentID(categoryData.ClassID, categoryData.InstanceID));
        }
        /// <summary>
        /// Set ATBaseModel data to PM
        /// </summary>
        /// <param name="baseModel">ATBaseModel data</param>
        /// <param name="bInstanceId">Whether bInstanceId</param>
        /// <param name="childList">child id list</param>
        public void SetModelDataToPM(ATBaseModel baseModel, bool bInstanceId = true, List<string> childList = null)
        {
            AppsCommonLogger.Debug("000, Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
            // bInstanceId picks the key for the data only. The child list is always attached under
            // InstanceID.
            Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.getUIJson());
            if (childList != null)
            {
                SetChilds(baseModel.InstanceID, childList);

            }
        }

        /// <summary>
        /// Set Section Data to PM
        /// </summary>
        /// <param name="baseModel">Section Data</param>
        /// <param name="bInstanceId">Whether bInstanceId</param>
        /// <param name="childList">child tile list</param>
        public void SetModelDataToPM(SectionData baseModel, bool bInstanceId = true, List<TileData> childList = null)
        {
            AppsCommonLogger.Debug("111, Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
            Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.getUIJson());
            // Unlike the ATBaseModel overload, an empty tile list is skipped here instead of being
            // sent.
            if (childList != null && childList.Count != 0)
            {
                List<string> childIDList = childList.ConvertAll(x => x.InstanceID);
                SetChilds(baseModel.InstanceID, childIDList);
            }
        }

        /// <summary>
        /// Set ATBaseModel dataList to PM
        /// </summary>
        /// <param name="baseModelList">ATBaseModel dataList</param>
        /// <param name="bInstanceId">Whether bInstanceId</param>
        public void SetModelDataToPM(List<ATBaseModel> baseModelList, bool bInstanceId = true)
        {
            // The list overloads send data only, never child lists.
            foreach (ATBaseModel baseModel in baseModelList)
            {
                AppsCommonLogger.Debug("222, Set data to PM , baseModel.InstanceID : " + baseModel.InstanceID);
                Set(bInstanceId ? baseModel.InstanceID : baseModel.ComponentID, baseModel.getUIJson());
            }
        }

        /// <summary>
        /// Set SectionData dataList to PM
        /// </summary>
        /// <param name="sectionDataList">sectionData dataList</param>
        /// <param name="bInstanceId">Whether bInstanceId</param>
        public void SetModelDataToPM(List<SectionData> sectionDataList, bool bInstanceId = true)
        {
            foreach (SectionData sectionData in sectionDataList)
            {
                AppsCommonLogger.Debug("333, Set data to PM , sectionData.InstanceID : " + sectionData.InstanceID);
                Set(bInstanceId ? sectionData.InstanceID : sectionData.ComponentID, sectionData.getUIJson());
            }
        }

        /// <summary>
        /// Set TileData dataList to PM
        /// </summary>
        /// <param name="tileDataList">TileData dataList</param>
        /// <param name="bInstanceId">Whether bInstanceId</param>
        public void SetModelDataToPM(List<TileData> tileDataList, bool bInstanceId = true)
        {
            foreach (TileData tileData in tileDataList)
            {
                AppsCommonLogger.Debug("444, Set data to PM , tileData.InstanceID : " + tileData.InstanceID);
                Set(bInstanceId ? tileData.InstanceID : tileData.ComponentID, tileData.getUIJson());
            }
        }

        /// <summary>
        /// Add content id to the content id list, before its last entry
        /// </summary>
        /// <param name="contentID">content id</param>
        public void AddToContentIDList(string contentID)
        {
            AppsCommonLogger.Debug("AddToContentIDList contentID : " + contentID + ", categoryList Count : " + contentIdList?.Count);
            if (contentIdList != null && !contentIdList.Contains(contentID))
            {
                // Inserting before the last entry keeps the bottom entry last. Ids already present
                // are ignored. Starting from [bottom], adding A then B gives [A, B, bottom].
                contentIdList.Insert(contentIdList.Count - 1, contentID);
            }
        }

        /// <summary>
        /// Resets the list to just the bottom entry, which must stay last for AddToContentIDList to
        /// work.
        /// </summary>
        public void ClearContentIdList()
        {
            AppsCommonLogger.Debug("");
            contentIdList.Clear();
            string terraBottomId = "s/terra.bottom@d/apps.tab";
            AppsCommonLogger.Debug("terraBottomId = " + terraBottomId);
            contentIdList.Add(terraBottomId);
        }

        /// <summary>
        /// Changes only the local list. PM sees the removal on the next UpdateChildList.
        /// </summary>
        public void RemoveChildList(string contentID)
        {
            AppsCommonLogger.Debug("");
            if (contentIdList != null && contentIdList.Contains(contentID))
            {
                contentIdList.Remove(contentID);
            }
        }

        public void UpdateChildList()
        {
            AppsCommonLogger.Debug("UpdateChildList List Count : " + contentIdList.Count);
            // Sends the whole ordered list as the children of the apps tab, with duplicates
            // removed and saved.
            SetChilds("d/apps.tab", contentIdList);
        }


        /// <summary>
        /// Set data to PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <param name="values">preview values</param>
        /// <param name="save">save</param>
        public void Set(string id, string values, bool save)
        {
            // Unlike the two-argument Set, this one has no blank-id check and passes save through.
            pm.Set(id, values, save);
        }

        /// <summary>
        /// Set child list data to PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <param name="childs">child list data</param>
        /// <param name="save">save</param>
        public void SetChilds(string id, List<string> childs, bool save)
        {
            // Unlike the two-argument SetChilds, there is no id check or exception handling here.
            List<string> noDuplicatelist = RemoveDuplicated(childs);
            if (noDuplicatelist != null)
            {
                pm.SetChilds(id, noDuplicatelist, save);
            }
            else
            {
                AppsCommonLogger.Debug("noDuplicatelist is null.");
            }
        }

        /// <summary>
        /// Remove data from PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <param name="save">save</param>
        public void Remove(string id, bool save)
        {
            pm.Remove(id, save);
        }

        /// <summary>
        /// update data to PM
        /// </summary>
        /// <param name="id">preview id</param>
        public void Update(string id)
        {
            pm.Update(id);
        }

        /// <summary>
        /// get child list data from PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <returns></returns>
        public string[] Childs(string id)
        {
            return pm.Childs(id);
        }

        /// <summary>
        /// Get data from PM
        /// </summary>
        /// <param name="id">preview id</param>
        /// <returns></returns>
        public String Data(string id)
        {
            return pm.Data(id);
        }
    }
}
