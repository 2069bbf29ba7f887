using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Turns the search server's reply (and the voice launch's JSON, and the USB files found) into the result
    /// categories: the reply's "data" holds {"rsp": {"stat", "best_match": [items], "results": [{"domain",
    /// "items": [items]}]}}; each item becomes the model of its "type" in the category of its domain, the best
    /// matches go to category 0. A reply for an older request is dropped.
    /// </summary>
    public class SearchResultCollection : BaseCollection
    {
        public DomainCollection domainCollection;
        public CategoryCollections categoryCollections;

        public SearchResultCollection()
        {
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, OnBestMatchResponse);
            CSFWrapper.Instance.CSFDataCB = OnCSFData;
        }

        public override void Dispose()
        {
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, OnBestMatchResponse);
            CSFWrapper.Instance.CSFDataCB = null;
        }

        /// <summary>
        /// The REST plug-in answers on a worker thread: the reply is taken apart on the UI thread, as the
        /// recommendations are, since the result views are built from the parse.
        /// </summary>
        private void OnBestMatchResponse(object o)
        {
            Task.Factory.StartNew(() => Parse(o), CancellationToken.None, TaskCreationOptions.None, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        public override void Parse(object o)
        {
            SafeJsonElement data = o as SafeJsonElement;
            if (data == null)
            {
                SearchLogger.Log("parse param is null");
                return;
            }
            if (data[CommonDefine.JsonKeys.Id] != null && (string)data[CommonDefine.JsonKeys.Id] != StateMachine.SearchResultViewState.currentBestMatchParsingRestID)
            {
                SearchLogger.Log("reply of an older request, rest id " + (string)data[CommonDefine.JsonKeys.Id]);
                return;
            }
            if (data[CommonDefine.JsonKeys.Stat] != null && data[CommonDefine.JsonKeys.Stat].ToString() == "fail")
            {
                SendVDCurlErrorEvent(data);
                return;
            }
            if (HasSearchServerError(data))
            {
                return;
            }
            SafeJsonElement dataJson = data["data"] != null && data["data"].IsString ? SafeJsonElement.Parse(data["data"].ToString()) : data["data"];
            ParseResult(dataJson?["rsp"]);
        }

        /// <summary>
        /// The results that a voice launch brings in its JSON, shown without asking the server.
        /// </summary>
        public void ParseVoiceData(SafeJsonElement jsonData)
        {
            ParseResult(jsonData?["rsp"] ?? jsonData);
        }

        private void ParseResult(SafeJsonElement rsp)
        {
            CategoryCollection[] categories = categoryCollections.getCollectionArray();
            if (rsp != null)
            {
                if (rsp["results"] != null && rsp["results"].IsArray)
                {
                    foreach (SafeJsonElement result in rsp["results"])
                    {
                        int index = domainCollection.Index((string)result["domain"]);
                        foreach (SafeJsonElement item in result["items"] ?? new SafeJsonElement(null))
                        {
                            BaseModel model = CreateModel(item);
                            if (model == null)
                            {
                                continue;
                            }
                            int itemIndex = index > 0 ? index : domainCollection.Index(model.type);
                            if (itemIndex > 0)
                            {
                                AddDomain(model, itemIndex);
                                categories[itemIndex].AddModel(model);
                            }
                        }
                    }
                }
                if (rsp["best_match"] != null && rsp["best_match"].IsArray)
                {
                    foreach (SafeJsonElement item in rsp["best_match"])
                    {
                        BaseModel model = CreateModel(item);
                        if (model != null)
                        {
                            AddDomain(model, 0);
                            categories[0].AddModel(model);
                        }
                    }
                }
            }
            bool found = false;
            foreach (CategoryCollection category in categories)
            {
                found |= category.ModelSize > 0;
            }
            SendParseFinishEvent(found ? eParseResultType.TYPE_SUCCESS : eParseResultType.TYPE_FAIL_NO_RESULTS);
        }

        /// <summary>
        /// An item that names no domains of its own is of its row's (the KPI's category of a chosen item).
        /// </summary>
        private void AddDomain(BaseModel model, int index)
        {
            if (model.domains.Count == 0)
            {
                model.domains.Add(domainCollection.GetDomainByIndex(index));
            }
        }

        /// <summary>
        /// The model of the item's type, or null for a type search does not show.
        /// </summary>
        public static BaseModel CreateModel(SafeJsonElement item)
        {
            switch ((string)item?["type"])
            {
                case CommonDefine.ItemType.ESA_PARSE_MOVIE_DATA:
                case CommonDefine.ItemType.ESA_PARSE_TVSHOW_DATA:
                    return new ProgramModel(item);
                case CommonDefine.ItemType.ESA_PARSE_UMD_CHANNEL_DATA:
                case CommonDefine.ItemType.ESA_PARSE_UMD_EPG_DATA:
                    return new ChannelModel(item);
                case CommonDefine.ItemType.ESA_PARSE_VC_DATA:
                case CommonDefine.ItemType.ESA_PARSE_VC_TVOD_DATA:
                    return new VCChannelModel(item);
                case CommonDefine.ItemType.ESA_PARSE_APP_DATA:
                    return new AppsModel(item);
                case CommonDefine.ItemType.ESA_PARSE_YOUTUBE_DATA:
                    return new VideoModel(item);
                case CommonDefine.ItemType.ESA_PARSE_WEB_DATA:
                case CommonDefine.ItemType.ESA_PARSE_WEB_APP:
                    return new WebModel(item);
                case CommonDefine.ItemType.ESA_PARSE_ART_DATA:
                case CommonDefine.ItemType.ESA_PARSE_AMBIENT_DATA:
                    return new LifeStyleModel(item);
                case CommonDefine.ItemType.ESA_PARSE_GAME_DATA:
                    return new GameModel(item);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The USB files found for the keyword go to the USB categories, and the result page is told.
        /// </summary>
        private void OnCSFData(CSFCollection csfCollection, string updateType)
        {
            CategoryCollection[] categories = categoryCollections.getCollectionArray();
            Fill(categories[domainCollection.Index(CommonDefine.ItemType.ESA_PARSE_USB_VIDEO_DATA)], csfCollection.videoCollection, CommonDefine.ItemType.ESA_PARSE_USB_VIDEO_DATA);
            Fill(categories[domainCollection.Index(CommonDefine.ItemType.ESA_PARSE_USB_PHOTO_DATA)], csfCollection.photoCollection, CommonDefine.ItemType.ESA_PARSE_USB_PHOTO_DATA);
            Fill(categories[domainCollection.Index(CommonDefine.ItemType.ESA_PARSE_USB_MUSIC_DATA)], csfCollection.musicCollection, CommonDefine.ItemType.ESA_PARSE_USB_MUSIC_DATA);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, new JsonData { ["action"] = "UPDATE_ALL", ["updateType"] = updateType });
        }

        private static void Fill(CategoryCollection category, List<CSFModel> files, string domain)
        {
            category.DataList.Clear();
            for (int i = 0; i < files.Count; i++)
            {
                int index = i;
                files[i].ThumbnailCB = model => EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA,
                    new JsonData { ["action"] = "UPDATE", ["category"] = domain, ["index"] = index.ToString() });
                category.AddModel(new MyContentModel(files[i]));
            }
        }

        public void ClearAllCollection()
        {
            categoryCollections?.ClearAll();
        }
    }
}
