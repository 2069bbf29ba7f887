// Stand-in for the SAF app framework's views and router (Tizen.TV.Service.Flux.SAF): views are made by name from
// the types the program registers, kept in a history (once a view, bar one navigated to from itself); Navigate hides
// the page (a NAVIGATE view, a popup, opens over it), renders the next once, when it is made, and shows it; Back
// shows the one before with the view info it was left with.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public enum ViewType
    {
        NORMAL,
        NAVIGATE,
    }

    public partial class ViewInfo
    {
        public partial class NavigateViewInfo
        {
            public string ViewID { get; set; }
            public ViewType ViewType { get; set; } = ViewType.NORMAL;
            public object Parameter { get; set; }
            public FluxView ParentView { get; set; }
            public bool IsDestroyView { get; set; }
        }

        public partial class CurrentViewInfo
        {
            public string ViewID { get; set; }
            public object Parameter { get; set; }
            public FluxView FocusWidget { get; set; }
            public string focusWidgetID { get; set; }
        }

        public NavigateViewInfo navigateViewInfo = new NavigateViewInfo();
        public CurrentViewInfo currentViewInfo = new CurrentViewInfo();
    }

    public partial interface IBaseView
    {
        void RenderView(ViewInfo viewInfo = null);
        void ShowView(ViewInfo viewInfo = null);
        void HideView(ViewInfo viewInfo = null);
        void PauseView(ViewInfo viewInfo = null);
        void ResumeView(ViewInfo viewInfo = null);
        void DestroyView(ViewInfo viewInfo = null);
    }

    public partial class Router
    {
        private class Entry
        {
            public string Name;
            public IBaseView View;
            public ViewInfo Info;
            public bool IsPopup;
        }

        private static Router instance;
        private static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();
        private readonly Dictionary<string, IBaseView> views = new Dictionary<string, IBaseView>();
        private readonly List<Entry> history = new List<Entry>();

        static Router()
        {
            Platform.Host.ResetHooks += () => instance = null;
        }

        public static Router GetInstance() => instance ??= new Router();

        public string ID { get; } = "MainRouter";

        /// <summary>The program names the class of each view it navigates to.</summary>
        public static void RegisterView(string name, Type type) => viewTypes[name] = type;

        private IBaseView GetView(string name)
        {
            if (views.TryGetValue(name, out IBaseView view)) return view;
            if (!viewTypes.TryGetValue(name, out Type type))
            {
                Platform.Host.Log("E", "SAF", "no view named " + name);
                return null;
            }
            view = (IBaseView)Activator.CreateInstance(type, true);
            views[name] = view;
            return view;
        }

        public void Navigate(string name, ViewInfo viewInfo = null)
        {
            viewInfo ??= new ViewInfo();
            bool made = !views.ContainsKey(name);
            IBaseView next = GetView(name);
            if (next == null) return;
            bool isPopup = viewInfo.navigateViewInfo.ViewType == ViewType.NAVIGATE;
            Entry current = history.Count > 0 ? history[history.Count - 1] : null;
            if (current != null && !isPopup)
            {
                current.View.HideView(viewInfo);
            }
            // A view navigated to from itself (a related app's detail page over a detail page) stands in the history again,
            // so Back shows it as it was; another that stands there already moves to the top.
            if (current?.Name != name) history.RemoveAll(e => e.Name == name);
            history.Add(new Entry { Name = name, View = next, Info = viewInfo, IsPopup = isPopup });
            if (made) next.RenderView(viewInfo);
            next.ShowView(viewInfo);
        }

        public void Back()
        {
            if (history.Count == 0) return;
            Entry leaving = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            leaving.View.HideView(leaving.Info);
            if (leaving.Info.navigateViewInfo.IsDestroyView)
            {
                leaving.View.DestroyView(leaving.Info);
                views.Remove(leaving.Name);
            }
            if (history.Count > 0 && !leaving.IsPopup)
            {
                history[history.Count - 1].View.ShowView(leaving.Info);
            }
        }

        public void ClearHistory(bool destroy = true)
        {
            foreach (Entry entry in history.ToArray())
            {
                if (destroy)
                {
                    entry.View.DestroyView(entry.Info);
                    views.Remove(entry.Name);
                }
            }
            history.Clear();
        }

        public IBaseView GetCurrentView() => history.Count > 0 ? history[history.Count - 1].View : null;

        public string GetCurViewName() => history.Count > 0 ? history[history.Count - 1].Name : "";

        public int GetListCount() => history.Count;
    }

    public partial class RouterController
    {
        private static readonly RouterController instance = new RouterController();

        public static RouterController GetInstance() => instance;

        public IBaseView GetCurrentView() => Router.GetInstance().GetCurrentView();

        public void Back(string routerId) => Router.GetInstance().Back();
    }

    public abstract partial class BaseView : IBaseView
    {
        public string ViewName { get; set; }

        public bool bContentExist = true;

        public FluxView noContentButton;

        private Tizen.TV.FLUX.Component.Layout emptyView;

        public bool BContentExist
        {
            get => bContentExist;
            set => bContentExist = value;
        }

        /// <summary>The page's "no content" view in that parent: a layout with one focusable button.</summary>
        public void RenderEmptyView(Tizen.NUI.BaseComponents.View parent)
        {
            if (emptyView == null)
            {
                emptyView = new Tizen.TV.FLUX.Component.Layout { Name = ViewName + ".EmptyView" };
                noContentButton = new Tizen.TV.FLUX.Component.ButtonBasicText(null, "") { Name = ViewName + ".NoContent", Focusable = true };
                emptyView.Add(noContentButton);
            }
            parent?.Add(emptyView);
        }

        public void ShowEmptyView() => emptyView?.Show();

        /// <summary>The empty view with its text at that offset from the top.</summary>
        public void RenderEmptyView(Tizen.NUI.BaseComponents.View parent, int offsetY)
        {
            RenderEmptyView(parent);
            emptyView.UnitPositionY = offsetY;
        }

        public void HideEmptyView() => emptyView?.Hide();

        public virtual void RenderView(ViewInfo viewInfo = null) { }
        public virtual void ShowView(ViewInfo viewInfo = null) { }
        public virtual void HideView(ViewInfo viewInfo = null) { }
        public virtual void PauseView(ViewInfo viewInfo = null) { }
        public virtual void ResumeView(ViewInfo viewInfo = null) { }
        public virtual void DestroyView(ViewInfo viewInfo = null) { }
        public virtual void UpdateKPIOption() { }
    }

    public partial class ViewModelBase
    {
        public ViewModelBase() { }

        public ViewModelBase(IBaseView view)
        {
            View = view;
        }

        public IBaseView View { get; set; }
    }

    public static partial class ViewModelContainer
    {
        private static readonly Dictionary<string, Type> modelTypes = new Dictionary<string, Type>();
        private static readonly Dictionary<string, ViewModelBase> models = new Dictionary<string, ViewModelBase>();

        static ViewModelContainer()
        {
            Platform.Host.ResetHooks += () => models.Clear();
        }

        /// <summary>The program names the view model class of each view.</summary>
        public static void RegisterViewModel(string viewName, Type type) => modelTypes[viewName] = type;

        /// <summary>One view model a view name and key, made on first request.</summary>
        public static ViewModelBase GetViewModel(string viewName, IBaseView view = null, string key = null)
        {
            string id = viewName + "/" + key;
            if (models.TryGetValue(id, out ViewModelBase model))
            {
                if (view != null) model.View = view;
                return model;
            }
            if (viewName == null || !modelTypes.TryGetValue(viewName, out Type type)) return null;
            model = (ViewModelBase)Activator.CreateInstance(type, new object[] { view });
            models[id] = model;
            return model;
        }
    }
}
