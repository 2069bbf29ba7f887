/*
 * Builds a bottom popup on the shared popup parent: a transparent full-size linear layout is added
 * to that parent, a FLUX PopupBottom is added inside it, and the popup is filled from a
 * CommonPopupParam. Rendering happens in the constructor, so every parameter must be set before
 * the object is created. ShowView shows the background layer. HideView disposes both views and
 * clears their fields. The two views are public fields so callers can attach key and button
 * handlers after construction.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    class BasePopup
    {
        /// <summary>
        /// Created in RenderPopupComp and set to null once HideView has disposed it.
        /// </summary>
        public Tizen.TV.FLUX.Component.PopupBottom commonPopup;
        /// <summary>
        /// Holds commonPopup as its child; callers attach key handlers to it.
        /// </summary>
        public Layout bgView;
        private CommonPopupParam para;

        /// <summary>
        /// Each value doubles as the button count, because RenderPopupComp casts it straight into
        /// ButtonCount (TwoButton gives 2).
        /// </summary>
        public enum PopupStyle
        {
            OneButton = 1,
            TwoButton,
            ThreeButton
        }

        /// <summary>
        /// Zero-based button indices, passed as the index to SetButtonText and compared with
        /// clicked indices.
        /// </summary>
        public enum FocusedButton
        {
            FirstButton = 0, //ok button
            SecondButton = 1, // cancel button
            ThirdButton = 2 //other button
        }
        public class CommonPopupParam
        {
            public PopupStyle msgStyle;
            public string title;
            public string contentText;
            public string button1Text;
            public string button2Text;
            public string button3Text;
            /// <summary>
            /// Only logged here; CommonPopupEx applies it to FocusedButtonIndex after construction.
            /// </summary>
            public int defaultfocus = (int)FocusedButton.FirstButton;

            /// <summary>
            /// Null button texts are skipped when rendering, so a default object sets only the
            /// first button's label.
            /// </summary>
            public CommonPopupParam()
            {
                title = "Information";
                button1Text = "test";
                button2Text = null;
                button3Text = null;
            }
        }
        public BasePopup(CommonPopupParam popupParam)
        {
            LaunchPluginLogger.Log("IN");
            this.para = popupParam;

            // Builds the views at once, so para must be non-null and complete when passed in.
            RenderPopupView();
        }

        private void RenderPopupView()
        {
            LaunchPluginLogger.Log();

            // The background must exist first, because RenderPopupComp adds the popup into bgView.
            RenderBgView();
            RenderPopupComp();
            // Lays the parent out and raises it above other content so the new popup is visible.
            LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
            LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
            LaunchPluginLogger.Log("end");
        }

        /// <summary>
        /// Removes, hides and disposes the popup before the background. bgView is disposed and
        /// nulled only when it still has a parent. Any exception is logged and swallowed.
        /// </summary>
        private void Dispose()
        {
            LaunchPluginLogger.Log();

            try
            {
                if (  bgView != null)
                {
                    if (commonPopup != null)
                    {
                        if (commonPopup.GetParent() != null)
                        {
                            commonPopup.GetParent().Remove(commonPopup);
                        }
                        commonPopup.Hide();
                        commonPopup.Dispose();
                        commonPopup = null;
                    }

                    if (bgView.GetParent() != null)
                    {
                        bgView.GetParent().Remove(bgView);
                        bgView.Hide();
                        bgView.Dispose();
                        bgView = null;
                    }

                }
                LaunchPluginLogger.Log("END");
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("exception e = " + e.Message);
            }
        }

        public void ShowView()
        {
            if (bgView != null)
            {
                bgView.Show();
            }
        }

        /// <summary>
        /// After this the views are disposed, so this instance cannot be shown again.
        /// </summary>
        public void HideView()
        {
            LaunchPluginLogger.Log();
            Dispose();
            LaunchPluginLogger.Log(" end!");
        }

        private void RenderBgView()
        {
            LaunchPluginLogger.Log();

            // Fills the parent with a transparent layer, so only the popup itself is visible.
            bgView = new Layout(LayoutTypes.LayoutLinear);
            // Initial setting to fill parent size to core wgt size
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgView.LayoutParam.Align = Aligns.Center;
            bgView.Name = "launchPluginPopupBg";
            bgView.BackgroundColor = Color.Transparent;

            LaunchPluginCommonUtils.GetPopupParent().Add(bgView);
        }

        private void RenderPopupComp()
        {
            LaunchPluginLogger.Log();

            commonPopup = new Tizen.TV.FLUX.Component.PopupBottom("P_PopupBasicBottom_01");
            commonPopup.UnitSize = new Tizen.TV.FLUX.UnitSize(
                LaunchPluginOSDDefines.COMMON_POPUP_W,
                LaunchPluginOSDDefines.POPUP_BASIC_BOTTOM_COMMON_H
            );
            commonPopup.Name = "MessageBoxPopup";

            bgView.Add(commonPopup);
            LaunchPluginLogger.Log("this.para : " + this.para.ToString());
            LaunchPluginLogger.Log("this.para.title : " + this.para.title);
            commonPopup.TitleText = this.para.title;
            commonPopup.MessageText = this.para.contentText;
            // Casts the style to a count, for example ThreeButton gives 3 buttons.
            commonPopup.ButtonCount = (int)this.para.msgStyle;

            // A null or empty text leaves that button's label unset, so only supplied labels are
            // applied.
            if (this.para.button1Text != null && this.para.button1Text.Length > 0)
            {
                LaunchPluginLogger.Log("button1Text:" + this.para.button1Text);
                commonPopup.SetButtonText((int)FocusedButton.FirstButton, this.para.button1Text);
            }
            if (this.para.button2Text != null && this.para.button2Text.Length > 0)
            {
                LaunchPluginLogger.Log("button2Text:" + this.para.button2Text);
                commonPopup.SetButtonText((int)FocusedButton.SecondButton, this.para.button2Text);
            }
            if (this.para.button3Text != null && this.para.button3Text.Length > 0)
            {
                LaunchPluginLogger.Log("button3Text:" + this.para.button3Text);
                commonPopup.SetButtonText((int)FocusedButton.ThirdButton, this.para.button3Text);
            }
            LaunchPluginLogger.Log(" FocusedButtonIndex :" + this.para.defaultfocus.ToString());

            commonPopup.UpdateLayout();
        }

    }
}
