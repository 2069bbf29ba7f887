/*
 * Plain holder for a category's use count, app count and title.
 */
using Tizen.Applications;


namespace Tizen.TV.Service.AppsCommon
{
    public class CategoryPriority
    {
        public uint useCount = 0;
        public int appCount = 0;
        public string categoryTitle = "";
    }
}
