/*
 * Defines list row tiles that each show one line of text from a SingleLineTextItemData. ListVTile
 * fixes the text tile style and leaves binding to subclasses. The two concrete tiles differ only
 * in width: 115 units for provider rows and 43 for location popup rows, each 10 units high.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    /// <summary>
    /// Row model: the text to show and whether the row starts selected, false by default.
    /// </summary>
    public class SingleLineTextItemData
    {
        public SingleLineTextItemData(string showingText, bool isSelected = false)
        {
            this.singleLineText = showingText;
            this.isSelected = isSelected;
        }
        public string singleLineText { get; set; }
        public bool isSelected { get; set; }
    }

    /// <summary>
    /// Generic base: every subclass uses the C_TextTileSingleLine_01 style and supplies
    /// OnBindItemView for its item type.
    /// </summary>
    internal abstract class ListVTile<IDATA> : TextTileSingleLine
    {
        public abstract void OnBindItemView(IDATA itemData);
        public ListVTile()
            : base("C_TextTileSingleLine_01", true)
        {
        }
    }

    class ProviderListTile : ListVTile<SingleLineTextItemData>
    {
        private SingleLineTextItemData itemData = null;

        public ProviderListTile() : base()
        {
            Log.Info();
            this.Focusable = true;
        }

        /// <summary>
        /// A null item is ignored and the tile keeps whatever it showed before. Otherwise the item
        /// is stored, the fixed size and centered alignment are applied, and the text and selected
        /// state are copied from it. Binding again with another item overwrites these.
        /// </summary>
        public override void OnBindItemView(SingleLineTextItemData itemData)
        {
            if (null == itemData)
            {
                return;
            }
            else
            {
                Log.Err($"singleLineText: " + itemData.singleLineText);
                this.itemData = itemData;

                this.Focusable = true;
                this.Name = "";
                this.UnitSizeWidth = 115;
                this.UnitSizeHeight = 10;

                this.CellHorizontalAlignment = HorizontalAlignmentType.Center;
                this.CellVerticalAlignment = VerticalAlignmentType.Center;
                this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
                this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.NoResize;

                this.MainText = itemData.singleLineText;

                this.Selected = itemData.isSelected;
            }
        }

        /// <summary>
        /// Once disposed is set, a later call returns before reaching base disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("Dispose");
            if (disposed)
            {
                return;
            }
            base.Dispose(type);
        }
    }

    class LocationPopupListTile : ListVTile<SingleLineTextItemData>
    {
        private SingleLineTextItemData itemData = null;

        public LocationPopupListTile() : base()
        {
            Log.Info();
            this.Focusable = true;
        }

        /// <summary>
        /// Same binding as ProviderListTile but narrower, sized for the location popup list; the
        /// selected flag is logged as well.
        /// </summary>
        public override void OnBindItemView(SingleLineTextItemData itemData)
        {
            if (null == itemData)
            {
                return;
            }
            else
            {
                Log.Err($"singleLineText: " + itemData.singleLineText + $",Selected: " + itemData.isSelected);
                this.itemData = itemData;

                this.Focusable = true;
                this.Name = "";
                this.UnitSizeWidth = 43;
                this.UnitSizeHeight = 10;

                this.CellHorizontalAlignment = HorizontalAlignmentType.Center;
                this.CellVerticalAlignment = VerticalAlignmentType.Center;
                this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
                this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.NoResize;

                this.MainText = itemData.singleLineText;

                this.Selected = itemData.isSelected;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("Dispose");
            if (disposed)
            {
                return;
            }
            base.Dispose(type);
        }

    }
}
