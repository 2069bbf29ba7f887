/*
 * Loads a category's apps page by page and turns each reply into list models for the group page.
 * FetchData records the wanted page, subscribes OnGroupData to EVENT_GROUP_DATA_READY and asks
 * ServerAPI for the page. OnGroupData unsubscribes itself and reads the first entry of
 * data.rsp.apps. For a first page it replaces DataList; for a later page it hands the new models
 * on through EVENT_UPDATE_GROUP. CancelFetch undoes the subscription and clears the group request
 * in ServerAPI, so a late reply is dropped there.
 */
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The apps of a category, fetched a page at a time from the store server (data.rsp.apps[0]: title, page,
    /// totalpage, total, items of id, title, icon, limitAge). The first page is raised as EVENT_SHOW_GROUP (or
    /// EVENT_SHOW_GROUP_EMPTY when it has no app), later pages as EVENT_UPDATE_GROUP with their models.
    /// </summary>
    public class MainGroupViewModel : ViewModelBase
    {
        private List<object> dataList = new List<object>();
        /// <summary>
        /// The page asked for last; it stands in for the reply's page number when that is missing
        /// or not a number.
        /// </summary>
        private int requestedPage;

        public MainGroupViewModel(IBaseView view) : base(view)
        {
        }

        public List<object> DataList
        {
            get => dataList;
            set => SetProperty(ref dataList, value);
        }

        public bool BDataReady { get; private set; }

        public bool IsFetching { get; private set; }

        public int CurrentPage { get; private set; }

        public int LastPage { get; private set; }

        public int TotalApps { get; private set; }

        public string GroupTitle { get; private set; } = "";

        public void FetchData(string categoryId, int page, int perPage)
        {
            // A first page starts the grid over, so readiness and the page count are reset; later
            // pages keep them.
            if (page == 1)
            {
                BDataReady = false;
                CurrentPage = 0;
            }
            requestedPage = page;
            IsFetching = true;
            // One subscription per request: OnGroupData removes it on its first call.
            EventMediator.On("EVENT_GROUP_DATA_READY", OnGroupData);
            ServerAPI.GetInstance().GetGroupData(categoryId, page, perPage);
        }

        public void CancelFetch()
        {
            IsFetching = false;
            EventMediator.Remove("EVENT_GROUP_DATA_READY", OnGroupData);
            ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eGroupView);
        }

        private void OnGroupData(object obj)
        {
            // Unsubscribed before any check, so a failed reply (a null object) also ends the
            // fetch; BDataReady and DataList then keep their values.
            EventMediator.Remove("EVENT_GROUP_DATA_READY", OnGroupData);
            IsFetching = false;
            JsonData group = (obj as JsonData)?["data"]?["rsp"]?["apps"];
            if (group == null || !group.IsArray || group.Count == 0)
            {
                return;
            }
            group = group[0];
            GroupTitle = group["title"]?.ToString() ?? "";
            // Example: a reply with page "3" and no totalpage gives CurrentPage 3 and LastPage 3,
            // so no further page looks to be left.
            CurrentPage = int.TryParse(group["page"]?.ToString(), out int page) ? page : requestedPage;
            LastPage = int.TryParse(group["totalpage"]?.ToString(), out int last) ? last : CurrentPage;
            TotalApps = int.TryParse(group["total"]?.ToString(), out int total) ? total : 0;
            var models = new List<object>();
            JsonData items = group["items"];
            for (int i = 0; items != null && i < items.Count; i++)
            {
                models.Add(new ListItemModel
                {
                    ItemType = ListItemModel.ModelType.ModelType_App,
                    Id = items[i]["id"]?.ToString() ?? "",
                    MainText = items[i]["title"]?.ToString() ?? "",
                    Icon = items[i]["icon"]?.ToString() ?? "",
                    Thumbnail = items[i]["icon"]?.ToString() ?? "",
                    limitedAge = items[i]["limitAge"]?.ToString(),
                });
            }
            // Page 0 and page 1 both count as the first page; an empty first page still sets
            // BDataReady and raises the empty event.
            if (CurrentPage <= 1)
            {
                BDataReady = true;
                DataList = models;
                EventMediator.Trigger(models.Count == 0 ? "EVENT_SHOW_GROUP_EMPTY" : "EVENT_SHOW_GROUP", null);
            }
            else
            {
                // The grid's bridge holds DataList and adds the page's models to it (MainGroupView.OnUpdateGroupContent).
                EventMediator.Trigger("EVENT_UPDATE_GROUP", models);
            }
        }
    }
}
