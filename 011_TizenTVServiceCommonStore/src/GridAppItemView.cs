/*
 * Shows one application as a grid tile with a main thumbnail and a small sub icon, filling them
 * from a download cache or, when BrazilLockController asks for it, showing a lock image in place
 * of the thumbnail. LoadItem binds a ListItemModel, records the server URLs, and then either fills
 * images from the cache or, while the grid list is handling a repeated key, clears them and flags
 * them as failed. Images not yet in the cache are set later by OnDownloadComponet, and gaining
 * focus retries any image that is flagged or still the default. The cached* fields keep the last
 * real paths, so OnSaveMemory can blank the images and OnResetThumbnail can put them back.
 * UnloadItem removes the subscriptions that the constructor adds.
 */
namespace Tizen.TV.Service.CommonStore
{
    using global::System;
    using global::System.IO;
    using global::System.Text.RegularExpressions;
    using global::System.Collections.Specialized;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Xml;
    using Tizen.TV.Service.Flux;
    using Tizen.TV.Service.Flux.SAF;
    using Tizen.NUI;
    using Tizen.NUI.Animation;
    using Tizen.NUI.Binding;
    using Tizen.NUI.BaseComponents;
    using Tizen.NUI.Components;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.UIFW.UIConfig;
    using View = Tizen.NUI.BaseComponents.View;
    using CoBA = Tizen.TV.Service.CoBA.Common;
    using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;
    using static Tizen.Applications.PackageManager;
    using Tizen.NUI.Accessibility;
    using Tizen.Uix.VoiceControl;
    using static Tizen.TV.Service.CoBA.Common.FSDataUtils;

    // Grid view - app item
    public class GridAppItemView : AppItemBaseView, CoBA.IFSGlobalHandler
    {
        /// <summary>
        /// Model bound by LoadItem. UpdateMainImage uses it only for logging, while focus gain
        /// reloads from the base ItemData.
        /// </summary>
        ListItemModel dataModel;
        string curAppId;
        /// <summary>
        /// Server thumbnail URL of the bound item, kept so a later download callback can look up
        /// the cached file. It is overwritten only when the new item has a non-empty thumbnail.
        /// </summary>
        string serverThumbnailUrl;
        string serverSubIcon;
        /// <summary>
        /// Last real main image path that was applied. It survives OnSaveMemory, so
        /// OnResetThumbnail can restore the image without another cache lookup.
        /// </summary>
        string cachedMainThumbnail = null;
        string cachedSubImage = null;
        /// <summary>
        /// Age limit of the item as a string, or null when the model has no limit. It is passed to
        /// every lock check in this view.
        /// </summary>
        private string appAge = "";
        
