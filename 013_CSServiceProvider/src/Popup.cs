/*
 * Builds and runs a bottom popup with one or two buttons on its own window layer, speaks its
 * content through TTS, and reports how it was closed. The constructor hooks key and button events,
 * adds a new layer and calls Create, which fills in the message and buttons, wraps the popup in a
 * dimmed full-screen root layout and marks it as showing. The back key, button clicks and the
 * auto-hide timer all go through HandleBackEvent. It raises PopupBackEvent with a shared
 * PopupBackData, but only while the popup is showing. Hide stops the timer and detaches and
 * disposes the popup; explicit disposal also removes the layer.
 */
using CSSPTextResources.TextResources;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.Applications;
using Tizen.Uix.Tts;
using System;

namespace CSServiceProvider
{
    /// <summary>
    /// Result of one popup event. Each popup keeps one instance and overwrites its fields on every
    /// event, so nBtnIdx holds the last button that received focus.
    /// </summary>
    public class PopupBackData
    {
        public PopupBackEventType eventType { get; set; }
        public FocusedBtnIdx nBtnIdx { get; set; }
    }

    public class TextBoxProperty
    {
        public string strText;
        public string strColorPreset;

        /// <summary>
        /// Both fields start empty rather than null.
        /// </summary>
        public TextBoxProperty()
        {
            strText = string.Empty;
            strColorPreset = string.Empty;
        }
    }

    public class PopupInfor
    {
        public string titleText;
        public string message;
        public List<TextBox> textBoxList;
        public string btnText1;
        public string btnText2;
        public int focusedBtnIdx;

        /// <summary>
        /// An empty or omitted second button text gives a one-button popup. The text box list is
        /// used only when the message is empty.
        /// </summary>
        public PopupInfor(string _titleText, string _message, string _btnText1, string _btnText2 = "", int _focusedBtnIdx = 0, List<TextBox> _textBoxList = null)
        {
            titleText = _titleText;
            message = _message;
            btnText1 = _btnText1;
            btnText2 = _btnText2;
            focusedBtnIdx = _focusedBtnIdx;
            textBoxList = _textBoxList;
        }
    }

