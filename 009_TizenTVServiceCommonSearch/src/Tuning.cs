using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Channel tuning for search results and Bixby: the list of tunable channels (from the TV's live service),
    /// whether a channel item can be tuned, and tuning it (by the tune utility plug-in where it is there, else
    /// by asking the TV viewer app). A TV Plus (vc) channel is tuned by number; a VOD of a TV Plus channel
    /// opens as a deeplink.
    /// </summary>
    public class Tuning
    {
        public const string TV_PLUS_ON_SCREEN = "memory/tvplus/is_on_screen";

        public static readonly Tuning Instance = new Tuning();

        private readonly ILive liveAPI = HybridcastAPIFactory.GetLiveAPI();
        public LiveMSOConfigAttribute remoteContentConfig;
        public List<LiveChannelAttribute> tunableCHList = new List<LiveChannelAttribute>();
        public bool isTunableListChecked;

        private Tuning()
        {
            liveAPI?.GetLiveContentConfig(LiveContentActivity.CONTENT_ACTIVITY_HBBTV, out remoteContentConfig);
        }

        /// <summary>
        /// The kind of channels the TV receives: "IP" where the live service names a device type, else "RF".
        /// </summary>
        public string GetChannelType()
        {
            return string.IsNullOrEmpty(remoteContentConfig?.DeviceType) ? CommonDefine.ChannelType.CHANNEL_TYPE_RF : CommonDefine.ChannelType.CHANNEL_TYPE_IP;
        }

        public void GetTuableCHList()
        {
            if (liveAPI != null && liveAPI.GetChannelList(out List<LiveChannelAttribute> channels))
            {
                tunableCHList = channels ?? new List<LiveChannelAttribute>();
            }
            isTunableListChecked = true;
        }

        public void GetVCTuableCHListAsnyc()
        {
            Task.Run(() => GetTuableCHList());
        }

        /// <summary>
        /// A broadcast ("umd") channel can be tuned where it is in the tunable list (by number), a TV Plus one
        /// always; the debug switch TunableCheck "OFF" lets any channel through.
        /// </summary>
        public bool CheckTunable(SafeJsonElement item)
        {
            if (SearchStorage.Instance.GetItem("TunableCheck") == "OFF")
            {
                return true;
            }
            string type = (string)item?["type"];
            if (type == CommonDefine.ItemType.ESA_PARSE_VC_DATA || type == CommonDefine.ItemType.ESA_PARSE_VC_TVOD_DATA)
            {
                return true;
            }
            string number = (string)item?["umd_channel"]?["channel_number"];
            if (!isTunableListChecked)
            {
                GetTuableCHList();
            }
            return !string.IsNullOrEmpty(number) && tunableCHList.Any(c => c.ChannelNumber == number);
        }

        public void TuneUMDChannel(SafeJsonElement item)
        {
            SafeJsonElement channel = item?["umd_channel"] ?? item;
            Tune((string)channel?["channel_number"], (string)channel?["source_id"]);
        }

        public void ProgramTuneUMDChannel(SafeJsonElement channel)
        {
            Tune((string)channel?["channel_number"], (string)channel?["source_id"]);
        }

        public void TuneVcChannel(string channelNumber)
        {
            Tune(channelNumber, "");
        }

        public string DeeplinkVcTvodChannel(string channelNumber, string providerId, string serviceId, string title)
        {
            var request = new AppControl { ApplicationId = CommonDefine.CurrentAppId.TvView, Operation = AppControlOperations.View };
            request.ExtraData.Add("channel", channelNumber ?? "");
            request.ExtraData.Add("provider_id", providerId ?? "");
            request.ExtraData.Add("service_id", serviceId ?? "");
            request.ExtraData.Add("title", title ?? "");
            AppControl.SendLaunchRequest(request);
            return "success";
        }

        public string GetTCServiceIdByProgramSourceID(string programSourceId)
        {
            if (ulong.TryParse(programSourceId, out ulong id))
            {
                return TuneWrapper.Instance.GetServiceIDBYProgramID(programSourceId).ToString();
            }
            return "";
        }

        public bool IsTvPlusOnScreen()
        {
            Vconf.GetBool(TV_PLUS_ON_SCREEN, out bool onScreen);
            return onScreen;
        }

        public void RemoveSliveEventListener()
        {
            isTunableListChecked = false;
        }

        private void Tune(string channelNumber, string sourceId)
        {
            SearchLogger.Log("tune " + channelNumber);
            if (TuneWrapper.Instance.IsUsedCacheMap)
            {
                TuneWrapper.Instance.SetTuneWithAOVChecking(channelNumber, sourceId);
                return;
            }
            var request = new AppControl { ApplicationId = CommonDefine.CurrentAppId.TvView, Operation = AppControlOperations.View };
            request.ExtraData.Add("channel", channelNumber ?? "");
            if (!string.IsNullOrEmpty(sourceId))
            {
                request.ExtraData.Add("source_id", sourceId);
            }
            AppControl.SendLaunchRequest(request);
        }
    }
}
