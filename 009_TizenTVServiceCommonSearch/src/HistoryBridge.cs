/*
 * Supplies a FLUX list component with keyword history items and icon buttons from a single group
 * of model objects. Each model's viewType string picks the view that is created ("KEYWORD" or
 * "DELETE_BUTTON"), how it is bound, and its reported size. The caller's list is wrapped, not
 * copied, as group 0. ResetData swaps in a new list and notifies a reset, SetTitleText notifies a
 * title change, and Clear empties the caller's list too.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Must be "KEYWORD" or "DELETE_BUTTON" for the bridge to create, bind and size a view; any
    /// other value gives a null view and a 0x0 size.
    /// </summary>
    public class HistoryItemBaseModel
    {
        public string viewType;
    }

    public class KeywordItemModel : HistoryItemBaseModel
    {
        public string Text;
        public int index;
        public bool isVoiceQuery;
        public string rawData;
    }

    public class TipIconButtonItemModel : HistoryItemBaseModel
    {
        public string name; 
        public string iconResourceURL; 
        public string tipText; 
        public bool disable;
    }

    /// <summary>
    /// Square icon button sized ICON_SIZE units. It owns a multi-line tooltip, attached with its
    /// arrow on the right, whose text comes from the model's tipText.
    /// </summary>
    class TipIconButton : ButtonBasicIcon
    {
        public static int TOOLTIP_MAX_WIDTH = 50;
        public static int ICON_SIZE = 8;

        public Tooltip tooltip;

        public TipIconButton(string presetName = "C_ButtonBasicIcon_01", string name = null) : base(presetName, name)
        {
            UnitSizeHeight = ICON_SIZE;
            UnitSizeWidth = ICON_SIZE;
            LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.SetByChild;
            LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.SetByChild;

            tooltip = new Tooltip("C_TooltipMultiLine_02", "C_TooltipMultiLine_02");
            AttachTooltip(tooltip, Tooltip.ArrowImagePosition.Right);
            tooltip.MultiLineMaxWidth = TOOLTIP_MAX_WIDTH;
            FunctionProvider.Instance.UpdateLayout(tooltip, "");
        }

        public void SetTipText(string tip) 
        {
            tooltip.Label = tip;
        }

        public string GetTipText() 
        {
            return tooltip.Label;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!Disposed)
            {
                SearchLogger.Log($"-----start");
                if (type == DisposeTypes.Explicit)
                {
                    tooltip.Unparent();
                    tooltip.Dispose();
                }
                base.Dispose(type);
                SearchLogger.Log($"-----end");
            }
        }
    }

    class KButtonBasicText : ButtonBasicText
    {
        public static int ITEM_W = 35;
        public static int ITEM_H = 8;

        public KButtonBasicText(string presetName = "C_ButtonBasicText_01", string name = "keyword_item")
            : base(presetName, name, Tizen.TV.FLUX.Component.ButtonBase.CapsuleTypes.RoundCorner)
        {
            UnitSizeHeight = ITEM_H;
            // ITEM_W and ITEM_H are also what GetItemSize reports for "KEYWORD" items, so changing
            // them changes both the created view and its reported size.
            UnitSizeWidth = ITEM_W;
            LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.SetByChild;
            LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.SetByChild;

            Focusable = true;
        }
    }

    class HistoryBridge : Tizen.TV.FLUX.Component.Bridge
    {
        /// <summary>
        /// Outer list is the groups and inner list the items; the constructor and ResetData always
        /// build exactly one group.
        /// </summary>
        private List<List<object> > mDatas;
        string titleText = " ";

        public HistoryBridge(List<object> datas)
        {
            mDatas = new List<List<object> >() { datas };
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            HistoryItemBaseModel data = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;

            if( data == null )
            {
                SearchLogger.Log($"-----error mDatas[{groupIndex}][{itemIndex}] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                // An item that is not a HistoryItemBaseModel gets an empty view type, which
                // OnCreateItemView matches to no case and answers with a null view.
                return "";
            }
            return data.viewType;
        }

        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log($"viewType = {viewType}");

            Component tile = null;
            switch( viewType )
            {
                case "KEYWORD":
                    tile = new KButtonBasicText("C_ButtonBasicText_01", "keyword_item");
                    break;
                case "DELETE_BUTTON":
                    tile = new TipIconButton();
                    break;
            }
            return tile;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if( itemView == null )
            {
                SearchLogger.Log($"-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            // The model's viewType picks the branch and the view is then cast; if the view type or
            // the model type does not match, the cast gives null and nothing is bound.
            HistoryItemBaseModel data = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if( data != null )
            {
                switch( data.viewType )
                {
                    case "KEYWORD":
                        KButtonBasicText basicText = itemView as KButtonBasicText;
                        if(basicText != null)
                        {
                            // Any "KEYWORD" model that is not a KeywordItemModel sets the text to
                            // null.
                            basicText.Text =  (data as KeywordItemModel)?.Text;
                        }
                        break;
                    case "DELETE_BUTTON":
                        TipIconButton tipIconButton = itemView as TipIconButton;
                        if(tipIconButton != null)
                        {
                            TipIconButtonItemModel model = data as TipIconButtonItemModel;

                            if(model != null)
                            {
                                tipIconButton.IconResourceURL = model.iconResourceURL;
                                tipIconButton.SetTipText(model.tipText);
                                tipIconButton.Disabled = model.disable;
                                tipIconButton.Name = model.name;
                            }
                        }
                        break;
                }
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if(tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        public override string GetTitleText(int groupIndex)
        {
            return titleText;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            propertyMap.Add("Text", titleText);
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            HistoryItemBaseModel data = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if( data != null )
            {
                switch( data.viewType )
                {
                    case "KEYWORD":
                        // For example, a "KEYWORD" item reports 35x8 units and a "DELETE_BUTTON"
                        // 8x8.
                        return new UnitSize(KButtonBasicText.ITEM_W, KButtonBasicText.ITEM_H);
                    case "DELETE_BUTTON":
                        return new UnitSize(TipIconButton.ICON_SIZE, TipIconButton.ICON_SIZE);
                }
            }
            return new UnitSize(0,0);

        }

        public void SetTitleText(string title)
        {
            titleText = title;
            // One title is shared by every group; only group 0 is notified, which matches the
            // single group the bridge holds.
            NotifyTitleChanged(0);
        }

        public object GetData(int itemIndex)
        {
            // Reads only group 0. After Clear the group count is 0, so this returns null instead
            // of indexing an empty outer list.
            if( mDatas != null 
                && mDatas.Count > 0 
                && mDatas[0].Count > itemIndex ) 
            {
                SearchLogger.Log($"--");
                return mDatas[0][itemIndex];
            }
            return null;
        }

        public void ResetData(List<object> datas)
        {
            SearchLogger.Log($"----- start");

            // The new list replaces the old wrapper and is not copied, so later changes the caller
            // makes to it are seen by the bridge.
            mDatas = new List<List<object> >() { datas };
            NotifyDataReset(true);

            SearchLogger.Log($"----- end");
        }

        public void Clear()
        {
            if (mDatas == null) return;

            // Clearing each inner list also empties the list the caller passed in, since it was
            // stored by reference; GetGroupCount then returns 0.
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();
        }
    }
}
