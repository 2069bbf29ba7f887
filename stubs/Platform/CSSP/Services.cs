// Stand-ins for TV services that 013 CSServiceProvider calls: the universal remote's activities and events
// (Tizen.TV.System.Mbr), cloud backup and restore (Tizen.TV.Service.Bnr), the server identity and base address
// (Tizen.TV.Network.Curl).
// Host commands: `mbr JSON` sends a remote event, `bnr restore` and `bnr backup` send
// the backup service's triggers. Backups are printed as `bnr backup JSON`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Mbr
{
    public enum ReceiveType
    {
        Setting,
        All,
    }

    public enum MbrEventMessage
    {
        MBR_TV_EVENT_ON_TV_CHANGED_PICTUREBOXSET = 1,
    }

    public delegate void MBREventCallBack(IntPtr userData, string eventData);

    public partial class ActivityInfoUnit
    {
        public string activityName = "";
        public int videoSource;
    }

    public partial class ActivityInfo
    {
        public int activityNumber;
        public ActivityInfoUnit[] activityInfoUnit = new ActivityInfoUnit[0];
    }

    /// <summary>The remote's activities come from the device file's "mbr" section: {"activities": [{"activityName", "videoSource"}]}.</summary>
    public static partial class Mbr
    {
        private static readonly List<KeyValuePair<MBREventCallBack, IntPtr>> callbacks = new List<KeyValuePair<MBREventCallBack, IntPtr>>();

        static Mbr()
        {
            Host.Commands["mbr"] = words =>
            {
                string data = string.Join(" ", words);
                foreach (var cb in callbacks.ToList()) cb.Key(cb.Value, data);
            };
            Host.ResetHooks += () => callbacks.Clear();
        }

        private static ActivityInfoUnit[] Activities =>
            (Host.Section("mbr")["activities"] as JArray ?? new JArray()).Select(a => a.ToObject<ActivityInfoUnit>()).ToArray();

        public static int GetActivityInfoBySourceForStb(int source, out ActivityInfoUnit unit)
        {
            unit = Activities.FirstOrDefault(a => a.videoSource == source) ?? new ActivityInfoUnit();
            return 0;
        }

        public static int GetActivityInfo(out ActivityInfo info)
        {
            ActivityInfoUnit[] units = Activities;
            info = new ActivityInfo { activityNumber = units.Length, activityInfoUnit = units };
            return 0;
        }

        public static int SetMbrActivateData(int fromType, string headend, string deviceType, string mbrName)
        {
            Host.Log("I", "MBR", "activate " + fromType + " " + headend + " " + deviceType + " " + mbrName);
            return 0;
        }

        public static int RegisterEventCallback(MBREventCallBack callback, IntPtr userData, ReceiveType type)
        {
            callbacks.Add(new KeyValuePair<MBREventCallBack, IntPtr>(callback, userData));
            return 0;
        }

        /// <summary>Removes the callbacks of the same method (callers pass a new delegate of it).</summary>
        public static int UnregisterEventCallback(MBREventCallBack callback, IntPtr userData)
        {
            callbacks.RemoveAll(c => c.Key.Method == callback.Method);
            return 0;
        }
    }
}

namespace Tizen.TV.Service.Bnr
{
    public static partial class BnrServiceRequestStatus
    {
    }

    /// <summary>The backup service keeps one backup a client key: the device file's "bnr" {"backup": JSON}.</summary>
    public static partial class Bnr
    {
        public enum ErrorCode
        {
            None,
            InvalidParameter,
            NotInitialized,
        }

        public enum TriggerCode
        {
            BackupRequest,
            RestoreRequest,
        }

        public enum ResponseCode
        {
            BackupCompleted,
            RestoreCompleted,
            Error,
            TemporarilyUnavailable,
        }

        public struct ResponseData
        {
            public string jsonrsp;
        }

        public delegate void TriggerCallback(TriggerCode trigger);

        public delegate void ResponseCallback(ResponseCode response, ref ResponseData respdata, IntPtr userdata);

        private static readonly Dictionary<string, TriggerCallback> triggers = new Dictionary<string, TriggerCallback>();
        private static readonly Dictionary<string, ResponseCallback> responses = new Dictionary<string, ResponseCallback>();
        private static readonly HashSet<string> clients = new HashSet<string>();

        static Bnr()
        {
            Host.Commands["bnr"] = words =>
            {
                TriggerCode code = words[0] == "restore" ? TriggerCode.RestoreRequest : TriggerCode.BackupRequest;
                foreach (TriggerCallback cb in triggers.Values.ToList()) cb(code);
            };
            Host.ResetHooks += () => { triggers.Clear(); responses.Clear(); clients.Clear(); };
        }

        public static ErrorCode Initialize(string clientKey, string appName)
        {
            clients.Add(clientKey);
            return ErrorCode.None;
        }

