/*
 * Builds the quick launch overlay: it configures the window, nests the root, container, main and
 * quick launch layouts, and keeps one 10-second exit timer that hides the app when it fires. The
 * constructor builds the views; Initialize subscribes to pause, high contrast, toast popup, list
 * and key events and then starts the timer; Terminate undoes those subscriptions; Destroy disposes
 * everything. The timer is the shared state: unhandled key presses and list events restart it, a
 * shown toast popup stops it, and a tick hides the app. Hiding only fades mainLayout out, while
 * ShowApp reactivates the window, replays the entry animations and restarts the timer.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.View;
using QuickLaunch.Source;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Action.Pause;
using QuickLaunch.Accessibility;
using QuickLaunch.Animation;
using QuickLaunch.Common.System;

namespace QuickLaunch
{
	/// <summary>
	/// class for MainView.
	/// </summary>
	internal class MainView
	{
		private RootLayout rootLayout;
		private ContainerLayout containerLayout;
		private MainLayout mainLayout;
		private QuickLaunchLayout quickLaunchLayout;
		private Timer exitTimer;
		private AnimationPlayer mainLayoutAnimation;
		private AnimationPlayer quickLaunchLayoutAnimation;
		private AlphaFunction quickLaunchLayoutAlphaFunction;

		/// <summary>
		/// Constructor for MainView.
		/// </summary>
		public MainView()
		{
			// The order matters: CreateContainerLayout adds to rootLayout and CreateMainLayout
			// adds to containerLayout, so each parent must exist before its child is created.
			Log.E("MainView Create");
			CreateRootView();
			CreateContainerLayout();
			CreateAnimation();
			CreateMainLayout();
			CreateExitTimer();
			rootLayout.UpdateLayout();
		}

		/// <summary>
		/// Initialize For Application Launching.
		/// </summary>
		public void Initialize()
		{
			Log.E("");
			// The current high contrast state is applied first because the changed event reports
			// only later changes.
			OnHighContrastEvent(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
			Singleton<PauseHandler>.GetInstance().OnSelfPause += OnSelfPause;
			Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += OnHighContrastEvent;
			Singleton<ToastPopupController>.GetInstance().OnToastPopupEvent += OnToastPopupEvent;
			quickLaunchLayout.Initialize();
			quickLaunchLayout.OnListEvent += OnQuickLaunchListEvent;
			rootLayout.KeyEvent += OnRootKeyEvent;
			rootLayout.UpdateLayout();
			// The tick handler is attached before the timer starts so that the first tick is
			// handled.
			RegisterExitTimer();
			StartExitTimer();
		}

		/// <summary>
		/// finalize for application exit.
		/// </summary>
		public void Terminate()
		{
			Log.E("");
			// The timer is stopped before its handler is detached, so a pending tick cannot hide
			// the app while teardown runs.
			StopExitTimer();
			UnregisterExitTimer();
			rootLayout.KeyEvent -= OnRootKeyEvent;
			quickLaunchLayout.OnListEvent -= OnQuickLaunchListEvent;
			quickLaunchLayout.Terminate();
			mainLayoutAnimation.DestroyAnimation();
			quickLaunchLayoutAnimation.DestroyAnimation();
			Singleton<ToastPopupController>.GetInstance().OnToastPopupEvent -= OnToastPopupEvent;
			Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= OnHighContrastEvent;
			Singleton<PauseHandler>.GetInstance().OnSelfPause -= OnSelfPause;
		}

		private void OnToastPopupEvent(bool show)
		{
			Log.E($"{show}");
			// While a toast popup is shown the timer is stopped, so the app is not hidden under
			// it. When the popup closes, focus returns to the root, the list refocuses its last
			// index and the countdown starts again.
			if (show)
			{
				StopExitTimer();
				return;
			}
			FocusManager.Instance.SetCurrentFocusView(rootLayout);
			FocusToLastIndex();
			StartExitTimer();
		}

		private void OnHighContrastEvent(bool isHighContrast)
		{
			Log.E($"OnHighContrastEvent {isHighContrast}");
			quickLaunchLayout.UpdateHighContrast(isHighContrast);
		}

		private void OnSelfPause()
		{
			Log.E("OnSelfPause");
			HideApp();
		}

		/// <summary>
		/// destroy all of member.
		/// </summary>
		public void Destroy()
		{
			Log.E("");
			// quickLaunchLayout gets its own Destroy call before the layouts are disposed through
			// EraseUtil.
			quickLaunchLayout.Destroy();
			mainLayoutAnimation.DestroyAnimation();
			quickLaunchLayoutAnimation.DestroyAnimation();
			quickLaunchLayoutAlphaFunction.Dispose();
			EraseUtil.DisposeAndErase(ref rootLayout);
			EraseUtil.DisposeAndErase(ref containerLayout);
			EraseUtil.DisposeAndErase(ref mainLayout);
			EraseUtil.DisposeAndErase(ref quickLaunchLayout);
			DestroyExitTimer();
		}

		private void UpdateIndex()
		{
			Log.E("UpdateIndex");
			quickLaunchLayout.UpdateIndex();
		}

		private void FocusToLastIndex()
		{
			Log.E("FocusToLastIndex");
			quickLaunchLayout.FocusToLastIndex();
		}

		/// <summary>
		/// Handle Application show event.
		/// </summary>
		public void ShowApp()
		{
			Log.E("Show App");
			// The window is activated and shown before the fade-in, because HideApp leaves it in
			// place with mainLayout only transparent.
			Window.Instance.Activate();
			Window.Instance.Show();
			ShowAnimation();
			StartExitTimer();
		}

		/// <summary>
		/// Handle Application hide event.
		/// </summary>
		public void HideApp()
		{
			Log.E("Hide App");
			HideAnimation();
		}

		/// <summary>
		/// show root view.
		/// </summary>
		public void ShowRootView()
		{
			Log.E("ShowRootView");
			rootLayout.Show();
		}

		/// <summary>
		/// Hide root view
		/// </summary>
		public void HideRootView()
		{
			Log.E("HideRootView");
			rootLayout.Hide();
		}

		/// <summary>
		/// Create rootViewa.
		/// </summary>
		private void CreateRootView()
		{
			Log.E("CreateRootView");
			// The window is set up as a transparent notification overlay that does not accept
			// focus, and only then is the root layout attached to its default layer.
			Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
			Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");
			Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");
			Window.Instance.SetTransparency(true);
			Window.Instance.Type = WindowType.Notification;
			Window.Instance.SetNotificationLevel(NotificationLevel.Base);
			Window.Instance.BackgroundColor = Color.Transparent;
			Window.Instance.SetAcceptFocus(false);
			rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.SLUIT);
			rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
			rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
			rootLayout.BackgroundColor = Utility.Hex2Color(0x10171A, 0);
			rootLayout.ClippingMode = ClippingModeType.ClipToBoundingBox;
			rootLayout.Focusable = true;
			// The root takes focus so that key events reach OnRootKeyEvent.
			FocusManager.Instance.SetCurrentFocusView(rootLayout);
		}

		private bool OnRootKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
		{
			// Only key-down events are acted on, so each press is handled once.
			if (e.Key.State == Key.StateType.Down)
			{
				Log.E("OnRootKeyEvent " + e.Key.KeyPressedName);
				switch (e.Key.KeyPressedName)
				{
					case "XF86Back":
					case "XF86Exit":
					case "XF86Home":
						HideApp();
						break;
					// Return does nothing here and does not restart the timer.
					case "Return":
						break;
					case "XF86LowerChannel":
					case "XF86RaiseChannel":
						// Channel keys hide the app only when the source is live TV. Otherwise
						// they do nothing and the countdown keeps running.
						if (Singleton<SourceCheckManager>.GetInstance().IsLiveTV())
						{
							Log.E("Hide App by channel key");
							HideApp();
						}
						break;
					case "XF86More":
						UpdateIndex();
						break;
					// Any other key restarts the countdown, so the app stays up for 10 seconds
					// after the last such press.
					default:
						StartExitTimer();
						break;
				}
			}
			// False is returned for every key, so the event is never marked as consumed here.
			return false;
		}

		private void CreateContainerLayout()
		{
			Log.E("CreateContainerLayout");
			containerLayout = new ContainerLayout();
			rootLayout.Add(containerLayout);
		}

		private void CreateMainLayout()
		{
			Log.E("CreateMainLayout");
			mainLayout = new MainLayout();
			containerLayout.Add(mainLayout);
			CreateQuickLaunchLayout();
		}

		private void CreateQuickLaunchLayout()
		{
			Log.E("CreateQuickLaunchLayout");
			quickLaunchLayout = new QuickLaunchLayout();
			mainLayout.Add(quickLaunchLayout);
		}

		private void CreateExitTimer()
		{
			Log.E("CreateExitTimer");
			// The null check keeps a single timer even if this method runs again.
			if (exitTimer == null)
			{
				// The interval is 10000 milliseconds, which is 10 seconds.
				exitTimer = new Timer(10000);
			}
		}

		private void StartExitTimer()
		{
			if (exitTimer != null)
			{
				Log.E("StartExitTimer");
				exitTimer.Start();
			}
		}

		private void StopExitTimer()
		{
			if (exitTimer != null)
			{
				Log.E("StopExitTimer");
				exitTimer.Stop();
			}
		}

		private void RegisterExitTimer()
		{
			if (exitTimer != null)
			{
				Log.E("RegisterExitTimer");
				exitTimer.Tick += OnExitTImerTick;
			}
		}

		private void UnregisterExitTimer()
		{
			if (exitTimer != null)
			{
				Log.E("UnregisterExitTimer");
				exitTimer.Tick -= OnExitTImerTick;
			}
		}

		private void DestroyExitTimer()
		{
			if (exitTimer != null)
			{
				Log.E("DestroyExitTimer");
				exitTimer.Dispose();
			}
		}

		private bool OnExitTImerTick(object source, Timer.TickEventArgs e)
		{
			Log.E("OnExitTImerTick");
			HideApp();
			// The timer is stopped after hiding, so it does not fire again until StartExitTimer
			// runs.
			StopExitTimer();
			return true;
		}

		private void OnQuickLaunchListEvent()
		{
			StartExitTimer();
		}

		private void CreateAnimation()
		{
			Log.E("CreateAnimation");
			mainLayoutAnimation = new AnimationPlayer(200, "mainLayout");
			quickLaunchLayoutAnimation = new AnimationPlayer(500, "quickLaunchLayout");
			// The two control points, (0.3, 0) and (0.15, 1), define a cubic Bezier easing curve
			// for the quick launch slide.
			quickLaunchLayoutAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
		}

		private void ShowAnimation()
		{
			Log.E("");
			if (mainLayoutAnimation != null)
			{
				// mainLayout fades from fully transparent (0) to opaque (1).
				mainLayoutAnimation.AnimateOpacityTo(mainLayout, 0.0f, 1.0f);
			}
			if (quickLaunchLayoutAnimation != null && quickLaunchLayoutAlphaFunction != null)
			{
				// quickLaunchLayout moves to Y position 10 along the Bezier curve. Each animation
				// runs only if its objects exist.
				quickLaunchLayoutAnimation.AnimatePositionYTo(quickLaunchLayout, 10, quickLaunchLayoutAlphaFunction);
			}
		}

		private void HideAnimation()
		{
			Log.E("");
			if (mainLayoutAnimation != null)
			{
				// Hiding reverses only the opacity fade, and the quick launch position is not
				// animated back.
				mainLayoutAnimation.AnimateOpacityTo(mainLayout, 1.0f, 0.0f);
			}
		}
	}
}
