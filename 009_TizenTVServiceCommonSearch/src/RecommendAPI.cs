namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The landing page's recommendation request; the rows reach RecommendationRowsCollection.
    /// </summary>
    public static class RecommendAPI
    {
        public static void RequestTerraRecommendadData()
        {
            ServerAPI.Instance.RequestTerraRecommendadData();
        }
    }
}
