/*
 * Holds the latest CATEGORY and GENRE lists from server data and raises a refresh only when their
 * ids differ from those cached by ListItemCollection. A single instance, created with no view,
 * subscribes to EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID on construction. On each event the JSON is
 * parsed in a continuation that runs on the UI task scheduler, where the matching list is replaced
 * and EVENT_REFRESH_GROUP_GENRE_LIST is triggered with the category type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;

using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;

using LitJson;

namespace Tizen.TV.Service.CommonStore
{
  public class MainCategoryIDManager : ViewModelBase
  {
    /// <summary>
    /// Created during type initialization, which is also when the constructor makes the event
    /// subscription.
    /// </summary>
    private static MainCategoryIDManager instance = new MainCategoryIDManager(null);
    public static MainCategoryIDManager Instance
    {
      get { return instance; }
    }

    /// <summary>
    /// The handler clears this outer list and adds a single inner list of models, so after a
    /// refresh it holds exactly one entry.
    /// </summary>
    private List<List<object>> groupContentDataList = new List<List<object>>();
    public List<List<object>> GroupContentDataList
    {
      get
      {
        return groupContentDataList;
      }
      set
      {
        SetProperty(ref groupContentDataList, value);
      }
    }

    private List<List<object>> genreDataList = new List<List<object>>();
    public List<List<object>> GenreDataList
    {
      get
      {
        return genreDataList;
      }
      set
      {
        SetProperty(ref genreDataList, value);
      }
    }

    /// <summary>
    /// Comma-terminated id strings written by ListItemCollection.Parse through the setters below
    /// and read by the handler to detect changes.
    /// </summary>
    private string CachedGroupCategoryID;
    private string CachedGenreCategoryID;

    public MainCategoryIDManager(IBaseView view)
      : base(view)
    {
      AppsLogger.Log("");

      EventMediator.On("EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID", OnParseNewRequestedServerData);
    }

    public void SetCachedGroupCategoryID(string categoryID)
    {
      CachedGroupCategoryID = categoryID;
      AppsLogger.Log("CachedGroupCategoryID = " + CachedGroupCategoryID);
    }

    public void SetCachedGenreCategoryID(string categoryID)
    {
      CachedGenreCategoryID = categoryID;
      AppsLogger.Log("CachedGenreCategoryID = " + CachedGenreCategoryID);
    }

    private void OnParseNewRequestedServerData(object obj)
    {
      try
      {
        // The empty first task only serves to queue the continuation. The try block covers
        // scheduling alone, since the continuation runs later on the UI scheduler.
        Task.Factory.StartNew(() =>
      {
        AppsLogger.Log("");
      }).ContinueWith((t) =>
      {
        AppsLogger.Log("OnParseNewRequestedServerData start.");
        // The response is used only when obj is JsonData with data.rsp.categories present and
        // rsp.stat not equal to fail.
        if (obj is JsonData &&
          (obj as JsonData)["data"] != null &&
          (obj as JsonData)["data"]["rsp"] != null &&
          ((obj as JsonData)["data"]["rsp"]["stat"]).ToString() != "fail" &&
          (obj as JsonData)["data"]["rsp"]["categories"] != null)
        {
          JsonData categoryDataArr = (obj as JsonData)["data"]["rsp"]["categories"];

          // An empty categories array ends the handler without touching either list.
          if (categoryDataArr.Count == 0)
          {
            AppsLogger.Log("categories is empty");
            return;
          }

          foreach (JsonData jsonCategoryData in categoryDataArr)
          {
            string categoryType = "";
            string newCategoryID = "";
            List<object> categoryDataList = new List<object>();

            if (jsonCategoryData["type"] != null)
            {
              // Entries of any other type are skipped.
              if (((jsonCategoryData["type"]).ToString() == "CATEGORY") ||
                  ((jsonCategoryData["type"]).ToString() == "GENRE"))
              {
                categoryType = ((jsonCategoryData["type"]).ToString());

                AppsLogger.Log("categoryType = " + categoryType);
                JsonData jsonItems = jsonCategoryData["items"];
                // An empty items array returns from the whole continuation, so categories after it
                // in the array are not examined.
                if(jsonItems.Count <= 0)
                {
                  AppsLogger.Log("jsonItems is empty");
                  return;
                }

                foreach (JsonData jsonItemData in jsonItems)
                {
                  ListItemModel listItemModel = new ListItemModel();
                  listItemModel.ItemType = ListItemModel.ModelType.ModelType_None;

                  if (jsonItemData["categoryId"] != null)
                  {
                    listItemModel.Id = jsonItemData["categoryId"].ToString();
                  }

                  if (jsonItemData["thumbnail"] != null)
                  {
                    listItemModel.Thumbnail = jsonItemData["thumbnail"].ToString();
                  }

                  if (jsonItemData["title"] != null)
                  {
                    listItemModel.MainText = jsonItemData["title"].ToString();
                  }

                  if (jsonItemData["subtitle"] != null)
                  {
                    listItemModel.SubText = jsonItemData["subtitle"].ToString();
                  }

                  // ACCELERATOR is dropped here just as in ListItemCollection.ConvertModelData,
                  // which keeps the new id string in the same form as the cached one; e.g. ids A,
                  // ACCELERATOR and B give "A,B,".
                  if(categoryType == "CATEGORY" && listItemModel.Id == "ACCELERATOR")
                  {
                    AppsLogger.Log("There is no Preview function in Next Home, we need remove the Content Preview category from Apps!");
                    continue;
                  }

                  newCategoryID += listItemModel.Id + ",";
                  categoryDataList.Add(listItemModel);
                }

                AppsLogger.Log("newCategoryID = " + newCategoryID);
                AppsLogger.Log("categoryDataList.Count = " + categoryDataList.Count);

                // A refresh needs a changed id string and at least one model; an unchanged or
                // empty result leaves the current list as it is.
                if ((categoryType == "CATEGORY") && (newCategoryID != CachedGroupCategoryID) && (categoryDataList.Count > 0))
                {
                  AppsLogger.Log("Need refresh Group Content list.");
                  GroupContentDataList.Clear();
                  GroupContentDataList.Add(categoryDataList);
                  EventMediator.Trigger("EVENT_REFRESH_GROUP_GENRE_LIST", categoryType);
                }
                else if ((categoryType == "GENRE") && (newCategoryID != CachedGenreCategoryID) && (categoryDataList.Count > 0))
                {
                  AppsLogger.Log("Need refresh Genre list.");
                  GenreDataList.Clear();
                  GenreDataList.Add(categoryDataList);
                  EventMediator.Trigger("EVENT_REFRESH_GROUP_GENRE_LIST", categoryType);
                }
              }
            }
          }
        }

        AppsLogger.Log("OnParseNewRequestedServerData end.");
      }, UITaskSchedulerService.Instance.GetUITaskScheduler());
      }
      catch (Exception e)
      {
        AppsLogger.Log("Exception = " + e.Message);
      }
    }
  }
}
