/*
 * Builds and runs a full-screen account prompt: a title, three benefit entries beside an image, an
 * optional opt-out checkbox, and a row of sign-in, create-account and close buttons. The
 * constructor builds the top ("neck") and bottom ("lower") areas and attaches them to the root
 * layout. RenderView then fills the bottom area, focuses the sign-in button and speaks a summary
 * through TTS. Each button click sends a PG061 KPI event and then ends the application, either at
 * once or after asking the SSO application to open. DestroyView hides and disposes the tree, and
 * works only once per instance.
 */
using System;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using NudgeService.Common;
using NudgeService.Common.KPI;
using System.Collections.Generic;
using Tizen.NUI;

using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using NudgeService.Common.Widget;
using TTSPlayer = NudgeService.Common.TtsWrapper;

namespace com.quavilor.tv.NudgeService
{
    /// <summary>
    /// Holds one page's view tree and the widgets its handlers read. checkBox and the three buttons
    /// exist only after RenderView has run RenderLayouts, so click, key and TTS paths that use them
    /// rely on that call having happened first.
    /// </summary>
    internal class StartPage
    {
        private NudgeLayout mainLayout;
        private Tizen.TV.FLUX.Component.Layout neckLayout;        
        private Tizen.TV.FLUX.Component.Layout lowerLayout;        
        private NudgeCheckBox checkBox;
        private Tizen.TV.FLUX.Component.TextBox title;
        private Tizen.TV.FLUX.Component.TextBox subtitle1;
        /// <summary>
        /// Set by RenderView and by each click handler to the widget just used. Only RenderView
        /// reads it back, to choose the initial focus.
        /// </summary>
        private View lastFocusObj;

        private ButtonText closeButton = null;
        private ButtonText signInButton = null;
        private ButtonText createButton = null;

        /// <summary>
        /// Guard for DestroyMainLayout: once true, later calls return without touching the layout
        /// tree.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// True until the first TtsReader call, which reads the whole page. Later calls read only
        /// the focused button.
        /// </summary>
        private bool firstShow = true;

        /// <summary>
        /// Built up by GetDescriptionItem as "header, description, " for each benefit. TtsReader
        /// reads it, so it is filled during RenderLayouts, before RenderView calls TtsReader.
        /// </summary>
        string guideMessage = string.Empty;       
        private readonly string NudgeVconf = "db/login_nudge/state";
        /// <summary>
        /// Separator placed between spoken fragments and between benefit texts.
        /// </summary>
        private readonly string GAP = ", ";
        private readonly string BixbyApp = "org.tizen.voice-app";
        private readonly string AmazonAlexaApp = "com.quavilor.tv.alexa-client";
        private readonly string GoogleApp = "com.quavilor.tv.google-assistant";
        /// <summary>
        /// TtsReader skips this fragment when it is empty. The constructor also passes it, through
        /// Util, as the subtitle text.
        /// </summary>
        private string subNoteText = string.Empty;
        /// <summary>
        /// Read only in RenderLayouts to decide whether the checkbox is shown and wired. It is
        /// assigned at the end of the constructor, which is still before RenderView can run.
        /// </summary>
        private bool needCheckBox = false;

        /// <summary>
        /// Builds the fixed skeleton: a vertical linear mainLayout holding neckLayout (title and
        /// subtitle) above lowerLayout (filled later by RenderMainLayout). If rootLayout is null,
        /// the tree is still built and the key handler hooked, but nothing is attached or shown.
        /// </summary>
        public StartPage(RootLayout rootLayout, bool needCheckBox)
        {
            mainLayout = new NudgeLayout(LayoutTypes.LINEAR)
            {
                Name = "MainLayout",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILLTOPARENT,
                    Align = Aligns.BOTTOMCENTER,
                    ItemGap = 0,
                    Rearrange = RearrangeRules.INORDER,
                }
            };

