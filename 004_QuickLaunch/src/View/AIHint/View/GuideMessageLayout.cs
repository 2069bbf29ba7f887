using QuickLaunch.AIHint.View.Item;
using QuickLaunch.Common.System;
using QuickLaunch.System;
using Tizen.TV.FLUX.Component;
using TextResources = QuickLaunchAppTextResource.TextResource.Resources;

namespace QuickLaunch.View.AIHint.View
{
    /// <summary>
    /// The line above the hint row: the voice glow and a short guide text. It starts transparent and
    /// QuickLaunchLayout fades it in with the hint row.
    /// </summary>
    class GuideMessageLayout : Layout
    {
        private VoiceView voiceView;
        private TextBox guideText;

        public GuideMessageLayout() : base(LayoutTypes.Linear)
        {
            Log.E("GuideMessageLayout Create");
            UnitSizeHeight = ViewConstants.GuideMessgeLayoutHeight;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.CenterLeft;
            LayoutParam.ItemGap = 1;
            Opacity = 0.0f;

            voiceView = new VoiceView();
            Add(voiceView);

            guideText = new TextBox("C_TextBoxSingleLine_01");
            guideText.UnitSize = new Tizen.TV.FLUX.UnitSize(0, ViewConstants.GuideMessgeLayoutHeight);
            Add(guideText);
        }

        public void Initialize()
        {
            Log.E("");
            // Read here so that a language change since the last show is taken.
            guideText.Text = TextResources.ResourceManager.GetString("QL_GUIDE_MESSAGE", TextResources.Culture);
            voiceView.Initialize();
        }

        public void Terminate()
        {
            Log.E("");
            voiceView.Terminate();
        }

        public void Destroy()
        {
            Log.E("");
            voiceView.Destroy();
            voiceView = null;
            EraseUtil.DisposeAndErase(ref guideText);
        }
    }
}
