/*
 * Holds apps home screen data in memory. AppsCategoryData describes one category row with up to
 * two titled tile sections, and AppsHomeData is a single shared instance whose dictionary maps
 * string keys to those rows.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsCategoryData
	{
		//data for apps.tab.content.group.row
		public string categoryId { get; set; }
		public string categoryType { get; set; }
		/// <summary>
		/// The constructor does not set categoryIndex, so it stays null until assigned.
		/// </summary>
		public string categoryIndex { get; set; }
		public int sectionCount { get; set; }
		public string sectionTitle0 { get; set; }
		public string sectionTitle1 { get; set; }
		public List<TileData> sectionData0 { get; set; }
		public List<TileData> sectionData1 { get; set; }

		public AppsCategoryData()
		{
			categoryId = "";
			categoryType = "";
			sectionCount = 0;
			sectionTitle0 = "";
			sectionTitle1 = "";
			sectionData0 = null;
			sectionData1 = null;
		}
	}

	public class AppsHomeData
	{
		/// <summary>
		/// Created eagerly on first use of the class, and the private constructor prevents any
		/// other instance, so every caller shares the same AppsData dictionary.
		/// </summary>
		private static AppsHomeData instance = new AppsHomeData();

		public Dictionary<string, AppsCategoryData> AppsData = new Dictionary<string, AppsCategoryData>();

		public static AppsHomeData Instance
        {
			get
            {
				return instance;
            }
        }

		private AppsHomeData()
        {
	
		}
	}
}
