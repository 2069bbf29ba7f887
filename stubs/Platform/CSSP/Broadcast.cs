// Stand-in for the broadcast middleware: the live-content provider configuration (Tizen.TV.Broadcast.Hybridcast),
// the tuner's mode (Tizen.TV.Broadcast.TVService) and the tuner's provider recommendation
// (Tizen.TV.Broadcast.ServiceProvider). State lives in memory, loaded from the device file's "broadcast" ("liveConfig"),
// "tvMode" and "serviceProvider" sections.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    /// <summary>Input sources by the middleware's numbers: HDMI1-4 are 13-16, HDMI5-6 are 38-39.</summary>
    public enum Source
    {
        None = -1,
        Atv = 0,
        Dtv = 1,
        Hdmi1 = 13,
        Hdmi2 = 14,
        Hdmi3 = 15,
        Hdmi4 = 16,
        Hdmi5 = 38,
        Hdmi6 = 39,
        Unknown = 255,
    }

    /// <summary>The antenna mode by number; the tuner's own spelling (TVService.Types.AntennaMode) is one kind of it.</summary>
    public partial class AntennaMode
    {
        public AntennaMode(int value) { Value = value; }

        public int Value { get; }

        public static readonly AntennaMode Unknown = new AntennaMode(-1);

        public static explicit operator int(AntennaMode mode) => mode?.Value ?? -1;

        public static explicit operator AntennaMode(int value) => new AntennaMode(value);

        public static bool operator ==(AntennaMode a, AntennaMode b) => (a?.Value ?? -1) == (b?.Value ?? -1);

        public static bool operator !=(AntennaMode a, AntennaMode b) => !(a == b);

        public override bool Equals(object obj) => obj is AntennaMode other && other.Value == Value;

        public override int GetHashCode() => Value;

        public override string ToString() => Value.ToString();
    }

    public enum ServiceMode
    {
        Unknown = -1,
        Normal = 0,
    }

    public partial class LiveMSOConfigAttribute
    {
        public Source SourceType { get; set; } = Source.Unknown;
        public AntennaMode AntennaMode { get; set; } = AntennaMode.Unknown;
        public ServiceMode ServiceMode { get; set; } = ServiceMode.Unknown;
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public partial interface ILive
    {
        bool SetRemoteContentConfigByActivityID(LiveContentActivity activity, LiveMSOConfigAttribute attribute);
        bool SetRemoteContentEnv(string country, string language);
        bool GetRemoteContentEnv(ref string country, ref string language);
        bool GetActivityIDBySourceID(Source source, ref MBRActivityID activityID);
        bool AllocateActivityIDBySourceID(Source source, ref MBRActivityID activityID);
        bool AppendSourceIDIntoActivityID(ref MBRActivityID activityID, ref Source source);
        bool DeleteActivityID(MBRActivityID activityID);
    }
}

namespace Tizen.TV.Broadcast.Hybridcast
{
    public enum MBRActivityID
    {
        ACTIVITY_ID_0,
        ACTIVITY_ID_1,
        ACTIVITY_ID_2,
        ACTIVITY_ID_3,
        MAX_ACTIVITY_NUM,
    }

    public static partial class TvSourceIndex
    {
        public const Source SOURCE_HDMI1 = Source.Hdmi1;
        public const Source SOURCE_HDMI2 = Source.Hdmi2;
        public const Source SOURCE_HDMI3 = Source.Hdmi3;
        public const Source SOURCE_HDMI4 = Source.Hdmi4;
        public const Source SOURCE_HDMI5 = Source.Hdmi5;
        public const Source SOURCE_HDMI6 = Source.Hdmi6;
    }

    public static partial class HybridcastAPIFactory
    {
        public static ILive GetLiveAPI() => LiveStandIn.Instance;
    }

