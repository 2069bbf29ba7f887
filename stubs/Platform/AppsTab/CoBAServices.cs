// Stand-in for the CoBA home framework's services that the Apps tab calls (Tizen.TV.Service.CoBA.*):
// BPI events and page requests, the Vdb value store, config values, system properties, the terms
// (disclaimer) agreement, system popups and app launching. Device state comes from the device file's
// "coba" section; launches print `launch ...` lines; the terms app and popups are not here.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.DownloadableApplications
{
    public partial class AppLaunch
    {
    }
}

namespace Tizen.TV.Service.CoBA.BPI
{
    public partial class BPIFactory
    {
        static readonly List<OnBPIListener> bpiListeners = new List<OnBPIListener>();
        static BPIExtension extInstance;

        static BPIFactory()
        {
            Platform.Host.ResetHooks += () => bpiListeners.Clear();
        }

        public void RegisterEvent(OnBPIListener listener) => bpiListeners.Add(listener);

        public void UnregisterEvent(OnBPIListener listener) => bpiListeners.Remove(listener);

        /// <summary>The host shows, resumes or hides the page: every registered listener hears it.</summary>
        public void RaiseEvent(BPIEvent e)
        {
            foreach (OnBPIListener listener in bpiListeners.ToArray()) listener.OnBPIEvent(e);
        }

        public static BPIExtension GetExtInstance() => extInstance;
    }

    public partial class BPIExtension
    {
        public void RequestLoadPage(object node) { }
    }
}

namespace Tizen.TV.Service.CoBA.Core
{
    public partial class Vdb
    {
        public enum StringKey { CURRENT_PAGE }
        public enum IntegerKey { NONE }

        readonly List<KeyValuePair<StringKey, IChangeValue>> listeners = new List<KeyValuePair<StringKey, IChangeValue>>();

        public void RegisterListener(StringKey key, IChangeValue listener)
        {
            listeners.Add(new KeyValuePair<StringKey, IChangeValue>(key, listener));
        }
    }

    public interface IChangeValue
    {
        void OnChangeValue(Vdb.StringKey key, string value);
        void OnChangeValue(Vdb.IntegerKey key, int value);
        void OnChangeValue(string key, object value);
    }

}

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public static partial class AppLauncher
    {
        public static void LaunchApp(string appId, Dictionary<string, string> options)
        {
            Platform.Host.PrintLaunch(appId, "default", options);
        }
    }

    /// <summary>System popups (nudge, standby): none is shown here, so callers go on.</summary>
    public static partial class Message
    {
        public enum Type { NudgeScreen, NUDGE_POPUP = NudgeScreen, Standby }

        public static bool Show(Type type, string appId, bool check = false)
        {
            Platform.Host.Log("D", "COBA", "Message.Show " + type + " " + appId + ": not shown");
            return false;
        }
    }
}

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class Disclaimer
    {
        public enum LaunchType { Default, FullScreen }

        /// <summary>Opens the terms app (not here: the launch is printed).</summary>
        public void Launch(LaunchType type, object a = null, object b = null, object c = null)
        {
            Platform.Host.PrintLaunch("disclaimer", type.ToString(), new KeyValuePair<string, string>[0]);
        }
    }

    public partial class CheckTime
    {
        public CheckTime(string name) : this(name, name)
        {
        }
    }

    public static partial class FSSystemProperty
    {
        static JObject Section => Platform.Host.Section("coba");

        public static bool IsB2BSupport => (bool?)Section?["b2b"] ?? false;

        public static bool IsTheWall => (bool?)Section?["theWall"] ?? false;
    }

    public partial class FSConfigAdapter
    {
        public enum StrKey { CURRENT_PAGE, MODEL_TYPE }

        public void GetConfigStr(StrKey key, out string value)
        {
            value = (string)Platform.Host.Section("coba")?[key == StrKey.MODEL_TYPE ? "modelType" : "currentPage"] ?? "";
        }
    }

    public partial class FSLogger
    {
        public static void Debug(string message) => Platform.Host.Log("D", "FLUX_SERVICE", message);
    }
}

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class DB
    {
        /// <summary>The running app's own id.</summary>
        public static string PACKAGE_NAME => Tizen.Applications.Application.Current?.ApplicationInfo?.ApplicationId;
    }

    /// <summary>Installed packages' folders: under the stand-in's app root.</summary>
    public partial class PackageManagerAgent : Singleton<PackageManagerAgent>
    {
        public string Path(string packageId) => global::System.IO.Path.Combine(Platform.Host.Root, packageId);
    }
}
