/*
 * Shows a two-column picker in its own window layer: the left list holds regions and the right
 * list holds the cities of one region, with a single button below. Create builds the lists, loads
 * regions from ApiRequest, restores the earlier choice from cached config or vconf, then sets
 * focus and announces the popup by TTS. Focus, key and click handlers share the selected, focused
 * and loaded indices, keeping the selection marks and the right list's contents in step with the
 * left list. Results go out through popupKeyEvent in one reused InputFieldData: CancelEvent with
 * empty fields, or DoneEvent with a zipcode and a "region city" name.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Broadcast.Hybridcast.Types;
using CSSPTextResources;
using TextResources = CSSPTextResources.TextResources;

namespace CSServiceProvider
{
    public class LocationSelectPopup:PopupBottom
    {
        /// <summary>
        /// Raised with CancelEvent on Back or on button 0, and with DoneEvent when a city is
        /// clicked; both pass the shared inputFieldData.
        /// </summary>
        public event EventHandler<InputFieldData> popupKeyEvent = null;
        /// <summary>
        /// Created and added to the window in the constructor, holds rootLayout, and is removed and
        /// disposed only on an explicit Dispose.
        /// </summary>
        private Layer layer = null;
        private FluxRootLayout rootLayout = null;

        /// <summary>
        /// Region list; its items come from regionListBridge.
        /// </summary>
        private CSSPList listVLeft = null;
        /// <summary>
        /// City list; its items come from cityListBridge and show the region at
        /// regionListRealizedIdx.
        /// </summary>
        private CSSPList listVRight = null;
        /// <summary>
        /// Set to the button found in OnBtnClickedEvent, so it is null until a button event
        /// arrives.
        /// </summary>
        private ButtonBasicText rightBtn;
        private Layout listLayout = null;

        /// <summary>
        /// Created once per UpdateRegionListItem call; cityListBridge is created once and then
        /// refilled with ResetData.
        /// </summary>
        private ListVBridge<SingleLineTextItemData, LocationPopupListTile> regionListBridge = null;
        private ListVBridge<SingleLineTextItemData, LocationPopupListTile> cityListBridge = null;
        /// <summary>
        /// Null when the API returns no region response, in which case both lists stay empty.
        /// </summary>
        private List<Model.RegionInfor> regionList = null;

        /// <summary>
        /// -1 means no mark; GetPreSelectedItemIndex and the Set...SelectedStatus(false) calls
        /// reset them to -1. Until GetPreSelectedItemIndex runs they hold the field default 0.
        /// </summary>
        private int regionListSelectedIdx;
        private int cityListSelectedIdx;
        /// <summary>
        /// The focused indices are kept even when focus leaves a list, so SetListFocus can bring
        /// focus back to the same row.
        /// </summary>
        private int regionListFocusedIdx = 0;
        private int cityListFocusedIdx = 0;
        /// <summary>
        /// Region whose cities are now loaded in the right list; -1 before the first load, so the
        /// first UpdateCityListItem call always builds.
        /// </summary>
        private int regionListRealizedIdx = -1;

        /// <summary>
        /// Lets only the first focus entry into the region list build the city list and mark the
        /// restored city.
        /// </summary>
        private bool isFirstShow = true;
        /// <summary>
        /// While true, right-list Scroll events skip their announcement; TtsPlay clears it.
        /// </summary>
        private bool isFirstTTS = true;//for tts start

        /// <summary>
        /// City tile text saved by SetCityListSelectedStatus and joined to the region name in
        /// OnItemClickRight.
        /// </summary>
        private string tmpSelCityName = string.Empty;
        /// <summary>
        /// One object is reused for every event, so handlers receive the same instance each time
        /// with its fields overwritten.
        /// </summary>
        private InputFieldData inputFieldData = new InputFieldData();
        /// <summary>
        /// Key and button handlers are attached here and detached in HidePopup; the layer is added
        /// to the window before Create adds rootLayout to it.
        /// </summary>
        public LocationSelectPopup(string style = "P_PopupExtraLargeRight_01") : base(style)
        {
            this.KeyEvent += OnKeyEvent;
            this.ButtonEvent += OnBtnClickedEvent;

            layer = new Layer();
            Window.Instance.AddLayer(layer);
        }

        /// <summary>
        /// Only an explicit dispose removes the layer from the window and disposes it; the null
        /// check stops a second explicit dispose from touching it again.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            Log.Info($"type = {type}");

            if (type == DisposeTypes.Explicit)
            {
                if(layer != null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Detaches every handler from the popup and both lists, disposes the lists and then the
        /// popup, so the object cannot be shown again after this call.
        /// </summary>
        public void HidePopup()
        {
            Log.Info("Hide Popup");

            this.KeyEvent -= OnKeyEvent;
            this.ButtonEvent -= OnBtnClickedEvent;

            if (listVLeft != null)
            {
                listVLeft.ListEvent -= OnListEventLeft;
                listVLeft.KeyEvent -= OnKeyEventLeft;
                listVLeft.ItemClickEvent -= OnItemClickLeft;

                listVLeft.Dispose();
                listVLeft = null;
            }

            if (listVRight != null)
            {
                listVRight.ListEvent -= OnListEventRight;
                listVRight.KeyEvent -= OnKeyEventRight;
                listVRight.ItemClickEvent -= OnItemClickRight;

                listVRight.Dispose();
                listVRight = null;
            }

            layer.Remove(this);
            Dispose();
        }

        /// <summary>
        /// Back sends a cancel result and Left moves focus into the city list; both consume the
        /// key, while other keys and key-up states return false.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Err($"{source}: {e.Key.KeyPressedName} -> {e.Key.State}");

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    inputFieldData.type = InputFieldEventType.CancelEvent;
                    inputFieldData.zipcode = "";
                    inputFieldData.cityname = "";
                    popupKeyEvent?.Invoke(this, inputFieldData);

                    return true;
                }
                else if(e.Key.KeyPressedName == "Left")
                {
                    // Focus returns to the last focused city row, or to row 0 if that index is
                    // negative.
                    SetListFocus(ref listVRight, ref cityListFocusedIdx);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles both clicks and focus changes of the popup button, which is looked up by its
        /// 1-based element name, "Button1" for index 0.
        /// </summary>
        private void OnBtnClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            Log.Info($"OnClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType.ToString()}");

            ButtonBasicText clickedButton = rightBtn = this.GetElement($"Button{e.ButtonIndex + 1}") as ButtonBasicText;
            if (clickedButton == null)
            {
                Log.Info("clickedButton is null");

                return;
            }

            // Left from the button leads to the city row at the index kept in
            // RegionAndCityList.Instance; the focus branch below replaces this with the row at
            // cityListSelectedIdx when that row is loaded.
            clickedButton.LeftFocusableView = (View)listVRight.GetLoadedItemView(0, RegionAndCityList.Instance.nCitySelectIndex);
            
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                Log.Info($"ButtonClicked");
                // Only button 0 acts on click, sending the same empty cancel result as Back.
                if (e.ButtonIndex == 0)
                {
                    inputFieldData.type = InputFieldEventType.CancelEvent;
                    inputFieldData.zipcode = "";
                    inputFieldData.cityname = "";
                    popupKeyEvent?.Invoke(this, inputFieldData);
                }
            }
            else if (e.EventType == PopupBase.EventTypes.Focus)
            {
                // GetLoadedItemView yields only a loaded tile, so when the selected row is off
                // screen or the index is -1 the earlier LeftFocusableView stays.
                var focusBtn = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                if (focusBtn != null)
                {
                    rightBtn.LeftFocusableView = focusBtn;
                }

                Log.Info($"ButtonFocusChanged");
                // The announcement is the focused button's text followed by a fixed resource
                // label, joined with ", ".
                string tts = GetButtonText(FocusedButtonIndex);
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");

                TtsUtil.Instance.Play(tts);
            }
        }

        /// <summary>
        /// Builds one spoken string: title, message, then a guide whose "{0}" becomes a count, then
        /// the focused region when no city is selected, or the selected city and a selected label.
        /// For example, with 12 regions and no city chosen, the guide gets "12" and the region at
        /// regionListFocusedIdx follows.
        /// </summary>
        private void TtsPlay()
        {
            Log.Start();

            isFirstTTS = false;
            String tts = this.TitleText;

            tts = TtsUtil.Instance.ConcatTtsText(tts, this.MessageText, ", ");
            // With no region data only the title and message are spoken.
            if (regionList == null)
            {
                TtsUtil.Instance.Play(tts);
                return;
            }
            if (cityListSelectedIdx == -1)
            {
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, ", ");
                tts = tts?.Replace("{0}", regionList.Count.ToString());
                tts = TtsUtil.Instance.ConcatTtsText(tts, regionList[regionListFocusedIdx].name, ", ");
            }
            else
            {
                // The count here is the number of cities in the selected region, not the number of
                // regions.
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, ", ");
                tts = tts?.Replace("{0}", regionList[regionListSelectedIdx].cityList.Count.ToString());
                tts = TtsUtil.Instance.ConcatTtsText(tts, regionList[regionListSelectedIdx].cityList[cityListSelectedIdx].name, ", ");
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT, ", ");
            }
            TtsUtil.Instance.Play(tts);
        }

        /// <summary>
        /// Must run once after construction: CreateList has to come before PrepareListData, because
        /// loading regions binds the bridge to listVLeft, and both must come before the focus calls
        /// at the end.
        /// </summary>
        public void Create(PopupInfor popupInfor)
        {
            this.UnitSize = new UnitSize(10, 10);
            this.TitleText = popupInfor.titleText;
            this.MessageText = popupInfor.message;
            Log.Info($"MessageText: {MessageText}");
            this.ButtonCount = 1;
            this.SetButtonText(0, popupInfor.btnText1);

            // Markup is enabled on the message box so tags in popupInfor.message are rendered.
            var realMessage = this.GetElement("Message") as TextBox;
            if (realMessage != null)
            {
                Log.Start();
                var tmp = this.GetElement("Message") as TextBox;
                if (tmp != null)
                {
                    tmp.EnableMarkup = true;
                }
            }
            
            // rootLayout fills the layer and holds the popup under the key "popup".
            rootLayout = new FluxRootLayout(layer, LayoutTypes.LinearVertical)
            {
                BackgroundColor = Color.Transparent,
            };
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParentWithin;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParentWithin;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout["popup"] = this;

            CreateList();
            PrepareListData();

            // The two-column list layout goes into the popup's custom area before the layouts are
            // updated and the layer is raised.
            AddToCustom(listLayout);
            this.UpdateLayout();
            layer.Add(rootLayout);
            // Raising the layer and consuming touch and hover keep input from reaching views below
            // the popup.
            layer.RaiseToTop();
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);
            rootLayout.UpdateLayout();
            this.Focusable = true;

            // Set again before the focus calls, so any right-list Scroll event handled before
            // TtsPlay runs below stays silent.
            isFirstTTS = true;//for tts

            // Focusing the region list raises an ItemFocusChanged event; on first show,
            // OnListEventLeft handles it by loading the cities and marking the restored city.
            SetListFocus(ref listVLeft, ref regionListFocusedIdx);
            // Focus moves on to the city list only when GetPreSelectedItemIndex found a stored
            // city.
            if (cityListSelectedIdx >= 0)
            {
                SetListFocus(ref listVRight, ref cityListFocusedIdx);
                SetCityListSelectedStatus(true);
            }
            TtsPlay();
        }

        /// <summary>
        /// A negative index is reset to 0 through the ref parameter, so the caller's field also
        /// changes; for example cityListFocusedIdx of -1 becomes 0 and row 0 gets focus.
        /// </summary>
        private void SetListFocus(ref CSSPList list, ref int nFocusedIdx)
        {
            Log.Err($"nFocusedIdx = {nFocusedIdx}"); 
            if (nFocusedIdx >= 0)
            {
                list.SetFocusTo(0, nFocusedIdx);
            }
            else
            {
                nFocusedIdx = 0;
                list.SetFocusTo(0, 0);
            }
        }

        /// <summary>
        /// Builds a horizontal layout of two same-sized lists 6 units apart and attaches the list
        /// handlers, which HidePopup detaches.
        /// </summary>
        private void CreateList()
        {
            Log.Start();

            this.listLayout = new FluxLayout(LayoutTypes.LinearHorizontal)
            {
                ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox,
                UnitSize = new UnitSize(104, 52),
                LayoutParam =
                {
                    Rearrange = RearrangeRules.SameSize,
                    Align = Aligns.TopLeft
                }
            };
            this.listLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParentWithin;
            this.listLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentHeight;
            this.listLayout.LayoutParam.ItemGap = 6;

            // The lists themselves are not focusable, so focus goes to their rows through
            // SetFocusTo.
            this.listLayout["list-left"] = this.listVLeft = new CSSPList(new UnitSize(49, 52), new UnitSize(28, 52), "P_ListV_01")
            {
                Name = "ListV_Left",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                ItemDividerGap = 0,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParentWidth,
                    HeightResizePolicy = ResizePolicyTypes.FillToParentHeight,
                },
            };
            // Fixed clipping grows by 2 units on the left and right of each list.
            this.listVLeft.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(2, 2, 0, 0),
            };

            this.listLayout["list-Right"] = this.listVRight = new CSSPList(new UnitSize(49, 52), new UnitSize(28, 52), "P_ListV_01")
            {
                Name = "ListV_Right",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                ItemDividerGap = 0,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParentWidth,
                    HeightResizePolicy = ResizePolicyTypes.FillToParentHeight,
                },
            };

            this.listVRight.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(2, 2, 0, 0),
            };

            listVLeft.ListEvent += OnListEventLeft;
            listVLeft.KeyEvent += OnKeyEventLeft;
            listVLeft.ItemClickEvent += OnItemClickLeft;

            listVRight.ListEvent += OnListEventRight;
            listVRight.KeyEvent += OnKeyEventRight;
            listVRight.ItemClickEvent += OnItemClickRight;

            this.listLayout.UpdateLayout();
        }

        private void PrepareListData()
        {
            Log.Start();

            // A null response or null region list leaves the indices untouched and both lists
            // without data.
            regionList = ApiRequest.Instance.GetRegionListResp()?.regionList;
            if (regionList == null)
            {
                Log.Err("regionList is null.");
                return;
            }
            GetPreSelectedItemIndex();
            UpdateRegionListItem();
        }

        /// <summary>
        /// Reads from the selected region's cities; an index outside 0..Count-1 or any type other
        /// than name or code gives an empty string.
        /// </summary>
        private string GetCityItemByIndex(int index, CityParamter type)
        {
            var cityList = regionList[regionListSelectedIdx].cityList;
            if ((index < 0) || index >= cityList.Count)
            {
                return "";
            }

            if (type == CityParamter.CITY_NAME)
            {
                return cityList[index].name;
            }
            else if (type == CityParamter.CITY_CODE)
            {
                return cityList[index].zipcode;
            }

            return "";
        }

        /// <summary>
        /// Restores the last choice from a city name shaped "Region City" and a zipcode. The region
        /// is found by the text before the first space, and the city by zipcode. For example,
        /// "North Bay" with code "123" selects and focuses region "North" and its first city whose
        /// non-empty zipcode equals "123".
        /// </summary>
        private void GetPreSelectedItemIndex()
        {
            string strCityZipCode = "";
            string strCityName = "";
            bool registered = false;

            var locationCache = CommonData.GetCacheMsoConfig(LiveContentActivity.CaptureWithoutTouch);
            strCityName = locationCache.strCityName;
            strCityZipCode = locationCache.strCityZipCode;

            regionListSelectedIdx = -1;
            cityListSelectedIdx = -1;
            // With no space in the cached name, the name comes from VconfUtil instead, and a
            // non-empty stored zipcode replaces the cached one.
            int nPos = strCityName.IndexOf(' ');
            if (nPos == -1)
            {
                VconfUtil.GetCityName(ref registered, ref strCityName);
                string strTempZipCode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                if (strTempZipCode != string.Empty)
                {
                    strCityZipCode = strTempZipCode;
                }
                nPos = strCityName.IndexOf(' ');
            }

            Log.Err($"nPos ={nPos},strCityName ={strCityName},strCityZipCode ={strCityZipCode}");

            // A name without a space resets both lists to no selection and focus on row 0.
            if (nPos != -1)
            {
                string strRegionName = strCityName.Substring(0, nPos);
                for (int i = 0; i < regionList.Count; i++)
                {
                    Log.Err($"regionList[{i}]={regionList[i].name}");
                    // The first region whose name equals the prefix under CompareTo wins; with no
                    // match regionListSelectedIdx stays -1 and the focused indices keep their
                    // earlier values.
                    if (strRegionName.CompareTo(regionList[i].name) == 0)
                    {
                        regionListSelectedIdx = i;
                        regionListFocusedIdx = i;
                        break;
                    }
                }
            }
            else
            {
                regionListSelectedIdx = -1;
                cityListSelectedIdx = -1;
                regionListFocusedIdx = 0;
                cityListFocusedIdx = 0;
            }

            if (regionListSelectedIdx >= 0)
            {
                var cityList = regionList[regionListSelectedIdx].cityList;
                int i = 0;
                for (i = 0; i < cityList.Count; i++)
                {
                    Log.Err("zipcode=" + cityList[i].zipcode);
                    // Empty zipcodes never match, so a blank stored code selects no city.
                    if ((cityList[i].zipcode != string.Empty) && (cityList[i].zipcode == strCityZipCode))
                    {
                        break;
                    }
                }

                // The loop ends at Count when nothing matched, leaving cityListSelectedIdx at -1
                // and cityListFocusedIdx as it was.
                if(i < cityList.Count)
                {
                    cityListSelectedIdx = i;
                    cityListFocusedIdx = i;
                }
            }
            Log.Err($"regionListFocusedIdx={regionListFocusedIdx},cityListFocusedIdx={cityListFocusedIdx}");
            Log.Err($"regionListSelectedIdx={regionListSelectedIdx},cityListSelectedIdx={cityListSelectedIdx}");
        }

        /// <summary>
        /// Lists every region name unselected in a new bridge and binds it to the left list; an
        /// exception is logged and the list stays as it was.
        /// </summary>
        private void UpdateRegionListItem()
        {
            Log.Start();
            try
            {
                List<SingleLineTextItemData> data = new List<SingleLineTextItemData>();
                for (int i = 0; i < regionList.Count; i++)
                {
                    data.Add(new SingleLineTextItemData(regionList[i].name, false));
                }
                regionListBridge = new ListVBridge<SingleLineTextItemData, LocationPopupListTile>(data);
                listVLeft.SetBridge(regionListBridge);
                listVLeft.UpdateLayout();
                listLayout.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
            Log.End();
        }

        /// <summary>
        /// Loads the cities of the focused region, not of the selected one, into the right list.
        /// </summary>
        private void UpdateCityListItem()
        {
            Log.Start();
            
            try
            {
                // Skips the rebuild when the right list already shows the focused region; the
                // index is recorded before the rebuild.
                if (regionListRealizedIdx == regionListFocusedIdx)
                {
                    Log.Err("citylist already updated.");
                    return;
                }
                regionListRealizedIdx = regionListFocusedIdx;

                cityListBridge?.ClearData();

                List<SingleLineTextItemData> data = new List<SingleLineTextItemData>();
                var cityList = regionList[regionListFocusedIdx].cityList;
                for (int i = 0; i < cityList.Count; i++)
                {
                    Log.Info("add city" + cityList[i].name.ToString());
                    data.Add(new SingleLineTextItemData(cityList[i].name, false));
                }

                // The first load binds a new bridge to the right list; later loads refill the same
                // bridge.
                if (cityListBridge == null)
                {
                    cityListBridge = new ListVBridge<SingleLineTextItemData, LocationPopupListTile>(data);
                    listVRight.SetBridge(cityListBridge);
                }
                else
                {
                    cityListBridge.ResetData(data);
                }

                listVRight.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
            Log.End();
            
        }

        /// <summary>
        /// Empties the given bridge's data; a null bridge is left alone.
        /// </summary>
        private void ClearList(ref ListVBridge<SingleLineTextItemData, LocationPopupListTile> tempList)
        {
            Log.Start();
            tempList?.ClearData();
        }

        /// <summary>
        /// A Scroll event announces the city at param[1]; a focus change records the focused city
        /// and re-marks the selected one.
        /// </summary>
        private void OnListEventRight(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                Log.Start("Right-List");
                ListV list_V = sender as ListV;
                if (list_V != null)
                {
                    Log.Err($"EventType: {e.EventType}");

                    if (e.EventType == ListBase.ListEventType.Scroll)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                        // Scroll events raised during Create's first focus setup stay silent, so
                        // TtsPlay's full announcement is not cut off.
                        if (!isFirstTTS)
                        {
                            string tts = TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE;
                            tts = tts?.Replace("{0}", regionList[regionListSelectedIdx].cityList.Count.ToString());
                            tts = TtsUtil.Instance.ConcatTtsText(tts, regionList[regionListSelectedIdx].cityList[e.param[1]].name, ", ");
                            TtsUtil.Instance.Play(tts);
                        }
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemSelected)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemFocusChanged)
                    {
                        Log.Err($"Right-List:pre itemIndex: {e.param[1]}, current itemIndex: {e.param[3]}");
                        // The code treats param[3] as the new index and param[1] as the old one; a
                        // -1 new index means focus left the list, so the old row is kept for a
                        // later return.
                        cityListFocusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];
                        if (e.param[3] != -1)
                        {
                            string tts = regionList[regionListSelectedIdx].cityList[cityListFocusedIdx].name;
                            TtsUtil.Instance.Play(tts);
                        }

                        // Only a move between two valid rows inside the city list re-marks the
                        // selected city; the mark follows cityListSelectedIdx, not focus.
                        if ((cityListBridge.IsValidItemIndex(0, e.param[3]))
                            && (cityListBridge.IsValidItemIndex(0, e.param[1])))
                        {
                            Log.Err("move focus at cityList.");
                            SetCityListSelectedStatus(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Scroll is ignored; a selection moves the region mark, and a focus change either reloads
        /// the cities or, on first show, loads them and marks the restored city.
        /// </summary>
        private void OnListEventLeft(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                Log.Start("Left-List");
                ListV list_V = sender as ListV;
                if (list_V != null)
                {
                    Log.Err($"EventType: {e.EventType}");
                    if (e.EventType == ListBase.ListEventType.Scroll)
                    {
                        Log.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                        return;
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemSelected)
                    {

                        Log.Err($"Move focus to citylist,groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");

                        // Clearing first sets the old index to -1, so the new index must be
                        // assigned after it.
                        SetRegionListSelectedStatus(false);
                        regionListSelectedIdx = e.param[1];
                        SetRegionListSelectedStatus(true);
                        return;
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemFocusChanged)
                    {
                        Log.Err($"Left-List:pre itemIndex: {e.param[1]}, current itemIndex: {e.param[3]}");

                        // The region name is spoken for every focus change, including focus
                        // leaving the list, when it names the row being left.
                        regionListFocusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];

                        string tts = regionList[regionListFocusedIdx].name;
                        TtsUtil.Instance.Play(tts);

                        // A move between two valid rows drops the city selection, resets city
                        // focus to row 0 and reloads the right list for the newly focused region.
                        if (regionListBridge.IsValidItemIndex(0, e.param[3]))
                        {
                            if(regionListBridge.IsValidItemIndex(0, e.param[1]))
                            {
                                Log.Err("move focus at regionList.");
                                SetRegionListSelectedStatus(true);
                                SetCityListSelectedStatus(false);
                                cityListFocusedIdx = 0;
                                cityListSelectedIdx = -1;

                                UpdateCityListItem();
                            }
                            else
                            {
                                // Focus entering from outside the list loads cities only on the
                                // first show, where the restored city is marked too.
                                Log.Err("first show and set focus to regionList.");
                                if (isFirstShow)
                                {
                                    UpdateCityListItem();
                                    SetCityListSelectedStatus(true);
                                    isFirstShow = false;
                                }
                            }
                        }
                        else
                        {
                            // Focus leaving the region list is not handled here; the Right key
                            // path in OnKeyEventLeft selects the region and moves focus.
                            if (regionListBridge.IsValidItemIndex(0, e.param[1]))
                            {
                                Log.Err("move focus to citylist,handled in OnKeyEventLeft.");
                            }
                            else
                            {
                                Log.Err("do nothing.");
                            }
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Key names pass through UIUtil.ReverseKey before they are compared, unlike in
        /// OnKeyEventLeft.
        /// </summary>
        private bool OnKeyEventRight(object source, View.KeyEventArgs e)
        {
            Log.Err($"keyName = {e.Key.KeyPressedName}, keyState = {e.Key.State}");
            ListV list = source as ListV;
            if (list != null)
            {
                var dataItemBridge = list.GetBridge() as ListVBridge<SingleLineTextItemData, LocationPopupListTile>;
                if (dataItemBridge != null)
                {
                    Log.Start();
                    try
                    {
                        string tmpKeyName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);

                        if (e.Key.State == Key.StateType.Down)
                        {
                            // Left returns focus to the last focused region row.
                            if (tmpKeyName == "Left")
                            {
                                Log.Info("goto Left List");
                                SetListFocus(ref listVLeft, ref regionListFocusedIdx);
                                return true;
                            }
                            else if (tmpKeyName == "Up"
                                    || tmpKeyName == "Down")
                            {
                                // Up and Down re-mark the selected city and are consumed, which
                                // stops them going on to the popup's own key handler.
                                SetCityListSelectedStatus(true);
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Err(ex.ToString());
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles only key-down events and only when the source list has the expected bridge type.
        /// </summary>
        private bool OnKeyEventLeft(object source, View.KeyEventArgs e)
        {
            Log.Start();

            ListV list = source as ListV;
            if (list != null)
            {
                var dataItemBridge = list.GetBridge() as ListVBridge<SingleLineTextItemData, LocationPopupListTile>;
                if (dataItemBridge != null)
                {
                    string keyName = e.Key.KeyPressedName;
                    Log.Err("keyName = " + keyName + ", keyState = " + e.Key.State.ToString());
                    if (e.Key.State == Key.StateType.Down)
                    {
                        if (keyName == "Right")
                        {
                            // Right commits the focused region as the selected one before moving
                            // focus into the city list.
                            SetRegionListSelectedStatus(false);
                            regionListSelectedIdx = regionListFocusedIdx;

                            SetRegionListSelectedStatus(true);
                            SetListFocus(ref listVRight, ref cityListFocusedIdx);
                            return true;
                        }
                        else if (keyName == "Up"
                                        || keyName == "Down")
                        {
                            // Up and Down reset the city state here; the ItemFocusChanged event
                            // that follows clears the mark and reloads the cities.
                            cityListFocusedIdx = 0;
                            cityListSelectedIdx = -1;

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A city click completes the popup: it marks the city, which fills tmpSelCityName and the
        /// zipcode, then sends DoneEvent.
        /// </summary>
        private void OnItemClickRight(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                Log.Err("e is null");
                return;
            }
            try
            {
                Log.Err($"selectedIdx = {e.ItemIndex}");
                ListV list_V = sender as ListV;
                if (list_V != null)
                {
                    Log.Info("goto next page");

                    // The zipcode and tile text are set only when the clicked tile is loaded;
                    // otherwise earlier values stay in inputFieldData.
                    cityListSelectedIdx = e.ItemIndex;
                    SetCityListSelectedStatus(true);

                    // The result name joins the name of the region whose cities the right list
                    // shows with the city tile text saved by
                    // SetCityListSelectedStatus. For example, "North" and "Bay" give "North Bay".
                    // GetPreSelectedItemIndex splits that shape at the first space to find the
                    // region again.
                    inputFieldData.cityname = regionList[regionListRealizedIdx].name + " " + tmpSelCityName;

                    inputFieldData.type = InputFieldEventType.DoneEvent;
                    popupKeyEvent?.Invoke(this, inputFieldData);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// A region click selects it and moves focus into the city list, reloading cities first if
        /// the list shows another region.
        /// </summary>
        private void OnItemClickLeft(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                Log.Err("e is null");
                return;
            }
            try
            {
                Log.Err($"selectedIdx = {e.ItemIndex}");
                ListV list_V = sender as ListV;
                if (list_V != null)
                {
                    SetRegionListSelectedStatus(false);
                    regionListSelectedIdx = e.ItemIndex;
                    SetRegionListSelectedStatus(true);

                    // With the right list already showing the focused region, the city focus and
                    // selection are kept.
                    if (regionListRealizedIdx != regionListFocusedIdx)
                    {
                        cityListFocusedIdx = 0;
                        cityListSelectedIdx = -1;

                        UpdateCityListItem();
                    }

                    SetListFocus(ref listVRight, ref cityListFocusedIdx);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Marks or unmarks regionListSelectedIdx on both the loaded tile and its bridge data; an
        /// invalid index does nothing and leaves the index as it was.
        /// </summary>
        private void SetRegionListSelectedStatus(bool bIsSelected)
        {
            try
            {
                Log.Err($"bIsSelected = {bIsSelected},regionListFocusedIdx={regionListFocusedIdx},regionListSelectedIdx={regionListSelectedIdx}");
                if (bIsSelected)
                {
                    if (regionListBridge.IsValidItemIndex(0, regionListSelectedIdx))
                    {
                        var list_Item = listVLeft.GetLoadedItemView(0, regionListSelectedIdx) as TextTileSingleLine;
                        if (list_Item != null)
                        {
                            Log.Err("using textTile.");
                            // Setting false first makes the true assignment a change even when the
                            // tile is already marked.
                            list_Item.Selected = false;
                            list_Item.Selected = true;

                            // The tile text is held as the name until a city is confirmed,
                            // which names the region shown in the city list instead.
                            inputFieldData.cityname = list_Item.MainText;
                        }

                        // The tile exists only while it is loaded, so the mark is also kept on the
                        // bridge data that later tiles are built from.
                        SingleLineTextItemData item = regionListBridge.GetData(0, regionListSelectedIdx);
                        if (item != null)
                        {
                            Log.Err("using data.");
                            item.isSelected = false;
                            item.isSelected = true;
                        }
                    }
                }
                else
                {
                    if (regionListBridge.IsValidItemIndex(0, regionListSelectedIdx))
                    {
                        var list_Item = listVLeft.GetLoadedItemView(0, regionListSelectedIdx) as TextTileSingleLine;
                        if (list_Item != null)
                        {
                            Log.Err("using textTile.");
                            list_Item.Selected = false;
                        }

                        SingleLineTextItemData item = regionListBridge.GetData(0, regionListSelectedIdx);
                        if (item != null)
                        {
                            Log.Err("using data.");
                            item.isSelected = false;
                        }

                        // After an unmark the index is -1, so a caller must assign the new index
                        // before marking again.
                        regionListSelectedIdx = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Same marking rules as SetRegionListSelectedStatus, applied to cityListSelectedIdx in the
        /// city list.
        /// </summary>
        private void SetCityListSelectedStatus(bool bIsSelected)
        {
            try
            {
                Log.Err($"bIsSelected = {bIsSelected},cityListFocusedIdx={cityListFocusedIdx},cityListSelectedIdx={cityListSelectedIdx}");
                if (bIsSelected)
                {
                    if (cityListBridge.IsValidItemIndex(0, cityListSelectedIdx))
                    {
                        var list_Item = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                        if (list_Item != null)
                        {
                            Log.Err("using textTile.");
                            // Setting false first makes the true assignment a change even when the
                            // tile is already marked.
                            list_Item.Selected = false;
                            list_Item.Selected = true;

                            // The zipcode is looked up in the cities of regionListSelectedIdx,
                            // while the tile belongs to the region at regionListRealizedIdx.
                            tmpSelCityName = list_Item.MainText;
                            inputFieldData.zipcode = GetCityItemByIndex(cityListSelectedIdx, CityParamter.CITY_CODE);
                        }
                        
                        SingleLineTextItemData item = cityListBridge.GetData(0, cityListSelectedIdx);
                        if (item != null)
                        {
                            Log.Err("using data.");
                            item.isSelected = false;
                            item.isSelected = true;
                        }
                    }
                }
                else
                {
                    if (cityListBridge.IsValidItemIndex(0, cityListSelectedIdx))
                    {
                        var list_Item = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                        if (list_Item != null)
                        {
                            Log.Err("using textTile.");
                            list_Item.Selected = false;
                        }

                        SingleLineTextItemData item = cityListBridge.GetData(0, cityListSelectedIdx);
                        if (item != null)
                        {
                            Log.Err("using data.");
                            item.isSelected = false;
                        }

                        // Unmarking a valid index also sets the selection to -1, which TtsPlay and
                        // Create read as no city chosen.
                        cityListSelectedIdx = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }
    }
}
