using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using System.Runtime.CompilerServices;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>A class of the Common List view for Landing Page
    /// </summary>
    internal class ContentListBase : Component
    {
        /// <summary>Size of content list component </summary>
        private static readonly int LIST_H = CommonDefine.LANDING_PAGE_CONTENT_LIST_H;

        /// <summary>Size of content list info component </summary>
        private static readonly int LIST_INFO_LAYOUT_H = CommonDefine.CONTENT_LIST_INFO_H;

        /// <summary> layout of content list contents </summary>
        protected Tizen.TV.FLUX.Component.Layout rootLayout;

        /// <summary> list instance </summary>
        public NList list;

        /// <summary> Databridge instance </summary>
        protected DataBridge listBridge;

        /// <summary> Layout for content list info </summary>
        protected Tizen.TV.FLUX.Component.Layout infoLayout;

        /// <summary> Whether the next focus is the first one after moving in </summary>
        protected bool isFirstFocusAfterMoveIn = true;

        /// <summary> prefix value for READ-ALOUD in Landing Page to reading first item tts once </summary>
        public string firstInLandingPageTtsPrefix = "";

        /// <summary>A constructor
        /// </summary>
        /// <param name="listName">list name</param>
        public ContentListBase(string listName)
        {
            SearchLogger.Log("---start---");
            rootLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.Linear)
            {
                LayoutParam =
                {
                    WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.MATCH_PARENT,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.WRAP_CONTENT,
                    Align = Tizen.TV.FLUX.Component.Aligns.LEFT | Tizen.TV.FLUX.Component.Aligns.VCENTER,
                    ItemGap = 0
                },
            };
            Add(rootLayout);

            list = new NList("P_NListH_01", null)
            {
                Name = listName,
                UnitSizeHeight = LIST_H,
                TitleUnitGap = 2,
                ColumnUnitGap = 3,
                UnitPadding = new Extents(CommonDefine.RESULT_INFO_UNIT_L_R_PADDING, CommonDefine.RESULT_INFO_UNIT_L_R_PADDING,
                                          15, 2),
                ItemFocusScaleValue = 1.1f,

                CellVerticalAlignment = VerticalAlignmentType.Top,
                CellHorizontalAlignment = HorizontalAlignmentType.Left,
                LayoutParam =
                {
                    WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.MATCH_PARENT,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FIXED,
                },
                ExpandingClippingArea = new Tizen.TV.FLUX.Component.Extension.ClippingArea { ExpandingType = "Fixed", ClippingUnitArea = new Extents(0, 0, 8, 0) },
            };
            rootLayout.Add(list);
            
            infoLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.Linear)
            {
                Name = listName + "_infoarea",
                UnitSizeHeight = LIST_INFO_LAYOUT_H,
                Focusable = false,
                LayoutParam =
                {
                    WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.MATCH_PARENT,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FIXED,
                    ItemGap = 0,
                    Align = Aligns.NONE,
                    Padding =
                    {
                        Left = 
                            CommonDefine.RESULT_INFO_UNIT_L_R_PADDING,
                        Right = 
                            CommonDefine.RESULT_INFO_UNIT_L_R_PADDING,
                    }
                }
            };
            infoLayout.Hide(); // show infoLayout after setting information (to set height info for other element)
            rootLayout.Add(infoLayout);

            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// [Override] UpdateLayout
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");

            // Width is pushed down first; the height is then read back so this component grows or
            // shrinks with the info area.
            rootLayout.UnitSizeWidth = UnitSizeWidth;
            rootLayout.UpdateLayout();
            UnitSizeHeight = rootLayout.UnitSizeHeight;
        }

        /// <summary>
        /// Show content list info
        /// </summary>
        public void ShowInfo()
        {
            SearchLogger.Log();

            // Info is only shown for remote-control input; for other input devices the info area
            // stays hidden.
            if (CommonFunction.IsLastInputDeviceRemoteControl())
            {
                // The view is shown with no item and filled afterwards from the focused item.
                ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout, null);

                infoLayout.Show();
                list.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                // Only the item index is used for the lookup; the group index is ignored.
                BaseModel item = listBridge.GetData(itemIndex) as BaseModel;
                ThumbInfoView.Instance.UpdateInfo(item);

                // Called after Show so that the height includes the info area.
                UpdateLayout();
            }
        }

        /// <summary>
        /// Hide content list info
        /// </summary>
        public void HideInfo()
        {
            SearchLogger.Log();
            infoLayout.Hide();
            ThumbInfoView.Instance.HideInfoView();
            // Relayout after hiding so the component returns to the list-only height.
            UpdateLayout();
            ThumbInfoToastView.Instance.HideInfo();
        }


        /// <summary> updateLayout internally
        /// </summary>
        private void List_ListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            switch (e.EventType)
            {
                // Resetting the flag makes the next focus count as a fresh move-in.
                case ListEventType.FOCUS_LOST:
                    rootLayout.ThemeBackgroundColorChip = "CC_BG200";
                    isFirstFocusAfterMoveIn = true;

                    infoLayout.Hide();
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
                case ListEventType.FOCUSED:
                    rootLayout.ThemeBackgroundColorChip = "CC_BG220";
                    // The background chip is switched before this check, so the focus highlight
                    // applies for any input device.
                    if (!CommonFunction.IsLastInputDeviceRemoteControl())
                    {
                        SearchLogger.Log("Ignore the focus event when input device is not RemoteKey");
                        break;
                    }
                    list.GetFocusedItemIndex(out int groupIndex, out int itemIndex);

                    BaseModel item = listBridge.GetData(itemIndex) as BaseModel;
                    ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.NORMAL, infoLayout, item);
                    infoLayout.Show();
                    UpdateLayout();
                    break;
                case ListEventType.CLICKED:
                    ThumbInfoToastView.Instance.HideInfo();
                    break;
                default:
                    break;
            }
        }

        /// <summary> Handling short/long click event 
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">event data</param>
        private void List_ItemClickEvent(object sender, Tizen.TV.FLUX.Component.Extension.NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----e.Type = " + e.Type);
            // A long press shows the toast and returns early so it is not hidden again below; if
            // the item view is not loaded, nothing is shown.
            if (e.Type == "LongPressExecute")
            {
                // show info toast
                ThumbBaseView item = list.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ThumbBaseView;
                if (item != null)
                {
                    item.ShowInfoToast();
                }
                return;
            }
            ThumbInfoToastView.Instance.HideInfo();
        }

        /// <summary>Subclass should implement setDataListBridge
        /// </summary>
        /// <param name="bridge">bind data bridge to </param>
        public void SetBridge(DataBridge bridge)
        {
            // A separate reference is kept so the bridge can be rebound after the list has been
            // unbound.
            listBridge = bridge;
            list.SetBridge(bridge);
        }

        /// <summary>An individual content List relies on List Dispose which uses the last bind bridge.
        /// If the bridge isn't re-bind on content list re-enable after management tab is disabled, it disposes.
        /// For this issue, re-binding bridge to a content list component is neccesasry on re-enable.
        /// </summary>
        public void ReBinBridge()
        {
            // Rebinds only when the list has lost its bridge and one was set earlier.
            if (list.GetBridge() == null && listBridge != null)
            {
                SearchLogger.Log();
                list.BindBridge(listBridge);
            }
        }

        /// <summary>To avoid bindBridge error[by UITEST], UnbindBridge should be followed with KillFocus.
        /// </summary>
        public void UnBinBridge()
        {
            SearchLogger.Log();
            // Focus is removed before unbinding, in the order the summary above requires.
            list.KillFocus();
            list.UnbindBridge();
        }

        /// <summary> get ContentList
        /// </summary>
        public NList GetList()
        {
            return list;
        }

        /// <summary> get DataBridge
        /// </summary>
        public DataBridge GetBridge()
        {
            return listBridge;
        }

        /// <summary> A dispose method
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // Release your own unmanaged resources here.
            // You should not access any managed member here except static instance.
            // because the execution order of Finalizes is non-deterministic.
            if (Disposed)
                return;

            SearchLogger.Log("-----start");

            // Managed children are touched only on explicit disposal; handlers are detached first
            // so no list events arrive during teardown.
            if (type == DisposeTypes.Explicit)
            {   // release managed objects
                list.ListEvent -= List_ListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;

                // release managed objects
                list.Unparent();
                // The list is unbound, but this class never disposes listBridge itself.
                list.UnbindBridge();
                list.Dispose();

                infoLayout.Unparent();
                infoLayout.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            // Release your own managed resources here.
            // You should release all of your own disposable objects here.

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary> Notify inserted data to the NListBridge of the list
        /// </summary>
        /// <param name="itemIndex"> data index </param>
        /// <param name="groupIndex"> row index </param>
        /// <param name="count"> the count of inserted items </param>
        /// <param name="isPrecreation"> precreation flag </param>
        /// <param name="motionEnabled"> true : reorder animation | false : no animation </param>
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1, bool isPrecreation = false, bool motionEnabled = false)
        {
            // Does nothing while the list has no bound bridge.
            list.GetBridge()?.NotifyDataInserted(groupIndex, itemIndex, count, isPrecreation, motionEnabled);
        }

        /// <summary> Set focus to list to handle accessbilitymode or comeback from sub menu.
        /// </summary>
        public void SetFocusToList()
        {
            SearchLogger.Log("-----start");
            FocusManager.Instance.SetCurrentFocusView(list);
        }

        /// <summary> Set focus to list item
        /// </summary>
        /// <param name="itemIndex"> item index </param>
        public void SetExpectedFocusTo(int itemIndex = 0)
        {
            SearchLogger.Log("-----start");
            // Always targets the first group.
            list.SetFocusTo(0, itemIndex);
        }

        /// <summary> tts text for move-in handling in contents list
        /// </summary>
        protected String MoveInTtsText()
        {
            String moveInTtsText = "";

            // Reads group 0 only. E.g. title "Movies" with 3 items gives "Movies, <category>, 3
            // <times>, "; with 1 item the singular item text is used.
            if (!string.IsNullOrEmpty(listBridge.GetTitleText(0)))
            {
                moveInTtsText = listBridge.GetTitleText(0) + ", " + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ", ";
            }

            // With zero items the count is left out, and with no title as well the result is
            // empty.
            if (listBridge.GetItemCount(0) > 0)
            {
                moveInTtsText += listBridge.GetItemCount(0) + " ";
                if (listBridge.GetItemCount(0) == 1)
                    moveInTtsText += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                else
                    moveInTtsText += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
            }

            return moveInTtsText;
        }

    }
}
