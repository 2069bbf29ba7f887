namespace Tizen.TV.Service.CommonSearch
{
    public class Types
    {
        /// <summary>
        /// TYPE_1_1 is 0, so a default ImageRatio is square.
        /// </summary>
        public enum ImageRatio
        {
            TYPE_1_1 = 0,
            TYPE_2_3,
            TYPE_16_9
        }
    }
}