            // Neck area with weight 44, bounded between 119x44 and 219x70 units. It holds a
            // 13-unit spacer, then the title block. The title and subtitle TextBoxes are also kept
            // in fields.
            neckLayout = new NudgeLayout(LayoutTypes.LINEAR)
            {
                Name="neckLayout",
                MinimumUnitSize = new UnitSize(119, 44),
                MaximumUnitSize = new UnitSize(219, 70),
                
                LayoutParam =
                {
                    Weight = 44,
                    WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT,
                    HeightResizePolicy = ResizePolicyTypes.SPECIFIED,
                    Align = Aligns.BOTTOMCENTER,
                    ItemGap = 0,
                    Padding = {Left = 5, Right = 5}
                },
                ["titleGap0Layout"] = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.FLOW)
                {
                    Name = "titleGap0Layout",
                    UnitSizeHeight = 13,
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                        WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT
                    }
                },
                ["titleLayout"] = new NudgeLayout(LayoutTypes.LINEAR)
                {
                    Name="titleLayout",
                    MinimumUnitSize = new UnitSize(119, 31),
                    MaximumUnitSize = new UnitSize(219, 62),
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.SPECIFIED,
                        WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT,
                        ItemGap = 0,
                        Padding = {Top = 2}
                    },
                    ["title"] = title = new TextBox("C_TextBoxMultiLine_01")
                    {
                        Name = "Title",
                        Text = Util.ConvertBracketIfReverseOSD(ResourceText.R("TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES")),
                        PointSize = Constant.T60,
                        ThemeTextColorChip = "CC_Basic1100",
                        UnitSize = new UnitSize(204, 22),
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        OverflowOption = 3,
                        TextWeight = "QuavilorOneUI_700",
                        MultiLine = true,
                        LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT }
                    },
                    ["subtitle1"] =subtitle1 = new TextBox ("C_TextBoxMultiLine_01")
                    {
                        Name = "SubTitle1",
                        Text = Util.ConvertBracketIfReverseOSD(subNoteText),
                        PointSize = Constant.T28,
                        TextWeight = "QuavilorOneUI_400",
                        UnitSizeHeight = 6,
                        OverflowOption = 3,
                        MaximumUnitSize = new UnitSize(204, 12),
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        MultiLine = true,
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT,
                            HeightResizePolicy = ResizePolicyTypes.USERSIZE,
                        }
                    }
                }
            };

            // Absolute container for the benefits and buttons tree. Its weight is derived from the
            // neck's: 135 - 44 = 91, so the two weights together total 135.
            lowerLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.ABSOLUTE)
            {
                Name = "lowerLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT,
                    HeightResizePolicy = ResizePolicyTypes.SPECIFIED,
                    Weight = 135 - neckLayout.LayoutParam.Weight
                 }
            };

            // Insertion order matters: with Rearrange INORDER, the neck is laid out before the
            // lower area.
            mainLayout["neckLayout"] = neckLayout;
            mainLayout["lowerLayout"] = lowerLayout;
            
            // Keys are caught on mainLayout, so OnKeyEvent only sees keys while focus is inside
            // this tree.
            this.mainLayout.KeyEvent += OnKeyEvent;
            rootLayout?.Add(mainLayout);
            rootLayout?.Show();
            rootLayout?.UpdateLayout();

            // Stored after layout construction; nothing in the constructor reads it.
            this.needCheckBox = needCheckBox;
        }

        /// <summary>
        /// Acts only on key-down. Back and Exit both log a KPI event with "EX" and end the
        /// application, returning true to consume the key. Every other key, and every key-up,
        /// returns false so it passes on.
        /// </summary>
        protected bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info($"OnKeyEvent, key name: {e.Key.KeyPressedName} ");
                if(e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Exit")
                {
                    // The KPI call reads checkBox.Checked, so the event records the opt-out state
                    // at the moment the key is pressed.
                    SendKpiPG061("EX");
                    Application.Current.Exit();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Close path. If the checkbox is ticked, it writes 2 to the NudgeVconf key before exiting.
        /// When unticked, the key is left as it was.
        /// </summary>
        private void CloseButton_OnClickEvent(object sender, EventArgs e)
        {
            Logger.Info("");
            lastFocusObj = closeButton;
            if (checkBox.Checked)
            {
                Vconf.SetInt(NudgeVconf, 2);
            }
            // The KPI goes out before Exit so it is sent while the application is still running.
            // For example, ticked then Close sends "do_not_show=Y;button_name=CL".
            SendKpiPG061("CL");
            Application.Current.Exit();
        }

        /// <summary>
        /// Sign-in path: logs KPI "SI", then asks the SSO application to open in sign-in mode.
        /// LaunchSSOApp calls the exit callback both when the launch reply arrives and when sending
        /// throws.
        /// </summary>
        private void SigninButton_OnClickEvent(object sender, EventArgs e)
        {
            Logger.Info("");
            lastFocusObj = signInButton;


            SendKpiPG061("SI");
            LaunchSSOApp(false, () => { Application.Current.Exit(); });
        }

        /// <summary>
        /// Same as sign-in, but with "SU" and isCreate true, which sets LAUNCH_TYPE to the create
        /// variant.
        /// </summary>
        private void CreateButton_OnClickEvent(object sender, EventArgs e)
        {
            Logger.Info("");
            lastFocusObj = createButton;


            SendKpiPG061("SU");
            LaunchSSOApp(true, () => { Application.Current.Exit(); });
        }

        /// <summary>
        /// Order is required. RenderMainLayout creates signInButton and fills guideMessage, focus
        /// can only move to the button once it exists, and TtsReader needs both the text and the
        /// focused button.
        /// </summary>
        public void RenderView()
        {
            Logger.Start();

            RenderMainLayout();
            // Sign-in is the default focus. On the first TTS pass, the spoken text ends with the
            // sign-in button's label, matching where focus lands.
            lastFocusObj = signInButton;
            mainLayout.UpdateLayout();
            mainLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            TtsReader();
            Logger.End();
        }

        /// <summary>
        /// Hides first, then disposes. DestroyMainLayout sets mainLayout to null, so this method
        /// depends on running once.
        /// </summary>
        public void DestroyView()
        {
            Logger.Info("");

            mainLayout.Hide();
            DestroyMainLayout();
        }

        /// <summary>
        /// Builds the lower tree: benefits (image plus three text entries), the checkbox row, and
        /// the button row, all under layout1_3And4. It also creates the button and checkbox fields
        /// and hooks their handlers. Any exception is logged and null is returned instead of a
        /// tree.
        /// </summary>
        private NudgeLayout RenderLayouts()
        {
            Logger.Start();
            // Must run before the widgets below, which read entries 0 to 2. GetDescriptionItem
            // always returns exactly three, so the ?. guards only against a null entry.
            var benefitMsgList = GetDescriptionItem();
            try
            {
                #region main layout
                /// layout1_3And4 : PORTRAIT : OVER10INCH  = benefits section + button section
                var layout1_3And4 = new NudgeLayout(LayoutTypes.LINEAR)
                {
                    Name = "layout1_3And4",
                    UnitSize = new UnitSize(219, 89),
                    MaximumUnitSize = new UnitSize(219, 137+22+13),                   
                    MinimumUnitSize = new UnitSize(119, 89),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                        HeightResizePolicy = ResizePolicyTypes.SPECIFIED,
                        ItemGap = 0,
                        Align = Aligns.BOTTOMCENTER
                    }
                };

                /// layout1_3 : PORTRAIT : OVER10INCH  = benefits section
                var layout1_3 = new NudgeLayout(LayoutTypes.FLOW)
                {
                    UnitSize = new UnitSize(219, 74),
                    MaximumUnitSize = new UnitSize(219, 137),
                    MinimumUnitSize = new UnitSize(119, 74),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                        HeightResizePolicy = ResizePolicyTypes.SPECIFIED,
                        ItemGap = 0,
                        Align = Aligns.MIDDLECENTER
                    }
                };
                
                /// layout1_3_1 : PORTRAIT benefit1 and OVER10INCH benefits
                var layout1_3_1 = new NudgeLayout(LayoutTypes.FLOW)
                {
                    UnitSize = new UnitSize(219, 63),
                    MaximumUnitSize = new UnitSize(219, 126),
                    MinimumUnitSize = new UnitSize(119, 63),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                        HeightResizePolicy = ResizePolicyTypes.SPECIFIED,
                        ItemGap = 0,
                        Align = Aligns.BOTTOMCENTER
                    }
                };

                /// layout1_3_1_1 : PORTRAIT benefit1 and OVER10INCH benefit image
                var layout1_3_1_1 = new NudgeLayout(LayoutTypes.FLOW)
                {
                    UnitSize = new UnitSize(129, 63),
                    MaximumUnitSize = new UnitSize(129, 63),
                    MinimumUnitSize = new UnitSize(119, 63),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                        HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                        ItemGap = 0,
                        Align =Aligns.MIDDLECENTER,
                        Padding = { Top = 5}
                    },
                    ["Image"] = new ImageBox()
                    {
                        ResourceUrl = Util.GetImageUrlInSSOResource("account_benefit.svg"),
                        UnitSize = new UnitSize(118, 56),
                    }
                };

                /// layout1_3_1_2 : PORTRAIT benefits and horizonal OVER10INCH benefit
                var layout1_3_1_2 = new NudgeLayout(LayoutTypes.LINEAR)
                {
                    UnitSize = new UnitSize(90, 63),
                    MaximumUnitSize = new UnitSize(90,63),
                    MinimumUnitSize = new UnitSize(90,63),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                        HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                        ItemGap = 4,
                        Align = Aligns.BOTTOMCENTER
                    },
                    ["1_3_1_2_1"] = new NudgeLayout(LayoutTypes.LINEAR)
                    {
                        UnitSize = new UnitSize(84, 16),
                        MaximumUnitSize=new UnitSize (84,16),
                        MinimumUnitSize=new UnitSize (84,16),
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                            HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                            ItemGap= 1,
                            Align=Aligns.MIDDLELEFT,
                        },
                        ["Label1"] = new NudgeTextBox("C_TextBoxSingleLine_01", false)
                        {
                            UnitSize = new UnitSize(84, 7),
                            Text = benefitMsgList[0]?.header,
                            ThemeTextColorChip = "CC_Basic1100",
                            PointSize = Constant.T32,
                            TextWeight = "QuavilorOneUI_600",
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            OverflowOption = 3
                        },
                        ["Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01", false)
                        {
                            UnitSize = new UnitSize(84, 8),
                            Text = benefitMsgList[0]?.description,
                            ThemeTextColorChip = "CC_Basic180",
                            PointSize = Constant.T20,
                            TextWeight = "QuavilorOneUI_400",
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            MultiLine = true
                        }
                    },
                    ["1_3_1_2_2"] = new NudgeLayout(LayoutTypes.LINEAR)
                    {
                        UnitSize = new UnitSize(84, 16),
                        MaximumUnitSize=new UnitSize (84,16),
                        MinimumUnitSize=new UnitSize (84,16),
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                            HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                            ItemGap= 1,
                            Align=Aligns.MIDDLELEFT,
                        },
                        ["Label1"] = new NudgeTextBox("C_TextBoxSingleLine_01", false)
                        {
                            UnitSize = new UnitSize(84, 7),
                            Text = benefitMsgList[1]?.header,
                            ThemeTextColorChip = "CC_Basic1100",
                            PointSize = Constant.T32,
                            TextWeight = "QuavilorOneUI_600",
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            OverflowOption = 3
                        },
                        ["Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01", false)
                        {
                            UnitSize = new UnitSize(84, 8),
                            Text = benefitMsgList[1]?.description,
                            ThemeTextColorChip = "CC_Basic180",
                            PointSize = Constant.T20,
                            TextWeight = "QuavilorOneUI_400",
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            MultiLine = true
                        }
                    },
                    ["1_3_1_2_3"] = new NudgeLayout(LayoutTypes.LINEAR)
                    {
                        UnitSize = new UnitSize(84, 16),
                        MaximumUnitSize=new UnitSize (84,16),
                        MinimumUnitSize=new UnitSize (84,16),
                        LayoutParam =
                        {
                            WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                            HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                            ItemGap = 1,
                            Align = Aligns.MIDDLELEFT,
                        },
                        ["Label1"] = new NudgeTextBox("C_TextBoxSingleLine_01", false)
                        {
                            UnitSize = new UnitSize(84, 7),
                            Text = benefitMsgList[2]?.header,
                            ThemeTextColorChip = "CC_Basic1100",
                            PointSize = Constant.T32,
                            TextWeight = "QuavilorOneUI_600",
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            OverflowOption = 3
                        },
                        ["Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01", false)
                        {
                            UnitSize = new UnitSize(84, 8),
                            Text = benefitMsgList[2]?.description,
                            ThemeTextColorChip = "CC_Basic180",
                            PointSize = Constant.T20,
                            TextWeight = "QuavilorOneUI_400",
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Top,
                            MultiLine = true
                        }
                    }
                };

                // Row holding the opt-out checkbox. checkBox is assigned here, and its Checked
                // state feeds both the KPI string and the Close handler.
                var layout1_3_2 = new NudgeLayout(LayoutTypes.FLOW)
                {
                    UnitSize = new UnitSize(219, 11),
                    MaximumUnitSize = new UnitSize(169, 11),
                    MinimumUnitSize = new UnitSize(119, 11),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                        HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                        ItemGap = 1,
                        Align =Aligns.MIDDLECENTER,
                    },
                    ["checkbox"] = checkBox = new NudgeCheckBox(new UnitSize(50, 8), ResourceText.R("TV_SID_DO_NOT_SHOW_THIS_AGAIN"), false, "C_TextTileSingleLine_02")
                };

                // Nesting: 1_3 (benefits) and then 1_4 (buttons) under the root, with 1_3_1
                // (image, texts) and 1_3_2 (checkbox) under 1_3. The indexer returns the base
                // layout type, so each deeper level is reached with a cast to NudgeLayout.
                layout1_3And4["1_3"] = layout1_3;
                ((NudgeLayout)layout1_3And4["1_3"])["1_3_1"] = layout1_3_1;
                ((NudgeLayout)((NudgeLayout)layout1_3And4["1_3"])["1_3_1"])["1_3_1_1"] = layout1_3_1_1;
                ((NudgeLayout)((NudgeLayout)layout1_3And4["1_3"])["1_3_1"])["1_3_1_2"] = layout1_3_1_2;
                ((NudgeLayout)layout1_3And4["1_3"])["1_3_2"] = layout1_3_2;
                #endregion end main layout

                #region lower layout
                // Button row, in order sign-in, create, close. Each button is 49x9 units and is
                // kept in a field for the handlers and TTS.
                var layout1_4 = new NudgeLayout(LayoutTypes.FLOW)
                {
                    UnitSize = new UnitSize(219, 17),
                    MaximumUnitSize = new UnitSize(219, 17),
                    MinimumUnitSize = new UnitSize(119, 17),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.USERSIZE,
                        HeightResizePolicy = ResizePolicyTypes.FITTOCHILDREN,
                        ItemGap = 1,
                        Align =Aligns.MIDDLECENTER,
                    },
                    ["SignInButton"] = signInButton = new ButtonText("C_ButtonBasicText_01")
                    {
                        Text = ResourceText.R("COM_TV_SID_LOGIN_SIGN_IN"),
                        UnitSize = new UnitSize(49,9),
                        MaximumUnitSize=new UnitSize(49,9)
                    },
                    ["CreateButton"] = createButton = new ButtonText("C_ButtonBasicText_01")
                    {
                        Text = ResourceText.R("SID_CREATE_ACCOUNT"),
                        UnitSize = new UnitSize(49, 9),
                        MaximumUnitSize = new UnitSize(49, 9)
                    },
                    ["CloseButton"] = closeButton = new ButtonText("C_ButtonBasicText_01")
                    {
                        Text = ResourceText.R("COM_SID_CLOSE"),
                        UnitSize = new UnitSize(49, 9),
                        MaximumUnitSize=new UnitSize (49,9)
                    }
                };

                layout1_3And4["1_4"] = layout1_4;
                #endregion

                // Handlers are added once per RenderLayouts call, after the widgets exist.
                closeButton.ClickedEvent += CloseButton_OnClickEvent;
                signInButton.ClickedEvent += SigninButton_OnClickEvent;
                createButton.ClickedEvent += CreateButton_OnClickEvent;

                // Without the checkbox, it stays hidden with its default unticked state, so every
                // KPI reports "N" and Close never writes the vconf key.
                if (!needCheckBox)
                {
                    checkBox.Hide();
                }
                else
                {
                    // Ticking disables the sign-in and create buttons, removes them from focus,
                    // and moves focus to Close. Unticking reverses this and moves focus to
                    // sign-in, so the user can only leave with Close while opting out.
                    checkBox.ClickAction = (obj) =>
                    {
                        Logger.Info("checkbox click");
                        // Acts only when the sender is a NudgeCheckBox and the buttons were
                        // already created.
                        if (obj is NudgeCheckBox checkBoxObj && closeButton != null && signInButton != null)
                        {
                            Logger.Info(checkBoxObj.Checked ? "checkbox click" : " checkbox unclick");
                            signInButton.Disabled = createButton.Disabled = checkBoxObj.Checked;
                            signInButton.Focusable = createButton.Focusable = !checkBoxObj.Checked;
                            FocusManager.Instance.SetCurrentFocusView(checkBoxObj.Checked ? closeButton : signInButton);
                        }
                    };
                }
                Logger.End();
                return layout1_3And4;
            }
            catch (Exception ex)
            {
                // On failure, only the message is logged, and null goes to RenderMainLayout as the
                // child to add.
                Logger.Err(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Adds the freshly built tree to lowerLayout and relayouts it. Each call builds a new tree
        /// and hooks new handlers.
        /// </summary>
        protected void RenderMainLayout()
        {
            Logger.Info("");
            lowerLayout.Add(RenderLayouts());
            lowerLayout.UpdateLayout();
            Logger.End($"");
        }

        /// <summary>
        /// Unhooks the key handler before DisposeAll so no key event reaches a disposed tree. It
        /// then nulls mainLayout and sets isDisposed, so repeated calls return early.
        /// </summary>
        protected void DestroyMainLayout()
        {
            Logger.Start();

            if (isDisposed)
            {
                return;
            }

            if (mainLayout != null)
            {
                this.mainLayout.KeyEvent -= OnKeyEvent;
                this.mainLayout.DisposeAll();
                this.mainLayout = null;

            }

            this.isDisposed = true;
            Logger.End();
        }

        /// <summary>
        /// First call: speaks title, subnote (if any), all benefit texts, sign-in label and a fixed
        /// resource string, joined with ", ". Later calls speak only the focused button's label
        /// followed by that resource string.
        /// </summary>
        private void TtsReader()
        {
            string readerText = string.Empty;

            if (firstShow)
            {
                firstShow = false;
                readerText = ResourceText.R("TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES") + GAP;
                if (!string.IsNullOrEmpty(subNoteText))
                {
                    readerText = readerText + subNoteText + GAP;
                }

                // guideMessage already ends with ", ", so appending GAP here produces a doubled
                // separator between the benefits and the button label.
                readerText = readerText + guideMessage + GAP;
                readerText = readerText + signInButton.Text + GAP + ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") + GAP;
            }
            else
            {
                // Buttons are checked in order create, sign-in, close. If none has focus (for
                // example the checkbox does), readerText stays empty and the result starts with ",
                // ".
                if (createButton.HasFocus())
                {
                    readerText = createButton.Text;
                }
                else if(signInButton.HasFocus())
                {
                    readerText = signInButton.Text;
                }
                else if (closeButton.HasFocus())
                {
                    readerText = closeButton.Text;
                }
                readerText = readerText + GAP + ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") + GAP;
            }

            TTSPlayer.Instance.Play(readerText);
        }

        /// <summary>
        /// Returns the three benefit entries in display order and appends each entry's header and
        /// description, each followed by ", ", to guideMessage. It appends rather than resets, so
        /// each call adds another copy of the text.
        /// </summary>
        private List<BenefitMsg> GetDescriptionItem()
        {
            var social = new BenefitMsg(
                    ResourceText.R("TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS"),
                    ResourceText.R("TV_SID_ACCOUNT_CBAUG_DISCOVER_DOWNLOAD_VARIOUS_APPS_IN_APP_STORE"));

            var control = new BenefitMsg(
                    ResourceText.R("TV_SID_ACCOUNT_CBAUG_KEEP_YOUR_SETTINGS_SMART"),
                    ResourceText.R("TV_SID_ACCOUNT_CBAUG_USE_SETTINGS_ON_SCREEN_AUTOMATIC_BACKUP"));

            var warranty = new BenefitMsg(
                ResourceText.R("TV_SID_ACCOUNT_CBAUG_SIMPLE_WARRANTY_SUPPORT"),
                ResourceText.R("TV_SID_ACCOUNT_CBAUG_GET_EASIER_WARRANTY_SUPPORT_REGISTERING_PRODUCT"));

            var benefitMsgList = new List<BenefitMsg>();
            benefitMsgList.Add(social);
            benefitMsgList.Add(control);
            benefitMsgList.Add(warranty);
            foreach (var item in benefitMsgList)
            {
                guideMessage = guideMessage + (item.header) + GAP;
                guideMessage = guideMessage + (item.description) + GAP;
            }
            return benefitMsgList;
        }

        /// <summary>
        /// Resolves which application to launch. It looks up a public static
        /// GetAccountUIApplicationPackageID on the Sso type by reflection and calls it if present.
        /// If the method is absent, or the lookup or call throws before assignment, the default
        /// "org.tizen.sso" is returned.
        /// </summary>
        private string GetCurrentSSOAppName()
        {
            string appName = "org.tizen.sso";
            try
            {
                var ssoType = typeof(Tizen.TV.Service.Sso.Sso);

                var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;

                var methodInfo = ssoType.GetMethod("GetAccountUIApplicationPackageID", flags);

                if (methodInfo != null)
                {
                    // "as string" turns a non-string result into null, which then replaces the
                    // default name.
                    appName = methodInfo.Invoke(null, null) as string;
                    Logger.Info($"Get current SSO app name from api : {appName}");
                }
            }
            catch (Exception ex)
            {
                Logger.Err(ex.Message + " : " + ex.StackTrace);
            }

            return appName;
        }

        /// <summary>
        /// Sends an AppControl launch request with three extras to the resolved SSO application.
        /// ext runs either in the reply callback or when sending throws; on the click paths, that
        /// callback ends this application.
        /// </summary>
        private void LaunchSSOApp(bool isCreate, Action ext = null)
        {
            Logger.Start();

            string appName = GetCurrentSSOAppName();
            Logger.Info(appName);


            System.Collections.Generic.Dictionary<string, string> launchParams = new System.Collections.Generic.Dictionary<string, string>();

            // The dictionary is new, so all three TryAdd calls succeed. For example, isCreate
            // false gives caller, page "98" and LAUNCH_TYPE "RemoteLoginQR_Signin".
            launchParams.TryAdd("caller", "com.quavilor.tv.AccountNudgeService");
            launchParams.TryAdd("page", "98");
            launchParams.TryAdd("LAUNCH_TYPE", isCreate ? "RemoteLoginQR_Create" : "RemoteLoginQR_Signin");

            var launchRequest = new AppControl()
            {
                ApplicationId = appName,
                Operation = AppControlOperations.Default
            };

            if(launchParams != null && launchParams.Count > 0)
            {                
                foreach (var kvp in launchParams)
                {
                    launchRequest.ExtraData.Add(kvp.Key, kvp.Value);
                }
            }


            try
            {
                // The reply callback runs for any result, so ext runs whether the launch succeeded
                // or not.
                AppControl.SendLaunchRequest(launchRequest, (request, reply, result) =>
                {
                    ext?.Invoke();                                        
                    Logger.Info($"Reply Callback");
                });
            }
            catch (Exception ex)
            {
                // Covers failures from SendLaunchRequest itself, such as an unresolvable
                // application, so the exit still happens.
                Logger.Err(ex.Message);
                ext?.Invoke();
            }
        }

        /// <summary>
        /// Sends category PG061 with "do_not_show=Y|N;button_name=&lt;code&gt;". Y means the
        /// checkbox is ticked. For example, Back while unticked gives
        /// "do_not_show=N;button_name=EX". It reads checkBox directly, so it relies on
        /// RenderLayouts having created it.
        /// </summary>
        private void SendKpiPG061(string buttonname)
        {
            string donotShow = "N";
            if (checkBox.Checked)
            {
                donotShow = "Y";
            }
            string extrastr = $"do_not_show={donotShow};button_name={buttonname}";
            SSOKPILog.SendEventLog(KPICategory.PG061, extrastr);
        }
    }
}
