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

        protected bool SetProperty<T>(ref T field, T value, [global::System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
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

        /// <summary>Raised after a model is added, inserted or removed, or the collection is cleared.</summary>
        public event EventHandler CollectionChanged;

        private void Changed() => CollectionChanged?.Invoke(this, EventArgs.Empty);

        public void AddModel(object model)
        {
            dataList.Add(model);
            Changed();
        }

        public void InsertModel(int index, object model)
        {
            dataList.Insert(Math.Max(0, Math.Min(index, dataList.Count)), model);
            Changed();
        }

        public void RemoveModel(int index)
        {
            if (index >= 0 && index < dataList.Count)
            {
                dataList.RemoveAt(index);
                Changed();
            }
        }

        public void RemoveModel(object model)
        {
            if (dataList.Remove(model))
            {
                Changed();
            }
        }

        /// <summary>Removes count models from index on.</summary>
        public void RemoveModel(int index, bool notify, int count)
        {
            for (int i = 0; i < count; i++)
            {
                RemoveModel(index);
            }
        }

        public object GetModel(int index) => index >= 0 && index < dataList.Count ? dataList[index] : null;

        public void ClearAll() => Clear();

        public void Clear()
        {
            dataList.Clear();
            Changed();
        }
    }
}
