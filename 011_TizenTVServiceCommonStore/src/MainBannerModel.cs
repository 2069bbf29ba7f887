/*
 * Holds one banner's ad, app, image, content and screenshot strings, with no logic.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class MainBannerModel : BaseModel
    {
        public string adid { get; set; }
        public string appid { get; set; }
        public string imageurl { get; set; }
        public string cid { get; set; }
		public string screenshot { get; set; }
    }
}
