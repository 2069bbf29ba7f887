using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// The "extension" object of a tile's UIJson, as TileData writes it.
    /// </summary>
    internal class Extension : TileData.ExtensionData
    {
    }
}
