/*
 * Base class for bottom-anchored popups. The constructor builds a translucent full-layer
 * RootLayout on the window's default layer, places a PopupBottom inside it and runs its appear
 * animation. Subclasses then fill in title, message, buttons and handlers through write-only
 * setters. ShowPopup shows and focuses the layout and reads the title, message and first button
 * aloud through TTS. HidePopup hides it and raises OnHide. The isShow flag makes repeated show or
 * hide calls no-ops. Dispose(true) detaches handlers and disposes both views, while the finalizer
 * only detaches the handlers.
 */
using QuickLaunch.Common.System;
using QuickLaunch.TTS;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace QuickLaunch.Action.ToastPopup.Popup
{
    abstract class PopupBaseCustom : IDisposable
    {
        public delegate void onHide();
        /// <summary>
        /// Starts with an empty handler so Hide can raise it even when nobody has subscribed.
        /// </summary>
        public event onHide OnHide = () => { };

        /// <summary>
        /// Set on the first Dispose call so the views are disposed at most once.
        /// </summary>
        bool disposedValue = false;

        PopupBottom popupBase;
        RootLayout rootLayout;

        /// <summary>
        /// The delegates passed through ButtonEvent and KeyEvent are stored so Dispose can remove
        /// exactly those from popupBase.
        /// </summary>
        EventHandler<PopupBase.ButtonEventArgs> btnEventCb;
        EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> keyEventCb;

        /// <summary>
        /// Tracks visibility; Show and Hide act only when it changes, so OnHide fires once per
        /// shown-to-hidden transition.
        /// </summary>
        bool isShow = false;

        public string TitleText
        {
            // Forwards straight to popupBase, so it must be set before Dispose(true) has disposed
            // the popup.
            set => popupBase.TitleText = value;
        }
        public string MessageText
        {
            set => popupBase.MessageText = value;
        }
        public EventHandler<PopupBase.ButtonEventArgs> ButtonEvent
        {
            set
            {
                // Only the latest delegate is remembered for removal, so this setter should be
                // assigned once per popup.
                btnEventCb = value;
                popupBase.ButtonEvent += btnEventCb;
            }
        }
        public EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> KeyEvent
        {
            set
            {
                keyEventCb = value;
                popupBase.KeyEvent += keyEventCb;
            }
        }

        public PopupBaseCustom()
        {
            // The backdrop is colour 0x131D22 at 0.4 alpha and is clipped to its bounds.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), default(LayoutTypes))
            {
                Name = "CommonPopupVew",
                BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x131D22, 0.4f),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.CenterVertical;

            // UnitSize and UnitPosition are in the FLUX layout's units, not pixels.
            popupBase = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(119, 50),
                UnitPosition = new UnitPosition(1, 20),
                Focusable = true,
            };

            // The popup is laid out before being added, and the root is laid out again afterwards
            // so it accounts for its new child.
            popupBase.UpdateLayout();
            popupBase.ShowWithAppearAnimation();
            rootLayout.Add(popupBase);
            rootLayout.UpdateLayout();

            // This handler runs on every button event type and speaks the button's text; subclass
            // handlers set through ButtonEvent run alongside it.
            popupBase.ButtonEvent += OnButtonEvent;
        }

        /// <summary>
        /// Runs only if Dispose() was never called, because Dispose calls GC.SuppressFinalize. It
        /// passes false so that only the event handlers are detached.
        /// </summary>
        ~PopupBaseCustom()
        {
            Log.E($"[{rootLayout?.Name}] Destruct");
            Dispose(false);
            popupBase = null;
        }

        public void SetPopupButton(string btn1)
        {
            // Resetting FocusedButtonIndex to 0 gives focus to the first button.
            popupBase.ButtonCount = 1;
            popupBase.SetButtonText(0, btn1);
            popupBase.FocusedButtonIndex = 0;
        }

        public void SetPopupButton(string btn1, string btn2)
        {
            popupBase.ButtonCount = 2;
            popupBase.SetButtonText(0, btn1);
            popupBase.SetButtonText(1, btn2);
            popupBase.FocusedButtonIndex = 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            Log.E($"[{rootLayout?.Name}] Dispose PopupView disposedValue : {disposedValue}, disposing : {disposing}");
            // Detaching runs on every call while popupBase is set, including from the finalizer,
            // before the one-time disposal below.
            if (popupBase != null)
            {
                popupBase.ButtonEvent -= btnEventCb;
                popupBase.KeyEvent -= keyEventCb;
                popupBase.ButtonEvent -= OnButtonEvent;
            }

            if (!disposedValue)
            {
                // The views are disposed only on an explicit Dispose(), popupBase before
                // rootLayout.
                if (disposing)
                {
                    EraseUtil.DisposeAndErase(ref popupBase);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Moves key focus to rootLayout and puts popup focus back on the first button each time
        /// the popup becomes visible.
        /// </summary>
        void Show()
        {
            Log.E($"[{rootLayout?.Name}] m_Show");
            if (rootLayout == null)
            {
                Log.E($"[{rootLayout?.Name}] skip show. rootLayout is null.");
                return;
            }

            if (isShow)
            {
                Log.E($"[{rootLayout?.Name}] already show.");
                return;
            }

            isShow = true;
            rootLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
            popupBase.FocusedButtonIndex = 0;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Log.E($"Focused Button Index : {e.ButtonIndex}, e : {e}");
            TTSManager.GetInstance().Play(popupBase.GetButtonText(e.ButtonIndex));
        }

        void Hide()
        {
            Log.E($"[{rootLayout?.Name}] m_Hide");
            if (rootLayout == null)
            {
                Log.E($"[{rootLayout?.Name}] skip hide. rootLayout is null.");
                return;
            }

            if (!isShow)
            {
                Log.E($"[{rootLayout?.Name}] already hide.");
                return;
            }

            isShow = false;
            rootLayout.Hide();

            OnHide?.Invoke();
        }

        /// <summary>
        /// The TTS prompt still plays when Show returns early because the popup is already visible
        /// or rootLayout is null.
        /// </summary>
        public void ShowPopup()
        {
            Log.E($"[{rootLayout?.Name}] Show popup");
            Show();
            PlayTTSFirstEnter();
        }

        public void HidePopup()
        {
            Log.E($"[{rootLayout?.Name}] Hide popup");
            Hide();
        }

        /// <summary>
        /// Reads title, message and only the first button, joined by ", ". For example, title
        /// "Network", message "Check cable" and button "OK" give "Network, Check cable, OK".
        /// </summary>
        void PlayTTSFirstEnter()
        {
            string ttsString = string.Empty;
            ttsString += popupBase.TitleText;
            ttsString += ", ";
            ttsString += popupBase.MessageText;
            ttsString += ", ";
            ttsString += popupBase.GetButtonText(0);
            TTSManager.GetInstance().Play(ttsString);
        }

        /// <summary>
        /// Each call adds another ImageBox, 109 by 32 units, and fixes the custom area's height to
        /// 32.
        /// </summary>
        public void SetImage(string imageUrl)
        {
            Log.E($"[{rootLayout?.Name} SetImage]");
            var imagebox = new ImageBox("C_ImageBox_01")
            {
                Name = "imageBox",
                UnitSize = new UnitSize(109, 32),
                ResourceUrl = imageUrl
            };
            imagebox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            popupBase.CustomHeight = 32;
            popupBase.AddToCustom(imagebox);
        }
        public void Dispose()
        {
            Log.E($"[{rootLayout?.Name}] Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
