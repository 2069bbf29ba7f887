/*
 * Shows a no-result message as one centred, multi-line text box inside a linear layout, and speaks
 * it when the text is set. ResetText puts the given text on screen, then sends the shown text, a
 * text box label and the typed keyword from StateMachine to the voice guide. UpdateLayout passes
 * the component's unit size to the root layout. An explicit Dispose releases the text box before
 * the layout that holds it.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Linq;
using TextResources = SearchTextResources.TextResources;
namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// SearchNoResult for displaying no result yet
    /// </summary>
    internal class SearchNoResult : Tizen.TV.FLUX.Component.Component
    {
        /// <summary>
        /// Unit sizes for the message box. A message too long to fit scrolls as an endless marquee.
        /// </summary>
        private static readonly int TEXT_H = 20; // default
        private static readonly int TEXT_W = 119; // default
        private Layout rootLayout;
        private TextBox text;

        /// <summary>
        /// Constructs a new SearchNoResult instance with the specified arguments.
        /// </summary>
        public SearchNoResult()
        {
            SearchLogger.Log("---start---");
            rootLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "noResultSLayout"
            };
            rootLayout.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            this.Add(rootLayout);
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
            rootLayout.Add(text);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// update layout when change language
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            // The root layout takes the component's unit size, so its middle-centre alignment is
            // worked out against the new size.
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
        }

        public void ResetText(string textStr)
        {
            this.text.Text = textStr;
            // The box's text is read back instead of using textStr, and the text box label and the
            // keyword are then appended.
            String ttsText = this.text.Text;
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
            // Children are unparented and disposed only on explicit disposal, the text box before
            // its layout. The base class disposes last.
            if (type == DisposeTypes.Explicit)
            {
                text.Unparent();
                text.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("---end---");
        }
    }
}
