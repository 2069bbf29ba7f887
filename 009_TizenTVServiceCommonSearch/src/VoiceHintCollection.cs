/*
 * Picks up to three voice hints to show for the system language and remembers what was shown so a
 * later utterance can be matched against it. A single shared instance loads the language's
 * built-in hints into DataList and draws random items with a generator seeded from the launch
 * time. When the stored hint string is recent and in the same language, random picks from it come
 * before random built-in picks. The first non-empty result is kept and returned on every later
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class VoiceHintCollection : DataCollectionBase
    {
        /// <summary>
        /// Private, so instance, created once when the type is initialized, is the only object;
        /// equal launch times give the same random sequence.
        /// </summary>
        private VoiceHintCollection()
        {
            SearchLogger.Log();
            RNG = new RandomNumberGenerator(TimeMgr.GetLaunchedTime());
        }

        public static VoiceHintCollection Instance
        {
            get
            {
                return instance;
            }
        }

        public void SetVoiceHintByLanguage(string lang)
        {
            SearchLogger.Log("-----start");

            // Any language not listed leaves DataList as it was, so the hints from an earlier call
            // or the base default stay in use.
            switch (lang)
            {
                case "ko_KR":
                    DataList = VoiceConstants.VoiceHint.KR.Select(s => (object)s).ToList<object>();
                    break;
                case "en_US":
                    DataList = VoiceConstants.VoiceHint.US.Select(s => (object)s).ToList<object>();
                    break;
                case "en_GB":
                    DataList = VoiceConstants.VoiceHint.GB.Select(s => (object)s).ToList<object>();
                    break;
                case "de_DE":
                    DataList = VoiceConstants.VoiceHint.DE.Select(s => (object)s).ToList<object>();
                    break;
                case "it_IT":
                    DataList = VoiceConstants.VoiceHint.IT.Select(s => (object)s).ToList<object>();
                    break;
                case "es_ES":
                    DataList = VoiceConstants.VoiceHint.ES.Select(s => (object)s).ToList<object>();
                    break;
                case "fr_FR":
                    DataList = VoiceConstants.VoiceHint.FR.Select(s => (object)s).ToList<object>();
                    break;
                case "pt_BR":
                    DataList = VoiceConstants.VoiceHint.BR.Select(s => (object)s).ToList<object>();
                    break;
                case "en_IN":
                    DataList = VoiceConstants.VoiceHint.IN.Select(s => (object)s).ToList<object>();
                    break;
                default:
                    break;
            }

            SearchLogger.Log("DataList.Count = " + DataList?.Count);

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Returns the caller's own list when it has cnt or fewer items; otherwise each pick is
        /// removed from input, so no item is chosen twice, and the caller's list is left shorter by
        /// cnt.
        /// </summary>
        public List<string> PickListItemRandomly(List<string> input, int cnt)
        {
            if (input.Count <= cnt)
            {
                return input;
            }

            List<string> resultList = new List<string>();
            for (int i = 0; i < cnt; i++)
            {
                int size = RNG.getNext() % input.Count;
                resultList.Add(input[size]);
                input.RemoveAt(size);
            }

            return resultList;
        }

        public void PreloadVoiceHint()
        {
            SearchLogger.Log();

            // Run only for its side effect: the result is stored in preloadedVoiceHint for the
            // next caller.
            GetVoiceHintRandomlyWithCheckingCondition(out var _);
        }

        public bool GetVoiceHintRandomlyWithCheckingCondition(out List<string> resultList)
        {
            string langSysCode = "";

            if (!FunctionProvider.CheckVoiceHintShowingCondition(out langSysCode))
            {
                SearchLogger.Log("Not Hint showing condition, return empty.");
                resultList = new List<string>();
                return false;
            }

            // Once a non-empty result exists it is returned as is, without rereading storage or
            // the language, for the object's whole lifetime.
            if (preloadedVoiceHint.Count > 0)
            {
                resultList = preloadedVoiceHint;
                SearchLogger.Log("Already made, " + resultList.ToJsonString());
                return true;
            }

            SetVoiceHintByLanguage(langSysCode);
            List<string> localVoiceHint = DataList?.Select(s => (string)s).ToList();

            string cachedData = SearchStorage.Instance.GetItem("voicehint_cache_data");
            string timeStr = SearchStorage.Instance.GetItem("voicehint_cache_time");
            // A missing or empty time becomes 0, which the check below treats as no cache.
            long cachedTime = string.IsNullOrEmpty(timeStr) ? 0 : long.Parse(timeStr, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
            string cachedLang = SearchStorage.Instance.GetItem("voicehint_cache_lang");
            long currentTime = TimeMgr.GetLaunchedTime();
            SearchLogger.Log($"CachedTime: {cachedTime}, CurrentTime: {currentTime}," +
                $" CachedLang: {cachedLang}, CurrentLang: {langSysCode}");
            SearchLogger.Log("CachedData: " + cachedData);

            // 604800000 ms is seven days, so stored hints count only if less than that has passed
            // between the two launch times and the language still matches.
            if (
                !string.IsNullOrEmpty(cachedData)
                && ((cachedTime != 0) && (currentTime - cachedTime < VOICE_HINT_CACHE_VALID_PERIOD_MILLS))
                && cachedLang == langSysCode
               )
            {
                SearchLogger.Log("Using cache condition passed! Use cached data...");
                List<string> cachedVoiceHintList = cachedData.Split(",").ToList();
                SearchLogger.Log("Cache value: " + cachedVoiceHintList.ToJsonString());
                SearchLogger.Log("Local value: " + localVoiceHint.ToJsonString());
                // Cached picks go first and Take keeps the first three distinct items, so built-in
                // hints only fill gaps: cache "a" with built-in picks x, y, z gives a, x, y.
                cachedVoiceHintList = PickListItemRandomly(cachedVoiceHintList, NUM_VOICE_HINT_RECOMMEND_PICK);
                localVoiceHint = PickListItemRandomly(localVoiceHint, NUM_VOICE_HINT_RECOMMEND_PICK);
                cachedVoiceHintList.AddRange(localVoiceHint);
                cachedVoiceHintList = cachedVoiceHintList.Distinct().ToList();
                resultList = cachedVoiceHintList.Take(NUM_VOICE_HINT_RECOMMEND_PICK).ToList();
            }
            else
            {
                SearchLogger.Log("No Cache or Caching Condition is not satisfied!");
                SearchLogger.Log("Use Local One!");
                resultList = PickListItemRandomly(localVoiceHint, NUM_VOICE_HINT_RECOMMEND_PICK);
            }
            SearchLogger.Log("Final Mixed One: " + resultList.ToJsonString());


            // anyway update Cached value as a latest regardless of current time
            UtteranceRecommenderController.Instance.UpdateCustomizedVoiceHintCacheAsync(langSysCode);

            // Both fields share one list object, so the matching check below sees exactly what was
            // returned.
            printedVoiceHint = resultList;
            preloadedVoiceHint = printedVoiceHint;
            return true;
        }

        private string removeSpaces(string v)
        {
            // Splitting on null breaks at any whitespace and drops empty pieces, so "Turn  on TV"
            // becomes "TurnonTV".
            return string.Join("", v.Split(null as char[], StringSplitOptions.RemoveEmptyEntries));
        }
        /// <summary>
        /// True only when the utterance equals a shown hint after all whitespace is removed; the
        /// comparison is case-sensitive.
        /// </summary>
        public bool isThereAnyMatchedVoiceHint(string utterance) {
            if (printedVoiceHint == null) {
                return false;
            }

            for (int i = 0; i < printedVoiceHint.Count; i ++) {
                if (removeSpaces(printedVoiceHint[i]) == removeSpaces(utterance)) {
                    return true;
                }
            }
            return false;
        }

        private static readonly VoiceHintCollection instance = new VoiceHintCollection();

        private const int NUM_VOICE_HINT_RECOMMEND_PICK = 3;
        private const long VOICE_HINT_CACHE_VALID_PERIOD_MILLS = 604800000L;
        RandomNumberGenerator RNG;
        private List<string> printedVoiceHint = new List<string>();
        private List<string> preloadedVoiceHint = new List<string>();
    }
}
