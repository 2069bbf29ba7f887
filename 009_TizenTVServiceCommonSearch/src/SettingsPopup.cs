/*
 * Shows a bottom popup with two switch rows, separated by a divider, plus one close button. One
 * row turns saving of recent search selections on or off and the other does the same for recent
 * keywords. ShowPopup builds the rows, presets each switch from its collection's stored state and
 * wires the tile, switch and button events. HidePopup unhooks and disposes the controls and then
 * calls the callback. A tile flips its switch on Return or Execute, and the switch's state-change
 * handler updates the collection and speaks the new state. Focus moves voice the row text and its
 * on or off state.
 */
using Tizen.TV.FLUX;
using System;
using System.Text;
using TextResources = SearchTextResources.TextResources;
using Tizen.TV.Service.SourceList;
using Tizen.NUI.BaseComponents;
using LitJson;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.Service.VoiceInteraction;

namespace Tizen.TV.Service.CommonSearch
{
    class SettingsPopup : PopupBaseView
    {
        //Settings
        PopupBottom settingPopup;
        TextTileSingleLine recentSelectionTile;
        Divider dividerH;
        TextTileSingleLine recentKeywordTile;

        Switch recentSelectionSwitch;
        Switch recentKeywordSwitch;

        /// <summary>
        /// Stays true until the first tile gains focus after the popup opens. HidePopup resets it,
        /// so each showing announces the title and message once.
        /// </summary>
        bool bFirstFocused = true;

        /// <summary>
        /// Root layout passed to ShowPopup. The popup is added to it, and it is raised above the
        /// other views.
        /// </summary>
        RootLayout bgView;

        public SettingsPopup()
        {
        }

        /// <summary>
        /// Mirrors the keyword switch into RecentKeywordCollection: checked enables saving and
        /// unchecked disables it. When TTS is supported, the new state is spoken using the on or
        /// off string.
        /// </summary>
        void RecentKeywordSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState" + e.CheckState.ToString());

