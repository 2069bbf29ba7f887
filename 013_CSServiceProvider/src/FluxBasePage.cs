/*
 * Provides the shared base for wizard-style pages: it builds a template window with top, neck,
 * body and buttons areas, optional left and right step arrows, title text and a full-screen
 * loading overlay. Subclasses override Create, Show, ProcessNextStep, OnKeyEvent and Mouseclick,
 * and call CreateTemplate once their step fields are set. Touches on the arrows or the top strip,
 * and explicit SwitchPage calls, all end in Hide, which tears down the template and window,
 * followed by a message port message telling the wizard to go forward, back or exit. The loading
 * overlay is static, so every page shares one instance.
 */
using System;
using System.Globalization;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using NUI = Tizen.NUI;
using static CSServiceProvider.CommonDefines;
using static CSServiceProvider.ActionHandler.ActionHandler;
using CSServiceProvider.ActionHandler;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    /// <summary>
    /// Holds the template, its layouts and the page state that the derived pages fill in and read.
    /// </summary>
    public abstract class FluxBasePage
    {
        /// <summary>
        /// Stays null until CreateTemplate builds it, and Hide sets it back to null, so the next
        /// CreateTemplate builds a fresh template instead of re-showing the old one.
        /// </summary>
        protected Template template;
        /// <summary>
        /// A copy of the parameters passed to the first CreateTemplate; InitTop, InitNeck, InitBody
        /// and InitButtons read their area weights from it.
        /// </summary>
        private TemplateParam templateParam;
        /// <summary>
        /// Static, so one overlay is shared by every page; StopFullScreenLoading nulls it, and the
        /// next PlayFullScreenLoading creates a new one.
        /// </summary>
        private static SPLoading fullScreenLoading;
        public PageSupported pageSupport = PageSupported.InvalidStatus;
        public static readonly ResizePolicyTypes ResizeAll = ResizePolicyTypes.FillToParent;

        /// <summary>
        /// The arrow containers are sized in pixels from 4 units and placed absolutely by
        /// UpdateArrowsPosition, while the arrows inside them are sized in units.
        /// </summary>
        protected NUI.BaseComponents.View arrowLLayout;
        protected NUI.BaseComponents.View arrowRLayout;
        protected ArrowImageBox arrowL;
        protected ArrowImageBox arrowR;
        /// <summary>
        /// The template's "RootLayout" area, kept so the arrow containers can be added to it and
        /// its unit width read when placing them.
        /// </summary>
        protected Layout rootLayoutInTemplate;

        public bool bIsFirstShow = true;
        public bool bIsPageShowing = false;

        protected TextBox titleTextBox = null;
        protected TextBox subtitle1TextBox = null;
        protected TextBox subtitle2TextBox = null;
        /// <summary>
        /// Cleared by Hide; totalStepCount must hold an integer string before CreateTemplate runs,
        /// because CreateArrowArea and UpdateArrowsPosition pass it to int.Parse, which throws on
        /// the initial empty string.
        /// </summary>
        protected string pageDirection = string.Empty;
        protected string totalStepCount = string.Empty;
        protected string currentStepNum = string.Empty;
        protected NUI.Timer pageWaitingTimer = null;
        protected int pageWaitingSec = 0;
        protected string firstEnterTTS = string.Empty;

        /// <summary>
        /// Starts true and is cleared by StopFullScreenLoading or HideNativeLoading, so a page
        /// counts as loading until one of those runs.
        /// </summary>
        protected bool isLoadingShowing = true;
        protected bool isPopupShowing = false;
        protected WidgetMouseSupport mouseSupport = null;

        protected bool bIsFocusSet = false;
        public bool bIsFirstEnter = false;
        /// <summary>
        /// Hooks the mouse support's execute event to the virtual Mouseclick, so a subclass gets
        /// mouse executes just by overriding that method.
        /// </summary>
        public FluxBasePage()
        {
            mouseSupport = new WidgetMouseSupport();
            mouseSupport.mouseExecute += new EventHandler<Component.ExecuteEventArgs>(Mouseclick);
        }
        protected virtual void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {

        }

        /// <summary>
        /// Builds a FluxLayout from every size, resize, align, padding, gap and rearrange setting
        /// in the style, adds it to the parent, and lays the parent out again before returning the
        /// new child; the parent reference is not reassigned.
        /// </summary>
        protected FluxLayout CreateLayout(ref Layout parent, Flux.LayoutStyle layoutStyle)
        {
            Log.Start();
            var layout = new FluxLayout(layoutStyle.layoutTypes)
            {
                MaximumUnitSize = layoutStyle.maxUnitSize,
                MinimumUnitSize = layoutStyle.minUnitSize,
                UnitSize = layoutStyle.unitSize,

                LayoutParam =
                {
                    HeightResizePolicy = layoutStyle.heightResizePolicyTypes,
                    WidthResizePolicy = layoutStyle.widthResizePolicyTypes,
                    Align = layoutStyle.aligns,
                    Padding = layoutStyle.padding,
                    ItemGap = layoutStyle.itemGap,
                    Rearrange = layoutStyle.rearrangeRules,
                },
            };

            parent.Add(layout);
            parent.UpdateLayout();

            return layout;
        }

        /// <summary>
        /// On a repeat call with a live template it only refreshes, shows and raises the root
        /// layout, and the new parameters are ignored. The first call copies the parameters,
        /// creates the template on the window's default layer, sets up the root layout, then builds
        /// arrows and areas. That order matters: CreateArrowArea adds the arrows to
        /// rootLayoutInTemplate, and the Init methods read this.templateParam, so both must be set
        /// first.
        /// </summary>
        protected void CreateTemplate(TemplateParam templateParam)
        {
            Log.Start();
            if (template != null)
            {
                Log.Err("template exists, just show.");
                template.Update();
                template.Show();
                Layout rootOfTemplate = template?.GetAreaLayout("RootLayout");
                if (rootOfTemplate != null)
                {
                    rootOfTemplate.RaiseToTop();
                }
            }
            else
            {
                this.templateParam = new TemplateParam(templateParam);

                this.template = new Template(NUI.Window.Instance.GetDefaultLayer(), templateParam.templateType);
                this.template.BackgroundEnabled = false;

                Log.Info("create new template");
                Layout rootOfTemplate = template?.GetAreaLayout("RootLayout");
                if (rootOfTemplate != null)
                {
                    rootOfTemplate.LayoutParam.ItemGap = 0;
                    rootOfTemplate.Name = "template";
                    // Key events on the root layout go to the virtual OnKeyEvent; the base version
                    // returns false and leaves the key unhandled.
                    rootOfTemplate.KeyEvent += OnKeyEvent;
                    rootOfTemplate.Opacity = 1.0f;
                    rootOfTemplate.RaiseToTop();

                    rootLayoutInTemplate = rootOfTemplate;
                }

                CreateArrowArea();
                
                InitTop();
                InitNeck();
                InitBody();
                InitButtons();

                template.Update();
            }
        }

        /// <summary>
        /// Both arrows must exist, which is only true after CreateArrowArea ran with more than one
        /// step and a visible wizard step; each call adds the handlers once more.
        /// </summary>
        public void AddArrowTouchEventForOOBE()
        {
            if (arrowL != null && arrowR != null)
            {
                Log.Info("add ArrowTouchEvent");
                arrowL.TouchEvent += ArrowLTouchEventForOOBE;
                arrowR.TouchEvent += ArrowRTouchEventForOOBE;
            }
        }
        /// <summary>
        /// Unhooks and disposes both arrows; Hide calls this when the wizard step is visible,
        /// before disposing the top layout.
        /// </summary>
        public void DeleteArrowTouchEventForOOBE()
        {
            if (arrowL != null && arrowR != null)
            {
                Log.Info("delete ArrowTouchEvent");
                arrowL.TouchEvent -= ArrowLTouchEventForOOBE;
                arrowR.TouchEvent -= ArrowRTouchEventForOOBE;

                arrowL.Dispose();
                arrowR.Dispose();
            }
        }
        /// <summary>
        /// Reacts only when the first touch point goes down and always returns true, so the touch
        /// is consumed. With normal layout the left arrow means back; with reversed OSD it means
        /// skip to the next step, so the arrow keeps pointing the same way on screen as the flow it
        /// triggers.
        /// </summary>
        protected bool ArrowLTouchEventForOOBE(object sender, NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (e != null && e.Touch != null)
            {
                if (e.Touch.GetState(0u) == Tizen.NUI.PointStateType.Down)
                {
                    if (!UIUtil.IsReverseOSD())
                    {
                        Log.Info("LeftKeyClickHandlerInOOBE");
                        SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_BACK);
                    }
                    else
                    {
                        Log.Info("RightKeyClickHandlerInOOBE");
                        SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_SKIP);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Mirror of the left handler: the right arrow means skip to next unless the OSD is
        /// reversed, in which case it means back.
        /// </summary>
        protected bool ArrowRTouchEventForOOBE(object sender, NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (e != null && e.Touch != null)
            {
                if (e.Touch.GetState(0u) == Tizen.NUI.PointStateType.Down)
                {
                    if (!UIUtil.IsReverseOSD())
                    {
                        Log.Info("RightKeyClickHandlerInOOBE");
                        SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_SKIP);
                    }
                    else
                    {
                        Log.Info("LeftKeyClickHandlerInOOBE");
                        SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_BACK);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Treats a press near either edge of the top strip as an arrow press. The touch's local X
        /// is divided by 8 and compared with the sender layout's UnitSizeWidth. For example, with a
        /// width of 219, X 160 gives 20, which is under 25, so it is the left area; X 1600 gives
        /// 200, which is over 194, so it is the right area; anything between does nothing.
        /// </summary>
        protected bool TopLayoutTouchEventForOOBE(object sender, NUI.BaseComponents.View.TouchEventArgs e)
        {
            try
            {
                if (e != null && e.Touch != null)
                {
                    if (e.Touch.GetState(0u) == Tizen.NUI.PointStateType.Down)
                    {
                        // If GetLocalPosition returns null, the nullable result is null and the
                        // int cast throws; the catch below then logs the error and returns false.
                        int lX = (int)(e.Touch.GetLocalPosition(0u)?.X / 8);
                        int lY = (int)(e.Touch.GetLocalPosition(0u)?.Y / 8);
                        Log.Info($"{lX} {lY}");

                        bool bIsLeftArea = false;
                        bool bIsRightArea = false;
                        Layout l = sender as Layout;
                        if (l != null)
                        {
                            Log.Info($"{l.UnitSizeWidth} {l.UnitPositionX} {l.UnitPositionY}");

                            if (lX < 25)
                            {
                                bIsLeftArea = true;
                                Log.Info("LEFT Key touch");
                            }
                            else if (lX > l.UnitSizeWidth - 25)
                            {
                                bIsRightArea = true;
                                Log.Info("Right Key touch");
                            }
                        }

                        bool switchToLeft = false;
                        bool switchToRight = false;

                        // Reversed OSD swaps the meaning of the two edges, so the left edge goes
                        // back in normal layout and forward in reversed layout.
                        if ((bIsLeftArea && !UIUtil.IsReverseOSD()) || (bIsRightArea && UIUtil.IsReverseOSD()))
                            switchToLeft = true;
                        else if ((bIsRightArea && !UIUtil.IsReverseOSD()) || (bIsLeftArea && UIUtil.IsReverseOSD()))
                            switchToRight = true;

                        if (switchToLeft)
                        {
                            Log.Info("LeftKeyClickHandlerInOOBE");
                            SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_BACK);
                        }
                        else if (switchToRight)
                        {
                            Log.Info("RightKeyClickHandlerInOOBE");
                            SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_SKIP);
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                Log.Err("GrabDefaultKey : " + e2.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subclasses override this to handle keys on the template root; returning false leaves the
        /// key unconsumed.
        /// </summary>
        protected virtual bool OnKeyEvent(object source, NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.Err();
            return false;
        }
        //UI Update
        protected void RenderTitleArea(string titleText, string subTitle1 = "", string subTitle2 = "")
        {
            Log.Start();

            titleTextBox = UIUtil.CreateTextBox(new TextBoxInfor(new UnitSize(208, 18), new UnitSize(119, 18), new UnitSize(208, 32),
                                            "QuavilorOneUI_700", "CC_Basic1100", Constant.T52, titleText),
                                        "C_TextBoxMultiLine_01");
            titleTextBox.EnableMarkup = true;
            titleTextBox.OverflowOption = 3;
            titleTextBox.MultiLine = true;
            titleTextBox.Opacity = 100.0f;
            titleTextBox.VerticalAlign = NUI.VerticalAlignment.Center;
            titleTextBox.HorizontalAlign = NUI.HorizontalAlignment.Center;
            template.AddItem("NECK", titleTextBox);

            subtitle1TextBox = UIUtil.CreateTextBox(new TextBoxInfor(new UnitSize(208, 14), new UnitSize(119, 14), new UnitSize(208, 25),
                                                "QuavilorOneUI_400", "CC_Basic180", Constant.T32, subTitle1),
                                            "C_TextBoxMultiLine_01");
            subtitle1TextBox.EnableMarkup = true;
            subtitle1TextBox.OverflowOption = 3;
            subtitle1TextBox.MultiLine = true;
            subtitle1TextBox.Opacity = 80.0f;
            subtitle1TextBox.VerticalAlign = NUI.VerticalAlignment.Center;
            subtitle1TextBox.HorizontalAlign = NUI.HorizontalAlignment.Center;
            template.AddItem("NECK", subtitle1TextBox);

            subtitle2TextBox = UIUtil.CreateTextBox(new TextBoxInfor(new UnitSize(208, 5), new UnitSize(119, 5), new UnitSize(208, 10),
                                                "QuavilorOneUI_400", "CC_Basic150", Constant.T24, subTitle2),
                                            "C_TextBoxMultiLine_01");
            subtitle2TextBox.EnableMarkup = true;
            subtitle2TextBox.OverflowOption = 3;
            subtitle2TextBox.MultiLine = true;
            subtitle2TextBox.Opacity = 50f;
            subtitle2TextBox.VerticalAlign = NUI.VerticalAlignment.Top;
            subtitle2TextBox.HorizontalAlign = NUI.HorizontalAlignment.Center;
            template.AddItem("NECK", subtitle2TextBox);

            template.Update();
        }

        /// <summary>
        /// Needs RenderTitleArea to have run first; otherwise the null text box throws and the
        /// exception is only logged.
        /// </summary>
        public void SetSubtitleText(string subTitleText)
        {
            try
            {
                subtitle1TextBox.Text = subTitleText;
                template?.Update();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Same as SetSubtitleText but for the third, smaller line; errors are logged and
        /// swallowed.
        /// </summary>
        public void SetSubtitle2Text(string text)
        {
            try
            {
                subtitle2TextBox.Text = text;
                template?.Update();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Builds the arrows only when there is more than one step and the wizard step is visible.
        /// Each arrow sits in its own container, is positioned, gets its touch handlers, and is
        /// then added to the root layout. When the arrows are skipped, the arrow fields stay null
        /// and the later arrow methods do nothing.
        /// </summary>
        protected void CreateArrowArea()
        {
            Log.Start();
            if (int.Parse(totalStepCount, CultureInfo.InvariantCulture) > 1 && CommonUtil.CCommonUtil.isWizardStepVisible)
            {
                Log.Start("during OOBE");
                // On focus the arrow's plane color chip switches to a pressed chip; on focus out
                // its background is made transparent.
                FocusHandler focusItemChanged = (obj) =>
                {
                    ArrowImageBox arrowImageBox = obj as ArrowImageBox;
                    if (arrowImageBox != null)
                    {
                        arrowImageBox.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Pressed360";
                    }
                };
                FocusHandler focusItemOut = (obj) =>
                {
                    ArrowImageBox arrowImageBox = obj as ArrowImageBox;
                    if (arrowImageBox != null)
                    {
                        arrowImageBox.BackgroundColor = NUI.Color.Transparent;
                    }
                };

                arrowL = new ArrowImageBox(focusItemChanged, focusItemOut) { UnitSizeWidth = 4, UnitSizeHeight = 4 };
                arrowR = new ArrowImageBox(focusItemChanged, focusItemOut) { UnitSizeWidth = 4, UnitSizeHeight = 4 };
                arrowLLayout = new NUI.BaseComponents.View() { Size2D = new NUI.Size2D(DisplayMetrics.Instance.UnitToPixel(4), DisplayMetrics.Instance.UnitToPixel(4)) };
                arrowRLayout = new NUI.BaseComponents.View() { Size2D = new NUI.Size2D(DisplayMetrics.Instance.UnitToPixel(4), DisplayMetrics.Instance.UnitToPixel(4)) };
                arrowLLayout.Add(arrowL);
                arrowRLayout.Add(arrowR);
                UpdateArrowsPosition();
                AddArrowTouchEventForOOBE();

                rootLayoutInTemplate?.Add(arrowLLayout);
                rootLayoutInTemplate?.Add(arrowRLayout);
            }
        }

        /// <summary>
        /// Built once and reused across InitTop calls while the page lives; Hide disposes it and
        /// nulls the field, so the next template gets a new one.
        /// </summary>
        private Layout topLayoutInTemplate = null;
        /// <summary>
        /// Top strip height is 13 units in landscape and 30 otherwise; width may shrink from 219
        /// down to 119 units. It reads templateParam, so it must run after CreateTemplate stores
        /// it.
        /// </summary>
        public void InitTop()
        {
            int topHeight = UIUtil.IsLandScapeViewMode() ? 13 : 30;
            Log.Err($"Window Size:{NUI.Window.Instance.WindowSize.Width}; {NUI.Window.Instance.WindowSize.Height}");

            if (topLayoutInTemplate == null)
            {
                topLayoutInTemplate = new Layout(LayoutTypes.FrameLayout)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Fixed,
                    },
                };
            }

            topLayoutInTemplate.UnitSize = new UnitSize(219, topHeight);
            topLayoutInTemplate.MaximumUnitSize = new UnitSize(219, topHeight);
            topLayoutInTemplate.MinimumUnitSize = new UnitSize(119, topHeight);

            topLayoutInTemplate.Weight = templateParam.topWeight;
            template.AddItem("TOP", topLayoutInTemplate);
        }

        /// <summary>
        /// NECK spans the full width and grows to fit the title boxes, with no gap between them and
        /// padding of 5, 5, 5 and 1, weighted by the template parameters.
        /// </summary>
        protected void InitNeck()
        {
            var neckLayout = template.GetAreaLayout("NECK");
            if (neckLayout != null)
            {
                neckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

                neckLayout.LayoutParam.ItemGap = 0;
                neckLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                neckLayout.LayoutParam.Padding = Flux.Padding.Only(5, 5, 5, 1);

                neckLayout.LayoutParam.Weight = templateParam.neckWeight;
                neckLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// BODY also fills the width and fits its children, centred horizontally, with padding of
        /// 37, 22, 5 and 35 and the body weight from the parameters.
        /// </summary>
        protected void InitBody()
        {
            var bodyLayout = template.GetAreaLayout("BODY");
            if (bodyLayout != null)
            {
                bodyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                bodyLayout.LayoutParam.Weight = templateParam.bodyWeight;

                bodyLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                bodyLayout.LayoutParam.Padding = Flux.Padding.Only(37, 22, 5, 35);

                bodyLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// BUTTONS fills the width, fits its children, centres them with a gap of 1 and takes the
        /// buttons weight.
        /// </summary>
        protected void InitButtons()
        {

            var btnLayout = template.GetAreaLayout("BUTTONS");
            if (btnLayout != null)
            {
                btnLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                btnLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                btnLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                btnLayout.LayoutParam.Weight = templateParam.buttonsWeight;
                btnLayout.LayoutParam.ItemGap = 1;
                btnLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// The base does nothing but log; subclasses store the direction and step strings and build
        /// the page here.
        /// </summary>
        public virtual void Create(string pageDirection,
                                   string totalStepCount,
                                   string currentStepNum)
        {
            Log.Start();
        }

        public virtual void Show()
        {
            Log.Start();
        }

        /// <summary>
        /// Tears the page down in order: stop the shared loading overlay, clear the direction,
        /// remove the arrows when the wizard step is visible, dispose the top strip, hide and
        /// dispose the template, then detach the app window and lower and hide it. Any exception is
        /// logged and the rest of the steps are skipped.
        /// </summary>
        public virtual void Hide()
        {
            Log.Start();
            try
            {
                StopFullScreenLoading();
                this.pageDirection = string.Empty;

                if (topLayoutInTemplate != null)
                {
                    if (CommonUtil.CCommonUtil.isWizardStepVisible)
                    {
                        DeleteArrowTouchEventForOOBE();
                    }
                    topLayoutInTemplate.Dispose();
                    topLayoutInTemplate = null;
                }

                template?.Hide();
                template?.Dispose();
                template = null;

                Tizen.Applications.ApplicationManager.DetachWindow(CommonData.curAppID);
                NUI.Window.Instance.Lower();
                NUI.Window.Instance.Hide();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public virtual void ProcessNextStep(NextStepType eNextType)
        {
            Log.Start();
        }

        /// <summary>
        /// Focus is cleared before the overlay plays, so no item stays focused behind it. The
        /// overlay is created on first use and then reused until it is stopped.
        /// </summary>
        protected void PlayFullScreenLoading(string showingText = "")
        {
            Log.Start();
            NUI.FocusManager.Instance.ClearFocus();
            if (null == fullScreenLoading)
            {
                fullScreenLoading = new SPLoading("C_Loading_01");
            }
            fullScreenLoading.PlayLoading(showingText);
            isLoadingShowing = true;
        }

        /// <summary>
        /// Safe to call when nothing is playing: it only stops and nulls an existing overlay, and
        /// always marks loading as hidden.
        /// </summary>
        public void StopFullScreenLoading()
        {
            Log.Err("StopLoading called.");
            if (null != fullScreenLoading)
            {
                fullScreenLoading.StopLoading();
                fullScreenLoading = null;
            }
            isLoadingShowing = false;
        }

        /// <summary>
        /// Hides this page before anything else, then resets the launch manager's current page and
        /// CPU boosting. Success, terminal and skip send "Goto_Next"; back sends "Goto_Prev"; exit
        /// sends "Exit_App"; any other value sends nothing.
        /// </summary>
        public void SwitchPage(string pageName, NextStepType nSwitchType)
        {
            Log.Err($"nSwitchType: {nSwitchType}");
            this.Hide();
            LaunchManager.Instance.ResetCurPage();
            CommonUtil.CCommonUtil.ClearCpuBoosting();

            switch (nSwitchType)
            {
                case NextStepType.NEXT_STEP_SUCESS:
                case NextStepType.NEXT_STEP_TERMINAL:
                case NextStepType.NEXT_STEP_SKIP:
                    MessagePortUtil.Instance.SendMessageToWizard(pageName, "Goto_Next");
                    break;
                case NextStepType.NEXT_STEP_BACK:
                    MessagePortUtil.Instance.SendMessageToWizard(pageName, "Goto_Prev");
                    break;
                case NextStepType.NEXT_STEP_EXIT:
                    MessagePortUtil.Instance.SendMessageToWizard(pageName, "Exit_App");
                    break;
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive "next" maps to skip; anything else, including empty or
        /// null, maps to back.
        /// </summary>
        public NextStepType GetNextStepType(string pageDir)
        {
            if (pageDir == "next")
                return NextStepType.NEXT_STEP_SKIP;
            return NextStepType.NEXT_STEP_BACK;
        }

        /// <summary>
        /// Marks focus as unset, asks any open common popup to hide as if replaced by another view,
        /// then clears focus; errors are logged.
        /// </summary>
        public virtual void HidePopupIfFocusOut()
        {
            try
            {
                Log.Start();
                bIsFocusSet = false;
                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                NUI.FocusManager.Instance.ClearFocus();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Unlike StopFullScreenLoading, this does not touch the local overlay; it clears the flag
        /// and asks the wizard to hide its own loading for the given page.
        /// </summary>
        public void HideNativeLoading(string pageName)
        {
            try
            {
                Log.Err($"Hide Loading.");
                isLoadingShowing = false;
                MessagePortUtil.Instance.SendMessageToWizard(pageName, "Hide_Loading");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// Uses the same step-count and visibility check as CreateArrowArea, so the arrow
        /// containers it moves exist when it runs. When the root is wider than SCREEN_W units, half
        /// the extra width in pixels becomes the left offset and the right arrow sits SCREEN_W
        /// further on, which keeps both arrows at the edges of a centred band. Otherwise they span
        /// the whole window width. The left arrow is inset by 6 units plus 4 pixels and the right
        /// by 11 units minus 4 pixels. Y is 4 units in landscape and 21 otherwise, plus 4 pixels.
        /// </summary>
        public void UpdateArrowsPosition()
        {
            Log.Start();

            if (int.Parse(totalStepCount,CultureInfo.InvariantCulture) > 1 && CommonUtil.CCommonUtil.isWizardStepVisible)
            {
                int arrowLPositionX = 0;
                int arrowRPositionX = NUI.Window.Instance.Size.Width;
                int arrowPositionY = UIUtil.IsLandScapeViewMode() ? 4 : 21;
                if (rootLayoutInTemplate != null)
                {
                    Log.Info($"rootLayoutInTemplate width {rootLayoutInTemplate.UnitSize.Width} height {rootLayoutInTemplate.UnitSize.Height}");
                    if (rootLayoutInTemplate.UnitSize.Width > SCREEN_W)
                    {
                        Log.Info("21 : 9 screen OOBE");
                        arrowLPositionX = DisplayMetrics.Instance.UnitToPixel(rootLayoutInTemplate.UnitSize.Width - SCREEN_W) / 2;
                        arrowRPositionX = arrowLPositionX + DisplayMetrics.Instance.UnitToPixel(SCREEN_W);
                    }
                }
                arrowLLayout.Position2D = new NUI.Position2D(arrowLPositionX + DisplayMetrics.Instance.UnitToPixel(6) + 4,
                                                     DisplayMetrics.Instance.UnitToPixel(arrowPositionY) + 4);
                arrowRLayout.Position2D = new NUI.Position2D(arrowRPositionX - DisplayMetrics.Instance.UnitToPixel(11) + 4,
                                                     DisplayMetrics.Instance.UnitToPixel(arrowPositionY) + 4);
                Log.Info($"ArrowL Position {arrowLLayout.Position2D.X} {arrowLLayout.Position2D.Y}");
                Log.Info($"ArrowR Position {arrowRLayout.Position2D.X} {arrowRLayout.Position2D.Y}");
            }
        }

    }
}