    public class CSSPPopup : PopupBottom
    {
        public event CSSPPopupEventHandler<PopupBackData>? PopupBackEvent;
        private FluxRootLayout? rootLayout;
        public int PopupButtonCount => ButtonCount;
        private Layer? layer = null;
        private string categoryButtonText = string.Empty;
        private Tizen.NUI.Timer? autoHideTimer = null;
        /// <summary>
        /// Auto-hide delay in seconds; zero means no auto-hide timer is started.
        /// </summary>
        private uint popupTimeoutSec = 0;
        private PopupBackData popupBackData = new PopupBackData();
        /// <summary>
        /// Set at the end of Create and cleared in Hide; HandleBackEvent ignores events while it is
        /// false.
        /// </summary>
        private bool IsShowing = false;
        private List<TextBox> textBoxList = new List<TextBox>();
        private Layout? messageLayout = null;
        public CSSPPopup(PopupInfor popupInfor, uint timeout, string style = "P_PopupSmallBottom_01") :base(style)
        {
            KeyEvent += OnKeyEvent;
            ButtonEvent += OnButtonEvent;
            popupTimeoutSec = timeout;
            layer = new Layer();
            // Each popup gets its own layer, which Create later raises above the others so the
            // popup draws over the rest of the window.
            Window.Instance.AddLayer(layer);
            Create(popupInfor);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("");
            // Managed cleanup runs only on explicit disposal: subscribers are dropped, the
            // handlers are detached, and the layer is removed from the window before it is
            // disposed.
            if (type == DisposeTypes.Explicit)
            {
                PopupBackEvent = null;
                KeyEvent -= OnKeyEvent;
                ButtonEvent -= OnButtonEvent;
                
                if (layer != null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        public void Hide()
        {
            try
            {
                Log.Info("Hide Popup");
                // Cleared first so that HandleBackEvent raises nothing from this point on.
                IsShowing = false;
                TimerUtil.StopTimer(ref autoHideTimer, AutoHideTimerCB);
                layer?.Remove(this);
                this.Dispose();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            try
            {
                Log.Err("KeyName = " + e.Key.KeyPressedName);
                if (e.Key.State == Key.StateType.Down)
                {
                    Log.Info(String.Format("OnKeyEvent, key name: {0}", e.Key.KeyPressedName));
                    // Only a key-down of the back key is handled, and it is consumed by returning
                    // true. Every other key returns false and goes on to other handlers.
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        HandleBackEvent(PopupBackEventType.XF86BackClick);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return false;
        }

        private void OnButtonEvent(object? o, PopupBase.ButtonEventArgs e)
        {
            try
            {
                Log.Err(String.Format("OnClickedEvent, button index: {0}, event type: {1}", e.ButtonIndex, e.EventType.ToString()));
                // Button elements are numbered from one, so zero-based index 0 maps to "Button1"
                // and index 1 to "Button2". If no such element exists, the event is dropped.
                ButtonBasicText? clickedButton = GetElement("Button" + (e.ButtonIndex + 1).ToString()) as ButtonBasicText;

                if(clickedButton == null)
                {
                    Log.Info("clickedButton is null");
                    return;
                }

                if (e.EventType == PopupBase.EventTypes.Clicked)
                {
                    Log.Info(String.Format($"ButtonClicked"));

                    // Index 0 reports Button1Click and any other index reports Button2Click.
                    if (e.ButtonIndex == 0)
                    {
                        HandleBackEvent(PopupBackEventType.Button1Click);
                    }
                    else
                    {
                        HandleBackEvent(PopupBackEventType.Button2Click);
                    }
                }
                else if (e.EventType == PopupBase.EventTypes.FocusChanged)
                {
                    // Moving focus between buttons records the new index, restarts the auto-hide
                    // countdown and reads out the focused button's text followed by the button
                    // category word.
                    popupBackData.nBtnIdx = (FocusedBtnIdx)e.ButtonIndex;
                    ResetTimer();
                    Log.Info(String.Format($"ButtonFocusChanged"));

                    string strTtsText = GetButtonText(FocusedButtonIndex);
                    strTtsText = TtsUtil.Instance.ConcatTtsText(strTtsText, Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                    TtsUtil.Instance.Play(strTtsText);
                }

            }
            catch(Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the message, then the focused button's text, then the button category word, joined
        /// with a comma separator.
        /// </summary>
        private void TtsPlay()
        {
            Log.Start("");
            string strTtsText = "";
            strTtsText = TtsUtil.Instance.ConcatTtsText(strTtsText, MessageText, ", ");
            strTtsText = TtsUtil.Instance.ConcatTtsText(strTtsText, GetButtonText(FocusedButtonIndex), ", ");
            strTtsText = TtsUtil.Instance.ConcatTtsText(strTtsText, Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
            TtsUtil.Instance.Play(strTtsText);
        }

        private void Create(PopupInfor popupInfor)
        {
            try
            {
                Log.Err(String.Format("Show Popup: {0}, {1}, {2}", popupInfor.message, popupInfor.btnText1, popupInfor.btnText2));
                MessageText = popupInfor.message;
                textBoxList = popupInfor.textBoxList;
                // A null or empty second text gives ButtonCount 1 and sets only the first button.
                if (String.IsNullOrEmpty(popupInfor.btnText2))
                {
                    ButtonCount = 1;
                    SetButtonText(0, popupInfor.btnText1);
                }
                else
                {
                    ButtonCount = 2;
                    SetButtonText(0, popupInfor.btnText1);
                    SetButtonText(1, popupInfor.btnText2);
                }


                // Markup is enabled on the message text box so that tags in the message are
                // rendered rather than shown as text.
                if(GetElement("Message") is TextBox txt)
                {
                    txt.EnableMarkup = true;
                }

                // The root layout fills the whole layer with a dim background chip and centres the
                // popup in it.
                rootLayout = new FluxRootLayout(layer, LayoutTypes.Linear)
                {
                    ThemeBackgroundColorChip = "CC_Dim50",
                    LayoutParam =
                    {
                        Align = Aligns.ImmediateCenter,
                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                        HeightResizePolicy = ResizePolicyTypes.FillParent,
                        ItemGap = 0,
                    }
                };
                rootLayout["popup"] = this;

                // With no message but a text box list, the custom area shrinks to its content and
                // receives a layout that stacks those text boxes.
                if (string.IsNullOrEmpty(popupInfor.message) && popupInfor.textBoxList != null)
                {
                    if (GetElement("Custom") is Layout custom)
                    {
                        custom.ThemeBackgroundColorChip = "CC_BG200";
                        custom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ShrinkToFit;
                    }

                    AddSpecialMessage();
                    AddToCustom(messageLayout);
                }

                UpdateLayout();
                layer.Add(rootLayout);
                layer.RaiseToTop();
                // This layer consumes touch and hover, so that input does not reach views below
                // the popup.
                layer.SetTouchConsumed(true);
                layer.SetHoverConsumed(true);
                rootLayout.UpdateLayout();

                Focusable = false;

                // Focus starts on the button index taken from PopupInfor, and TtsPlay then reads
                // the text of that button.
                FocusedButtonIndex = popupInfor.focusedBtnIdx;

                TtsPlay();
                // IsShowing is set last, so if any earlier step throws, the exception is only
                // logged and HandleBackEvent stays silent.
                IsShowing = true;
            }
            catch(Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public void HandleBackEvent(PopupBackEventType eventType)
        {
            Log.Err($"IsShowing = {IsShowing}");
            if (IsShowing)
            {
                popupBackData.eventType = eventType;
                PopupBackEvent?.Invoke(this, popupBackData);
            }
        }

        private bool AutoHideTimerCB(object source, EventArgs e)
        {
            try
            {
                Log.Err("");
                // The timer is stopped before the timeout is reported, and returning false also
                // tells the NUI timer not to tick again.
                TimerUtil.StopTimer(ref autoHideTimer, AutoHideTimerCB);
                HandleBackEvent(PopupBackEventType.PopupTimeout);
            }
            catch(Exception ex)
            {
                Log.All(ex.ToString());
            }

            return false;
        }

        private void ResetTimer()
        {
            try
            {
                Log.Err("");

                // A zero timeout starts nothing. Otherwise seconds become milliseconds, so a
                // 5-second timeout gives a 5000 ms interval.
                if (popupTimeoutSec != 0)
                {
                    TimerUtil.StartTimer(ref autoHideTimer, popupTimeoutSec * 1000, AutoHideTimerCB);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public void AddSpecialMessage()
        {
            try
            {
                Log.Err("");
                // A transparent vertical layout clipped to its bounds, 109 units wide, that grows
                // with its text boxes from 40 up to at most 101 units high.
                messageLayout = new FluxLayout(LayoutTypes.Linear)
                {
                    BackgroundColor = new Color(0f, 0f, 0f, 0f),
                    ClippingMode = ClippingModeType.ClipToBoundingBox,
                    UnitSize = new UnitSize(109, 40),
                    MaximumUnitSize = new UnitSize(109, 101),
                    MinimumUnitSize = new UnitSize(109, 40),
                    LayoutParam =
                    {
                        Rearrange = RearrangeRules.Vertical,
                        Align = Aligns.Top,
                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                        HeightResizePolicy = ResizePolicyTypes.ShrinkToFit,
                        ItemGap = 0,
                    }
                };

                // Text boxes are added in list order, top to bottom. A null list throws here; the
                // exception is logged and messageLayout is left empty.
                for(int i = 0; i < textBoxList.Count; i++)
                {
                    messageLayout.Add(textBoxList[i]);
                }

                messageLayout.UpdateLayout();
            }
            catch(Exception e)
            {
                Log.All(e.ToString());
            }
        }
    }
}
