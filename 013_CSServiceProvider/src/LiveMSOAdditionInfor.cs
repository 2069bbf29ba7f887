/*
 * Plain holder of public fields describing a source, its type and provider lineup details; it has
 * no behavior or validation, so callers fill and read each field directly.
 */
using Newtonsoft.Json.Linq;
using CSServiceProvider.Model;

namespace CSServiceProvider
{
    public class LiveMSOAdditionInfor
    {
        public Tizen.TV.Broadcast.Hybridcast.Types.Source eTvSource;
        public TvSourceType eTvSourceType;
        public string strCityName;
        public string strDeviceType;
        public string strHeadendId;
        public string strHeadendCity;
        public string strLineUpID;
        public string strMbrName;
        public string strMsoId;
        public string strMsoName;
        public string strMsoType;
        public string strProviderName;
        public string strTvSource;
    }
}