            if (e.CheckState == true)
            {
                RecentKeywordCollection.Instance.EnableSaveRecentKeyword();
                //TTS
                if(SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
            else
            {
                RecentKeywordCollection.Instance.DisableSaveRecentKeyword();
                //TTS
                if(SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
        }
        /// <summary>
        /// Works like the keyword handler but drives RecentSearchSelectionCollection.
        /// </summary>
        void RecentSelectionSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState" + e.CheckState.ToString());

            if (e.CheckState == true)
            {
                RecentSearchSelectionCollection.Instance.EnableSaveRecentSearchSelection();
                //TTS
                if(SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
            else
            {
                RecentSearchSelectionCollection.Instance.DisableSaveRecentSearchSelection();
                //TTS
                if(SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the spoken text for the focused tile. On the first focus, it starts with the
        /// popup title and message, with newlines turned into spaces so the message reads as one
        /// line. It then adds the tile text and on or off according to that row's switch.
        /// </summary>
        void TextTile_FcousGained(object source, EventArgs e)
        {
            TextTileSingleLine textTile = source as TextTileSingleLine;
            if (textTile != null)
            {
                SearchLogger.Log("----- focus in TextTileSingleLine's Name: " + textTile.MainText);

                StringBuilder stringBuilder = new StringBuilder();
                if (bFirstFocused == true)
                {
                    stringBuilder.Append(settingPopup.TitleText).Append(", ").Append(settingPopup.MessageText.Replace("\n", " ")).Append(" ");
                    bFirstFocused = false;
                }
                stringBuilder.Append(textTile.MainText + ", ");
                // A tile is voiced as on only when it is the matching row and its own switch is
                // checked. Any other case, including a tile that matches neither row, is voiced as
                // off.
                if ((textTile == recentSelectionTile && recentSelectionSwitch.Checked == true) || (textTile == recentKeywordTile && recentKeywordSwitch.Checked == true))
                {
                    stringBuilder.Append(TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                }
                else
                {
                    stringBuilder.Append(TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                }
                FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Handles only key-down events. Return flips the switch of the row whose ID matches and
        /// returns true so the key is consumed; other keys return false and pass on.
        /// </summary>
        private bool OnTextTileKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down) return false;

            if (e.Key.KeyPressedName == "Return")
            {
                TextTileSingleLine textTile = source as TextTileSingleLine;
                if (textTile != null)
                {
                    if (textTile.ID == recentSelectionTile.ID)
                    {
                        // Only the switch is flipped here. The collection and speech are updated
                        // in the StateChangeEvent handler that ShowPopup subscribed.
                        recentSelectionSwitch.Checked = !recentSelectionSwitch.Checked;
                    }
                    else if(textTile.ID == recentKeywordTile.ID)
                    {
                        recentKeywordSwitch.Checked = !recentKeywordSwitch.Checked;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Execute path for the same toggle as the Return key, matching the tile by ID.
        /// </summary>
        private void OnRecentTile_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log(" " + sender);
            TextTileSingleLine textTile = sender as TextTileSingleLine;
            if (textTile != null)
            {
                if (textTile.ID == recentSelectionTile.ID)
                {
                    recentSelectionSwitch.Checked = !recentSelectionSwitch.Checked;
                }
                else if (textTile.ID == recentKeywordTile.ID)
                {
                    recentKeywordSwitch.Checked = !recentKeywordSwitch.Checked;
                }
            }
        }
        /// <summary>
        /// Stores the root layout and hide callback, then builds the popup. HidePopup uses every
        /// control field set here, so it must only run after this method.
        /// </summary>
        public override void ShowPopup(JsonData data, RootLayout rootLayout, PopupBaseView.HidePopupcallback callback)
        {
            bgView = rootLayout;
            hidecallback = callback;

            //Settings
            settingPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(121, 88),
                Name = "Settings",
                TitleText = TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS,
                MessageText = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED,
                ButtonCount = 1
            };
            settingPopup.ButtonEvent += SettingPopup_ButtonEvent;
            settingPopup.SetButtonText(0, TextResources.Resources.COM_IDS_BTN_CLOSE);
    
    
            // Centers the popup's Custom area, where the rows and divider are added, when that
            // element is a Layout.
            if (settingPopup.GetElement("Custom") is Layout layout && layout != null)
            {
                layout.LayoutParam.Align = Aligns.Center;
            }

            recentSelectionTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_SHOW_RECENTLY_VIEWED
            };
            recentSelectionTile.ImageBoxVisibility = false;
            recentSelectionTile.UnitSize = new UnitSize(99, 10);

            recentSelectionSwitch = new Switch("C_Switch_01");
            // The switch starts from the state stored in its collection, so the popup opens
            // showing the current setting.
            recentSelectionSwitch.Checked = RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionSate();
            recentSelectionSwitch.UnitSize = new UnitSize(8, 5);
            recentSelectionSwitch.StateChangeEvent += RecentSelectionSwitch_StateChangeEvent;
            // The tile's component area gets the switch's unit size so the switch fits in it. The
            // next lines hide the SubText1 element, and UpdateLayout applies these changes before
            // the events are wired.
            recentSelectionTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            ((Container)recentSelectionTile.GetElement("ComponentArea")).Add(recentSelectionSwitch);
            ((View)recentSelectionTile.GetElement("SubText1")).Hide();
            recentSelectionTile.UpdateLayout();
            recentSelectionTile.KeyEvent += OnTextTileKeyEvent;
            recentSelectionTile.FocusGained += TextTile_FcousGained;
            recentSelectionTile.Execute += OnRecentTile_Execute;
            settingPopup.AddToCustom(recentSelectionTile);

            // The divider is not focusable, so navigation moves straight between the two rows. Its
            // fixed height and FillToLayout width stretch it across the custom area.
            dividerH = new Divider("DividerH")
            {
                UnitSizeHeight = 1,
                UnitSizeWidth = 99
                ,
                Focusable = false
            };

            dividerH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            dividerH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToLayout;
            settingPopup.AddToCustom(dividerH);
           
            recentKeywordTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = TextResources.Resources.TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES
            };
            recentKeywordTile.ImageBoxVisibility = false;
            recentKeywordTile.UnitSize = new UnitSize(99, 10);

            recentKeywordSwitch = new Switch("C_Switch_01");
            // The keyword row is built the same way as the selection row, with its switch preset
            // from RecentKeywordCollection.
            recentKeywordSwitch.Checked = RecentKeywordCollection.Instance.GetRecentKeywordState();
            recentKeywordSwitch.UnitSize = new UnitSize(8, 5);
            recentKeywordSwitch.StateChangeEvent += RecentKeywordSwitch_StateChangeEvent;
            recentKeywordTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            ((Container)recentKeywordTile.GetElement("ComponentArea")).Add(recentKeywordSwitch);
            ((View)recentKeywordTile.GetElement("SubText1")).Hide();
            recentKeywordTile.UpdateLayout();
            recentKeywordTile.Execute += OnRecentTile_Execute;
            recentKeywordTile.KeyEvent += OnTextTileKeyEvent;
            recentKeywordTile.FocusGained += TextTile_FcousGained;
            settingPopup.AddToCustom(recentKeywordTile);

            // After the popup is attached, layouts are updated for the popup and then for the root
            // before the root is raised. Focus starts on the recent-selection tile.
            bgView.Add(settingPopup);

            FunctionProvider.Instance.UpdateLayout(settingPopup);
            FunctionProvider.Instance.UpdateLayout(bgView);
            bgView.RaiseToTop();
            FocusManager.Instance.SetCurrentFocusView(recentSelectionTile);
        }

        /// <summary>
        /// A click on button 0, the only button, closes the popup. When the button gains focus and
        /// TTS is supported, the button label is spoken followed by the COM_TV_SID_BUTTON resource.
        /// The ?. leaves the label empty when the sender is not a PopupBase.
        /// </summary>
        private void SettingPopup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            SearchLogger.Log(" " + e.EventType);
            PopupBase popupBase = sender as PopupBase;
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    HidePopup();
                }
            }
            else if (e.EventType == PopupBase.EventTypes.GotFocus)
            {
                //TTS
                if(SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(popupBase?.GetButtonText(0)).Append(", ").Append(TextResources.Resources.COM_TV_SID_BUTTON);
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Each handler added in ShowPopup is removed before its control is disposed, with each
        /// switch before its tile and the popup last. The callback runs after disposal, and
        /// bFirstFocused is reset so the next ShowPopup announces the title again.
        /// </summary>
        public override void HidePopup()
        {
            //settings
            recentSelectionSwitch.StateChangeEvent -= RecentSelectionSwitch_StateChangeEvent;
            recentSelectionSwitch.Unparent();
            recentSelectionSwitch.Dispose();

            dividerH?.Unparent();
            dividerH?.Dispose();

            recentSelectionTile.KeyEvent -= OnTextTileKeyEvent;
            recentSelectionTile.FocusGained -= TextTile_FcousGained;
            recentSelectionTile.Execute -= OnRecentTile_Execute;
            recentSelectionTile.Unparent();
            recentSelectionTile.Dispose();


            recentKeywordSwitch.StateChangeEvent -= RecentKeywordSwitch_StateChangeEvent;
            recentKeywordSwitch.Unparent();
            recentKeywordSwitch.Dispose();

            recentKeywordTile.KeyEvent -= OnTextTileKeyEvent;
            recentKeywordTile.FocusGained -= TextTile_FcousGained;
            recentKeywordTile.Execute -= OnRecentTile_Execute;
            recentKeywordTile.Unparent();
            recentKeywordTile.Dispose();

            //'Privacy Settings'
            settingPopup.ButtonEvent -= SettingPopup_ButtonEvent;
            settingPopup.Unparent();
            settingPopup.Dispose();
            hidecallback?.Invoke();
            bFirstFocused = true;
        }
    }
}
