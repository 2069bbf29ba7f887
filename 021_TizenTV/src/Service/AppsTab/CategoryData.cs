/*
 * Describes one category layer of the apps tab and its layout settings, and serializes them to
 * JSON. The constructor gives each field a default and creates the nested Extension and DetailData
 * objects, so callers such as ATContentRowViewModel.SetCategoryData only overwrite what differs.
 * getUIJson turns the whole object, nested objects included, into the JSON string that
 * ATPreviewManager stores.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    public class CategoryData : ATBaseModel
    {
        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string bg_color { get; set; }
        public string focused_bg_icon { get; set; }
        public string unfocused_bg_icon { get; set; }
        /// <summary>
        /// The @ only marks a verbatim identifier; the property and its JSON key are both named
        /// extension.
        /// </summary>
        public Extension @extension { get; set; }
        public DetailData content_detail { get; set; }
        public int priority { get; set; }
        /// <summary>
        /// Layout values serialized as the nested extension object; the serializer options set no
        /// naming policy, so names are emitted as written.
        /// </summary>
        public class Extension
        {
            public bool group_divider { get; set; }
            public int group_gap { get; set; }
            public int layer_height { get; set; }
            public string layer_colorchip { get; set; }
            public int content_height { get; set; }
            public int portrait_content_height { get; set; }
            public int title_height { get; set; }
            public string title_color_chip { get; set; }
            public int title_font_size { get; set; }
            public string title_weight { get; set; }
            public string title_type { get; set; }
            public string layer_focus_type { get; set; }
            public string layer_type { get; set; }
            public string layer_style { get; set; }
            public string description_type { get; set; }
            public string scroll_type { get; set; }
            public int scroll_offset { get; set; }
            /// <summary>
            /// Unlike most fields, this and expected_width are not set by the constructor and stay
            /// 0 until SetCategoryData assigns 60 and the caller's width.
            /// </summary>
            public int portrait_scroll_offset { get; set; }
            public int list_top_padding { get; set; }
            public int item_gap { get; set; }
            public float focused_scale { get; set; }
            public int portrait_layer_height { get; set; }
            public float selected_scale { get; set; }
            public int expected_width { get; set; }
            public int title_gap { get; set; }
            /// <summary>
            /// Set to true only by SetCategoryData, for the RECOMMENDED and POPULAR_THIS_WEEK ids.
            /// </summary>
            public bool list_pushback { get; set; }

            public Extension()
            {
                group_divider = true;
                group_gap = AppsCommonDefine.APPS_RECOMMENDED_LIST_GROUP_GAP;
                // Landscape default height; SetCategoryData replaces it with the caller's list
                // height.
                layer_height = 55;
                layer_colorchip = "CC_BG200";
                content_height = 14;
                portrait_content_height = 14;
                title_height = 5;
                title_color_chip = "CC_Basic180";
                title_font_size = 22;
                title_weight = "QuavilorOneUI_600";
                title_type = "group";
                layer_focus_type = "lastposition";
                description_type = "off";
                layer_type = "applist";
                focused_scale = 1.1f;
                selected_scale = 1.1f;
                scroll_type = "offset";
                scroll_offset = 57;
                list_top_padding = 4;
                item_gap = 3;
                portrait_layer_height = 45;
                title_gap = 1;
                list_pushback = false;
            }
        }
        /// <summary>
        /// Row details serialized as content_detail; each string starts empty except
        /// is_collection_row, which starts as "n".
        /// </summary>
        public class DetailData
        {
            public string row_id { get; set; }
            public string row_title { get; set; }
            public string row_position { get; set; }
            public string row_identifier { get; set; }
            public string is_collection_row { get; set; }

            public DetailData()
            {
                row_id = "";
                row_title = "";
                row_position = "";
                row_identifier = "";
                is_collection_row = "n";
            }
        }
        public CategoryData()
        {
            // ATPreviewManager.SetCategoryDataToPM passes this class id together with InstanceID
            // to Component.ComponentID to build the entry it adds to its content id list.
            ClassID = "d/apps.tab.content";
            type = "CategoryLayer";
            title = "";
            subtitle = "";
            bg_color = "";
            focused_bg_icon = "";
            unfocused_bg_icon = "";
            content_detail = new DetailData();
            priority = 0;
            @extension = new Extension();
        }

        public override string getUIJson()
        {
            var options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                TypeInfoResolver = new global::System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver()
            };
            // JsonValue.Create wraps the object, and ToJsonString then serializes its public
            // properties, inherited ones included. Under these options null properties are still
            // written, and the relaxed escaper leaves non-ASCII text unescaped.
            return JsonValue.Create(this).ToJsonString(options);
        }
    }
}
