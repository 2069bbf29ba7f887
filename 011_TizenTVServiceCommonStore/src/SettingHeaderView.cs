using System;
using System.Text;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.ESManager;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Componentization.SettingsAppDataManager;
using Tizen.TV.Service.Settings;
using static Tizen.TV.System.Vconf;
using LitJson;
using Tizen.TV.Service.CommonStore;
using System.Globalization;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Every component it creates is kept in a field so DestroyView can unhook and dispose it. A
    /// null field means that part was never built, for example for the CN country code, on a
    /// non-touch device or without auto-upgrade support, or that it has already been destroyed.
    /// </summary>
    internal class SettingHeaderView
    {
        Layout parentLayout = null;
        Layout headerBg = null;
        Header settingHeader = null;
        Layout functionAreaLayout = null;
        Layout memoryLayout = null;
        ProgressBarStack progressBar = null;

        /// <summary>
        /// Null until RenderProgressBar runs, which never happens for the CN country code, and null
        /// again after DestroyView.
        /// </summary>
        public ProgressBarStack HeaderProgressbar { get { return progressBar; } }

        Layout switchBgLayout = null;
        TextTileSingleLine lockSwitchTextTile = null;
        Switch lockSwitcher = null;
        TextTileSingleLine switchTextTile = null;
        TextTileSingleLine copyRightTextTile = null;
        TextTileSingleLine updateAllTextTile = null;
        Switch switcher = null;
        private SettingViewModel settingViewModel = null;
        /// <summary>
        /// Auto-update label built once in RenderSwitchTile from isAutoUpdateOn. Later state
        /// changes write the tile's MainText directly instead.
        /// </summary>
        private string switchTextStr = null;
        /// <summary>
        /// Read once in RenderView. When false, OnRelayout builds neither the update-all tile nor
        /// the auto-update tile and its switch.
        /// </summary>
        private bool bAutoUpgradeSupport = false;
        /// <summary>
        /// Mirrors the vconf auto-update key. It is loaded in RenderView and changed in
        /// OnStateChangeEvent, which also writes it back. SetUpdateAllStatus, RenderSwitchTile,
        /// RenderSwitcher and the voice guide all read it.
        /// </summary>
        private bool isAutoUpdateOn = false;

        /// <summary>
        /// Looked up by app id to find out whether an installed app has an update pending. Both
        /// enabling update-all and running it use this lookup.
        /// </summary>
        private AppDB pluginAppDB = new AppDB();

        Layout preBtnLayout = null;
        ButtonBasicIcon preButtonIcon = null;
        ButtonBasicIcon closeButton = null;
        ButtonBasicIcon userCountButton = null;
        Tooltip closeBtTooltip = null;
        Tooltip preBtTooltip = null;

        /// <summary>
        /// Last text written to the available-memory label. UpdateMemoryText compares against it to
        /// skip redundant relayouts. DestroyView resets it to null so the next render writes the
        /// label again.
        /// </summary>
        private string availableMemoryText = null;

        public SettingHeaderView()
        {
        }

        /// <summary>
        /// A null parentLayout makes the call do nothing, so every component stays null. The
        /// auto-update vconf value and the upgrade-support flag are read before RenderHeader
        /// because the tiles built later depend on both.
        /// </summary>
        public void RenderView(Layout parentLayout, SettingViewModel viewModel)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != parentLayout)
            {
                this.parentLayout = parentLayout;
                this.settingViewModel = viewModel;
                this.isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
                this.bAutoUpgradeSupport = CommonStatusFunction.IsAutoUpgradeSupport();
                AppsLogger.I("RenderView  autoUpdate : " + isAutoUpdateOn
                    + ",bAutoUpgradeSupport : " + bAutoUpgradeSupport);

                // Installs can finish while the screen is open, so each successful install
                // re-evaluates whether update-all stays enabled.
                EventMediator.On("EVENT_INSTALL_SUCCESS", OnInstallSuccess);
                RenderHeader();
            }
        }

        /// <summary>
        /// ShowView and HideView do nothing before RenderHeader has created headerBg.
        /// </summary>
        public void ShowView()
        {
            if (null != headerBg)
            {
                headerBg.Show();
            }
        }

        public void HideView()
        {
            if (null != headerBg)
            {
                headerBg.Hide();
            }
        }

        /// <summary>
        /// Tears the view down roughly in reverse order of rendering. Handlers are removed before
        /// each ComponentDispose, and each field is set to null so a later render or a second
        /// DestroyView skips that part. Everything under settingHeader is released only while the
        /// header exists. The previous-button branch is handled on its own because that button
        /// exists only on touch devices.
        /// </summary>
        public void DestroyView()
        {
            if (null != settingHeader)
            {
                if (null != memoryLayout)
                {
                    // memoryLayout exists only when RenderHeader also registered this
                    // install/uninstall listener, so the listener is removed together with it.
                    EventMediator.Remove("EVENT_APP_INSTALL_UNINSTALL", UpdateProgressBar);
                    if (null != progressBar)
                    {
                        CommonFunctions.ComponentDispose(progressBar);
                        progressBar = null;
                    }
                    if (null != closeButton)
                    {
                        closeButton.FocusGained -= OnBtFocusGained;
                        closeButton.FocusLost -= OnBtFocusLost;
                        closeButton.KeyEvent -= OnBtKeyEvent;
                        closeButton.TouchEvent -= OnBTTouchEvent;
                        // closeBtTooltip is still null here if the close button never gained
                        // focus, because OnBtFocusGained creates the tooltip on first focus.
                        closeButton.DettachTooltip(closeBtTooltip);
                        CommonFunctions.ComponentDispose(closeButton);
                        closeButton = null;
                    }

                    if (null != userCountButton)
                    {
                        userCountButton.FocusGained -= OnBtFocusGained;
                        userCountButton.FocusLost -= OnBtFocusLost;
                        userCountButton.KeyEvent -= OnBtKeyEvent;
                        userCountButton.TouchEvent -= OnBTTouchEvent;
                        CommonFunctions.ComponentDispose(userCountButton);
                        userCountButton = null;
                    }

                    // The close and user-count buttons were disposed individually above because
                    // their handlers had to be detached first. The memory layout that held them is
                    // disposed afterwards.
                    CommonFunctions.ComponentDispose(memoryLayout);
                    memoryLayout = null;

                    availableMemoryText = null;
                }

                if (null != switcher)
                {
                    switcher.StateChangeEvent -= OnStateChangeEvent;
                    CommonFunctions.ComponentDispose(switcher);
                    switcher = null;
                }

                if (null != switchTextTile)
                {
                    switchTextTile.FocusGained -= OnFocusGained;
                    switchTextTile.FocusLost -= OnFocusLost;
                    switchTextTile.KeyEvent -= OnKeyEvent;
                    switchTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(switchTextTile);
                    switchTextTile = null;
                }

                if (null != copyRightTextTile)
                {
                    copyRightTextTile.KeyEvent -= OnKeyEvent;
                    copyRightTextTile.FocusGained -= OnFocusGained;
                    copyRightTextTile.FocusLost -= OnFocusLost;
                    copyRightTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(copyRightTextTile);
                    copyRightTextTile = null;
                }
                if (null != updateAllTextTile)
                {
                    updateAllTextTile.FocusGained -= OnFocusGained;
                    updateAllTextTile.FocusLost -= OnFocusLost;
                    updateAllTextTile.KeyEvent -= OnKeyEvent;
                    updateAllTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(updateAllTextTile);
                    updateAllTextTile = null;
                }

                if (null != lockSwitcher)
                {
                    lockSwitcher.StateChangeEvent -= OnLockStateChangeEvent;
                    CommonFunctions.ComponentDispose(lockSwitcher);
                    lockSwitcher = null;
                }

                if (null != lockSwitchTextTile)
                {
                    lockSwitchTextTile.FocusGained -= OnFocusGained;
                    lockSwitchTextTile.FocusLost -= OnFocusLost;
                    lockSwitchTextTile.KeyEvent -= OnKeyEvent;
                    lockSwitchTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(lockSwitchTextTile);
                    lockSwitchTextTile = null;
                }

                // switchBgLayout is detached from Relayout before disposal, so OnRelayout is not
                // run again for it during teardown.
                if (null != switchBgLayout)
                {
                    switchBgLayout.Relayout -= OnRelayout;
                    CommonFunctions.ComponentDispose(switchBgLayout);
                    switchBgLayout = null;
                }

                CommonFunctions.ComponentDispose(settingHeader);
                settingHeader = null;
                // Drops the three mediator subscriptions that AddEventListener added.
                RemoveEventListener();
            }
            if (null != preBtnLayout)
            {
                if (null != preButtonIcon)
                {
                    preButtonIcon.FocusGained -= OnBtFocusGained;
                    preButtonIcon.FocusLost -= OnBtFocusLost;
                    preButtonIcon.KeyEvent -= OnBtKeyEvent;
                    // Matches RenderPreButton, which adds the touch handler only on touch devices.
                    if (CommonStatusFunction.IsTouchSupport())
                    {
                        preButtonIcon.TouchEvent -= OnBTTouchEvent;
                    }
                    preButtonIcon.DettachTooltip(preBtTooltip);
                    CommonFunctions.ComponentDispose(preButtonIcon);
                    preButtonIcon = null;
                }
                CommonFunctions.ComponentDispose(preBtnLayout);
                preBtnLayout = null;
            }
            // Runs whether or not the branches above ran.
            CommonFunctions.ComponentDispose(headerBg);
            return;
        }

        /// <summary>
        /// The order of steps matters here. ComponentArea is widened before RenderMemoryLayout
        /// copies its width. settingHeader is added to headerBg before the memory and switch
        /// layouts are placed inside it. AddEventListener runs last, so title and rotation events
        /// only arrive once settingHeader exists.
        /// </summary>
        private void RenderHeader()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            headerBg = new Layout(LayoutTypes.LinearHorizontal);
            headerBg.UnitSizeHeight = OSDDefines.SETTING_HEADER_H;
            headerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            headerBg.BackgroundColor = Color.Transparent;
            headerBg.Name = "SettingHeaderBg";
            parentLayout.Add(headerBg);

            settingHeader = new Header("C_Header_02");
            settingHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            settingHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            settingHeader.Name = "SettingHeader";
            settingHeader.ExpandBgWidthToUIArea = false;

            Layout mainHeaderLayout = settingHeader.GetElement("MainHeader") as Layout;
            if (mainHeaderLayout != null)
            {
                // Main header and sub header get the same padding on both left and right.
                mainHeaderLayout.LayoutParam.Padding.Left = mainHeaderLayout.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }
            Layout subHeaderLayout = settingHeader.GetElement("SubHeader") as Layout;
            if (subHeaderLayout != null)
            {
                subHeaderLayout.LayoutParam.Padding.Left = subHeaderLayout.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }

            // On touch devices the main icon area receives a previous button inside its own
            // layout. RenderPreLayout must run before RenderPreButton because it creates the
            // parent layout.
            if (CommonStatusFunction.IsTouchSupport())
            {
                settingHeader.MainIcon = ResourceManager.GetImagePath() + "common/10_10.png";
                RenderPreLayout();
                RenderPreButton(preBtnLayout);
            }

            // Starts from SETTING_COMPONENT_AREA_W and adds one gap plus one button width for each
            // extra button shown beside the progress bar. For example, on a touch non-flip device
            // with user-count data stored, the width is SETTING_COMPONENT_AREA_W + 2 ×
            // (MAIN_HEADER_BUTTON_GAP + SETTING_BUTTON_LAYOUT_W). With neither condition true it
            // stays at the base width.
            if (settingHeader.ComponentArea != null)
            {
                settingHeader.ComponentArea.UnitSizeWidth = OSDDefines.SETTING_COMPONENT_AREA_W;
                if (CommonStatusFunction.IsTouchSupport()
                    && !CommonStatusFunction.IsFlipProduct())
                {
                    settingHeader.ComponentArea.UnitSizeWidth += OSDDefines.MAIN_HEADER_BUTTON_GAP + OSDDefines.SETTING_BUTTON_LAYOUT_W;
                }
                if (IsUserCountShown())
                {
                    settingHeader.ComponentArea.UnitSizeWidth += OSDDefines.MAIN_HEADER_BUTTON_GAP + OSDDefines.SETTING_BUTTON_LAYOUT_W;
                }
            }
            AppsLogger.Log("settingHeader.ComponentArea.UnitSizeWidth = " + settingHeader.ComponentArea?.UnitSizeWidth, AppsLogger.LogLevel.LOG_ERROR);

            if (settingHeader.FunctionArea != null)
            {
                // The function area is stretched to full width and later hosts the switch layout.
                // If the element is not a Layout, functionAreaLayout stays null and
                // RenderSwitcherLayout builds nothing.
                if (settingHeader.GetElement("FunctionArea") != null)
                {
                    functionAreaLayout = settingHeader.GetElement("FunctionArea") as Layout;
                    if (functionAreaLayout != null)
                    {
                        functionAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                        functionAreaLayout.LayoutParam.Padding.Right = OSDDefines.FUNCTIONAREA_PADDING_RIGHT;
                    }
                }
            }

            headerBg.Add(settingHeader);

            AppsLogger.Log("Current Countrycode :" + DeviceInfo.Instance.Countrycode, AppsLogger.LogLevel.LOG_ERROR);

            // For the CN country code no memory bar is built and no install/uninstall listener is
            // added. UpdateProgressBar also returns early for CN.
            if (DeviceInfo.Instance.Countrycode != "CN")
            {
                RenderMemoryLayout();
                EventMediator.On("EVENT_APP_INSTALL_UNINSTALL", UpdateProgressBar);
            }
            RenderSwitcherLayout();
            // Sets the initial title. The same method also handles later title-update and rotation
            // events.
            UpdateHeaderTitle(null);
            AppsLogger.Log("render header end", AppsLogger.LogLevel.LOG_ERROR);
            settingHeader.UpdateLayout();
            AddEventListener();
            return;
        }

        /// <summary>
        /// Returns true only when the local storage item EUUserCountData is a non-empty string.
        /// Storage is read again on every call, so the area width, the progress bar width, the
        /// button creation and the click handler each see the stored value at their own moment.
        /// </summary>
        private bool IsUserCountShown()
        {
            AppsLogger.Log("IsUserCountShown", AppsLogger.LogLevel.LOG_ERROR);

            string userCountData = (string)StoreLocalStorage.Instance.GetItem("EUUserCountData");
            AppsLogger.Log("userCountData = " + userCountData, AppsLogger.LogLevel.LOG_ERROR);

            if (!String.IsNullOrEmpty(userCountData))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs settingHeader. Adds a layout under the header's MainIcon element, sized to one
        /// button width by the icon height. RenderPreButton must run after it, with preBtnLayout as
        /// the parent.
        /// </summary>
        private void RenderPreLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (settingHeader != null)
            {
                preBtnLayout = new Layout(LayoutTypes.LinearHorizontal);
                preBtnLayout.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                preBtnLayout.LayoutParam.Align = Aligns.CenterLeft;
                preBtnLayout.BackgroundColor = Color.Transparent;
                preBtnLayout.Name = "SettingPreBtLayout";
                ((Layout)settingHeader.GetElement("MainIcon"))?.Add(preBtnLayout);
            }
        }

        /// <summary>
        /// parent is null when RenderPreLayout built nothing, and then no previous button is
        /// created. The name SettingView.Previous is the key that the shared button handlers switch
        /// on.
        /// </summary>
        private void RenderPreButton(Layout parent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (parent != null)
            {
                preButtonIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                preButtonIcon.Name = "SettingView.Previous";
                preButtonIcon.Focusable = true;
                preButtonIcon.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                preButtonIcon.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg";
                preButtonIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preButtonIcon.PointingBehavior = PointingBehaviorMode.Composite;
                    preButtonIcon.TouchEvent += OnBTTouchEvent;
                }
                preButtonIcon.FocusGained += OnBtFocusGained;
                preButtonIcon.FocusLost += OnBtFocusLost;
                preButtonIcon.KeyEvent += OnBtKeyEvent;
                parent.Add(preButtonIcon);
                parent.UpdateLayout();
            }
        }

        /// <summary>
        /// Clears the same three mediator handlers before adding them, so repeated calls start from
        /// no earlier registration of them. The vconf app-change notification is registered only
        /// here.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();
            EventMediator.On("EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP", OnActionsWhileNoApps);
            EventMediator.On("EVENT_ROTATION_CHANGED", RotateChangeEvent);
            EventMediator.On("EVENT_SETTING_UPDATE_TITLE", UpdateHeaderTitle);
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnUsbAppChange, null);
        }

        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP", OnActionsWhileNoApps);
            EventMediator.Remove("EVENT_ROTATION_CHANGED", RotateChangeEvent);
            EventMediator.Remove("EVENT_SETTING_UPDATE_TITLE", UpdateHeaderTitle);
        }

        /// <summary>
        /// vconf callback for the app-change key. It recomputes whether update-all is enabled and
        /// ignores the pointer arguments.
        /// </summary>
        private void OnUsbAppChange(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            SetUpdateAllStatus();
        }

        /// <summary>
        /// Does nothing while lockSwitchTextTile is null. Otherwise it rebuilds the lock tile text
        /// from the current age-lock value. The switch's Checked is written only when it differs
        /// from GetAgeLockStatus.
        /// </summary>
        private void OnAgeLockStatusChange(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (lockSwitchTextTile != null)
            {
                lockSwitchTextTile.MainText = StoreResources.GetText("SID_LOCK_KR_HOTEL") + " " + StoreResources.GetText("TV_SID_NON_APPS_PANEL") + " : " + GetAgeLockText();
                if (lockSwitcher != null && lockSwitcher.Checked != GetAgeLockStatus())
                {
                    lockSwitcher.Checked = GetAgeLockStatus();
                }
            }
        }

        /// <summary>
        /// The memory layout takes the ComponentArea's current size, which RenderHeader has already
        /// widened for the extra buttons. The progress bar is added first, then the close button,
        /// then the user-count button. ItemGap is set only when one of those buttons follows, so a
        /// bar on its own has no gap.
        /// </summary>
        private void RenderMemoryLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if ((settingHeader != null) && (settingHeader.ComponentArea != null))
            {
                memoryLayout = new Layout(LayoutTypes.LinearHorizontal);
                memoryLayout.UnitSizeWidth = settingHeader.ComponentArea.UnitSizeWidth;
                memoryLayout.UnitSizeHeight = settingHeader.ComponentArea.UnitSizeHeight;
                memoryLayout.LayoutParam.Align = Aligns.TopLeft;
                memoryLayout.LayoutParam.Padding.Top = OSDDefines.SETTING_HEADER_MEMORY_LAYOUT_PADDING_TOP;
                memoryLayout.BackgroundColor = Color.Transparent;
                memoryLayout.Name = "MemoryLayout";
                settingHeader.ComponentArea.Add(memoryLayout);

                RenderProgressBar();

                if (CommonStatusFunction.IsTouchSupport()
                    && !CommonStatusFunction.IsFlipProduct())
                {
                    memoryLayout.LayoutParam.ItemGap = OSDDefines.MAIN_HEADER_BUTTON_GAP;
                    RenderCloseButton(memoryLayout);
                }

                if (IsUserCountShown())
                {
                    memoryLayout.LayoutParam.ItemGap = OSDDefines.MAIN_HEADER_BUTTON_GAP;
                    RenderUserCountButton(memoryLayout);
                }

                CommonFunctions.UpdateLayout(memoryLayout);
            }
        }

        /// <summary>
        /// When a button may sit beside the bar (touch device or stored user-count data), the bar
        /// keeps the base width and the extra area is left to the buttons. Otherwise it fills the
        /// memory layout. Values run from 0 to 100 to match the percentage computed in
        /// UpdateMemoryText. memoryLayout must exist first, because the bar is added to it and
        /// filled at once.
        /// </summary>
        private void RenderProgressBar()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            progressBar = new ProgressBarStack("C_ProgressBarStack_01");
            if (CommonStatusFunction.IsTouchSupport() || IsUserCountShown())
            {
                progressBar.UnitSizeWidth = OSDDefines.SETTING_COMPONENT_AREA_W;
            }
            else
            {
                progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            }

            progressBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            progressBar.BackgroundColor = Color.Transparent;
            progressBar.MinValue = 0;
            progressBar.MaxValue = 100;
            progressBar.Name = "SettingProgressBar";

            // The current and total text boxes of both rows get the same fixed width, so the value
            // columns line up.
            TextBox currentValue1Text = progressBar.GetElement("CurrentValue1") as TextBox;
            if (currentValue1Text != null)
            {
                currentValue1Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }
            TextBox totalValue1Text = progressBar.GetElement("TotalValue1") as TextBox;
            if (totalValue1Text != null)
            {
                totalValue1Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }
            TextBox currentValue2Text = progressBar.GetElement("CurrentValue2") as TextBox;
            if (currentValue2Text != null)
            {
                currentValue2Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }
            TextBox totalValue2Text = progressBar.GetElement("TotalValue2") as TextBox;
            if (totalValue2Text != null)
            {
                totalValue2Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }
            // The first row holds fixed labels. The second-row value texts are written by
            // UpdateMemoryText.
            progressBar.CurrentValue1Text =StoreResources.GetText("COM_SID_USED_KR_ING");
            progressBar.TotalValue1Text = StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER");
            memoryLayout.Add(progressBar);
            UpdateProgressBar(null);
        }

        /// <summary>
        /// Rebuilds the title after rotation because the Sero mode flag decides how
        /// UpdateHeaderTitle writes it.
        /// </summary>
        private void RotateChangeEvent(object para)
        {
            AppsLogger.Log("RotateChangeEvent IsSeroMode：" + DeviceInfo.Instance.IsSeroMode, AppsLogger.LogLevel.LOG_ERROR);
            UpdateHeaderTitle(null);
        }

        /// <summary>
        /// In develop mode on a non-LFD model, a develop-mode marker is appended to the settings
        /// title. In Sero mode the marker goes into the MainText element with markup enabled, so it
        /// is drawn at font size 32. Otherwise it is appended as plain text. Outside develop mode,
        /// or on LFD models, the title is only the settings text. settingHeader must already exist.
        /// </summary>
        private void UpdateHeaderTitle(object para)
        {
            AppsLogger.Log("[ DEVELOP MODE ]  Updating Title Text", AppsLogger.LogLevel.LOG_ERROR);
            if (CommonStatusFunction.IsDevelopMode() && !CommonStatusFunction.IsLFDModel())
            {
                if (DeviceInfo.Instance.IsSeroMode)
                {
                    TextBox mainText = settingHeader.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.EnableMarkup = true;
                        mainText.Text = StoreResources.GetText("COM_SID_SETTINGS") + "<font size = '32'>(DEVELOP MODE)</font>";
                        AppsLogger.Log("headerTitle:" + mainText.Text, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                else
                {
                    settingHeader.Text = StoreResources.GetText("COM_SID_SETTINGS") + "(DEVELOP MODE)";
                }
            }
            else
            {
                settingHeader.Text = StoreResources.GetText("COM_SID_SETTINGS");
            }
        }

        /// <summary>
        /// Handles EVENT_APP_INSTALL_UNINSTALL and is also called once from RenderProgressBar. It
        /// refreshes DeviceInfo's memory figures before formatting them, so the labels show the
        /// state after the install or uninstall.
        /// </summary>
        private void UpdateProgressBar(object para)
        {
            if (DeviceInfo.Instance.Countrycode == "CN")
            {
                AppsLogger.Log("It's chinaTV, no need update memory info.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            DeviceInfo.Instance.UpdateMemoryInfo();
            UpdateMemoryText();
        }

        /// <summary>
        /// Does nothing without a progress bar. The bar value is the used share in percent,
        /// truncated by the int cast: used 3 of total 8 gives 300 / 8, kept as 37. The available
        /// label is the formatted size followed by its own percent, so available 5 of 8 gives
        /// "&lt;size&gt;(62%)". CurrentValue and the used text are written on every call. The
        /// available text and the relayout are applied only when the text differs from
        /// availableMemoryText.
        /// </summary>
        public void UpdateMemoryText()
        {
            if (progressBar != null)
            {
                // current
                progressBar.CurrentValue = (int)(DeviceInfo.Instance.UsedMemory * 100 / DeviceInfo.Instance.TotalMemory);
                progressBar.CurrentValue2Text = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());

                // total
                StringBuilder sb = new StringBuilder(ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString()));
                sb.Append("(").Append((int)(DeviceInfo.Instance.AvailableMemory * 100 / DeviceInfo.Instance.TotalMemory)).Append("%)");
                string newAvailableMemoryText = sb.ToString();

                if (String.IsNullOrEmpty(availableMemoryText) ||
                    !availableMemoryText.Equals(newAvailableMemoryText))
                {
                    AppsLogger.Log("update available memory text.", AppsLogger.LogLevel.LOG_ERROR);
                    progressBar.TotalValue2Text = newAvailableMemoryText;
                    availableMemoryText = newAvailableMemoryText;
                    this.progressBar.UpdateLayout();
                }
                else
                {
                    AppsLogger.Log("current available memory text is same as before, no need update.", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
        }

        /// <summary>
        /// Built only on touch devices that are not flip products (see RenderMemoryLayout), so the
        /// touch handler is added without a further check. The Name SettingView.Close is the key
        /// the shared touch, key and focus handlers switch on, so renaming it changes their
        /// behaviour.
        /// </summary>
        private void RenderCloseButton(Layout parent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (parent != null)
            {
                closeButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                closeButton.Name = "SettingView.Close";
                closeButton.Focusable = true;
                closeButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                closeButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg";
                closeButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                closeButton.PointingBehavior = PointingBehaviorMode.Composite;
                closeButton.TouchEvent += OnBTTouchEvent;
                closeButton.UpdateLayout();
                closeButton.FocusGained += OnBtFocusGained;
                closeButton.FocusLost += OnBtFocusLost;
                closeButton.KeyEvent += OnBtKeyEvent;
                parent.Add(closeButton);
            }
        }

        /// <summary>
        /// Built the same way as the close button, under the name SettingView.UserCount. Its icon
        /// fills the whole button size, and OnBtFocusGained gives it no tooltip.
        /// </summary>
        private void RenderUserCountButton(Layout parent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (parent != null)
            {
                userCountButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                userCountButton.Name = "SettingView.UserCount";
                userCountButton.Focusable = true;
                userCountButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                userCountButton.IconResourceURL = ResourceManager.GetImagePath() + "apps_ic_info.svg";
                userCountButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                userCountButton.PointingBehavior = PointingBehaviorMode.Composite;
                userCountButton.TouchEvent += OnBTTouchEvent;
                userCountButton.UpdateLayout();
                userCountButton.FocusGained += OnBtFocusGained;
                userCountButton.FocusLost += OnBtFocusLost;
                userCountButton.KeyEvent += OnBtKeyEvent;
                parent.Add(userCountButton);
            }
        }

        /// <summary>
        /// Shared by the close, user-count and previous buttons. Only the Up state of the first
        /// touch point acts and returns true; every other state returns false. Close and previous
        /// hide their tooltip before running their action. An Up on a button with an unlisted name
        /// still returns true.
        /// </summary>
        private bool OnBTTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(button.Name, AppsLogger.LogLevel.LOG_ERROR);
                switch (button.Name)
                {
                    case "SettingView.Close":
                        {
                            if (closeBtTooltip != null)
                            {
                                closeBtTooltip.Hide();
                            }
                            this.OnCloseButtonClicked();
                            break;
                        }
                    case "SettingView.UserCount":
                        {
                            this.OnUserCountButtonClicked();
                            break;
                        }
                    case "SettingView.Previous":
                        {
                            if (preBtTooltip != null)
                            {
                                preBtTooltip.Hide();
                            }
                            this.OnPreButtonClicked();
                            break;
                        }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lowers the header's MainHeaderLayout element again, undoing the RaiseToTop done in
        /// OnBtFocusGained.
        /// </summary>
        private void OnBtFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button)
            {
                return;
            }
            View mainLayout = settingHeader.GetElement("MainHeaderLayout") as View;
            mainLayout?.LowerToBottom();
        }

        /// <summary>
        /// On touch devices it first triggers EVENT_SETTING_OPTION_HIDE. The tooltips for close and
        /// previous are created, attached and shown only on first focus; later focuses reuse them.
        /// The close tooltip's arrow side flips with DeviceInfo.IsReversed, while the previous
        /// tooltip always uses the Top position. With TTS on, the tooltip label is spoken. For the
        /// user-count button the label stays empty.
        /// </summary>
        private void OnBtFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button)
            {
                return;
            }

            if (CommonStatusFunction.IsTouchSupport())
            {
                EventMediator.Trigger("EVENT_SETTING_OPTION_HIDE", null);
            }

            View mainLayout = settingHeader.GetElement("MainHeaderLayout") as View;
            mainLayout?.RaiseToTop();

            string label = "";
            if (button.Name == "SettingView.Close")
            {
                if (closeBtTooltip == null)
                {
                    closeBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                    closeButton.AttachTooltip(closeBtTooltip, DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.Left : Tooltip.ArrowImagePosition.Right);
                    closeButton.UpdateLayout();
                    closeBtTooltip.Show();
                }
                label = closeBtTooltip?.Label;
            }
            else if (button.Name == "SettingView.Previous")
            {
                if (preBtTooltip == null)
                {
                    preBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                    preButtonIcon.AttachTooltip(preBtTooltip, Tooltip.ArrowImagePosition.Top);
                    preButtonIcon.UpdateLayout();
                    preBtTooltip.Show();
                }
                label = preBtTooltip?.Label;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(label, false);
            }
        }

        /// <summary>
        /// Maps an execute on the close or previous button to its click handler. Any other name,
        /// including the user-count button, is ignored.
        /// </summary>
        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("sender :" + sender, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button) { return; }
            AppsLogger.Log("button.Name = " + button.Name, AppsLogger.LogLevel.LOG_ERROR);
            switch (button.Name)
            {
                case "SettingView.Close":
                    {
                        this.OnCloseButtonClicked();
                        break;
                    }
                case "SettingView.Previous":
                    {
                        this.OnPreButtonClicked();
                        break;
                    }
            }
        }

        /// <summary>
        /// Buttons act on the release of Return (state Up), whereas the text tiles in OnKeyEvent
        /// act on the press. Every Return release returns true, even for an unlisted name; other
        /// keys return false.
        /// </summary>
        private bool OnBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = source as ButtonBasicIcon;

            if (null == button) { return false; }

            if (e.Key.KeyPressedName == "Return" && (e.Key.State == Key.StateType.Up))
            {
                switch (button.Name)
                {
                    case "SettingView.Close":
                        {
                            this.OnCloseButtonClicked();
                            break;
                        }
                    case "SettingView.Previous":
                        {
                            this.OnPreButtonClicked();
                            break;
                        }
                    case "SettingView.UserCount":
                        {
                            this.OnUserCountButtonClicked();
                            break;
                        }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks PopupController for a message box of the exit-app type. This class does not exit by
        /// itself.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData data = new JsonData();
            data["msgBoxType"] = (int)CommonDefines.MsgBoxType.TYPE_EXIT_APP;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data);
        }

        /// <summary>
        /// Re-checks the stored user-count data, so if it was cleared since rendering, the click
        /// opens nothing.
        /// </summary>
        private void OnUserCountButtonClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (IsUserCountShown())
            {
                AppsLogger.Log("Need show popup of EU UserCount", AppsLogger.LogLevel.LOG_ERROR);
                PopupController.ShowPopup(CommonDefines.PopupType.SettingUserCountPopup);
            }
        }

        /// <summary>
        /// When the router holds exactly one entry there is nothing to go back to, so the button
        /// leaves this screen instead. On the SDK emulator the header is destroyed and
        /// EVENT_EXIT_APP is triggered. Otherwise it navigates to MainView under the root parent.
        /// With any other count, 0 or more than 1, it goes back one step.
        /// </summary>
        private void OnPreButtonClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (Router.GetInstance().GetListCount() == 1)
            {
                AppsLogger.Log("deeplink detail -> exit:", AppsLogger.LogLevel.LOG_ERROR);
                if (CommonStatusFunction.IsSDKEmulator())
                {
                    DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP", null);
                    return;
                }
                ViewInfo info = new ViewInfo();
                info.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
                Router.GetInstance().Navigate("MainView", info);
                return;
            }

            Router.GetInstance().Back();
        }

        /// <summary>
        /// Needs functionAreaLayout from RenderHeader. The tiles are not built here but in
        /// OnRelayout, when switchBgLayout already has the laid-out height that their
        /// MaximumUnitSize reads.
        /// </summary>
        private void RenderSwitcherLayout()
        {
            if ((null != settingHeader) && (null != functionAreaLayout))
            {
                AppsLogger.Log("settingHeader.FunctionArea.height: " + settingHeader.FunctionArea?.UnitSizeHeight, AppsLogger.LogLevel.LOG_ERROR);
                switchBgLayout = new Layout(LayoutTypes.Flex);
                switchBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                switchBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                switchBgLayout.LayoutParam.Align = Aligns.CenterRight;
                switchBgLayout.LayoutParam.Rearrange = RearrangeRules.ColumnFixed;
                switchBgLayout.LayoutParam.ItemGap = OSDDefines.SETTING_SWITCH_LAYOUT_ITEM_GAP;
                switchBgLayout.Relayout += OnRelayout;
                switchBgLayout.Name = "switchBgLayout";
                functionAreaLayout.Add(switchBgLayout);
                settingHeader.UpdateLayout();
            }
        }

        void OnRelayout(object sender, EventArgs e)
        {
            if (null != switchBgLayout)
            {
                AppsLogger.Log("switchBgLayout.UnitSizeWidth:" + switchBgLayout.UnitSizeWidth, AppsLogger.LogLevel.LOG_ERROR);
                if (bAutoUpgradeSupport)
                {
                    RenderUpdateAllTextTile();
                }
                if (DeviceInfo.Instance.Countrycode == "US")
                {
                    RendercopyRightTextTile();
                }
                if (bAutoUpgradeSupport)
                {
                    RenderSwitchTile();

                    RenderSwitcher();
                }
                CommonFunctions.UpdateLayout(switchBgLayout);
            }
        }

        /// <summary>
        /// Builds the age-lock tile once. Its text is two resource strings followed by the on/off
        /// text from GetAgeLockText. The main text is the tile width minus SETTING_SWITCHER_W wide,
        /// leaving the component area for the switch that RenderLockSwitcher adds, so this method
        /// must run first.
        /// </summary>
        void RenderLockSwitcherTile()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == lockSwitchTextTile)
            {
                lockSwitchTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                lockSwitchTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                lockSwitchTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_TEXTTILE_WIDTH, this.switchBgLayout.UnitSizeHeight);
                lockSwitchTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                lockSwitchTextTile.Name = "SettingView.LockSwitch";
                string ageLockText = GetAgeLockText();
                lockSwitchTextTile.MainText = StoreResources.GetText("SID_LOCK_KR_HOTEL") + " " + StoreResources.GetText("TV_SID_NON_APPS_PANEL") + " : " + ageLockText;
                lockSwitchTextTile.ComponentAreaUnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_W + 2, OSDDefines.SETTING_SWITCHER_W);

                ImageBox mainImage = lockSwitchTextTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.Hide();
                }
                TextBox subText1 = lockSwitchTextTile.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }
                TextBox mainText = lockSwitchTextTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSizeWidth = OSDDefines.SETTING_TEXTTILE_WIDTH - OSDDefines.SETTING_SWITCHER_W;
                }
                lockSwitchTextTile.Focusable = true;
                lockSwitchTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                lockSwitchTextTile.FocusGained += OnFocusGained;
                lockSwitchTextTile.FocusLost += OnFocusLost;
                lockSwitchTextTile.KeyEvent += OnKeyEvent;
                lockSwitchTextTile.Execute += OnTouchEvent;
                lockSwitchTextTile.UpdateLayout();
                switchBgLayout.Add(lockSwitchTextTile);
            }
        }

        /// <summary>
        /// Wraps the switch in its own left-aligned layout of switch size and adds it to
        /// lockSwitchTextTile's ComponentArea element, so that tile must already exist. The initial
        /// state comes from GetAgeLockStatus, and OnLockStateChangeEvent only logs later changes.
        /// </summary>
        void RenderLockSwitcher()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == lockSwitcher)
            {
                lockSwitcher = new Switch("C_Switch_01");
                lockSwitcher.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                lockSwitcher.Name = "LockSwitcher";
                lockSwitcher.Checked = GetAgeLockStatus();
                lockSwitcher.StateChangeEvent += OnLockStateChangeEvent;
                Layout lockSwitcherBg = new Layout(LayoutTypes.LinearHorizontal);
                lockSwitcherBg.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                lockSwitcherBg.LayoutParam.Align = Aligns.CenterLeft;
                lockSwitcherBg.Name = "LockSwitcherBg";

                lockSwitcherBg.Add(lockSwitcher);
                CommonFunctions.UpdateLayout(lockSwitcherBg);
                ((Layout)lockSwitchTextTile.GetElement("ComponentArea")).Add(lockSwitcherBg);
            }
        }

        /// <summary>
        /// Reads the age-lock vconf string. Null, empty or exactly "OFF" mean off, and any other
        /// value means on. A read that throws is logged and reported as off.
        /// </summary>
        private bool GetAgeLockStatus()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool ageLockStatus = false;
            try
            {
                var status = VconfWrapper.GetString(CommonDefines.DB_AGE_LOCK);
                if (status == "" || String.IsNullOrEmpty(status) || status == "OFF")
                {
                    ageLockStatus = false;
                }
                else
                {
                    ageLockStatus = true;
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            return ageLockStatus;
        }

        /// <summary>
        /// Uses the same mapping as GetAgeLockStatus but returns localized on/off text. If the
        /// vconf read throws, the off text set before the try is returned.
        /// </summary>
        private string GetAgeLockText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string ageLockText = StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            try
            {
                ageLockText = VconfWrapper.GetString(CommonDefines.DB_AGE_LOCK);
                if (ageLockText == "" || String.IsNullOrEmpty(ageLockText) || ageLockText == "OFF")
                {
                    ageLockText = StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                }
                else
                {
                    ageLockText = StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception :" + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            return ageLockText;
        }

        /// <summary>
        /// Builds the update-all tile once. SetUpdateAllStatus runs before the tile is added, so
        /// the tile starts with the right Disabled value. Exceptions during construction are logged
        /// and not rethrown.
        /// </summary>
        void RenderUpdateAllTextTile()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                if (updateAllTextTile == null)
                {
                    updateAllTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                    updateAllTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                    updateAllTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_UPDATEALL_TT_W, switchBgLayout.UnitSizeHeight);
                    updateAllTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    updateAllTextTile.Name = "SettingView.UpdateAll";

                    updateAllTextTile.MainText = StoreResources.GetText("TV_SID_UPDATE_ALL");

                    ImageBox mainImage = updateAllTextTile.GetElement("MainImage") as ImageBox;
                    if (mainImage != null)
                    {
                        mainImage.Hide();
                    }
                    TextBox subText1 = updateAllTextTile.GetElement("SubText1") as TextBox;
                    if (subText1 != null)
                    {
                        subText1.Hide();
                    }
                    TextBox mainText = updateAllTextTile.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.UnitSizeWidth = OSDDefines.SETTING_UPDATEALL_TT_W;
                    }
                    updateAllTextTile.Focusable = true;
                    updateAllTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                    updateAllTextTile.FocusGained += OnFocusGained;
                    updateAllTextTile.FocusLost += OnFocusLost;
                    updateAllTextTile.KeyEvent += OnKeyEvent;
                    updateAllTextTile.Execute += OnTouchEvent;
                    this.SetUpdateAllStatus();
                    updateAllTextTile.UpdateLayout();
                    switchBgLayout.Add(updateAllTextTile);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("RenderUpdateAllTextTile Exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Built only for the US country code (see OnRelayout). Its main text takes the full
        /// maximum tile width because no switch sits inside this tile.
        /// </summary>
        void RendercopyRightTextTile()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == copyRightTextTile)
            {
                copyRightTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                copyRightTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                copyRightTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_COPYRIGHT_TT_W, this.switchBgLayout.UnitSizeHeight);
                copyRightTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                copyRightTextTile.Name = "SettingView.CopyRight";
                copyRightTextTile.MainText = StoreResources.GetText("TV_SID_COPYRIGHT");
                ImageBox mainImage = copyRightTextTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.Hide();
                }
                TextBox subText1 = copyRightTextTile.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }
                TextBox mainText = copyRightTextTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSizeWidth = OSDDefines.SETTING_COPYRIGHT_TT_W;
                }
                copyRightTextTile.Focusable = true;
                copyRightTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                copyRightTextTile.FocusGained += OnFocusGained;
                copyRightTextTile.FocusLost += OnFocusLost;
                copyRightTextTile.KeyEvent += OnKeyEvent;
                copyRightTextTile.Execute += OnTouchEvent;
                copyRightTextTile.UpdateLayout();
                switchBgLayout.Add(copyRightTextTile);
            }
        }

        /// <summary>
        /// The label reads "&lt;auto update&gt; : &lt;on or off&gt;", taken from isAutoUpdateOn at
        /// creation; OnStateChangeEvent rewrites it later. The main text is the tile width minus
        /// the switch width because RenderSwitcher puts the switch into the tile's ComponentArea.
        /// </summary>
        void RenderSwitchTile()
        {
            if (null == switchTextTile)
            {
                this.switchTextStr = isAutoUpdateOn ? (StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID")) :
                                                      (StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID"));
                switchTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                switchTextTile.Name = "SettingView.AutoUpdate";
                switchTextTile.MainText = switchTextStr;

                switchTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                switchTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_TEXTTILE_WIDTH, this.switchBgLayout.UnitSizeHeight);
                switchTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                switchTextTile.ComponentAreaUnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_W + 2, OSDDefines.SETTING_SWITCHER_W);

                ImageBox mainImage = switchTextTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.Hide();
                }
                TextBox subText1 = switchTextTile.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }
                TextBox mainText = switchTextTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSizeWidth = OSDDefines.SETTING_TEXTTILE_WIDTH - OSDDefines.SETTING_SWITCHER_W;
                }
                switchTextTile.Focusable = true;
                switchTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                switchTextTile.FocusGained += OnFocusGained;
                switchTextTile.FocusLost += OnFocusLost;
                switchTextTile.KeyEvent += OnKeyEvent;
                switchTextTile.Execute += OnTouchEvent;

                switchTextTile.UpdateLayout();
                switchBgLayout.Add(switchTextTile);
            }
        }

        /// <summary>
        /// The local layout named switchBgLayout is a separate wrapper, not the field of the same
        /// name. It holds only this switch and goes into switchTextTile's ComponentArea, so
        /// switchTextTile must exist. The initial Checked value is isAutoUpdateOn.
        /// </summary>
        void RenderSwitcher()
        {
            AppsLogger.Log("Renderswitcher", AppsLogger.LogLevel.LOG_ERROR);
            if (null == switcher)
            {
                switcher = new Switch("C_Switch_01");
                switcher.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                switcher.Name = "Switcher";
                switcher.Checked = isAutoUpdateOn ? true : false;
                switcher.StateChangeEvent += OnStateChangeEvent;
                Layout switchBgLayout = new Layout(LayoutTypes.LinearHorizontal);
                switchBgLayout.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                switchBgLayout.LayoutParam.Align = Aligns.CenterLeft;
                switchBgLayout.Name = "SwitchBgLayout";

                switchBgLayout.Add(switcher);
                CommonFunctions.UpdateLayout(switchBgLayout);
                ((Layout)switchTextTile.GetElement("ComponentArea")).Add(switchBgLayout);
            }
        }

        /// <summary>
        /// Every auto-update change ends up here. The new state is stored in isAutoUpdateOn, shown
        /// in the tile text and written to the vconf key that RenderView reads. It is then spoken
        /// and used to re-evaluate update-all. Example: switching auto-update off while one app
        /// needs an update enables the update-all tile.
        /// </summary>
        private void OnStateChangeEvent(object sender, Switch.StateChangeEventArgs e)
        {
            AppsLogger.Log("state:" + e.CheckState, AppsLogger.LogLevel.LOG_ERROR);
            isAutoUpdateOn = e.CheckState;
            if (isAutoUpdateOn)
            {
                this.switchTextTile.MainText = StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID");
                VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, true);
            }
            else
            {
                this.switchTextTile.MainText = StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
            }
            this.PlayVoiceGuide();
            this.SetUpdateAllStatus();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            TextTileSingleLine textTile = sender as TextTileSingleLine;
            if (null == textTile)
            {
                return;
            }

            if (CommonStatusFunction.IsTouchSupport())
            {
                EventMediator.Trigger("EVENT_SETTING_OPTION_HIDE", null);
            }

            textTile.RaiseToTop();
            switch (textTile.Name)
            {
                case "SettingView.UpdateAll":
                    this.PlayVoiceGuide(textTile, StoreResources.GetText("TV_SID_UPDATE_ALL"));
                    break;
                case "SettingView.CopyRight":
                    this.PlayVoiceGuide(textTile, StoreResources.GetText("TV_SID_COPYRIGHT"));
                    break;
                case "SettingView.AutoUpdate":
                    this.PlayVoiceGuide();
                    break;
                case "SettingView.LockSwitch":
                    this.PlayVoiceGuide(textTile, textTile.MainText);
                    break;
            }
        }

        /// <summary>
        /// Speaks "&lt;btStr&gt; &lt;button word&gt;", with ",&lt;disabled word&gt;" appended for a
        /// disabled tile, so a greyed update-all tile is announced as disabled. Nothing is spoken
        /// when TTS is off or the tile is null.
        /// </summary>
        private void PlayVoiceGuide(TextTileSingleLine textTile, string btStr)
        {
            AppsLogger.Log("textTile.Name :" + textTile?.Name, AppsLogger.LogLevel.LOG_ERROR);
            if (!DeviceInfo.Instance.TTSOn || textTile == null)
            {
                AppsLogger.Log("TTS is off or textTile is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            StringBuilder sb = new StringBuilder();

            sb.Append(btStr).Append(" ").Append(StoreResources.GetText("TV_SID_BUTTON"));
            if (textTile.Disabled)
            {
                sb.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
            }
            VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
        }

        /// <summary>
        /// Speaks "&lt;auto update&gt; &lt;button word&gt;, &lt;on or off&gt;" based on
        /// isAutoUpdateOn. It must therefore run after that field has been updated, as it does in
        /// OnStateChangeEvent.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder sb = new StringBuilder(StoreResources.GetText("COM_AUTO_UPDATE"));
                sb.Append(" ").Append(StoreResources.GetText("TV_SID_BUTTON")).Append(", ");
                sb.Append(
                    isAutoUpdateOn ? StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID") :
                                     StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID"));
                VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
            }
        }

        /// <summary>
        /// Recognizes the four tile names but takes no action for any of them.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            TextTileSingleLine textTile = sender as TextTileSingleLine;

            if (null == textTile)
            {
                return;
            }
            switch (textTile.Name)
            {
                case "SettingView.CopyRight":
                    break;
                case "SettingView.AutoUpdate":
                    break;
                case "SettingView.UpdateAll":
                    break;
                case "SettingView.LockSwitch":
                    break;
            }

        }

        /// <summary>
        /// An Execute from touch or selection takes the same OnTextTileClick path as the Return
        /// key.
        /// </summary>
        private void OnTouchEvent(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            OnTextTileClick(sender);
        }

        /// <summary>
        /// Acts on the press (state Down) of Return and consumes it. Other keys and the release
        /// return false.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);

            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "Return"))
            {
                OnTextTileClick(source);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Increments a click counter in local storage, saves it and returns the new value. No
        /// stored value gives 1; a stored "4" gives 5 and stores "5". The stored text must parse as
        /// an int.
        /// </summary>
        private int GetUpdateAllClickCnt()
        {
            string jsonString = (string)StoreLocalStorage.Instance.GetItem("updateAllClickCnt");
            AppsLogger.Log("updateAllClickCnt : " + jsonString, AppsLogger.LogLevel.LOG_ERROR);
            int cnt = String.IsNullOrEmpty(jsonString) ? 1 : int.Parse(jsonString, CultureInfo.InvariantCulture) + 1;
            StoreLocalStorage.Instance.SetItem("updateAllClickCnt", cnt.ToString());
            AppsLogger.Log("cnt : " + cnt, AppsLogger.LogLevel.LOG_ERROR);
            return cnt;
        }

        /// <summary>
        /// Uses the same counter scheme under its own key, parsing with the installed UI culture.
        /// </summary>
        private int GetCopyrightClickCnt()
        {
            string jsonString = (string)StoreLocalStorage.Instance.GetItem("copyrightClickCnt");
            AppsLogger.Log("copyrightClickCnt : " + jsonString, AppsLogger.LogLevel.LOG_ERROR);
            int cnt = String.IsNullOrEmpty(jsonString) ? 1 : int.Parse(jsonString, CultureInfo.InstalledUICulture) + 1;
            StoreLocalStorage.Instance.SetItem("copyrightClickCnt", cnt.ToString());
            AppsLogger.Log("cnt : " + cnt, AppsLogger.LogLevel.LOG_ERROR);
            return cnt;
        }

        private void OnTextTileClick(object source)
        {
            TextTileSingleLine textTile = source as TextTileSingleLine;
            if (null == textTile)
            {
                return;
            }
            AppsLogger.Log(textTile.Name, AppsLogger.LogLevel.LOG_ERROR);
            switch (textTile.Name)
            {
                case "SettingView.UpdateAll":
                    {
                        JsonData updateAllJson = new JsonData();
                        updateAllJson["count_updaleall"] = GetUpdateAllClickCnt().ToString();
                        updateAllJson["appver"] = CommonDefines.AppsVersion;
                        AppsKPILogger.AddEventLog("SETTINGUPDATEALL", updateAllJson);
                        OnUpdateAllClicked();
                        break;
                    }
                case "SettingView.CopyRight":
                    {
                        JsonData copyrightClickJson = new JsonData();
                        copyrightClickJson["count_copyright"] = GetCopyrightClickCnt().ToString();
                        copyrightClickJson["appver"] = CommonDefines.AppsVersion;
                        AppsKPILogger.AddEventLog("SETTINGCOPYRIGHT", copyrightClickJson);
                        OnCopyRightClicked();
                        break;
                    }
                case "SettingView.AutoUpdate":
                    OnAutoUpdateSwitchClicked();
                    break;
                case "SettingView.LockSwitch":
                    OnLockSwitchClicked();
                    break;
            }
        }

        /// <summary>
        /// While the tile is enabled, it walks the current app list. For each app the app DB marks
        /// as needing an update, it starts the update, restarts the interval timer and writes the
        /// vconf app-icon key with a JSON array holding only that app, so after the loop the key
        /// names the last app updated. A disabled tile shows a toast instead. An exception is
        /// logged and ends the loop.
        /// </summary>
        private void OnUpdateAllClicked()
        {
            try
            {
                AppsLogger.Log("updateAllTextTile.Disabled = " + updateAllTextTile.Disabled, AppsLogger.LogLevel.LOG_ERROR);
                if (updateAllTextTile.Disabled == false)
                {
                    AppsLogger.Log("In", AppsLogger.LogLevel.LOG_ERROR);
                    foreach (ListItemModel model in MyAppsCollection.Instance.GetDataList())
                    {
                        DownloadableApp app = pluginAppDB.GetDownloadableApp(model.Id);
                        if (app != null && app.IsNeedUpdate)
                        {
                            AppsLogger.Log("model.Id = " + model.Id + ", IsNeedLogin == true", AppsLogger.LogLevel.LOG_ERROR);
                            InstallWrapper.UpdateApp(model.Id);
                            // install success need some time, so we add time interval to avoid installing at the same time
                            AddTimeIntervalToUpdateAll(300);
                            JsonData json_1 = new JsonData
                            {
                                ["appIcon"] = "",
                                ["appId"] = (model.Id)
                            };
                            JsonData appIconsJson = new JsonData();
                            appIconsJson["UpdateApp"] = new JsonData();
                            appIconsJson["UpdateApp"].SetJsonType(JsonType.Array);
                            appIconsJson["UpdateApp"].Add(json_1);
                            VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, appIconsJson.ToString());
                        }
                    }
                    AppsLogger.Log("OnUpdateAllClicked End!", AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    ToastPopupView.Instance.ShowView(StoreResources.GetText("TV_SID_APPS_CAOCT_FUNCTION_UNAVAIL_APPS_DATE_UPDATING"), CommonDefines.ToastType.eDimUpdateAll);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnUpdateAllClicked fail . " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void OnInstallSuccess(object obj)
        {
            SetUpdateAllStatus();
        }

        /// <summary>
        /// Update-all is enabled only while auto-update is off and at least one app has an update
        /// pending. In every other case, including whenever auto-update is on, it is disabled.
        /// Calls that arrive before the tile is built are ignored.
        /// </summary>
        public void SetUpdateAllStatus()
        {
            if (updateAllTextTile == null)
            {
                AppsLogger.Log("updateAllTextTile is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (isAutoUpdateOn == false && CheckWhetherNeedUpdate() == true)
            {
                updateAllTextTile.Disabled = false;
                AppsLogger.Log("updateAllTextTile.Disabled = " + updateAllTextTile.Disabled, AppsLogger.LogLevel.LOG_ERROR);
            }
            else
            {
                updateAllTextTile.Disabled = true;
                AppsLogger.Log("updateAllTextTile.Disabled = " + updateAllTextTile.Disabled, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Returns true at the first app whose DB entry needs an update. An empty list, apps
        /// missing from the DB, or an exception all give false.
        /// </summary>
        private bool CheckWhetherNeedUpdate()
        {
            try
            {
                AppsLogger.Log("In", AppsLogger.LogLevel.LOG_ERROR);
                foreach (ListItemModel model in MyAppsCollection.Instance.GetDataList())
                {
                    DownloadableApp app = pluginAppDB.GetDownloadableApp(model.Id);
                    if (app != null && app.IsNeedUpdate)
                    {
                        AppsLogger.Log("model.Id = " + model.Id + ", IsNeedLogin == true", AppsLogger.LogLevel.LOG_ERROR);
                        return true;
                    }
                }
                AppsLogger.Log("CheckWhetherNeedUpdate End!", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("CheckWhetherNeedUpdate fail . " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return false;
        }

        /// <summary>
        /// Only logs the new lock switch state; it changes no setting.
        /// </summary>
        private void OnLockStateChangeEvent(object sender, Switch.StateChangeEventArgs e)
        {
            AppsLogger.Log("state:" + e.CheckState, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Toggles the switch by setting its Checked to the opposite of isAutoUpdateOn; the field
        /// itself is updated in OnStateChangeEvent. The KPI event then records isAutoUpdateOn as it
        /// stands after that assignment. ssostatus is "n" when the SSO login state is 0 and "y" for
        /// any other value.
        /// </summary>
        private void OnAutoUpdateSwitchClicked()
        {
            AppsLogger.Log("isAutoUpdateOn:" + isAutoUpdateOn, AppsLogger.LogLevel.LOG_ERROR);
            if (switcher == null)
            {
                return;
            }
            switcher.Checked = !isAutoUpdateOn;
            AppsLogger.Log("switcher.Checked:" + switcher.Checked, AppsLogger.LogLevel.LOG_ERROR);

            JsonData data = new JsonData();
            data["isautoupdate"] = isAutoUpdateOn ? "true" : "false";
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                data["ssostatus"] = "n";
            }
            else
            {
                data["ssostatus"] = "y";
            }
            AppsKPILogger.AddEventLog("SETTINGSAUTOUPDATE", data);
        }

        private void OnCopyRightClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            FluxViewEx viewInfo = new FluxViewEx();
            viewInfo.FocusWidget = copyRightTextTile;
            PopupController.ShowPopup(CommonDefines.PopupType.SettingCopyRightPopup, viewInfo);
        }

        private void OnLockSwitchClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (lockSwitchTextTile == null)
            {
                AppsLogger.Log("lockSwitchTextTile is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
        }

        private void OnActionsWhileNoApps(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (switchTextTile != null)
            {
                StoreFocusController.SetFocus(switchTextTile);
            }
            else if (copyRightTextTile != null)
            {
                StoreFocusController.SetFocus(copyRightTextTile);
            }
            else if (lockSwitchTextTile != null)
            {
                StoreFocusController.SetFocus(lockSwitchTextTile);
            }
            else if (updateAllTextTile != null)
            {
                StoreFocusController.SetFocus(updateAllTextTile);
            }
        }

        /// <summary>
        /// The single interval timer shared by AddTimeIntervalToUpdateAll, CreateTimer and
        /// RemoveTimer. It is null when no interval is running.
        /// </summary>
        Timer UpdateAllTimer = null;
        /// <summary>
        /// Each call discards the running timer and starts a new one of milliSec (default 300), so
        /// back-to-back calls keep only the latest one.
        /// </summary>
        public void AddTimeIntervalToUpdateAll(uint milliSec = 300)
        {
            RemoveTimer();
            CreateTimer(milliSec);
        }

        private void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec, AppsLogger.LogLevel.LOG_ERROR);
            RemoveTimer();
            UpdateAllTimer = new Timer(milliSec);
            UpdateAllTimer.Tick += TimerTick;
            UpdateAllTimer.Start();
        }

        /// <summary>
        /// Stops the timer, detaches TimerTick, disposes it and nulls the field. Does nothing when
        /// no timer exists.
        /// </summary>
        private void RemoveTimer()
        {
            if (UpdateAllTimer != null)
            {
                UpdateAllTimer.Stop();
                UpdateAllTimer.Tick -= TimerTick;
                UpdateAllTimer.Dispose();
                UpdateAllTimer = null;
            }
        }

        /// <summary>
        /// Disposes the timer on its first tick. Returning false also tells the NUI timer not to
        /// fire again, so each interval runs once.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("Add time interval to avoid installing at the same time", AppsLogger.LogLevel.LOG_ERROR);
            RemoveTimer();
            return false;
        }

    }

}
