/*
 * Holds one shared store of region numbers, a list of single-line text items for each region, and
 * the selected region and city indexes, both of which start at -1.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace CSServiceProvider
{
    public class RegionAndCityList
    {
        private List<int> vRegionName = new List<int>();
        private Dictionary<int, List<SingleLineTextItemData>> map = new Dictionary<int, List<SingleLineTextItemData>>();
        public int nRegSelectIndex;
        public int nCitySelectIndex;

        public RegionAndCityList()
        {
            nRegSelectIndex = -1;
            nCitySelectIndex = -1;
            vRegionName.Clear();
            map.Clear();
        }

        public static RegionAndCityList Instance { get; } = new RegionAndCityList();
    }
}
