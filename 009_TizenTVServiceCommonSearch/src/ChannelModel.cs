/*
 * Builds a channel search item from the server's JSON: the base constructor reads the common
 * fields, then the channel's name, number and square logo are read, and a programme, when present,
 * gives the title, times and poster.
 */
namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A broadcast channel or its programme on now ("umd_channel"): tuned when chosen, or watched later
    /// when its programme has not started.
    /// </summary>
    public class ChannelModel : BaseModel
    {
        public string channelName = "";

        public ChannelModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewType.CHANNEL;
            SafeJsonElement channel = model?["umd_channel"];
            channelName = (string)channel?["channel_name"] ?? "";
            channeNo = (string)channel?["channel_number"] ?? "";
            logoIcon[0] = Parse1to1RatioPoster(channel?["poster"]);
            SafeJsonElement program = model?["umd_program"];
            if (program != null)
            {
                // A programme without a title keeps the item's own title, and the voice text
                // follows it.
                title = (string)program["title"] ?? title;
                voiceTouchText = title;
                startTime = (string)program["start_time"] ?? "";
                endTime = (string)program["end_time"] ?? "";
                imagePath = (string)program["poster"]?["images"]?["url"] ?? "";
            }
            if (string.IsNullOrEmpty(title))
            {
                title = channelName;
            }
            // The channel name is the first extra text, which GetTtsText reads right after the
            // title.
            addtext[0] = channelName;
        }
    }
}
