// Stand-in for Tizen.Applications.AppControl: a launch request. The TV's other apps are not here, so a request
// sent to one is printed as `launch <appid> <operation> [<uri>] key=value ...`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Platform;

namespace Tizen.Applications
{
    public partial class AppControl
    {
        public AppControl()
        {
            ExtraData = new ExtraDataCollection();
        }

        /// <summary>
        /// The argument is ignored in this stub, unlike Tizen, where true asks for an AppStarted
        /// reply once the launched app has started.
        /// </summary>
        public AppControl(bool enableAppStartedResultEvent) : this()
        {
        }

        public string Operation { get; set; }

        public string ApplicationId { get; set; }

        public string Uri { get; set; }

        public string Category { get; set; }

        public ExtraDataCollection ExtraData { get; }

        /// <summary>A launch request from the host's words: key=value pairs, where operation, caller and appid set those fields.</summary>
        internal static AppControl FromArgs(IEnumerable<string> words)
        {
            var control = new AppControl();
            foreach (var pair in Host.Pairs(words))
            {
                switch (pair.Key)
                {
                    case "operation": control.Operation = pair.Value; break;
                    case "caller": control.Caller = pair.Value; break;
                    case "appid": control.ApplicationId = pair.Value; break;
                    default: control.ExtraData.Add(pair.Key, pair.Value); break;
                }
            }
            return control;
        }

        internal string Caller { get; set; }

        public static void SendLaunchRequest(AppControl launchRequest)
        {
            SendLaunchRequest(launchRequest, null);
        }

        public static void SendLaunchRequest(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            if (launchRequest == null)
            {
                throw new ArgumentNullException(nameof(launchRequest));
            }
            // Nothing is launched in this stub: the request is only printed, unlike Tizen, which
            // hands it to the application framework and throws when the launch fails.
            Host.PrintLaunch(launchRequest.ApplicationId, launchRequest.Operation, launchRequest.ExtraData.Pairs(), launchRequest.Uri);
            if (replyAfterLaunching != null)
            {
                // The launched app is not here: it ends at once without a reply, so the caller hears Canceled.
                Host.Post(() => replyAfterLaunching(launchRequest, new AppControl(), AppControlReplyResult.Canceled));
            }
        }

        /// <summary>
        /// The task in this stub always completes at once with AppControlResult.None, unlike Tizen,
        /// where it completes with the outcome of the launch request.
        /// </summary>
        public static Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            SendLaunchRequest(launchRequest, replyAfterLaunching);
            return Task.FromResult(AppControlResult.None);
        }

        public partial class ExtraDataCollection
        {
            private readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

            public int Count() => items.Count;

            public void Add(string key, string value) => Set(key, value);

            public void Add(string key, IEnumerable<string> value) => Set(key, value.ToList());

            private void Set(string key, object value)
            {
                if (key == null || value == null)
                {
                    throw new ArgumentNullException(key == null ? "key" : "value");
                }
                items.RemoveAll(i => i.Key == key);
                items.Add(new KeyValuePair<string, object>(key, value));
            }

            public T Get<T>(string key) where T : class
            {
                foreach (var item in items)
                {
                    if (item.Key == key) return item.Value as T;
                }
                throw new KeyNotFoundException(key);
            }

            public object Get(string key) => Get<object>(key);

            public bool TryGet(string key, out string value)
            {
                value = items.FirstOrDefault(i => i.Key == key).Value as string;
                return value != null;
            }

            public bool TryGet(string key, out IEnumerable<string> value)
            {
                value = items.FirstOrDefault(i => i.Key == key).Value as IEnumerable<string>;
                return value != null;
            }

            public IEnumerable<string> GetKeys() => items.Select(i => i.Key).ToList();

            public bool ContainsKey(string key) => items.Any(i => i.Key == key);

            public bool Remove(string key) => items.RemoveAll(i => i.Key == key) > 0;

            internal IEnumerable<KeyValuePair<string, string>> Pairs() =>
                items.Select(i => new KeyValuePair<string, string>(i.Key, i.Value is List<string> list ? string.Join(",", list) : (string)i.Value));
        }
    }

    public partial class ReceivedAppControl : AppControl
    {
        public ReceivedAppControl(AppControl request)
        {
            Operation = request.Operation;
            ApplicationId = request.ApplicationId;
            Uri = request.Uri;
            CallerApplicationId = request.Caller;
            foreach (var pair in request.ExtraData.Pairs())
            {
                ExtraData.Add(pair.Key, pair.Value);
            }
        }

        public string CallerApplicationId { get; }
    }

    public delegate void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result);

    public enum AppControlReplyResult
    {
        AppStarted = 1,
        Succeeded = 0,
        Failed = -1,
        Canceled = -2,
    }

    public enum AppControlResult
    {
        None = 0,
    }

    public static partial class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string View = "http://tizen.org/appcontrol/operation/view";
        public const string Main = "http://tizen.org/appcontrol/operation/main";
    }
}
