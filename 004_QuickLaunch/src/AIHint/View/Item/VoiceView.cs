/*
 * Plays a non-focusable, square frame animation sized by ViewConstants.VoiceItemSize and loaded
 * from a JSON resource; Initialize plays it, Terminate stops it and Destroy disposes the view.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using QuickLaunch.System;

namespace QuickLaunch.AIHint.View.Item
{
    class VoiceView : FrameImageBox
    {
        public VoiceView()
        {
            UnitSize = new Tizen.TV.FLUX.UnitSize(ViewConstants.VoiceItemSize, ViewConstants.VoiceItemSize);
            Focusable = false;
            CreateUI();
        }

        public void Initialize()
        {
            Play();
        }

        public void Terminate()
        {
            Stop();
        }

        public void Destroy()
        {
            Dispose();
        }

        void CreateUI()
        {
            JsonFilePath = ResourceUtil.GetResourcePathJson("glow_effect/quicklaunch_glow");
            LoopCount = -1;
        }
    }
}
