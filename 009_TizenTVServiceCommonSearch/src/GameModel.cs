namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A game of the game hub ("game_hub"), opened there by its deeplink id; its rating may need the game
    /// rating lock's PIN.
    /// </summary>
    public class GameModel : BaseModel
    {
        public string gameId = "";

        public GameModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewType.GAME;
            gameId = (string)model?["game_id"] ?? (string)model?["deeplink_id"] ?? "";
            imagePath = (string)model?["poster"]?["images"]?["url"] ?? (string)model?["image_url"] ?? "";
            CheckImageRatio(model?["poster"]?["images"]);
        }
    }

    public class RecentGameModel : GameModel
    {
        public RecentGameModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewType.RECENT_GAME;
        }
    }
}
