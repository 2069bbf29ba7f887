/*
 * Shows a no-result message over a background and sets a time limit after which the whole search
 * exits. The text box sits in a full-width background strip inside a root layout that has its own
 * image and padding. Each UpdateLayout either starts a timeout of
 * CommonDefine.PARTIAL_DEFAULT_TIMEOUT milliseconds or sets the interval again on the pending
 * timer. When the timer ticks, it is released and COMMONSEARCH_EXIT is triggered. ResetText speaks
 * the message as the full no-result view does, and an explicit Dispose stops the timer before
 * releasing the views.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using System.Linq;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// SearchNoResult for displaying no result yet
    /// </summary>
    internal class SearchNoResultPartial : Tizen.TV.FLUX.Component.Component
    {
        private static readonly int TEXT_H = 20; // default
        private static readonly int TEXT_W = 119; // default
        private Layout rootLayout;
        private Layout bgLayout;
        private TextBox text;
        /// <summary>
        /// Pending exit timer. It is null until the first UpdateLayout, and null again after it
        /// ticks or the component is disposed.
        /// </summary>
        private Tizen.NUI.Timer partialTimeoutTimer;

        /// <summary>
        /// Constructs a new SearchNoResultPartial instance with the specified arguments.
        /// </summary>
        public SearchNoResultPartial()
        {
            SearchLogger.Log("---start---");
            rootLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "noResultSLayout"
            };
            // Content hangs from the top, with a top padding of 39 and a side padding of 5.
            rootLayout.LayoutParam.Align = Aligns.TOPCENTER;
            rootLayout.LayoutParam.Padding.Top = 39;
            rootLayout.LayoutParam.Padding.Left = 5;
            rootLayout.LayoutParam.Padding.Right = 5;
            rootLayout.BackgroundImage = ResourceManager.GetSearchPartialBaseBG();
            this.Add(rootLayout);

            bgLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "noResultBgLayout",
                UnitSizeHeight = 24,
            };
            // The strip spans the root's width and takes its height from the text box.
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            bgLayout.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            bgLayout.BackgroundImage = ResourceManager.GetSearchPartialBG();
            rootLayout.Add(bgLayout);

            text = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "noResultText",
                UnitSizeWidth = TEXT_W,
                UnitSizeHeight = TEXT_H,
                MultiLine = true,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                OverflowOption = TextBoxOverFlow.MarqueeForever,
            };
            bgLayout.Add(text);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// update layout when change language
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            // Only one timer exists at a time; later calls set its interval again instead of
            // adding another.
            if (partialTimeoutTimer == null)
            {
                SearchLogger.Log("create partialTimeoutTimer for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms");
                partialTimeoutTimer = new Tizen.NUI.Timer(CommonDefine.PARTIAL_DEFAULT_TIMEOUT);
                partialTimeoutTimer.Tick += PartialTimeoutTimerTick;
                partialTimeoutTimer.Start();
            }
            else
            {
                SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms");
                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }
            // Sizing happens on every call, after the timer is armed.
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
        }

        public void ResetText(string textStr)
        {
            this.text.Text = textStr;
            String ttsText = this.text.Text;
            // The spoken text is the shown message, then the text box label, then the typed
            // keyword.
            ttsText += (" " + TextResources.Resources.TV_SID_TEXT_BOX + ", ");
            ttsText += StateMachine.EntryViewState.inputKeyword;
            FunctionProvider.Instance.VoiceGuide(ttsText, false);
        }

        /// <summary>
        /// Dispose the contents from the DALI resources.
        /// </summary>
        /// <param name="type"> true, if dispose is called from Dispose(). </param>
        /// <since_tizen> 4 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if (this.Disposed)
            {
                return;
            }
            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                // The timer is stopped and unhooked first, so its tick cannot trigger an exit from
                // a component that is being torn down.
                if (partialTimeoutTimer != null)
                {
                    partialTimeoutTimer.Stop();
                    partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                    partialTimeoutTimer.Dispose();
                    partialTimeoutTimer = null;
                }
                // The views are released innermost first: the text, then the strip, then the root.
                text.Unparent();
                text.Dispose();
                bgLayout.Unparent();
                bgLayout.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// The timer is one-shot: it is released before the exit event, and returning false tells
        /// the NUI timer not to repeat.
        /// </summary>
        private bool PartialTimeoutTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            SearchLogger.Log("partialTimeoutTimer is timeout for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms, searchall going to exit.");

            if (partialTimeoutTimer != null)
            {
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }

            // Raises the exit event through EventMediator with no argument.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
            return false;
        }
    }
}