    /// <summary>The middleware's live-content state: the primary and secondary provider configuration, the
    /// content environment (country, language), the MBR activity ids with their sources, and the channels.</summary>
    internal class LiveStandIn : ILive
    {
        public bool GetChannelList(out List<LiveChannelAttribute> channels)
        {
            channels = (HybridcastAPIFactory.Section["channels"] as JArray ?? new JArray()).Select(c => c.ToObject<LiveChannelAttribute>()).ToList();
            return true;
        }

        internal static readonly LiveStandIn Instance = new LiveStandIn();
        private readonly Dictionary<bool, LiveMSOConfigAttribute> configs = new Dictionary<bool, LiveMSOConfigAttribute>();
        private readonly Dictionary<MBRActivityID, List<Source>> activities = new Dictionary<MBRActivityID, List<Source>>();
        private string country, language;
        private bool loaded;

        static LiveStandIn()
        {
            Host.ResetHooks += () => Instance.loaded = false;
        }

        private void Load()
        {
            if (loaded) return;
            loaded = true;
            configs.Clear();
            activities.Clear();
            JObject live = HybridcastAPIFactory.Section;
            country = (string)live["country"] ?? "";
            language = (string)live["language"] ?? "";
            if (live["liveConfig"] is JObject c)
            {
                configs[true] = Empty();
                configs[true].Headend = (string)c["Headend"] ?? "";
                configs[true].ZipCode = (string)c["ZipCode"] ?? "";
                configs[true].SourceType = (Source)((int?)c["SourceType"] ?? (int)Source.Unknown);
                configs[true].AntennaMode = (AntennaMode)((int?)c["AntennaMode"] ?? -1);
                configs[true].DeviceType = (string)c["DeviceType"] ?? "";
                configs[true].AdditionalInfoWithJsonFormat = (string)c["AdditionalInfoWithJsonFormat"] ?? "";
            }
        }

        private static LiveMSOConfigAttribute Empty() =>
            new LiveMSOConfigAttribute { Headend = "", ZipCode = "", DeviceType = "", AdditionalInfoWithJsonFormat = "" };

        private static bool IsPrimary(LiveContentActivity activity) => activity != LiveContentActivity.PictureInPicture;

        public bool SetRemoteContentConfigByActivityID(LiveContentActivity activity, LiveMSOConfigAttribute attribute)
        {
            Load();
            configs[IsPrimary(activity)] = attribute;
            Host.Log("I", "LIVE", "config " + activity + " " + attribute.SourceType + " " + attribute.Headend + " " + attribute.ZipCode);
            return true;
        }

        public bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute attribute)
        {
            Load();
            bool found = configs.TryGetValue(IsPrimary(activity), out attribute);
            attribute ??= Empty();
            return found;
        }

        public bool SetRemoteContentEnv(string country, string language)
        {
            Load();
            this.country = country ?? "";
            this.language = language ?? "";
            return true;
        }

        public bool GetRemoteContentEnv(ref string country, ref string language)
        {
            Load();
            country = this.country;
            language = this.language;
            return true;
        }

        public bool GetActivityIDBySourceID(Source source, ref MBRActivityID activityID)
        {
            Load();
            foreach (var pair in activities)
            {
                if (pair.Value.Contains(source))
                {
                    activityID = pair.Key;
                    return true;
                }
            }
            activityID = MBRActivityID.MAX_ACTIVITY_NUM;
            return false;
        }

        public bool AllocateActivityIDBySourceID(Source source, ref MBRActivityID activityID)
        {
            Load();
            for (MBRActivityID id = MBRActivityID.ACTIVITY_ID_0; id < MBRActivityID.MAX_ACTIVITY_NUM; id++)
            {
                if (!activities.ContainsKey(id))
                {
                    activities[id] = new List<Source> { source };
                    activityID = id;
                    return true;
                }
            }
            activityID = MBRActivityID.MAX_ACTIVITY_NUM;
            return false;
        }

        public bool AppendSourceIDIntoActivityID(ref MBRActivityID activityID, ref Source source)
        {
            Load();
            if (!activities.TryGetValue(activityID, out List<Source> sources)) return false;
            if (!sources.Contains(source)) sources.Add(source);
            return true;
        }

