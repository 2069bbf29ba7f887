namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A movie or show from the programs search ("umd_movie", "umd_show"). It reads the same program data as
    /// a landing-page program (UgModel): one provider makes it launchable in that provider's app, more
    /// providers or channels open the detail view; a program that is only on one channel is tuned by
    /// channelIndex into its "umd_channels".
    /// </summary>
    public class ProgramModel : UgModel
    {
        public int channelIndex = 0;
        public string channelName = "";

        public ProgramModel(SafeJsonElement model)
            : base(model, CountProviders(model) == 1 ? (int)ItemViewType.UG_MOVIE : (int)ItemViewType.UG_MEDIA)
        {
            if (CountProviders(model) == 0 && model?["umd_channels"] != null && model["umd_channels"].Count > 0)
            {
                availableType = model["umd_channels"].Count == 1 ? CommonDefine.ProgramAvailableType.ONE_CHANNEL : CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
                channelName = (string)model["umd_channels"][0]["channel_name"] ?? "";
            }
            else if (CountProviders(model) == 0)
            {
                availableType = CommonDefine.ProgramAvailableType.NONE;
            }
        }

        private static int CountProviders(SafeJsonElement model) =>
            model?["providers"] != null && model["providers"].IsArray ? model["providers"].Count : 0;
    }

    /// <summary>
    /// A recently viewed program: the same data, shown with the recent tile.
    /// </summary>
    public class RecentProgramModel : ProgramModel
    {
        public RecentProgramModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewType.RECENT_PROGRAM;
        }
    }
}
