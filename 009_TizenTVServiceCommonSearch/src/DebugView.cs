/*
 * Shows debug text on a yellow panel added to the window's default layer. Each ShowDebugInfo call
 * appends its text to the shared data string, creates the panel and label when missing, and
 * restarts a 30 second timer. When the timer fires or HideDebugInfo is called, the label and panel
 * are removed and disposed, and the text is reset to the version header. The static Instance is
 * the shared object, though the constructor is public as well.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    class DebugView
    {
        private View bgView;
        private TextLabel strContent;

        /// <summary>
        /// 30000 ms, so the panel hides 30 seconds after the last call to ShowDebugInfo.
        /// </summary>
        private const uint HideTimerInterval = 30000;

        private Timer showTimer = null;

        public static readonly DebugView Instance = new DebugView();

        /// <summary>
        /// Starts with the version header; HideDebugInfo resets it to the same header.
        /// </summary>
        private string data = "Search Version: " + FunctionProvider.Instance.GetCommonSearchVer()+"\n\n";

        public DebugView()
        {

        }

        public void ShowDebugInfo(string showInfo)
        {
            SearchLogger.Log("-----start");

            // Text builds up across calls, each entry followed by a blank line, until the panel is
            // hidden.
            data += showInfo + "\n\n";
            if (bgView == null)
            {
                CreateBgView();
            }

            if (strContent == null)
            {
                CreateContentView();
            }

            strContent.Text = data;

            // The old timer is stopped and disposed so every call restarts the full 30 seconds.
            if (showTimer != null)
            {
                showTimer.Stop();
                showTimer.Tick -= ShowTimerTick;
                showTimer.Dispose();
                showTimer = null;
            }
            showTimer = new Timer(HideTimerInterval);
            showTimer.Tick += ShowTimerTick;
            showTimer.Start();

            SearchLogger.Log("-----end");
        }

        private bool ShowTimerTick(object source, EventArgs e)
        {
            // The timer is cleared before HideDebugInfo runs, so that method skips its own timer
            // teardown; returning false ends the ticks.
            showTimer.Stop();
            showTimer.Dispose();
            showTimer = null;
            HideDebugInfo();
            return false;
        }



        public void HideDebugInfo()
        {
            SearchLogger.Log("-----start");
            if (showTimer != null)
            {
                showTimer.Stop();
                showTimer.Tick -= ShowTimerTick;
                showTimer.Dispose();
                showTimer = null;
            }

            // Errors while removing views are logged, not thrown again, so the text reset below
            // still runs.
            try
            {
                if (bgView != null)
                {
                    if (strContent != null)
                    {
                        // The label is taken out of the panel and disposed before the panel leaves
                        // the layer and is disposed.
                        bgView.Remove(strContent);
                        strContent.Hide();
                        strContent.Dispose();
                        strContent = null;
                    }
                    bgView.Focusable = false;
                    Window.Instance.GetDefaultLayer().Remove(bgView);
                    bgView.Dispose();
                    bgView = null;
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("-----error : " + ex);
            }
            data = "Search Version: " + FunctionProvider.Instance.GetCommonSearchVer() + "\n\n";
            SearchLogger.Log("-----end");
        }

        private void CreateBgView()
        {
            bgView = new View();

            // An 800 by 500 panel at x 500; the 795 by 495 label inside it is clipped to the
            // panel.
            bgView.Size2D = new Size2D(800, 500);
            bgView.Position2D = new Position2D(500, 0);
            bgView.BackgroundColor = new Color(1f, 1f, 0f, 1f);
            bgView.ClippingMode = ClippingModeType.ClipChildren;

            Window.Instance.GetDefaultLayer().Add(bgView);
            // Raised to the top so it shows above the other content on the default layer.
            bgView.RaiseToTop();
            bgView.Show();
            bgView.Focusable = false;
            bgView.Name = "TvDebugBgView";
        }

        private void CreateContentView()
        {
            strContent = new TextLabel();
            strContent.PositionUsesPivotPoint = true;
            strContent.ParentOrigin = ParentOrigin.TopLeft;
            strContent.PivotPoint = PivotPoint.TopLeft;
            strContent.Position2D = new Position2D(0, 0);
            strContent.Size2D = new Size2D(795, 495);
            strContent.MultiLine = true;
            strContent.PointSize = 11;
            strContent.TextColor = Color.Black;
            strContent.VerticalAlignment = VerticalAlignment.Top;
            strContent.HorizontalAlignment = HorizontalAlignment.Begin;
            bgView.Add(strContent);
            strContent.RaiseToTop();
        }
    }
}
