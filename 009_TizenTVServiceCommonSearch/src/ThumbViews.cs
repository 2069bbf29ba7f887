namespace Tizen.TV.Service.CommonSearch
{
    // The result tiles that DataBridge creates by item view type. Each is the basic thumbnail tile bound to its
    // item; they differ in the picture they show.

    /// <summary>An app tile: the app's icon.</summary>
    internal class AppsThumbView : ThumbBaseView
    {
    }

    /// <summary>A channel tile: the programme's poster, else the channel's logo.</summary>
    internal class ChannelThumbView : ThumbBaseView
    {
        protected override string GetMainImagePath()
        {
            return string.IsNullOrWhiteSpace(itemData.imagePath) ? itemData.logoIcon[0] : itemData.imagePath;
        }
    }

    /// <summary>A program (movie or show) tile.</summary>
    internal class ProgramThumbView : ThumbBaseView
    {
    }

    /// <summary>A landing-page recommendation tile: its image load counts towards showing the landing page.</summary>
    internal class UGThumbView : ThumbBaseView
    {
        protected override void CheckMainPageReady()
        {
            CommonFunction.CheckMainPageReady();
        }
    }

    /// <summary>A YouTube video tile.</summary>
    internal class YoutubeThumbView : ThumbBaseView
    {
    }

    /// <summary>A USB file tile: the file's thumbnail once it is made.</summary>
    internal class USBThumbView : ThumbBaseView
    {
        protected override string GetMainImagePath()
        {
            return (itemData as MyContentModel)?.csfModel?.thumbnailPath ?? itemData.imagePath;
        }
    }

    /// <summary>A game tile.</summary>
    internal class GameThumbView : ThumbBaseView
    {
    }

    /// <summary>The recently viewed tiles: the poster cached when the item was viewed; its load counts towards showing
    /// the landing page.</summary>
    internal class RecentThumbView : ThumbBaseView
    {
        protected override string GetMainImagePath()
        {
            return RecentSelectionImageCache.Instance.GetCachedImagePath(base.GetMainImagePath());
        }

        protected override void CheckMainPageReady()
        {
            CommonFunction.CheckMainPageReady();
        }
    }

    internal class RecentGameThumbView : RecentThumbView
    {
    }

    internal class RecentAppsThumbView : RecentThumbView
    {
    }

    internal class RecentProgramThumbView : RecentThumbView
    {
    }
}
