namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A photo, video or music file found on a USB drive (type "USB"), played by the media player of its kind.
    /// </summary>
    public class MyContentModel : BaseModel
    {
        public CSFModel csfModel;
        public string contentpath = "";
        public string fileName = "";

        public MyContentModel(CSFModel csfModel)
        {
            this.csfModel = csfModel;
            type = CommonDefine.ItemType.ESA_PARSE_USB_DATA;
            itemViewType = (int)ItemViewType.USB;
            title = csfModel.title ?? "";
            voiceTouchText = title;
            contentpath = csfModel.filePath ?? "";
            fileName = global::System.IO.Path.GetFileName(contentpath);
            imagePath = csfModel.thumbnailPath ?? "";
            rawData = SafeJsonElement.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(new { type, title, CSFData = contentpath }));
        }
    }
}
