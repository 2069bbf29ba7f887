using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's bridges: one group of models (ListItemModel) that a list shows, one item view a model, made for
    /// the list's type. Changing the data makes the list's views again.
    /// </summary>
    public abstract class StoreListBridge : Bridge
    {
        protected List<object> dataList;

        protected StoreListBridge(List<object> data, string name)
        {
            dataList = data ?? new List<object>();
            Name = name;
        }

        public string Name { get; }

        public override int GetItemCount(int groupIndex) => groupIndex == 0 ? dataList.Count : 0;

        public override object GetData(int groupIndex, int itemIndex) =>
            groupIndex == 0 && itemIndex >= 0 && itemIndex < dataList.Count ? dataList[itemIndex] : null;

        public override View GetItemView(int groupIndex, int itemIndex)
        {
            View view = CreateItemView(GetData(groupIndex, itemIndex), groupIndex, itemIndex);
            if (view != null)
            {
                view.Name = Name + ".Item" + itemIndex;
            }
            return view;
        }

        protected abstract View CreateItemView(object data, int groupIndex, int itemIndex);

        public void ResetData(List<object> data)
        {
            dataList = data ?? new List<object>();
            NotifyDataSetChanged();
        }

        public void AddData(int groupIndex, List<object> data)
        {
            dataList.AddRange(data);
            NotifyDataSetChanged();
        }

        public void InsertData(int groupIndex, object model)
        {
            dataList.Insert(0, model);
            NotifyDataSetChanged();
        }

        public void MoveData(int groupIndex, int fromIndex, int toIndex)
        {
            if (fromIndex < 0 || fromIndex >= dataList.Count || toIndex < 0 || toIndex >= dataList.Count)
            {
                return;
            }
            object model = dataList[fromIndex];
            dataList.RemoveAt(fromIndex);
            dataList.Insert(toIndex, model);
            NotifyDataSetChanged();
        }
    }

    /// <summary>The horizontal lists: screenshots and related apps of the detail page, the settings' installed apps.</summary>
    public class ListHBridge : StoreListBridge
    {
        private readonly CommonDefines.LinearType linearType;

        public ListHBridge(List<object> data, CommonDefines.LinearType type, string title, int groupIndex, string name) : base(data, name)
        {
            linearType = type;
            Title = title;
        }

        public string Title { get; }

        protected override View CreateItemView(object data, int groupIndex, int itemIndex)
        {
            switch (linearType)
            {
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    var screenshot = new DetailListView.DetailListScreenshotItemView();
                    screenshot.LoadItem(data, groupIndex, itemIndex);
                    return screenshot;
                case CommonDefines.LinearType.eLinearDetail:
                    var related = new DetailListView.DetailListRelatedAppsItemView();
                    related.LoadItem(data, groupIndex, itemIndex);
                    return related;
                default:
                    var app = new GridAppItemView();
                    app.LoadItem(data);
                    return app;
            }
        }
    }

    /// <summary>The grid of a category's apps.</summary>
    public class GridBridge : StoreListBridge
    {
        public GridBridge(List<object> data, bool isGamerPack, string name) : base(data, name)
        {
            IsGamerPack = isGamerPack;
        }

        public bool IsGamerPack { get; }

        protected override View CreateItemView(object data, int groupIndex, int itemIndex)
        {
            var app = new GridAppItemView();
            app.LoadItem(data);
            return app;
        }
    }
}

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>The vertical lists: the apps of the delete popup.</summary>
    public class ListVBridge : StoreListBridge
    {
        private readonly CommonDefines.ListType listType;

        public ListVBridge(List<object> data, CommonDefines.ListType type, string name) : base(data, name)
        {
            listType = type;
        }

        protected override Tizen.NUI.BaseComponents.View CreateItemView(object data, int groupIndex, int itemIndex)
        {
            var app = new GridAppItemView();
            app.LoadItem(data);
            return app;
        }
    }
}
