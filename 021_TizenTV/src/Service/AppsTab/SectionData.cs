/*
 * Describes one content layer inside a category and serializes it for the preview store.
 * ATContentRowViewModel.AddSection creates these, and ATPreviewManager sends them under their
 * InstanceID.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class SectionData : ATBaseModel
    {
        public string type { get; set; }
        public string title { get; set; }
        public bool ADSection { get; set; }
        public bool default_focus { get; set; }
        public bool fixed_position { get; set; }
        /// <summary>
        /// The constructor does not create this, so getUIJson writes extension as null unless a
        /// FixedAreaExtension is assigned.
        /// </summary>
        public FixedAreaExtension @extension { get; set; }

        public SectionData()
        {
            type = "ContentLayer";
            default_focus = false;
            title = "";
            ADSection = false;
            ClassID = "d/apps.tab.content.layer";
        }

        public override string getUIJson()
        {
            var options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                TypeInfoResolver = new global::System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver()
            };
            return JsonValue.Create(this).ToJsonString(options);
        }
    }
}
