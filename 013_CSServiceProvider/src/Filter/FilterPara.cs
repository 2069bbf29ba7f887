/*
 * Holds the filter settings for one source: source type, device, provider, mbrname, detected
 * lineups, antenna mode and a detection flag. Reset returns every field to its empty or default
 * value so the same instance can be reused.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;

namespace CSServiceProvider.Filter
{
    public class FilterPara
    {
        public FilterPara()
        {
        }

        public TvSourceType eSourceType;
        public string device = string.Empty;
        public string provider = string.Empty;
        public string mbrname = string.Empty;
        public List<string> detectedLineupList = new List<string>();

        public Types.AntennaMode antennaMode;
        public bool bIsUsingDetectPrd = false;

        public void Reset()
        {
            eSourceType = TvSourceType.eTvSourceNone;
            device = string.Empty;
            provider = string.Empty;
            mbrname = string.Empty;
            // Empties the existing list in place rather than replacing it, so any code holding
            // this list reference also sees it emptied.
            detectedLineupList.Clear();
            antennaMode = Types.AntennaMode.NotPrepared;
            bIsUsingDetectPrd = false;
        }
    }
}
