// Stand-in for the TV's source list, activity manager and resource center (Tizen.TV.Service.SourceList,
// Tizen.TV.System.Mbr, Tizen.TV.System.RscManCenter): the sources, the current MBR activity, the audio-focused zone
// and the multiview zones come from the device file's "source" section ("list", "mbrActivityMode", "audioFocus",
// "zones").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.Service.SourceList
{
    public partial class SourceItem
    {
        public int sourceType;
        public int mbrActivityIndex;
        public int deviceType;
    }

    public static partial class SourceList
    {
        private static IEnumerable<JToken> Items => Host.Section("source")["list"] as JArray ?? new JArray();

        private static int SourceType(JToken item) =>
            Enum.TryParse((string)item["sourceType"], out Tizen.TV.Broadcast.TVService.Types.Source s) ? (int)s : -1;

        public static int GetSourceList(out List<SourceItem> sourceList)
        {
            sourceList = Items.Select(i => new SourceItem
            {
                sourceType = SourceType(i),
                mbrActivityIndex = (int?)i["mbrActivityIndex"] ?? 0,
                deviceType = (int?)i["deviceType"] ?? 0,
                uniqueKey = (string)i["uniqueKey"],
            }).ToList();
            return 0;
        }

        public static int GetSourceDeviceType(int sourceType, out int deviceType, int mbrActivityIndex)
        {
            GetSourceList(out List<SourceItem> list);
            SourceItem item = list.FirstOrDefault(i => i.sourceType == sourceType && i.mbrActivityIndex == mbrActivityIndex);
            deviceType = item?.deviceType ?? 0;
            return item == null ? -1 : 0;
        }
    }
}

namespace Tizen.TV.System.Mbr
{
    public enum MbrActivityMode
    {
        Activity_Mode_None,
        Activity_Mode_Activity,
        Activity_Mode_OSP,
    }

    public partial class ActivityInfoUnit
    {
        public MbrActivityMode activityMode;
    }

    public static partial class Mbr
    {
        public static int GetCurrentActivityInfo(out ActivityInfoUnit activity)
        {
            string mode = (string)Host.Section("source")["mbrActivityMode"];
            activity = mode != null && Enum.TryParse(mode, out MbrActivityMode m) ? new ActivityInfoUnit { activityMode = m } : null;
            return activity == null ? -1 : 0;
        }
    }
}

namespace Tizen.TV.System.RscManCenter
{
    public partial class RscZone
    {
        private readonly int zoneId;
        private readonly string appId;

        public RscZone(int zoneId, string appId)
        {
            this.zoneId = zoneId;
            this.appId = appId;
        }

        public int GetZoneId() => zoneId;

        public string GetAppId() => appId;
    }

    public static partial class RscCenter
    {
        public static int GetAudioFocus(out int zoneId)
        {
            int? focus = (int?)Host.Section("source")["audioFocus"];
            zoneId = focus ?? -1;
            return focus == null ? -1 : 0;
        }

        public static List<RscZone> GetZoneList() =>
            (Host.Section("source")["zones"] as JArray ?? new JArray()).Select(z => new RscZone((int)z["id"], (string)z["appId"])).ToList();
    }
}