        public GridAppItemView() : base(ItemType.Type_C_ImageTileBottom_02_Applist)
        {
            // Tile size, text padding, event handlers and the download subscription are set once
            // here, and LoadItem may bind many items to the same instance afterwards.
            AppsLogger.I("GridAppItemView constructor", "");
            
            UnitSize = new UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
            UnitPosition = new UnitPosition(0, 0);
            Focusable = true;
            
            TextTileDoubleLine baseElem = GetElement("MainInfo") as TextTileDoubleLine;
            if (baseElem != null)
            {
                Layout layout = baseElem.GetElement("InfoArea") as Layout;
                if (layout != null)
                {
                    layout.LayoutParam.Padding.Left = OSDDefines.MAIN_APP_LIST_MAININFO_LEFT_PADING;
                    layout.LayoutParam.Padding.Right = OSDDefines.MAIN_APP_LIST_MAININFO_LEFT_PADING;
                }
            }

            // Removing the handler before adding it keeps at most one OnSaveMemory registration
            // for this instance, even if it was already subscribed.
            EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
            EventMediator.On("EVENT_SAVE_MEMORY", OnSaveMemory);

            EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            EventMediator.On("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            
            // Registers this view as an IFSGlobalHandler, so the download manager can call
            // OnDownloadComponet. UnloadItem undoes this.
            AppsDownloadMgr.Instance.SubscribeHandler(this);
        }

        /// <summary>Respond to item load.</summary>
        /// <param name="data">Data of item</param>
        public void LoadItem(object data)
        {
            // Anything that is not a ListItemModel, including null, leaves the view unchanged.
            ListItemModel itemData = data as ListItemModel;
            if (itemData == null)
                return;

            dataModel = itemData;
            AppsLogger.Log("itemData.id = " + itemData.Id, AppsLogger.LogLevel.LOG_ERROR, "");
            MainText = itemData.MainText;
            curAppId = itemData.Id;
            // With a null limitedAge, appAge becomes null rather than an empty string.
            appAge = itemData.limitedAge?.ToString();

            // The image box is made visible only while no sub image is set, so a tile that already
            // has an icon keeps its current state.
            if(string.IsNullOrEmpty(SubImageResourceURL))
            {
                TextTileDoubleLine baseElem = GetElement("MainInfo") as TextTileDoubleLine;
                if (baseElem != null)
                {
                    baseElem.ImageBoxVisibility = true;
                }
            }

            // A new server thumbnail clears the shown image and its cached path, so a previous
            // item's picture is not kept for this one.
            if (itemData.Thumbnail != null && itemData.Thumbnail.Length > 0)
            {
                serverThumbnailUrl = itemData.Thumbnail;
                MainImageResourceURL = "";
                cachedMainThumbnail = null;
            }

            if (itemData.Icon != null && itemData.Icon.Length > 0)
            {
                serverSubIcon = itemData.Icon;
                SubImageResourceURL = "";
                cachedSubImage = null;
            }

            // During a key repeat on the grid list, no cache lookups are made. Both images are
            // cleared and flagged as failed, and OnListItemFocusGained loads them when the tile
            // gets focus outside the repeat.
            if (IsRepeatKeyPressed())
            {
                MainImageResourceURL = "";
                SubImageResourceURL = "";
                IsMainImageLoadFail = true;
                IsSubImageLoadFail = true;
            }
            else
            {
                UpdateMainImage(itemData);
                UpdateSubImage(itemData);
            }

            // On devices without round corner support, disabling the feature is wrapped in a try
            // so that a failing setter is only logged.
            if (!CommonStore.DeviceInfo.Instance.IsRoundCornerSupport())
            {
                try
                {
                    RoundCornerEnabled = false;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "");
                }
            }
            else
            {
                SetRoundCorner();
            }

            // The id and layout are refreshed after the images and corners have been set up.
            SetAppID(itemData.Id);
            this.UpdateLayout();
        }

        /// <summary>Unload item.</summary>
        public override void UnloadItem()
        {
            AppsLogger.Log("UnloadItem", AppsLogger.LogLevel.LOG_ERROR, "");
            // Undoes the constructor's subscription and event registrations before the view is
            // destroyed.
            AppsDownloadMgr.Instance.UnSubscribeHandler(this);

            EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
            EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            DestroyView();
        }

        /// <summary>
        /// Clears only the displayed URLs. cachedMainThumbnail and cachedSubImage are kept for
        /// OnResetThumbnail.
        /// </summary>
        private void OnSaveMemory(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "");
            MainImageResourceURL = "";
            SubImageResourceURL = "";
        }

