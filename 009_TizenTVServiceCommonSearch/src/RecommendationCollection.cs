/*
 * Turns recommendation items into UgModel entries of this collection and asks the image cache to
 * preload thumbnails for at most the first eight models created per Parse call. Parse walks the
 * items and sends each one whose content_detail has a providers array to one of two helpers,
 * depending on how many apps the provider summary lists. Each helper builds a model, adds it, and
 * uses one unit of the shared cache budget.
 */
using System;

namespace Tizen.TV.Service.CommonSearch
{
    internal class RecommendationCollection : Flux.SAF.DataCollectionBase
    {
        public RecommendationCollection() { }

        // Cache images of up to 8 items
        private int cacheCountLimit = 8;
        #region Parser
        public void Parse(SafeJsonElement items)
        {
            // Reset on every call, so each parse gets its own budget of eight cached images.
            cacheCountLimit = 8;
            // Null, non-array or empty input adds nothing.
            if (items == null || !items.IsArray || items.Count < 1)
            {
                SearchLogger.Log("----- items error !!! items == null || items.IsArray == false || items.Count < 1 !!! return !!! ");
                return;
            }
            int length = items.Count;
            for (int i = 0; i < length; i++)
            {
                SearchLogger.Log("-----item : " + items[i].ToPrettyJsonString());
                if (items[i]["content_detail"] != null)
                {
                    SafeJsonElement content_detail_json = items[i]["content_detail"];
                    if (content_detail_json["providers"] != null && content_detail_json["providers"].IsArray)
                    {
                        // More than one app in providers_summary.list_of_apps selects the
                        // multi-provider path; otherwise exactly one typed provider is required,
                        // and items matching neither case are skipped without a log.
                        if (content_detail_json["providers_summary"]?["list_of_apps"]?.Count > 1)
                        {
                            ParseMoreTypeContent(content_detail_json);
                        }
                        else if (content_detail_json["providers"].Count == 1 && content_detail_json["providers"][0]["type"] != null)
                        {
                            ParseOneTypeContent(content_detail_json);
                        }
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!!! providers===" + (string)content_detail_json["providers"]);
                    }
                }
            }
        }

        private void ParseOneTypeContent(SafeJsonElement contentDetailJson)
        {
            SearchLogger.Log("----- start, content detail type == " + contentDetailJson["providers"]?[0]?["type"]);
            // Only a single OTT provider produces a model; other provider types are logged and
            // dropped.
            if ((string)contentDetailJson["providers"][0]["type"] == "OTT")
            {
                // The integer passed is 8 on this path and 9 on the multi-provider path.
                UgModel model = new UgModel(contentDetailJson, 8);
                AddModel(model);
                // With ten qualifying items, the first eight models have their images cached and
                // the last two do not.
                if (cacheCountLimit > 0)
                {
                    SearchLogger.Log("-cacheCountLimit = " + cacheCountLimit);
                    ImageCachePluginWrapper.Instance.AddImage(model.imagePath);
                    --cacheCountLimit;
                }
            }
            else
            {
                SearchLogger.Log("----- exception !!! providers' type is " + contentDetailJson["providers"]?[0]?["type"]);
            }
            SearchLogger.Log("----- end");
        }

        private void ParseMoreTypeContent(SafeJsonElement contentDetailJson)
        {
            SearchLogger.Log("----- start");
            UgModel model = new UgModel(contentDetailJson, 9);
            AddModel(model);
            // Shares the counter with ParseOneTypeContent, so both paths together draw on the same
            // eight.
            if (cacheCountLimit > 0)
            {
                SearchLogger.Log("-cacheCountLimit = " + cacheCountLimit);
                ImageCachePluginWrapper.Instance.AddImage(model.imagePath);
                --cacheCountLimit;
            }
            SearchLogger.Log("----- end");
        }
        #endregion

    }
}
