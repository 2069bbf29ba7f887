/*
 * Data holder pairing a category title with two counters.
 */
namespace Tizen.TV.Service.CommonStore
{
	public class CategoryPriority
	{
		public uint useCount;
		public int appCount;
		public string categoryTitle = "";
	}
}