        /// <summary>
        /// Puts back the cached paths after OnSaveMemory. If the lock applies, the lock image
        /// replaces the thumbnail, but the sub icon is still restored.
        /// </summary>
        private void OnResetThumbnail(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "");
            if (BrazilLockController.Instance.IsNeedShowLockImage(appAge))
            {
                string lockImagePath = ResourceManager.GetImagePath() + "apps_img_agelock.png";
                MainImageResourceURL = lockImagePath;
                SubImageResourceURL = cachedSubImage;
            }
            else
            {
                MainImageResourceURL = cachedMainThumbnail;
                SubImageResourceURL = cachedSubImage;
            }
        }

        /// <summary>
        /// Picks the main image in this order: lock image, cached thumbnail, default image. The
        /// failure flag is set only in the default-image case.
        /// </summary>
        private void UpdateMainImage(ListItemModel model)
        {
            IsMainImageLoadFail = false;
            AppsLogger.Log("[MainGroupView] appAge : " + appAge, 
                AppsLogger.LogLevel.LOG_ERROR, "");

            string mainLocal;
           if (BrazilLockController.Instance.IsNeedShowLockImage(appAge))
            {
                AppsLogger.Log("display lock image", AppsLogger.LogLevel.LOG_ERROR, "");
                string lockImagePath = ResourceManager.GetImagePath() + "apps_img_agelock.png";
                // Assigning an empty string first makes the next assignment a change of value,
                // even if the lock path was already set.
                MainImageResourceURL = "";
                MainImageResourceURL = lockImagePath;
                // The lock image wins, so no cache lookup is made and cachedMainThumbnail is left
                // as it is.
                return;
            }

            if (model.Thumbnail != null && model.Thumbnail.Length > 0)
            {
                AppsLogger.Log("display thumbnail", AppsLogger.LogLevel.LOG_ERROR, "");
                string mainCachePath = AppsDownloadMgr.Instance.GetCacheImagePath(model.Id, model.Thumbnail, "main");

                // When the thumbnail is not in the cache, nothing is set here and
                // IsMainImageLoadFail stays false. The image is then expected from
                // OnDownloadComponet when a "main" download for this item succeeds.
                if (!string.IsNullOrEmpty(mainCachePath))
                {
                    AppsLogger.Log("AppItem : " + dataModel.Id + " use cache image,  url = " + mainCachePath,
                        AppsLogger.LogLevel.LOG_ERROR, "");
                    mainLocal = mainCachePath;
                    SetMainImage(mainLocal);
                    return;
                }
                
            }
            else
            {
                // An item without a thumbnail gets the default image and is flagged as failed.
                // OnListItemFocusGained also retries when it sees this default path.
                mainLocal = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                IsMainImageLoadFail = true;
                SetMainImage(mainLocal);
            }
        }

        private void SetMainImage(string thumbnailPath)
        {
            AppsLogger.Log("MainImage thumbnailPath = " + thumbnailPath, AppsLogger.LogLevel.LOG_ERROR, "");
            // An empty path or the one already shown is skipped, so the cached path changes only
            // when a real new image is applied.
            if (!string.IsNullOrEmpty(thumbnailPath)
                && MainImageResourceURL != thumbnailPath)
            {
                MainImageResourceURL = "";
                MainImageResourceURL = thumbnailPath;
                cachedMainThumbnail = thumbnailPath;
            }

            // The lock check runs after caching, so cachedMainThumbnail still holds the real
            // thumbnail while the lock image is displayed.
            if (BrazilLockController.Instance.IsNeedShowLockImage(appAge))
            {
                AppsLogger.Log("display lock image", AppsLogger.LogLevel.LOG_ERROR, "");
                string lockImagePath = ResourceManager.GetImagePath() + "apps_img_agelock.png";
                MainImageResourceURL = "";
                MainImageResourceURL = lockImagePath;
            }
        }

        /// <summary>
        /// Same pattern as UpdateMainImage, without the lock check: use the cached icon, wait for a
        /// download when the cache has none, or fall back to the common apps icon when the item has
        /// no icon URL.
        /// </summary>
        private void UpdateSubImage(ListItemModel model)
        {
            IsSubImageLoadFail = false;
            string subLocal;
            if (model.Icon != null && model.Icon.Length > 0)
            {
                string subIconCachePath = AppsDownloadMgr.Instance.GetCacheImagePath(model.Id, model.Icon, "subIcon");
                if (!string.IsNullOrEmpty(subIconCachePath))
                {
                    AppsLogger.Log("cache SubImage exists, subIcon = " + subIconCachePath, AppsLogger.LogLevel.LOG_ERROR,"");
                    SetSubImage(subIconCachePath);
                    return;
                }
            }
            else
            {
                subLocal = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                IsSubImageLoadFail = true;
                SetSubImage(subLocal);
            }
        }

        private void SetSubImage(string subIcon)
        {
            AppsLogger.Log("curAppId = " + curAppId + ", subIcon = " + subIcon, AppsLogger.LogLevel.LOG_ERROR, "");
            // Applies the icon only when it is non-empty and different from the current one, and
            // records it in cachedSubImage.
            if (!string.IsNullOrEmpty(subIcon) && SubImageResourceURL != subIcon)
            {
                SubImageResourceURL = "";
                SubImageResourceURL = subIcon;
                cachedSubImage = subIcon;
            }
        }

        /// <summary>Set the round cornor to main image.</summary>
        private void SetRoundCorner()
        {
            AppsLogger.Log("start", AppsLogger.LogLevel.LOG_ERROR, "");
            // Sets the background preset and item gap of the info area, then turns on medium
            // rounded corners for the main image. Setter exceptions are logged so that the rest of
            // LoadItem still runs.
            TextTileDoubleLine baseElem = GetElement("MainInfo") as TextTileDoubleLine;
            if (baseElem != null)
            {
                baseElem.ThemeColor["PlaneColorInternal"].ColorPreset
                    = OSDDefines.BACKGROUND_COLOR_PRESET_110;

                Layout layout = baseElem.GetElement("InfoArea") as Layout;
                if (layout != null)
                {
                    layout.LayoutParam.ItemGap
                        = OSDDefines.MAIN_APP_LIST_MAININFO_ITEM_GAP;
                }

                ImageBox mainImg = baseElem.GetElement("MainImage") as ImageBox;
                if (mainImg != null)
                {
                    AppsLogger.Log("get MainImage", AppsLogger.LogLevel.LOG_ERROR, "");
                    try
                    {
                        mainImg.RoundCornerEnabled = true;
                        mainImg.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Medium;
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception information: " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "");
                    }
                }
            }


            // The stroke is looked up on a separate "TextTile" element, which is independent of
            // the "MainInfo" element above.
            TextTileDoubleLine textTile = GetElement("TextTile") as TextTileDoubleLine;

            if (textTile != null)
            {
                try
                {
                    textTile.MainImageStrokeEnabled = true;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Exception information: " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "");
                }
            }
            return;
        }


        public void OnListItemFocusLost(object sender)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "");
        }

        /// <summary>
        /// Retries loading only when the tile gains focus outside a grid key repeat. This covers
        /// images cleared by LoadItem during a repeat and items left on a default image.
        /// </summary>
        public void OnListItemFocusGained(object sender)
        {
            AppsLogger.Log("appitem's title :" + base.MainText
                + ", IsMainImageLoadFail : " + IsMainImageLoadFail.ToString(),
                AppsLogger.LogLevel.LOG_ERROR, "");
            if (IsRepeatKeyPressed())
            {
                AppsLogger.Log("no need load thumbnail ", AppsLogger.LogLevel.LOG_ERROR, "");
                return;
            }

            // Comparing with the default image path also catches tiles that show the fallback
            // image even though their flag was reset.
            if (IsMainImageLoadFail
                || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
            {
                UpdateMainImage(ItemData);
            }

            if(IsSubImageLoadFail
                || SubImageResourceURL == ResourceManager.GetCommonResourcePath("i_icon_function_apps"))
            {
                UpdateSubImage(ItemData);
            }
        }

        /// <summary>
        /// Returns true only when the object answering the repeated key is the list named
        /// "MainGroupView.GridList". A repeat on any other list does not stop image loading.
        /// </summary>
        private bool IsRepeatKeyPressed()
        {
            ListBase curRepeatObj = CommonFunctions.GetResponsedRepeatKeyObject();
            if(curRepeatObj != null)
            {
                if (curRepeatObj?.Name == "MainGroupView.GridList")
                {
                    AppsLogger.Log("repeatKey pressed, no need load thumbnail ",
                        AppsLogger.LogLevel.LOG_ERROR, "");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called by the download manager for completed downloads. Only Success and Exist results
        /// are handled, and only while the application is active or resumed.
        /// </summary>
        public void OnDownloadComponet(Tizen.TV.Service.CoBA.Common.FSDownloadManager.FSUrl url, Tizen.TV.Service.CoBA.Common.FSDLResult result)
        {
            /*
           *  key structure: [Application ID + '-' + type]
           *  ID : application id
           *  type : main, subIcon and etc
           */
            try
            {
                AppsLogger.Log("url = " + url +", result = " + result.ToString() +", key = " + url?.key,
                    AppsLogger.LogLevel.LOG_ERROR, "");
                switch (result)
                {
                    case Tizen.TV.Service.CoBA.Common.FSDLResult.Success:
                    case Tizen.TV.Service.CoBA.Common.FSDLResult.Exist:
                        {
                            if (AppController.GetAppState() == AppController.AppState.Stat_Active
                                || AppController.GetAppState() == AppController.AppState.Stat_Resume)
                            {
                                
                                    // A null url or key makes arr null, and the indexing that
                                    // follows throws. The outer catch logs that exception, so the
                                    // callback is ignored.
                                    string[] arr = url?.key?.Split("-");
                                    string callbackAppId = arr[0];
                                    string type = arr[1];
                                    AppsLogger.Log("curAppId =" + curAppId + ", callbackAppId :" + callbackAppId + ", type :" + type,
                                        AppsLogger.LogLevel.LOG_ERROR, "");
                                    // The type selects which image to refresh. Any type other than
                                    // "main" and "subIcon" is ignored.
                                    switch (type)
                                    {
                                        case "main":
                                            // The cache lookup uses this view's own curAppId and
                                            // server URL, not the id parsed from the key. Each
                                            // subscribed tile therefore refreshes from its own
                                            // cache entry, whichever download finished.
                                            string mainLocal = AppsDownloadMgr.Instance.GetCacheImagePath(curAppId, serverThumbnailUrl, "main");
                                            // While the lock applies, the lock image is shown, but
                                            // the downloaded path is still stored so
                                            // OnResetThumbnail or a later unlock can use it.
                                            if (BrazilLockController.Instance.IsNeedShowLockImage(appAge))
                                            {
                                                string lockImagePath = ResourceManager.GetImagePath() + "apps_img_agelock.png";
                                                MainImageResourceURL = lockImagePath;
                                                
                                                if (!string.IsNullOrWhiteSpace(mainLocal))
                                                {
                                                    cachedMainThumbnail = mainLocal;
                                                }
                                            }
                                            else if (!string.IsNullOrWhiteSpace(mainLocal)
                                                && MainImageResourceURL != mainLocal)
                                            {
                                                AppsLogger.Log("set mainImage localPath ", AppsLogger.LogLevel.LOG_ERROR, "");
                                                MainImageResourceURL = mainLocal;
                                                cachedMainThumbnail = mainLocal;
                                            }
                                            break;
                                        case "subIcon":
                                            string subLocal
                                                = AppsDownloadMgr.Instance.GetCacheImagePath(curAppId, serverSubIcon, "subIcon");
                                            AppsLogger.Log("subLocal: " + subLocal, AppsLogger.LogLevel.LOG_ERROR, "");
                                            // Like SetSubImage, an empty path or the one already
                                            // shown is skipped.
                                            if (!string.IsNullOrWhiteSpace(subLocal) && SubImageResourceURL != subLocal)
                                            {
                                                AppsLogger.Log("set subIcon localPath ", AppsLogger.LogLevel.LOG_ERROR, "");
                                                SubImageResourceURL = subLocal;
                                                cachedSubImage = subLocal;
                                            }
                                            break;
                                    }
                            }
                            else
                            {
                                AppsLogger.Log("AppState is not active/resume, no need set thumbnail ",
                                    AppsLogger.LogLevel.LOG_ERROR, "");
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR, "");
            }
        }

        /// <summary>
        /// Removal callbacks are only logged. The view's images and cached paths are not changed.
        /// </summary>
        public void OnRemove(string url)
        {
            AppsLogger.Log("url = " + url, AppsLogger.LogLevel.LOG_ERROR, "");
        }

    }
}
