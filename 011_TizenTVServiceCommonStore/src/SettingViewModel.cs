using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The settings page's data: the installed apps in one group, in the order of the installed-apps collection
    /// (which a move changes and saves); the copyright notice and the EU user-count notice from the server.
    /// </summary>
    public class SettingViewModel : ViewModelBase
    {
        private List<List<object>> dataList = new List<List<object>>();

        public SettingViewModel(IBaseView view) : base(view)
        {
        }

        public List<List<object>> DataList
        {
            get => dataList;
            set => SetProperty(ref dataList, value);
        }

        /// <summary>The copyright text, data.rsp.content of the server's answer; empty until it arrives.</summary>
        public string CopyRightData { get; private set; } = "";

        public List<List<object>> CreateDataList()
        {
            DataList = new List<List<object>> { new List<object>(MyAppsCollection.Instance.DataList) };
            return DataList;
        }

        /// <summary>Moves the app from one place of the list to another and keeps that order.</summary>
        public void SaveListData(int fromIndex, int toIndex)
        {
            List<object> apps = MyAppsCollection.Instance.DataList;
            if (fromIndex < 0 || fromIndex >= apps.Count || toIndex < 0 || toIndex >= apps.Count || fromIndex == toIndex)
            {
                return;
            }
            object model = apps[fromIndex];
            apps.RemoveAt(fromIndex);
            apps.Insert(toIndex, model);
            MyAppsCollection.Instance.SaveCacheData(true);
            dataList = new List<List<object>> { new List<object>(apps) };
        }

        public void FetchCopyRightData()
        {
            EventMediator.On(CommonDefines.EVENT_COPYRIGHT_DATA_READY, OnCopyRightData);
            ServerAPI.GetInstance().GetCopyRightData();
        }

        public void FetchEUUserCountData()
        {
            EventMediator.On(CommonDefines.EVENT_EU_USERCOUNT_DATA_READY, OnUserCountData);
            ServerAPI.GetInstance().GetEUUserCountData();
        }

        private void OnCopyRightData(object obj)
        {
            EventMediator.Remove(CommonDefines.EVENT_COPYRIGHT_DATA_READY, OnCopyRightData);
            CopyRightData = (obj as JsonData)?["data"]?["rsp"]?["content"]?.ToString() ?? "";
        }

        private void OnUserCountData(object obj)
        {
            EventMediator.Remove(CommonDefines.EVENT_EU_USERCOUNT_DATA_READY, OnUserCountData);
            CommonOperation.OnParseUserCountData(obj);
        }
    }
}
