// Stand-in for the CoBA home framework's common utilities (Tizen.TV.Service.CoBA.Common): singletons, the worker
// pool and the main-thread event queue (both run their work on the host loop, which is this host's one thread),
// the config adapter, network flag, TTS player and disclaimer state.
using System;
using System.Diagnostics;
using Platform;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    public delegate object WorkerTask(object obj);

    /// <summary>One instance of T, made on first use even where T's constructor is private.</summary>
    public partial class Singleton<T> where T : class
    {
        private static T instance;

        static Singleton()
        {
            Host.ResetHooks += () => instance = null;
        }

        /// <summary>One instance a type, made on first use and made again when the host starts over.</summary>
        public static T GetInstance() => instance ??= (T)Activator.CreateInstance(typeof(T), true);

        public static T Instance => GetInstance();
    }

    public static partial class FSParallelThread
    {
        public static void Task(WorkerTask task, object obj)
        {
            Host.Post(() => task?.Invoke(obj));
        }
    }

    public static partial class FSEventManager
    {
        public delegate void FunctionCallback<T>(T obj);

        public partial class Object
        {
        }

        public enum Priority
        {
            DEFAULT,
            Normal,
            PRIORITY_NORMAL,
            PRIORITY_VERY_HIGH,
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkDeadlock = true, Priority priority = Priority.DEFAULT)
        {
            Host.Post(() => callback?.Invoke(obj));
        }
    }

    public static partial class FSLogger
    {
        public static string GetEnumName(Enum value) => value?.ToString();
    }

    /// <summary>Logs how long the block it guards took.</summary>
    public partial class CheckTime : IDisposable
    {
        private readonly string tag;
        private readonly string name;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public CheckTime(string tag, string name)
        {
            this.tag = tag;
            this.name = name;
        }

        public void Dispose()
        {
            Host.Log("D", tag, name + " took " + watch.ElapsedMilliseconds + " ms");
        }
    }

    public partial class FSConfigAdapter : Singleton<FSConfigAdapter>
    {
        public enum IntKey
        {
            LOGIN_STATUS,
            HighContrast,
        }

        /// <summary>The sign-in state comes from the sign-in service (the device file's `sso` section).</summary>
        public bool GetConfigInt(IntKey key, out int value)
        {
            value = key == IntKey.LOGIN_STATUS ? Tizen.TV.Service.Sso.Sso.GetLoginStatus() : VconfInt(key);
            return true;
        }
    }

    public static partial class FSNetworkUtil
    {
        public static bool FlagNetworkConnected()
        {
            bool gateway = false;
            Tizen.TV.Network.TVConnection.NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref gateway);
            return gateway;
        }
    }

    /// <summary>The TV's voice guide: speaks while the TTS setting is on; what it would say is printed as `tts TEXT`.</summary>
    public static partial class TtsPlayer
    {
        public enum ContentPosition
        {
            AfterCurrentSpeech,
        }

        public static bool FlagEnable()
        {
            Vconf.GetBool("db/setting/accessibility/tts", out bool on);
            return on;
        }

        public static void Play(string text, ContentPosition position)
        {
            Host.Print("tts " + text);
        }
    }

    public partial class Disclaimer : Singleton<Disclaimer>
    {
        /// <summary>Whether the viewer agreed to the smart hub's terms.</summary>
        public bool IsDisclaimerAgreeDefault()
        {
            Vconf.GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", out int agreed);
            return agreed == 1;
        }
    }

    public partial class SystemProperty : Singleton<SystemProperty>
    {
        /// <summary>The focus-zoom accessibility setting.</summary>
        public bool Enlarge
        {
            get
            {
                Vconf.GetBool("db/menu/system/accessibility/focuszoom", out bool on);
                return on;
            }
        }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public static partial class AppLauncher
    {
        /// <summary>Sends the launch request; true when it was sent.</summary>
        public static bool LaunchAppWithResult(string appId, global::System.Collections.Generic.Dictionary<string, string> payload, bool isService, Tizen.Applications.AppControlReplyCallback replyCallback)
        {
            var control = new Tizen.Applications.AppControl { ApplicationId = appId };
            if (payload != null)
            {
                foreach (var pair in payload)
                {
                    control.ExtraData.Add(pair.Key, pair.Value);
                }
            }
            Tizen.Applications.AppControl.SendLaunchRequest(control, replyCallback);
            return true;
        }
    }
}

namespace Tizen.TV.Service.Sso
{
    /// <summary>Stand-in for the sign-in service, one state for all its callers: the device file's `sso` section
    /// ({"loginStatus": 1, "account": ID, "userInfo": {"birth_date": 19800101}, "accountNumber": N, "enforceLogin": true,
    /// "temporaryLogout": true}); signed out, with no account, where it says nothing. A test's own call may change it.</summary>
    public static partial class Sso
    {
        public static int LoginStatus { get; set; }

        public static bool EnforceLogin { get; set; }

        static Sso()
        {
            Host.ResetHooks += Load;
            Load();
        }

        private static void Load()
        {
            var sso = Host.Device["sso"];
            LoginStatus = (int?)sso?["loginStatus"] ?? 0;
            EnforceLogin = (bool?)sso?["enforceLogin"] ?? false;
            AccountNumber = (int?)sso?["accountNumber"] ?? 0;
            TemporaryLogout = (bool?)sso?["temporaryLogout"] ?? false;
            account = (string)sso?["account"] ?? "";
            userInfo = sso?["userInfo"]?.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static int GetLoginStatus() => LoginStatus;

        public static int GetAccountNumber() => LoginStatus == 1 ? 1 : AccountNumber;

        public static bool CheckTemporaryLogoutCondition() => TemporaryLogout;

        public static bool CheckEnforceLoginCondition() => EnforceLogin;
    }
}
