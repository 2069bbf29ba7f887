// Stand-in for the TV's broadcast (Hybridcast) APIs: the live content configuration (its state is in
// CSSP/Broadcast.cs), the channel list and the TV Plus version come from the device file's "broadcast" section ({"liveConfig": {"DeviceType", "Headend", "ZipCode",
// "AdditionalInfoWithJsonFormat"}, "channels": [{"ChannelName", "ChannelNumber", ...}], "freesiaVersion"}).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static partial class HybridcastAPIFactory
    {
        internal static JObject Section => Host.Section("broadcast");

        public static ITVPlus GetTVPlusAPI() => new TVPlusAPI();

        private class TVPlusAPI : ITVPlus
        {
            public bool GetFreesiaVersion(ref string version)
            {
                version = (string)Section["freesiaVersion"] ?? "";
                return version != "";
            }
        }
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public partial interface ILive
    {
        bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config);

        bool GetChannelList(out List<LiveChannelAttribute> channels);
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public partial interface ITVPlus
    {
        bool GetFreesiaVersion(ref string version);
    }
}

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity
    {
        CONTENT_ACTIVITY_HBBTV,
        Live,
        LIVE_CONTENT_ACTIVITY_PRIMARY = Live,
        PictureInPicture,
        LIVE_CONTENT_ACTIVITY_SECONDARY = PictureInPicture,
        None,
        Normal,
        Active,
        Oobe,
        ServiceMoveGuide,
        CaptureWithoutTouch,
    }

    public partial class LiveMSOConfigAttribute
    {
        public string DeviceType { get; set; }
        public string Headend { get; set; }
        public string ZipCode { get; set; }
        public string AdditionalInfoWithJsonFormat { get; set; }
    }

    public partial class LiveChannelAttribute
    {
        public string ChannelName { get; set; }
        public string ChannelNumber { get; set; }
        public string IconUrl { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public string ProgramSourceID { get; set; }
        public int UrlIndex { get; set; }
    }
}
