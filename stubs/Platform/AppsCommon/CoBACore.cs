// Stand-in for the CoBA home framework's service bus and widget host (Tizen.TV.Service.CoBA.Core, .BPI) and the
// view plug-ins' toast (Tizen.TV.Service.ViewPlugin.Page): a command registered by a plug-in is handed to it when
// another part invokes it; widgets and the dim state are recorded; a toast is a label on the window for 3 s.
using System;
using System.Collections.Generic;
using System.Threading;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.CoBA.Core
{
    public partial interface IHandleService
    {
        void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback);
    }

    public partial class ServiceManager : Singleton<ServiceManager>
    {
        public delegate void ReplyCallback(object data);

        private readonly Dictionary<string, IHandleService> services = new Dictionary<string, IHandleService>();

        public void RegisterCommand(string command, string doxygen, IHandleService handler)
        {
            lock (services) services[command] = handler;
        }

        public bool IsServiceReady(string command)
        {
            lock (services) return services.ContainsKey(command);
        }

        /// <summary>Hands the command to the plug-in that registered it.</summary>
        public void InvokeService(string command, Dictionary<string, string> values, ReplyCallback callback)
        {
            IHandleService handler;
            lock (services) services.TryGetValue(command, out handler);
            handler?.OnCommand(command, values, callback);
        }
    }

    public partial class Component
    {
    }
}

namespace Tizen.TV.Service.CoBA.BPI
{
    public enum DimType
    {
        None,
        Dim,
    }

    /// <summary>A popup that the home shell hosts above its screens.</summary>
    public partial class ExternalWidget
    {
    }

    public partial class BPIFactory : Singleton<BPIFactory>
    {
        private readonly int? mainThread;
        private readonly List<ExternalWidget> widgets = new List<ExternalWidget>();

        private BPIFactory()
        {
            // Made on the host loop's thread, which is the home shell's main thread.
            if (SynchronizationContext.Current == Host.Context)
            {
                mainThread = Environment.CurrentManagedThreadId;
            }
        }

        public int? MainThreadID() => mainThread;

        public void RegisterWidget(ExternalWidget widget)
        {
            if (!widgets.Contains(widget))
            {
                widgets.Add(widget);
            }
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            widgets.Remove(widget);
        }

        /// <summary>The home shell hears that a popup shows (true) or hides (false).</summary>
        public event Action<bool> WidgetVisibleChanged;

        /// <summary>The home shell dims its screens under a popup (nothing is drawn here) and takes the focus back when
        /// it hides.</summary>
        public void VisibleChange(bool visible, bool animation, DimType dimType, bool focus)
        {
            WidgetVisibleChanged?.Invoke(visible);
        }

        public void ShowToastPopup(ToastPopup popup)
        {
            var label = new TextLabel(popup.Text) { Name = "ToastPopup" };
            Window.Instance.GetDefaultLayer().Add(label);
            var timer = new Tizen.NUI.Timer(3000);
            timer.Tick += (s, e) =>
            {
                label.Dispose();
                timer.Dispose();
                return false;
            };
            timer.Start();
        }
    }
}

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class ToastPopup
    {
        public enum Type
        {
            Success,
            SHORT,
        }

        public ToastPopup(string text, Type type)
        {
            Text = text;
            PopupType = type;
        }

        public string Text { get; }

        public Type PopupType { get; }
    }
}
