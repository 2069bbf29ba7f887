/*
 * Display data for one list cell, reporting changes through ModelBase. Its constructor fills text
 * fields with empty strings, so bindings can read them without null checks.
 */
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class ListItemModel : ModelBase
    {
        public enum ModelType
        {
            ModelType_None = 0,
            ModelType_App,
        };

        public ModelType ItemType { get; set; }
        public string Thumbnail { get; set; }
        public string Icon { get; set; }
        public string MainText { get; set; }
        public string SubText { get; set; }
        public string SubText2 { get; set; }
        public string Id { get; set; }
        public string ContentId { get; set; }
        public int CustomSize { get; set; }
        public bool CustomChecked { get; set; }
        public bool AdminApp { get; set; }
        public string limitedAge { get; set; }
        public string AppWidgeCategory { get; set; }
        /// <summary>
        /// limitedAge is not set and stays null. AppWidgeCategory starts from a fixed default
        /// string rather than empty. ItemType stays None until a caller sets it.
        /// </summary>
        public ListItemModel()
        {
            ItemType = ModelType.ModelType_None;
            Thumbnail = "";
            Icon = "";
            MainText = "";
            SubText = "";
            Id = "";
            ContentId = "";
            CustomSize = 0;
            CustomChecked = false;
            SubText2 = "";
            AdminApp = false;
            AppWidgeCategory = "d/media.category";
        }
    }
}
