/*
 * Supplies the child items of a category layer from the PreviewManager: the child IDs stored under
 * InstanceID become component IDs, and any child without data is skipped. A child whose data text
 * contains additional_section_id takes that JSON value as its ID. Any other child, or one whose
 * lookup yields null, gets an ID built from CompATCategoryLayer.CLASS_ID and its own ID.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.Core.PreviewManager;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Mask;
using static Tizen.TV.Service.CoBA.Core.Component;
using KeyEventArgs = Tizen.TV.Service.CoBA.Common.FSEventManager.KeyEventArgs;
using System.Timers;

namespace Tizen.Tv.App.CoBA.Components
{
    class CompATCategoryList : ComponentCache
    {

        public string InstanceID { get; set; }

        private Component parent;

        public CompATCategoryList(Component component,string instanceId)
             : base(component)
        {
            InstanceID = instanceId;
            parent = component;
        }

        /// <summary>
        /// Returns false with null items when the PreviewManager has no child list, and true
        /// otherwise, even when every child is skipped and the array is empty.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            AppsCommonLogger.Debug($"GetItems for " + InstanceID);
            items = PreviewManager.GetInstance().Childs(InstanceID);
            if (items == null)
            {
                return false;
            }

            if(PreviewManager.GetInstance().Childs(InstanceID) == null)
            {
                items = new string[0];
                return false;
            }
            List<string> new_items = new List<string>();

            var count = items.Length;
            AppsCommonLogger.Debug($"Count : " + count);
            for (int i = 0; i < count; i++)
            {
                // Each child's data is fetched once and used both for the skip test and for
                // choosing its ID.
                string data = PreviewManager.GetInstance().Data(items[i]);
                if (string.IsNullOrWhiteSpace(data))
                {
                    AppsCommonLogger.Debug($"Section {items[i]} doesn't have data at PreviewManager.. Skip this as a child.");
                    continue;
                }

                string sectionId = "";
                // The check is a plain substring test on the raw text, while the parse reads only
                // a top-level key, so a key found only deeper in the JSON gives null and falls
                // back to the layer ID.
                if (data.Contains("additional_section_id"))
                {
                    sectionId = ParseAdditionalSection(data);
                }
                else
                {
                    sectionId = ComponentID(CompATCategoryLayer.CLASS_ID, items[i]);
                }
                if (sectionId == null)
                {
                    sectionId = ComponentID(CompATCategoryLayer.CLASS_ID, items[i]);
                }
                new_items.Add(sectionId);
            }
            items = new_items.ToArray();
            return true;
        }

        /// <summary>
        /// Returns an empty string when the JSON cannot be parsed and null when the key is absent.
        /// An empty string is still added to the item list; null falls back to a layer ID.
        /// </summary>
        private string ParseAdditionalSection(string json)
        {
            string result = "";
            try
            {
                var rootNode = JsonNode.Parse(json)!.AsObject();

                result = rootNode["additional_section_id"]?.ToFullString();       
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.ToString());
            }
            return result;
        }
    }

}
