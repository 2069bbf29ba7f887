/*
 * Turns JSON arrays from the store into ListItemModel entries held by the base collection.
 * SetCollection clears the collection and hands each element to ConvertModelData, which maps
 * fields according to the collection type string and drops items that must not be shown. For
 * CATEGORY and GENRE lists, the kept ids are also joined and cached in MainCategoryIDManager so
 * later server data can be compared against them. Fetch follows a separate path: it reads the
 * installed-app list, keeps apps under a given install path and sorts them by size, largest first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using LitJson;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
  public class ListItemCollection : BaseCollection
  {
    /// <summary>
    /// Both arguments are optional. An id becomes the CollectionID and is appended to the inherited
    /// CollectionName, while type selects the mapping used by Parse, which adds nothing while it
    /// stays null.
    /// </summary>
    public ListItemCollection(string id = null, string type = null)
    {
      if (id != null)
      {
        this.CollectionID = id;
        this.CollectionName += id;
      }

      if(type != null)
      {
        this.collectionType = type;
      }
    }

    public void SetCollection(JsonData items)
    {
      AppsLogger.Log("[ListItemCollection] setCollection, collectionName = " + CollectionName);
      // A null array leaves the existing contents untouched; any other value replaces them,
      // because Clear runs before parsing.
      if (items == null)
      {
        return;
      }

      this.Clear();
      this.Parse(items);
    }

    /// <summary>
    /// Always returns 0. When collectionType is null it adds nothing, so after SetCollection the
    /// collection is left empty.
    /// </summary>
    private int Parse(JsonData items)
    {
      AppsLogger.Log("[ListItemCollection] parse");

      if (items != null && collectionType != null)
      {
        // Collects the kept CATEGORY or GENRE ids as a comma-terminated string, e.g. ids A and B
        // give "A,B,"; MainCategoryIDManager builds its comparison string in the same form.
        string catForLogging = "";
        foreach (JsonData item in items)
        {
          ListItemModel listItemModel = ConvertModelData(item, collectionType);

          // ConvertModelData returns null for filtered or id-less items, so those are left out of
          // both the collection and the cached id string.
          if (listItemModel != null)
          {
            this.AddModel (listItemModel);

            if(collectionType == "CATEGORY" || collectionType == "GENRE")
            {
              catForLogging += listItemModel.Id + ",";
            }
          }
          else
          {
            AppsLogger.Log("id is empty, skip");
          }
        }

        if(collectionType == "CATEGORY")
        {
          AppsLogger.Log("Set cached Group id start.");
          // The cached string is what MainCategoryIDManager compares new server categories against
          // when deciding whether a refresh event is needed.
          MainCategoryIDManager.Instance.SetCachedGroupCategoryID(catForLogging);
          AppsLogger.Log("Set cached Group id end.");
        }
        else if(collectionType == "GENRE")
        {
          AppsLogger.Log("Set cached Genre id start.");
          MainCategoryIDManager.Instance.SetCachedGenreCategoryID(catForLogging);
          AppsLogger.Log("Set cached Genre id end.");
        }
      }
      return 0;
    }

    /// <summary>
    /// Static, so other code can map a single JSON object without a collection. Each case reads
    /// only the keys it knows and skips missing ones; curPge is not read. Unknown type strings fall
    /// to the default case, which sets only the item type.
    /// </summary>
    public static ListItemModel ConvertModelData(JsonData jsonObj, string type, int curPge = 1)
    {
      ListItemModel listItemModel = new ListItemModel();

      switch (type)
      {
        case "APPLIST":
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_App;
          if (jsonObj["id"] != null)
          {
            listItemModel.Id = jsonObj["id"].ToString();
          }

          if (jsonObj["screenshot"] != null)
          {
            // Screenshot and icon URLs go through GetReplacedThumbnailUrl with a thumbnail type
            // per field, while CATEGORY and GENRE thumbnails are stored exactly as received.
            listItemModel.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail,
                                                                              jsonObj["screenshot"].ToString());
          }

          if (jsonObj["icon"] != null)
          {
            listItemModel.Icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentIcon,
                                                                         jsonObj["icon"].ToString());
          }

          if (jsonObj["title"] != null)
          {
            listItemModel.MainText = jsonObj["title"].ToString();
          }
          break;
        case "GROUP_APP":
          // store2.0 has no this type, modify dynamicly
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_App;

          if (jsonObj["id"] != null)
          {
            listItemModel.Id = jsonObj["id"].ToString();
          }

          if (jsonObj["screenshot"] != null)
          {
            listItemModel.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail,
                                                                              jsonObj["screenshot"].ToString());

            int order = -1;
            if (jsonObj["order"] != null)
            {
              order = int.Parse(jsonObj["order"].ToString(), CultureInfo.InvariantCulture);
            }
          }

          if (jsonObj["icon"] != null)
          {
            listItemModel.Icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentIcon,
                                                                         jsonObj["icon"].ToString());
          }

          if (jsonObj["title"] != null)
          {
            listItemModel.MainText = jsonObj["title"].ToString();
          }

          if (jsonObj["limitAge"] != null)
          {
            listItemModel.limitedAge = jsonObj["limitAge"].ToString();
          }
          break;
        case "DEEPLINK" :
          // DEEPLINK reads the content_ keys for thumbnail, title and content id, while the id
          // still comes from the plain id key.
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_App;

          if (jsonObj["id"] != null)
          {
            listItemModel.Id = jsonObj["id"].ToString();
          }

          if (jsonObj["content_thumbnail"] != null)
          {
            listItemModel.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail,
                                                                              jsonObj["content_thumbnail"].ToString());
          }

          if (jsonObj["content_title"] != null)
          {
            listItemModel.MainText = jsonObj["content_title"].ToString();
          }

          if (jsonObj["content_id"] != null)
          {
            listItemModel.ContentId = jsonObj["content_id"].ToString();
          }
          break;
        case "CATEGORY":
        case "GENRE":
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_None;

          if (jsonObj["categoryId"] != null)
          {
            listItemModel.Id = jsonObj["categoryId"].ToString();
          }

          if (jsonObj["thumbnail"] != null)
          {
            listItemModel.Thumbnail = jsonObj["thumbnail"].ToString();
          }

          if (jsonObj["title"] != null)
          {
            listItemModel.MainText = jsonObj["title"].ToString();
          }

          if (jsonObj["subtitle"] != null)
          {
            listItemModel.SubText = jsonObj["subtitle"].ToString();
          }

          break;
        case "RELATEDAPPS":
          // store2.0 RelatedApps has no this type, modify dynamicly
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_App;

          if (jsonObj["id"] != null)
          {
            listItemModel.Id = jsonObj["id"].ToString();
          }

          if (jsonObj["icon"] != null)
          {
            // Related apps put their icon in the Thumbnail slot, using the detail-page related-app
            // icon type.
            listItemModel.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailRelatedAppIcon,
                                                                              jsonObj["icon"].ToString());
          }

          if (jsonObj["title"] != null)
          {
            listItemModel.MainText = jsonObj["title"].ToString();
          }

          if (jsonObj["limitAge"] != null)
          {
            listItemModel.limitedAge = jsonObj["limitAge"].ToString();
          }
          break;

        case "UsbInstallPopupView" :
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_None;

          // The storage popup reuses the generic fields: storage name as Id, available size as
          // MainText and mount path as SubText.
          if (jsonObj["storage_name"] != null)
          {
            listItemModel.Id = jsonObj["storage_name"].ToString();
          }

          if (jsonObj["storage_availablesize"] != null)
          {
            listItemModel.MainText = jsonObj["storage_availablesize"].ToString();
          }

          if (jsonObj["storage_mountpath"] != null)
          {
            listItemModel.SubText = jsonObj["storage_mountpath"].ToString();;
          }
          break;

        case "AutoUpdatePopupView" :
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_None;

          if (jsonObj["device_path"] != null)
          {
            // The device path serves as both Id and MainText, so it must be present for the item
            // to get an id.
            listItemModel.Id = jsonObj["device_path"].ToString();
            listItemModel.MainText = jsonObj["device_path"].ToString();
          }
          if (jsonObj["need_memory"] != null)
          {
            listItemModel.SubText = jsonObj["need_memory"].ToString();
          }
          break;

        //all categoryID
        default:
          listItemModel.ItemType = ListItemModel.ModelType.ModelType_App;
          break;
      }

      // Filtering runs after mapping for every type: an item whose id matches the special id
      // constant in CommonDefines is dropped unless CommonStatusFunction reports it visible.
      if (listItemModel.Id == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
      {
        AppsLogger.Log("Don't show Netflix, skip");
        return null;
      }

      // Only CATEGORY lists drop the ACCELERATOR id; a GENRE item with that id is kept.
      if(type == "CATEGORY" && listItemModel.Id == "ACCELERATOR")
      {
        AppsLogger.Log("There is no Preview function in Next Home, we need remove the Content Preview category from Apps!");
        return null;
      }

      // Items whose id is the empty string are rejected, as the log below records.
      if (listItemModel.Id != "")
      {
        return listItemModel;
      }

      AppsLogger.Log("id is empty, skip");
      return null;
    }

    /// <summary>
    /// Loads installed apps in normal view mode through WasWrapper and keeps those whose install
    /// path contains path; a null response leaves the collection unchanged.
    /// </summary>
    public void Fetch(string path = "/opt/usr/home")
    {
      AppsLogger.Log("");

      JsonData appList = WasWrapper.GetAppList(APPFeature.Installed, APPViewMode.Normal);
      if (appList == null)
      {
        return;
      }

      this.Parse(appList["applist"], path);
    }

    /// <summary>
    /// Unlike the other Parse, this ignores collectionType and reads app_id and app_title directly,
    /// then takes hidden state, install path and size from the AppModel registered for that id.
    /// </summary>
    private void Parse(JsonData items, string path)
    {
      AppsLogger.Log("path = " + path);
      if (items == null)
      {
        return;
      }
      this.Clear();

      foreach (JsonData app in items)
      {
        ListItemModel model = new ListItemModel();

        model.Id = app["app_id"].ToString();
        model.MainText = app["app_title"].ToString();

        AppModel tmpModel = AppModelContainer.GetAppModel(model.Id);
        AppsLogger.Log("model.app_installed_path = " + tmpModel.app_installed_path);

        // An app is kept only if its id is not empty, it is not hidden and its install path
        // contains the requested path; e.g. with /opt/usr/home, any app installed below that
        // directory matches.
        if (model.Id != "" && tmpModel.is_hidden == false &&tmpModel.app_installed_path.Contains(path))
        {
          // Removable apps carry their app_size as CustomSize, parsed with the invariant culture;
          // other apps get 0, so they sort after any app with a positive size.
          if (CommonOperation.CheckAppRemovable(tmpModel))
          {
            model.CustomSize = int.Parse(tmpModel.app_size, CultureInfo.InvariantCulture);
          }
          else
            model.CustomSize = 0;

          AppsLogger.Log("model.CustomChecked = " + model.CustomChecked);

          this.AddModel(model);
        }
        else
        {
          AppsLogger.Log("app is not in needed device, skip");
        }
      }

      // Sorts the underlying list in place, largest CustomSize first; an exception from the sort
      // is logged instead of propagating.
      try
      {
        ((List<object>)this.GetDataList()).Sort(this.CompareObj);
      }
      catch (Exception e)
      {
        AppsLogger.Log("Exception e = " + e.Message);
      }

      AppsLogger.Log("Count = " + ((List<object>)this.GetDataList()).Count);
      foreach(ListItemModel list in (List<object>)this.GetDataList())
      {
        AppsLogger.Log("title: " + list.MainText + ",size : " + list.CustomSize);
      }
    }

    /// <summary>
    /// Compares b to a, so larger sizes come first: sizes 10, 300 and 50 sort as 300, 50, 10.
    /// </summary>
    private int CompareObj(object a, object b)
    {
      ListItemModel second = b as ListItemModel;
      ListItemModel first = a as ListItemModel;
      if (second != null && first != null)
      {
        return second.CustomSize.CompareTo(first.CustomSize);
      }
      return -2;
    }

    /// <summary>
    /// Type string set only by the constructor; it picks the ConvertModelData case and decides
    /// whether ids are cached.
    /// </summary>
    private string collectionType;
  }
}
