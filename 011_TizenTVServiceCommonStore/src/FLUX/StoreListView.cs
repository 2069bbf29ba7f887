using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// What the store's lists share: the data list their bridge shows, fed by a bound view model property or a
    /// bound collection; a change there makes the item views again.
    /// </summary>
    public abstract class StoreListView : ListBase
    {
        public enum BindPropertyType
        {
            DATA_LIST,
        }

        private ViewModelBase boundModel;
        private string boundProperty;
        private BaseCollection boundCollection;

        protected StoreListView(string preset) : base(preset)
        {
        }

        public void BindProperty(BindPropertyType type, ViewModelBase model, string propertyName)
        {
            UnBindProperty(type);
            boundModel = model;
            boundProperty = propertyName;
            model.PropertyChanged += OnBoundPropertyChanged;
        }

        public void UnBindProperty(BindPropertyType type)
        {
            if (boundModel != null)
            {
                boundModel.PropertyChanged -= OnBoundPropertyChanged;
                boundModel = null;
            }
        }

        /// <summary>The list shows the collection's models and follows its changes.</summary>
        public void BindCollection(BaseCollection collection)
        {
            if (boundCollection != null)
            {
                boundCollection.CollectionChanged -= OnCollectionChanged;
            }
            boundCollection = collection;
            collection.CollectionChanged += OnCollectionChanged;
            OnCollectionChanged(collection, null);
        }

        private void OnCollectionChanged(object sender, global::System.EventArgs e)
        {
            SetData(new List<List<object>> { new List<object>(boundCollection.DataList) });
        }

        private void OnBoundPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != boundProperty)
            {
                return;
            }
            if (e.Value is List<List<object>> groups)
            {
                SetData(groups);
            }
            else if (e.Value is List<object> list)
            {
                SetData(new List<List<object>> { list });
            }
        }

        /// <summary>
        /// Down from an item goes to the shown option list docked under the row (the settings page's), as the
        /// toolkit's focus finder goes to the nearest view below; the list's key handlers see the key first.
        /// </summary>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Down" && Parent != null)
            {
                foreach (View view in Parent.Children)
                {
                    ListOption option = view as ListOption ?? (view.ChildCount > 0 ? view.GetChildAt(0) as ListOption : null);
                    if (option != null && option.IsOnScreen() && option.ChildCount > 0)
                    {
                        global::Platform.Host.Post(() => option.SetFocusedItemIndex(0, 0));
                        break;
                    }
                }
            }
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Up" && Parent != null
                && FocusManager.Instance.GetCurrentFocusView() is View item && item.Parent == this && item.UpFocusableView == item)
            {
                // In a vertical list (ListVEx), Up from an item below the first goes to the item above it.
                int index = Children.IndexOf(item);
                global::Platform.Host.Post(() =>
                {
                    if (FocusManager.Instance.GetCurrentFocusView() == item && !AutoEditModeEnabled
                        && (this is ListVEx && index > 0 ? Children[index - 1] : ViewAbove()) is View above)
                    {
                        FocusManager.Instance.SetCurrentFocusView(above);
                    }
                });
            }
            return base.OnKey(key);
        }

        /// <summary>
        /// Up from an item that no one moved (a row's, or a vertical list's first) goes to the nearest focusable view
        /// above the list (the page's header: the last one shown before the list), as the toolkit's focus finder does.
        /// </summary>
        private View ViewAbove()
        {
            View found = null;
            void Last(View view)
            {
                foreach (View child in view.Children)
                {
                    if (child.Focusable && child.IsOnScreen())
                    {
                        found = child;
                    }
                    Last(child);
                }
            }
            foreach (View sibling in Parent.Children)
            {
                if (sibling == this)
                {
                    break;
                }
                Last(sibling);
            }
            return found;
        }

        /// <summary>The list's data, group by group; the bridge's views are made again from it.</summary>
        protected virtual void SetData(List<List<object>> groups)
        {
            (GetBridge() as StoreListBridge)?.ResetData(groups);
        }
    }
}
