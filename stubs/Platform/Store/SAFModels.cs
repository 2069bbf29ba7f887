// Stand-in for the SAF app framework's models (Tizen.TV.Service.Flux.SAF): ModelBase raises PropertyChanged,
// ViewModelBase.SetProperty stores and raises, BaseCollection keeps its models in order.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    public partial class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName, object value = null)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; }

        public object Value { get; }
    }

    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

    public partial class ModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName, object value = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName, value));
        }
    }

    public partial class ViewModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, string propertyName)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName, value));
            return true;
        }
    }

    public partial class BaseCollection
    {
        private List<object> dataList = new List<object>();

        public string CollectionID { get; set; } = "";

        public string CollectionName { get; set; } = "";

        public List<object> DataList
        {
            get => dataList;
            set => dataList = value ?? new List<object>();
        }

        public List<object> GetDataList() => dataList;

        public void AddModel(object model) => dataList.Add(model);

        public void InsertModel(int index, object model) => dataList.Insert(Math.Max(0, Math.Min(index, dataList.Count)), model);

        public void RemoveModel(int index)
        {
            if (index >= 0 && index < dataList.Count) dataList.RemoveAt(index);
        }

        public void RemoveModel(object model) => dataList.Remove(model);

        public object GetModel(int index) => index >= 0 && index < dataList.Count ? dataList[index] : null;

        public void Clear() => dataList.Clear();
    }
}
