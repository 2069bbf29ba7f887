/*
 * Shows one Apps tab genre card, filled with an icon and a title from an entity's UI JSON, on a
 * rounded card built from the HorizontalCardPreset that the constructor registers. Create builds
 * the card, caches its image, title and layouts by path, adds the card to the view and runs
 * UpdateView; Update reruns UpdateView when new data arrives. UpdateView takes the icon from a
 * locally cached file if there is one. For an http URL it shows the remote URL while requesting a
 * download, and otherwise it uses the raw value. OnDownloadComplete later swaps in the downloaded
 * path, and both routes end in UpdateImageBasedOnDummy.
 */
using System;
using System.Text.Json.Nodes;
using System.Text.Json;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This class represents the UI which contains image.
    /// </summary>
    /// <since version="1.0.0">
    /// <SDK_Version>V3.0</SDK_Version>
    /// <DevProfile>HEADLESS</DevProfile>
    /// </since>
    internal partial class VPATGenreContentTile : VPATTileView, IFSDownloadManagerListener
    {

        public static readonly string CLASS_ID = @"VPATGenreContentTile";

        #region Members

        /// <summary>
        /// RoundedCard
        /// </summary>
        /// <since version="1.0.0">
        /// <SDK_Version>V3.0</SDK_Version>
        /// <DevProfile>HEADLESS</DevProfile>
        /// </since>
        protected RoundedCard imageCard;

        /// <summary>
        /// cardBg and textBg are only looked up in Create and disposed in OnDestroy; no other
        /// method here uses them.
        /// </summary>
        private Layout cardBg;
        private Layout textBg;
        /// <summary>
        /// Image Box
        /// </summary>
        /// <since version="1.0.0">
        /// <SDK_Version>V3.0</SDK_Version>
        /// <DevProfile>HEADLESS</DevProfile>
        /// </since>
        protected ImageBox cardImage;
        protected TextBox appTitle;
        /// <summary>
        /// Created once per tile in the constructor and set to null in OnDestroy; it resolves
        /// cached local paths and also runs the downloads that report back to this tile.
        /// </summary>
        private FSDownloadManager fSDownloadManager;

        /// <summary>
        /// The icon URL from the last UpdateView. OnDownloadComplete resolves this field rather
        /// than the URL it receives, so it always works on the most recent icon.
        /// </summary>
        private string imageURL;

        #endregion //Member

        #region Override Inherit

        /// <since version="1.0.0">
        /// <SDK_Version>V3.0</SDK_Version>
        /// <DevProfile>HEADLESS</DevProfile>
        /// </since>
        protected override UnitSize TileSize => new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TILE_W, AppsCommonDefine.GENRE_CATEGORY_TILE_H);

        /// <summary>
        /// This constructor of VPATGenreContentTile.
        /// </summary>

        /// <since_tizen version="1.0.0"></since_tizen>
        public VPATGenreContentTile(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug();
            // The same preset name is passed to RoundedCard in Create, and the element paths that
            // Create looks up are the ones added by HorizontalCardPreset and its base.
            PresetManager.RegisterPreset(@"C_AppsTab_GenreContent_Card", typeof(HorizontalCardPreset));
            fSDownloadManager = new FSDownloadManager();

        }

        /// <summary>
        /// This method is used to create the view of VPATGenreContentTile.
        /// </summary>
        /// <param name="myView"> View.</param>
        /// <param name="entity">entity.</param>
        /// <since_tizen version="1.0.0"></since_tizen>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            // The card's UnitSize is the same TileSize that UpdateView later applies to
            // MyFluxView.
            imageCard = new RoundedCard(@"C_AppsTab_GenreContent_Card", 2)
            {
                Name = @"AppsTab_GenreContent_Card",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_110,
            };

            // Each lookup fills its field only when the element exists with the expected type;
            // otherwise the field keeps its old value. cardImage and appTitle are null-checked
            // before any later use.
            if (imageCard.GetElement("1-2") is Layout _cardBg)
                cardBg = _cardBg;

            if (imageCard.GetElement("1-2-1") is ImageBox _cardImage)
                cardImage = _cardImage;

            if (imageCard.GetElement("1-2-2") is Layout _textBg)
                textBg = _textBg;

            if (imageCard.GetElement("1-2-2-1") is TextBox _appTitle)
                appTitle = _appTitle;

            imageCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            imageCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            imageCard.InputEnabler[@"Touch"] = false;
            imageCard.InputEnabler[@"Tap"] = false;
            imageCard.UpdateLayout();
            myView.Add(imageCard);

            // Data is applied only after the card and its cached elements exist, because
            // UpdateView writes to appTitle, cardImage and imageCard.
            UpdateView(entity);
        }

        /// <summary>
        /// This alloc of VPATGenreContentTile.
        /// </summary>
        /// <param name="parent">parent.</param>
        /// <param name="instanceId">instanceId.</param>
        /// <since_tizen version="1.0.0"></since_tizen>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug(@"Alloc : " + instanceId + @" " + CLASS_ID);
            return new VPATGenreContentTile(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// This method is called when VPATGenreContentTile gets focus.
        /// </summary>
        /// <param name="notifyEvent">notifyEvent.</param>
        /// <since_tizen version="1.0.0"></since_tizen>
        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug(@"OnFocused " + ClassID + @" - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// This method is called when VPATGenreContentTile loses focus.
        /// </summary>
        /// <param name="selected">selected.</param>
        /// <param name="notifyEvent">notifyEvent.</param>
        /// <since_tizen version="1.0.0"></since_tizen>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($@"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// This method is used to update VPATGenreContentTile.
        /// </summary>
        /// <param name="entity">entity.</param>
        /// <since_tizen version="1.0.0"></since_tizen>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }
        /// <summary>
        /// Download callback. On success the manager is asked again for the cached path of
        /// imageURL; an empty path or a failed download falls back to the remote imageURL, so the
        /// image always gets a source. If OnDestroy has already set fSDownloadManager to null, the
        /// ?. yields null and the fallback is taken.
        /// </summary>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            AppsCommonLogger.Debug(@"isFSDMSuccess & fullfilename :" + isFSDMSuccess.ToString() + @" & " + (url?.fullfilename));
            AppsCommonLogger.Debug(@"imageURL:" + imageURL);
            if (isFSDMSuccess)
            {
                string dmPath = fSDownloadManager?.GetPath(imageURL, false);
                if (!string.IsNullOrEmpty(dmPath))
                {
                    mainImageResource = dmPath;
                }
                else
                {
                    mainImageResource = imageURL;
                }
            }
            else
            {
                mainImageResource = imageURL;
            }
            AppsCommonLogger.Debug(@"[OnDownloadComplete] mainImageResource :" + mainImageResource);
            UpdateImageBasedOnDummy();
        }

        /// <summary>
        /// Reads the tile data from entity.CurrentElement.UIJson, which must parse to a JSON
        /// object. It uses the icon URL under extension.appicon, the title, and the content_detail
        /// positions that name the cached file.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            JsonObject jsonSrc = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

            // Without an extension key the default Extension is kept, so appicon takes its default
            // value.
            Extension extension = new Extension();
            if (jsonSrc[@"extension"] != null)
            {
                extension = JsonSerializer.Deserialize<Extension>(jsonSrc[@"extension"]);
            }

            imageURL = extension?.appicon;
            AppsCommonLogger.Debug(@"imageURL : " + imageURL);

            try
            {
                // A non-empty path means the icon was already downloaded, so the local file is
                // used and no new request is made.
                string localPathURL = fSDownloadManager.GetPath(imageURL, false);
                AppsCommonLogger.Debug(@"localPathURL : " + localPathURL);

                if (!string.IsNullOrEmpty(localPathURL))
                {
                    // downloaded imagefile, contract imagecacher
                    AppsCommonLogger.Debug(@"local case :" + localPathURL);
                    mainImageResource = localPathURL;
                }
                else if (imageURL.StartsWith(@"http"))
                {
                    AppsCommonLogger.Debug(@"Request DownloadImage = : " + imageURL);
                    // The file name is the text after the last '/': for example, .../icons/b.png
                    // gives b.png. With no '/' at all, -1 + 1 is 0 and the whole string is kept.
                    int find = imageURL.LastIndexOf(@"/");
                    string fileName = imageURL.Substring(find+1);
                    AppsCommonLogger.Debug(@"fileName : " + fileName);
                    // The remote URL is shown right away; the downloaded file replaces it when
                    // OnDownloadComplete runs.
                    mainImageResource = imageURL;

                    string width = jsonSrc[@"content_detail"]?[@"row_position"]?.ToFullString();
                    string height = jsonSrc[@"content_detail"]?[@"content_position"]?.ToFullString();

                    // The target name is IMAGE_PATH, then the row_position text, '-', the
                    // content_position text, '-', and the file name. If the positions read as 2
                    // and 5 and the file is b.png, the name ends in 2-5-b.png; missing positions
                    // concatenate as empty text, giving --b.png.
                    string autofilename = AppsTabLocalStorage.IMAGE_PATH + width + "-" + height + "-" + fileName;
                    AppsCommonLogger.Debug(@"autofilename : " + fileName);
                    // The tile passes itself as the listener, so completion comes back through
                    // OnDownloadComplete.
                    fSDownloadManager.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, @"", imageURL), this, autofilename);
                    AppsCommonLogger.Debug(@"DownloadImage case end.");
                }
                else
                {
                    AppsCommonLogger.Debug(@"other case :" + imageURL);
                    mainImageResource = imageURL;
                }

                AppsCommonLogger.Debug(@"mainImageResource : " + mainImageResource);
            }
            catch (Exception e)
            {
                // Any exception in resolving the image is only logged, and the title, size and
                // layout steps below still run.
                AppsCommonLogger.Debug(@"exception: " + e.ToString());
            }



            if (appTitle != null)
            {
                // The title is written only when it differs from the current text; a missing title
                // key yields null.
                if (appTitle.Text!=jsonSrc[@"title"]?.ToFullString())
                {
                    appTitle.Text = jsonSrc[@"title"]?.ToFullString();
                }
            }

            MyFluxView.UnitSize = TileSize;
            // This runs even while a download is pending, so the image shows the mainImageResource
            // chosen above until the callback replaces it.
            UpdateImageBasedOnDummy();
            try
            {
                // Rounded corners follow the device capability. If the query throws, the error is
                // logged and RoundCornerEnabled keeps its previous value.
                if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
                    imageCard.RoundCornerEnabled = true;
                else
                    imageCard.RoundCornerEnabled = false;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(@"Exception = " + e.Message);
            }
            imageCard.UpdateLayout();
        }
        /// <summary>
        /// Releases the child elements cached in Create and drops the download manager; Destroy
        /// calls this before disposing the card that holds them.
        /// </summary>
        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref cardImage);
            EraseUtil.DisposeAndEraseComponent(ref appTitle);
            EraseUtil.DisposeAndEraseLayout(ref textBg);
            EraseUtil.DisposeAndEraseLayout(ref cardBg);
            fSDownloadManager = null;
        }

        /// <summary>
        /// This method is removed the view.
        /// </summary>
        /// <since version="1.0.0">
        /// <SDK_Version>V3.0</SDK_Version>
        /// <DevProfile>HEADLESS</DevProfile>
        /// </since>
        public override void Destroy()
        {
            // The children are disposed first, then the card, then the base teardown runs.
            OnDestroy();
            EraseUtil.DisposeAndEraseComponent(ref imageCard);
            base.Destroy();
        }

        /// <summary>
        /// This method is set VPATGenre tile doxygen.
        /// </summary>
        /// <returns>Document string.</returns>
        /// <since_tizen version="1.0.0"></since_tizen>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public static readonly string DOXYGEN =
            @"This ViewPlugin is used to display VPATGenreContentTile in AppsTab.";
        #endregion //Override Inherit

        /// <summary>
        /// The base implementation runs first. Then, if the image element was found, a dummy tile
        /// clears the image with an empty URL and any other tile shows mainImageResource.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();
            if (cardImage != null)
            {
                if (isDummy)
                {
                    AppsCommonLogger.Debug(@"set resource null");
                    cardImage.ResourceUrl = "";
                }
                else
                {
                    AppsCommonLogger.Debug(@"set resource URL");
                    cardImage.ResourceUrl = mainImageResource;
                }
            }
        }
    }
}
