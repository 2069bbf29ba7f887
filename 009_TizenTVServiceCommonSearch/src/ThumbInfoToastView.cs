/*
 * Shows a floating info toast beside a thumbnail search result and places it in screen units next
 * to that item. One shared instance builds a root layout and a background layout when it is
 * constructed. The content, plate and info layouts are built lazily on the first ShowInfo.
 * ShowInfo has ThumbInfoView fill the info layout, picks a narrow or normal width from the
 * measured second line, then computes a position below or above the item and applies it as the
 * background layout's top and left padding. HideInfo, or removal of any child from the info
 * layout, hides the background layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CommonSearch;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Thumb type item info toast view
    /// </summary>
    public class ThumbInfoToastView
    {
        /// <summary>
        /// Static singleton instance
        /// </summary>
        public static readonly ThumbInfoToastView Instance = new ThumbInfoToastView();

        /// <summary>
        /// The root layout sits on the window's default layer; the background layout inside it is
        /// positioned only through its padding, which ShowInfo sets.
        /// </summary>
        private RootLayout parent;
        private Layout bgLayout;

        private Layout contentLayout;
        private UIPlate uIPlate;
        private Layout infolayout;

        public static readonly int NORMAL_WIDTH = CommonDefine.INFO_TOAST_W_MAX;
        public static readonly int SMALL_WIDTH = CommonDefine.INFO_TOAST_W_MIN;
        /// <summary>
        /// Height in units, used both as the content height and in GetProperPosition's check for
        /// flipping the toast above the item.
        /// </summary>
        public static readonly int HEIGHT = 19;
        public static readonly int INFO_LAYOUT_L_R_PADDING = CommonDefine.INFO_TOAST_L_R_PADDING;

        /// <summary>
        /// Constructor for ThumbInfoToastView.
        /// </summary>
        public ThumbInfoToastView()
        {
            Init();
        }

        /// <summary>
        /// Initializes details view layout and adds info layout.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void Init()
        {
            // The constructor runs this, so bgLayout exists before CreateInfoToast adds content to
            // it.
            parent = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LinearLayoutHoriznontal)
            {
                Name = "InfoToastBgLayout"
            };

            bgLayout = new Layout(LayoutTypes.AbsoluteLayout)
            {
                Name = "bgLayout"
            };
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.LayoutParam.Align = Aligns.Center;
            // Fit-to-children sizing lets the padding set in ShowInfo move the content without a
            // separate position property.
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;

            parent.Add(bgLayout);

            FunctionProvider.Instance.UpdateLayout(parent, "");
        }

        /// <summary>
        /// Creates UI for title and description.
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void CreateInfoToast()
        {
            // The null check makes creation run once, so later calls reuse the same layouts and
            // the ChildRemoved handler is attached only once.
            if (contentLayout == null)
            {
                contentLayout = new Layout(LayoutTypes.LinearLayoutHoriznontal)
                {
                    Name = "contentLayout",
                    UnitSizeHeight = HEIGHT,
                    UnitSizeWidth = NORMAL_WIDTH,
                };
                contentLayout.LayoutParam.ExpandWidthToUIArea = true;
                contentLayout.LayoutParam.Align = Aligns.Center;
                contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExactToFill;
                contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                bgLayout.Add(contentLayout);

                FunctionProvider.Instance.UpdateLayout(contentLayout, "");
                FunctionProvider.Instance.UpdateLayout(bgLayout, "");

                uIPlate = new UIPlate()
                {
                    PlateType = "RoundRect",
                    CornerRadius = 2.0f,
                };
                uIPlate.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                uIPlate.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                uIPlate.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Home_BG_Hovering_Home";
                contentLayout.Add(uIPlate);
                FunctionProvider.Instance.UpdateLayout(contentLayout, "");

                infolayout = new Layout(LayoutTypes.AbsoluteLayout)
                {
                    Name = "infolayout"
                };
                infolayout.LayoutParam.Align = Aligns.Center;
                infolayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                infolayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                // This left and right padding is why ShowInfo subtracts twice the padding before
                // comparing with SMALL_WIDTH.
                infolayout.LayoutParam.Padding.Left = INFO_LAYOUT_L_R_PADDING;
                infolayout.LayoutParam.Padding.Right = INFO_LAYOUT_L_R_PADDING;
                infolayout.LayoutParam.ExpandWidthToUIArea = false;
                // Removing any child from the info layout hides the whole toast through
                // Infolayout_ChildRemoved.
                infolayout.ChildRemoved += Infolayout_ChildRemoved;

                contentLayout.Add(infolayout);

                FunctionProvider.Instance.UpdateLayout(contentLayout, "");
            }
        }

        private void Infolayout_ChildRemoved(object sender, View.ChildRemovedEventArgs e)
        {
            SearchLogger.Log("");

            bgLayout.Hide();
        }

        /// <summary>
        /// Shows thumb item info with toast view
        /// </summary>
        /// <param name="itemPosition">Selected thumb item position</param>
        /// <param name="itemData">Selected thumb item data</param>
        /// <since_tizen> 7 </since_tizen>
        public void ShowInfo(Vector2 itemPosition, BaseModel itemData, int itemWidth)
        {
            CreateInfoToast();

            //Adjust View width
            SearchLogger.Log("title :　" + itemData.title);

            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.TOAST, infolayout, itemData);
            // Picks the narrow width when the second line fits inside SMALL_WIDTH minus both
            // paddings; for instance, with SMALL_WIDTH 60 and padding 3, a second line of 54 units
            // or less selects the small width.
            if (ThumbInfoView.Instance.GetSecondLineWidth() <= (SMALL_WIDTH - INFO_LAYOUT_L_R_PADDING * 2))
            {
                this.contentLayout.UnitSizeWidth = SMALL_WIDTH;
            }
            else
            {
                this.contentLayout.UnitSizeWidth = NORMAL_WIDTH;
            }
            FunctionProvider.Instance.UpdateLayout(contentLayout, "");

            // GetProperPosition always reasons with NORMAL_WIDTH, even when the small width was
            // chosen above.
            UnitPosition position = GetProperPosition(itemPosition, itemWidth);

            // A zero item width right-aligns the toast to the screen edge with a 4-unit margin,
            // replacing the X from GetProperPosition.
            if (itemWidth == 0)
            {
                position.X = CommonDefine.SCREEN_W - this.contentLayout.UnitSizeWidth - 4;
            }

            // Keeps the toast at least 4 units from the left edge after a leftward shift.
            if (position.X <= 0)
            {
                position.X = 4;
            }

            SearchLogger.Log("position.x " + position.X + ", position.y " + position.Y);

            // The window position is only logged and does not affect placement.
            UnitPosition windowPosition = TVWindow.GetWindowUnitPosition(Window.Instance);
            SearchLogger.Log("windowPosition.Y :　" + windowPosition.Y);

            // The computed unit position becomes padding inside bgLayout, which offsets the
            // content from the root's top-left corner.
            bgLayout.LayoutParam.Padding.Top = position.Y;
            bgLayout.LayoutParam.Padding.Left = position.X;

            bgLayout.Show();

            FunctionProvider.Instance.UpdateLayout(bgLayout, "");
        }

        /// <summary>
        /// Hides thumb item info with toast view
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public void HideInfo()
        {
            SearchLogger.Log("");
            // Only hides; the layouts are kept and reused by the next ShowInfo.
            bgLayout.Hide();
        }

        private UnitPosition GetProperPosition(Vector2 itemPosition, int itemWidth)
        {
            //Adjust the info position.(TV screen)
            int tileY = DisplayMetrics.Instance.PixelToUnit((int)itemPosition.Y);
            // Item coordinates arrive in pixels and are converted to units so they can be compared
            // with the screen size and layout sizes.
            int tileX = DisplayMetrics.Instance.PixelToUnit((int)itemPosition.X);

            SearchLogger.Log("tileX :　" + tileX);
            SearchLogger.Log("tileY :　" + tileY);

            // Places the toast 2 units below the item's bottom, with the item's height taken as
            // RESULT_ITEM_UNIT_H.
            UnitPosition position = new UnitPosition(tileX, tileY + CommonDefine.RESULT_ITEM_UNIT_H + 2);

            SearchLogger.Log("position.X :　" + position.X);
            SearchLogger.Log("position.Y :　" + position.Y);

            SearchLogger.Log("CommonDefine.SCREEN_H:　" + CommonDefine.SCREEN_H);
            SearchLogger.Log("CommonDefine.SCREEN_W:　" + CommonDefine.SCREEN_W);

            SearchLogger.Log("this.UnitSizeWidth :　" + NORMAL_WIDTH);

            SearchLogger.Log("itemWidth:　" + itemWidth);

            // If the toast would pass the bottom of the screen, it goes 2 units above the item
            // instead; for example, with tileY 500, item height 30 and screen height 540, Y
            // becomes 532, and 532+19 > 540, so Y = 500-2-19 = 479.
            if ((position.Y + HEIGHT) > CommonDefine.SCREEN_H)
                position.Y = tileY - 2 - HEIGHT;
            // On right overflow, shifting left by NORMAL_WIDTH minus itemWidth aligns the toast's
            // right edge with the item's; for example, X 900, item width 40 and NORMAL_WIDTH 100
            // give X 840, a right edge of 940.
            if ((position.X + NORMAL_WIDTH + 4) > CommonDefine.SCREEN_W)
            {
                position.X = position.X - (NORMAL_WIDTH - itemWidth);
            }

            SearchLogger.Log("position.Y :　" + position.Y);
            SearchLogger.Log("position.X :　" + position.X);

            return position;
        }
    }
}
