using System;
using System.Text.RegularExpressions;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The parental (adult) lock of search results: with the TV's rating lock set to an age (vconf
    /// PARENTAL_RATING_AGE, 0 = off), content rated at that age or above needs the PIN before it is
    /// launched. A rating is read by its number ("18", "TV-14", "R18+"); the multi-rating JSON gives one
    /// rating per country and the TV's country is used.
    /// </summary>
    public class ParentLockPluginWrapper
    {
        public const string PARENTAL_RATING_AGE = "db/menu/broadcasting/parental_rating_age";

        private static readonly ParentLockPluginWrapper instance = new ParentLockPluginWrapper();

        public static ParentLockPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        public bool CheckAdultLock(string strRating)
        {
            Vconf.GetInt(PARENTAL_RATING_AGE, out int lockAge);
            Match number = Regex.Match(strRating ?? "", @"\d+");
            bool locked = lockAge > 0 && number.Success && int.Parse(number.Value) >= lockAge;
            SearchLogger.Log("rating = " + strRating + ", lock age = " + lockAge + ", locked = " + locked);
            return locked;
        }

        public bool CheckAdultLockUsingMultiJsonString(string multiRatingJson)
        {
            if (string.IsNullOrEmpty(multiRatingJson))
            {
                return false;
            }
            try
            {
                SafeJsonElement ratings = SafeJsonElement.Parse(multiRatingJson);
                SafeJsonElement rating = ratings?[SystemSettingsWrapper.Instance.GetCountrycode()];
                return rating != null && CheckAdultLock(rating.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.E("multi rating: " + e.Message);
                return false;
            }
        }
    }
}