        public bool DeleteActivityID(MBRActivityID activityID)
        {
            Load();
            return activities.Remove(activityID);
        }
    }
}

namespace Tizen.TV.Broadcast.TVService
{
    public static partial class Types
    {
        /// <summary>The tuner's antenna modes under both of its spellings.</summary>
        public partial class AntennaMode : Hybridcast.Types.AntennaMode
        {
            public AntennaMode(int value) : base(value) { }

            public static readonly AntennaMode NotPrepared = new AntennaMode(-1);
            public static readonly AntennaMode ANTENNA_MODE_TERRESTRIAL = new AntennaMode(0);
            public static readonly AntennaMode eAntennaModeAir = ANTENNA_MODE_TERRESTRIAL;
            public static readonly AntennaMode ANTENNA_MODE_CATVCABLE = new AntennaMode(1);
            public static readonly AntennaMode eAntennaModeCable = ANTENNA_MODE_CATVCABLE;
            public static readonly AntennaMode ANTENNA_MODE_DUAL = new AntennaMode(2);
        }
    }

    public partial class TvMode
    {
        public Types.AntennaMode antennaMode = Types.AntennaMode.NotPrepared;
        public ServiceMode serviceMode = ServiceMode.Unknown;
    }

    public partial class TVServiceAPI
    {
        public API.Interface.IServiceNavigation CreateServiceNavigation(Profile profile) => new ServiceNavigation();

        private class ServiceNavigation : API.Interface.IServiceNavigation
        {
            /// <summary>The device file's "tvMode": {"antennaMode": n, "serviceMode": n}.</summary>
            public void GetTvMode(TvMode mode)
            {
                JObject section = Host.Section("tvMode");
                mode.antennaMode = new Types.AntennaMode((int?)section["antennaMode"] ?? -1);
                mode.serviceMode = (ServiceMode)((int?)section["serviceMode"] ?? -1);
            }

            public void Dispose() { }
        }
    }
}

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public partial interface IServiceNavigation : IDisposable
    {
        void GetTvMode(TvMode mode);
    }
}

namespace Tizen.TV.Broadcast.ServiceProvider
{
    public static partial class ServiceProviderCommonDefines
    {
        public enum SPACSRecoStatus
        {
            FAIL,
            SUCCESS,
            SP_NO_RECOMMENDATION,
            SP_SINGLE_RECOMMENDATION,
        }
    }

    public partial class GeneralMsoInfo
    {
        public int mso_id;
        public string mso_name;
        public int headend_id;
        public string headend_name;
        public string headend_mbr_name;
        public string headend_device_type;
        public string zip_code;
        public string zip_city_name;
    }

    /// <summary>The tuner's provider detection, from the device file's "serviceProvider" section:
    /// {"selectedPort": n, "status": "SUCCESS", "providers": [GeneralMsoInfo...], "zipcode": "..."}.</summary>
    public static partial class ServiceProvider
    {
        private static JObject Section => Host.Section("serviceProvider");

        public static bool GetServiceProviderSelectedPort(ref IntPtr port)
        {
            if (Section["selectedPort"] == null) return false;
            port = (IntPtr)(int)Section["selectedPort"];
            return true;
        }

        public static ServiceProviderCommonDefines.SPACSRecoStatus GetServiceProviderRecoStatus(ref int port) =>
            Enum.TryParse((string)Section["status"], out ServiceProviderCommonDefines.SPACSRecoStatus status) ? status : ServiceProviderCommonDefines.SPACSRecoStatus.FAIL;

        public static List<GeneralMsoInfo> GetServiceProviderList(ref int port) =>
            (Section["providers"] as JArray ?? new JArray()).Select(p => p.ToObject<GeneralMsoInfo>()).ToList();

        public static bool IsZipRecommendable(ref string zipcode)
        {
            zipcode = (string)Section["zipcode"] ?? "";
            return zipcode.Length > 0;
        }
    }
}
