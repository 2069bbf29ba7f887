// Stand-in for Tizen.Applications' application model: Run(args) makes the first launch request from the
// arguments, then runs the host loop of Platform.Host until `quit` or the end of standard input. While the loop
// runs, hiding the app's window pauses it and showing it again resumes it, as on the TV.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Platform;

namespace Tizen.Applications
{
    public abstract partial class Application : IDisposable
    {
        public static Application Current { get; private set; }

        public ApplicationInfo ApplicationInfo { get; private set; }

        public DirectoryInfo DirectoryInfo { get; private set; }

        public string Name => ApplicationInfo.Label;

        public string Version => ApplicationInfo.Version;

        private bool running, paused;

        protected Application()
        {
            Current = this;
        }

        public virtual void Run(string[] args)
        {
            Current = this;
            var launch = AppControl.FromArgs(args ?? new string[0]);
            string appId = launch.ApplicationId ?? Environment.GetEnvironmentVariable("TV_APPID") ?? GetType().Assembly.GetName().Name;
            ApplicationInfo = new ApplicationInfo(appId);
            DirectoryInfo = new DirectoryInfo(appId);
            Host.Commands["appcontrol"] = words => OnAppControlReceived(new AppControlReceivedEventArgs(new ReceivedAppControl(AppControl.FromArgs(words))));
            Host.Commands["pause"] = words =>
            {
                paused = true;
                OnPause();
            };
            Host.Commands["resume"] = words =>
            {
                paused = false;
                OnResume();
            };
            Host.Commands["language"] = words =>
            {
                string code = words.Length > 0 ? words[0] : "en_US";
                Tizen.TV.System.Vconf.SetString("db/menu_widget/language", code);
                OnLocaleChanged(new LocaleChangedEventArgs(code));
            };
            System.Threading.SynchronizationContext.SetSynchronizationContext(Host.Context);
            OnCreate();
            // As on the TV, the launch's app control is delivered right after create; idle work runs after it.
            OnAppControlReceived(new AppControlReceivedEventArgs(new ReceivedAppControl(launch)));
            running = true;
            Host.Loop(Host.In);
            running = false;
            OnTerminate();
            Host.RunPosted();
        }

        /// <summary>As on the TV, a running app whose window is hidden is paused, and resumed when it is shown again: after
        /// the current work, where the window still stands so (a hide and show in one go changes nothing).</summary>
        internal void WindowVisibilityChanged(Tizen.NUI.Window window, bool shown)
        {
            if (!running) return;
            Host.Post(() =>
            {
                if (!running || window.IsVisible() != shown || paused != shown) return;
                paused = !shown;
                if (shown) OnResume();
                else OnPause();
            });
        }

        public virtual void Exit()
        {
            Host.Quit();
        }

        protected virtual void OnCreate() { }

        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e) { }

        protected virtual void OnPause() { }

        protected virtual void OnResume() { }

        protected virtual void OnTerminate() { }

        protected virtual void OnLocaleChanged(LocaleChangedEventArgs e) { }

        protected virtual void OnLowMemory(LowMemoryEventArgs e) { }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public partial class CoreApplication : Application
    {
    }

    public partial class ApplicationInfo
    {
        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
            PackageId = applicationId;
            Label = applicationId;
        }

        public string ApplicationId { get; }

        public string PackageId { get; }

        public string Label { get; set; }

        public string Version { get; set; } = "1.0.0";
    }

    /// <summary>An app's folders: under the host's root, created on first use.</summary>
    public partial class DirectoryInfo
    {
        private readonly string root;

        public DirectoryInfo(string appId)
        {
            root = Path.Combine(Host.Root, appId);
        }

        private string Folder(string name)
        {
            string path = Path.Combine(root, name) + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        public string Data => Folder("data");

        public string Cache => Folder("cache");

        public string Resource => Folder("res");

        public string SharedResource => Folder("shared/res");
    }

    public partial class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl)
        {
            ReceivedAppControl = appControl;
        }

        public ReceivedAppControl ReceivedAppControl { get; }
    }

    public partial class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(string locale)
        {
            Locale = locale;
        }

        public string Locale { get; }
    }

    public partial class LowMemoryEventArgs : EventArgs
    {
    }
}