        public static ErrorCode Finalize(string clientKey)
        {
            clients.Remove(clientKey);
            return ErrorCode.None;
        }

        public static ErrorCode SubscribeTrigger(string clientKey, TriggerCallback callback, IntPtr userData, ref int handle)
        {
            if (!clients.Contains(clientKey)) return ErrorCode.NotInitialized;
            triggers[clientKey] = callback;
            handle = 1;
            return ErrorCode.None;
        }

        public static ErrorCode UnsubscribeTrigger(int handle)
        {
            // The handle is ignored in this stub: every trigger callback of every client is
            // dropped, not only the subscription that the handle names.
            triggers.Clear();
            return ErrorCode.None;
        }

        public static ErrorCode SubscribeResponse(string clientKey, ResponseCallback callback, IntPtr userData, ref int handle)
        {
            if (!clients.Contains(clientKey)) return ErrorCode.NotInitialized;
            responses[clientKey] = callback;
            handle = 2;
            return ErrorCode.None;
        }

        public static ErrorCode UnsubscribeResponse(int handle)
        {
            // As with triggers, the handle is ignored in this stub, and the response callbacks of
            // all clients are dropped together.
            responses.Clear();
            return ErrorCode.None;
        }

        public static ErrorCode ReportSuccess(string clientKey)
        {
            Host.Log("I", "BNR", "restore success");
            return ErrorCode.None;
        }

        public static ErrorCode ReportFailure(string clientKey)
        {
            Host.Log("I", "BNR", "restore failure");
            return ErrorCode.None;
        }

        public static ErrorCode Backup(string clientKey, string data, string option)
        {
            if (!clients.Contains(clientKey)) return ErrorCode.NotInitialized;
            Host.Section("bnr")["backup"] = data;
            Host.Print("bnr backup " + JToken.Parse(data).ToString(Newtonsoft.Json.Formatting.None));
            Respond(clientKey, ResponseCode.BackupCompleted, null);
            return ErrorCode.None;
        }

        public static ErrorCode Restore(string clientKey, string option)
        {
            if (!clients.Contains(clientKey)) return ErrorCode.NotInitialized;
            JToken backup = Host.Section("bnr")["backup"];
            string data = backup == null ? null : backup.Type == JTokenType.String ? (string)backup : backup.ToString();
            Respond(clientKey, data == null ? ResponseCode.Error : ResponseCode.RestoreCompleted, data);
            return ErrorCode.None;
        }

        private static void Respond(string clientKey, ResponseCode code, string json)
        {
            if (responses.TryGetValue(clientKey, out ResponseCallback cb))
            {
                Host.Post(() =>
                {
                    var data = new ResponseData { jsonrsp = json };
                    cb(code, ref data, IntPtr.Zero);
                });
            }
        }
    }
}

namespace Tizen.TV.Network.Curl
{
    /// <summary>The server identity of the device (vconf db/comss/atoken and duid) and the server's base address,
    /// the device file's "server" section {"url": "http://127.0.0.1:PORT"}.</summary>
    public static partial class CurlManager
    {
        private static string Vconf(string key) => Tizen.TV.System.Vconf.GetString(key) ?? "";

        public static int GetUri(string path, string query, out StringBuilder output)
        {
            string lang = (string)Host.Section("vconf")["db/menu_widget/language"] ?? "en";
            output = new StringBuilder(((string)Host.Section("server")["url"] ?? "").TrimEnd('/') + path + "?lang=" + lang);
            if (!string.IsNullOrEmpty(query)) output.Append('&').Append(query);
            return 0;
        }

        public static int GetSmartTVClient(out StringBuilder value, out StringBuilder key)
        {
            key = new StringBuilder("SmartTV-Client");
            value = new StringBuilder((string)Host.Section("systemInfo")["Build_Model_Name"] ?? "TV");
            return 0;
        }

        public static int GetATokenValue(out StringBuilder value, out StringBuilder key)
        {
            key = new StringBuilder("AToken");
            value = new StringBuilder(Vconf("db/comss/atoken"));
            return 0;
        }

        public static int GetFirmwareVersion(out StringBuilder value, out StringBuilder key)
        {
            key = new StringBuilder("FirmwareVersion");
            value = new StringBuilder((string)Host.Section("systemInfo")["SWVersion"] ?? "");
            return 0;
        }

        public static int GetDUIDValue(out StringBuilder value, out StringBuilder key)
        {
            key = new StringBuilder("DUID");
            value = new StringBuilder(Vconf("db/comss/duid"));
            return 0;
        }

        public static int GetLangCodeQuery(out StringBuilder output)
        {
            output = new StringBuilder("lang=" + ((string)Host.Section("vconf")["db/menu_widget/language"] ?? "en"));
            return 0;
        }
    }
}
