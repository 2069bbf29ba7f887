/*
 * Base class for modal popup widgets. CreatePopupEx builds a transparent root layout on the
 * window's default layer and adds a half-black dim layer that swallows touches and carries tap and
 * pan detectors. It then calls the subclass hooks CreatePopup and CreateCustomArea, raises the
 * root, registers the widget with BPIFactory and reports it visible with dimming. Destory undoes
 * this in roughly reverse order and closes the visibility report. Subclasses supply OnShow and
 * OnHide, which the default back-key handler and the auto-hide timer both call. InvokeReplyCB
 * answers the client that issued the CallApp, echoing its callbackId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public abstract class AppsTabPopupEx : ExternalWidget
    {
        protected Layout                        rootLayout;
        protected Layout                        dimView;
        protected PanGestureDetector            panGestureDetector;
        protected TapGestureDetector            tapGestureDetector;
        protected PopupBase                     popup;
        protected Timer                         timer;
        /// <summary>
        /// Local wall-clock creation time, kept so Destory can write the start time into the KPI
        /// record.
        /// </summary>
        protected DateTime st;                      // For Kpi logging
        /// <summary>
        /// Whole seconds since year 1 in UTC; Destory subtracts it from its own value, so 100.9 s
        /// to 103.2 s gives a duration of "3".
        /// </summary>
        protected long startTime;                   // For Kpi logging
        /// <summary>
        /// InvokeReplyCB sends nothing while this is null and reads the optional "callbackId" entry
        /// from it.
        /// </summary>
        protected Dictionary<string, string>    _param;                  // CallApp 인자값
        /// <summary>
        /// Called null-conditionally, so when no client callback was given the reply is simply
        /// dropped.
        /// </summary>
        protected ServiceManager.ReplyCallback  _pageCB;                // CallApp을 호출한 클라이언트 reply 콜백


        /// <summary>
        /// Subclasses put their teardown in OnHide, since back-key handling and the timer tick
        /// route there.
        /// </summary>
        public abstract void OnShow();       // reserved for sub-classes
        public abstract void OnHide();       // reserved for sub-classes

        // For Kpi logging
        protected string kpiPageName = "";
        /// <summary>
        /// When kpiPageName equals this value, Destory adds prev_group_id, content_id and
        /// content_title to the KPI record.
        /// </summary>
        protected const string CONTROLLER_SUGGEST_PAGENAME = "CONTROLLER_SUGGEST";
        protected string _pre_group_id = "";
        protected string _content_id = "";
        protected string _content_title = "";

        public AppsTabPopupEx()
        {
            AppsCommonLogger.Debug();
        }

        /// <summary>
        /// Order matters: CreateDimView adds itself to rootLayout, so the root must exist first.
        /// Any exception is logged and swallowed, which can skip registration and the visible
        /// report while the KPI start time is still stamped.
        /// </summary>
        public void CreatePopupEx()
        {
            AppsCommonLogger.Debug();
            try
            {
                CreateRootLayout();
                CreateDimView();
                CreatePopup();
                CreateCustomArea();

                // Lays out the finished tree, then brings the root above other views on the layer.
                rootLayout.UpdateLayout();
                rootLayout.RaiseToTop();

                BPIFactory.GetInstance().RegisterWidget(this);

                // Paired with the VisibleChange(false, …) call at the end of Destory.
                BPIFactory.GetInstance().VisibleChange(true, true, DimType.Dim, true);
                AppsCommonLogger.Debug();
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("error is: ", e.Message);
            }
            // Stamped outside the try block, so it is set even when building failed.
            st = global::System.DateTime.Now;  // For Kpi logging
            startTime = st.ToUniversalTime().Ticks / global::System.TimeSpan.TicksPerSecond; // For Kpi logging
        }

        /// <summary>
        /// Reuses an existing root; a new one is created only while the field is null.
        /// </summary>
        private void CreateRootLayout()
        {
            if (rootLayout == null)
            {
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
                rootLayout.BackgroundColor = Color.Transparent;
                rootLayout.Name = "AppsTabPopupRoot";
                rootLayout.LayoutParam.Align = Aligns.MiddleCenter;
                rootLayout.Focusable = true;
            }
        }

        /// <summary>
        /// The detectors are created only together with a new dim view, so they are attached once
        /// per dim view.
        /// </summary>
        private void CreateDimView()
        {
            AppsCommonLogger.Debug();
            if (dimView == null)
            {
                dimView = new Layout();
                dimView.LayoutParam.ExpandWidthToUIArea = true;
                dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExpandToParent;
                dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExpandToParent;
                // Black at alpha 0.5 darkens whatever lies behind the popup.
                dimView.BackgroundColor = new Color(0, 0, 0, 0.5f);
                dimView.LayoutParam.Align = Aligns.MiddleCenter;
                dimView.TouchEvent += DimViewTouchEvent;
                rootLayout.Add(dimView);

                // Raised again after the dim child is added so the whole root stays on top.
                rootLayout.RaiseToTop();

                CreatTapGestureDetector();
                CreatPanGestureDetector();
            }
        }

        /**
         * In order to eliminate the effect of dim after sweeping popup ,
         * gesture detection was added
         */
        private void CreatPanGestureDetector()
        {
            AppsCommonLogger.Debug();
            if (panGestureDetector == null)
            {
                panGestureDetector = new PanGestureDetector();
                panGestureDetector.Attach(dimView);
                panGestureDetector.Detected += PanGestureDetectorDetected;
            }
        }

        /// <summary>
        /// Only logs; the detector's job is done by being attached to dimView.
        /// </summary>
        private void PanGestureDetectorDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            AppsCommonLogger.Debug("e: ", e.ToString());
        }

        /**
         * In order to eliminate the effect of dim after click back key ,
         * gesture detection was added
         */
        private void CreatTapGestureDetector()
        {
            AppsCommonLogger.Debug();
            if (tapGestureDetector == null)
            {
                tapGestureDetector = new TapGestureDetector();
                tapGestureDetector.Attach(dimView);
                tapGestureDetector.Detected += TapGestureDetectorDetected;
            }
        }

        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            AppsCommonLogger.Debug("e:", e.ToString());
        }

        /**
         * The event returns true to maintain the transparent background
         */
        private bool DimViewTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsCommonLogger.Debug(e.Touch.GetState(0).ToString());
            return true;
        }

        //Defined by the Inherited concept
        protected virtual void CreatePopup()
        {
            AppsCommonLogger.Debug();
        }

        //Defined by the Inherited concept
        protected virtual void CreateCustomArea()
        {
            AppsCommonLogger.Debug();
        }

        //Defined by the Inherited concept
        protected virtual void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsCommonLogger.Debug();
        }

        //Defined by the Inherited concept
        protected virtual bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsCommonLogger.Debug();
            if( e.Key == null)
            {
                AppsCommonLogger.Debug("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                AppsCommonLogger.Debug("e.Key.KeyPressedName ： " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    OnHide();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the KPI fields from the stored start time. The "s" format writes local time as
        /// yyyy-MM-ddTHH:mm:ss, and the duration is whole UTC seconds.
        /// </summary>
        protected virtual void Destory()
        {
            AppsCommonLogger.Debug();
            
            //For Kpi logging
            var et = global::System.DateTime.Now;
            var endTime = et.ToUniversalTime().Ticks / global::System.TimeSpan.TicksPerSecond;

            var extraKpi = new JsonObject();
            extraKpi["start_time"] = String.Format("{0:s}", st);
            extraKpi["end_time"] = String.Format("{0:s}", et);
            extraKpi["duration_time"] = (endTime - startTime).ToString();

            if (kpiPageName == CONTROLLER_SUGGEST_PAGENAME) {
                extraKpi["prev_group_id"] = _pre_group_id;
                extraKpi["content_id"] = _content_id;
                extraKpi["content_title"] = _content_title;
            }
            // For Kpi logging

            if (popup != null)
            {
                // Handlers are removed before disposal so the popup holds no delegates back to
                // this object.
                popup.ButtonEvent -= PopupButtonEventHandler;
                popup.KeyEvent -= PopupKeyEventHandler;

                AppsTabWidgetDefine.ComponentDispose(ref popup);
            }
            // Runs whether or not a popup existed.
            Singleton<AppsTabWidget>.GetInstance().NotifyPopupHide();

            // Detach, dispose, then null, so the null checks in the Creat* methods build fresh
            // detectors on the next CreatePopupEx.
            if (tapGestureDetector != null)
            {
                tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }

            if (panGestureDetector != null)
            {
                panGestureDetector.DetachAll();
                panGestureDetector.Dispose();
                panGestureDetector = null;
            }
            // The dim view is disposed before the root that contains it.
            AppsTabWidgetDefine.ComponentDispose(ref dimView);
            AppsTabWidgetDefine.ComponentDispose(ref rootLayout);

            StopTimer();

            BPIFactory.GetInstance().UnregisterWidget(this);
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.Dim, false);
        }

        /// <summary>
        /// Stops any running timer first, so at most one is live. The default of 60000 ms
        /// auto-hides after 60 seconds.
        /// </summary>
        protected void StartTimer(uint millisecond = 60000)
        {
            AppsCommonLogger.Debug("StartTime !!!");
            StopTimer();
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        /// Does nothing when no timer exists, so Destory can call it unconditionally.
        /// </summary>
        protected void StopTimer()
        {
            AppsCommonLogger.Debug("StopTimer !!!");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /*
         * Automatically hide when Timer is over.
         */
        protected bool TimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick !!!");
            OnHide();
            return false;
        }

        /*
         * reply callback의 function을 실행시킨다.
         * @param keepCB callback을 유지할지 여부
         *
         * keepCB를 false로 하면 이 팝업이 hide 될 때 callback이 free된다.
         * keepCB를 true로 하면 이 callback에 대한 책임은 client가 지며,
         * client는 필요에 따라 CallAppsTabWidgetReplyCancel() API를 호출해 callback을 free해야 한다.
         *
         * 참고: WorldTabWidget의 경우 CoBAWebUI에 redirect하기 때문에 다른 동작과 달리 이 callback은 유지해야한다.
         * 그래서 실제 redirect하는 부분을 제외한 나머지 부분은 keepCB를 false로 하게 하여 같은 로직에서 관리할 수 있도록 한다.
         */
        protected void InvokeReplyCB(Dictionary<string, string> replyDataDic = null, bool keepCB = false)
        {
            AppsCommonLogger.Debug("call reply cb, keep cb? : ", keepCB ? "TRUE" : "FALSE");

            //Reply에서 파라미터 클라이언트가 보낸 파라미터를 함께 보내준다.
            if (_param == null)
            {
                AppsCommonLogger.Debug("_param is null, can't invoke replyCB!");
                return;
            }

            if (replyDataDic == null)
            {
                replyDataDic = new Dictionary<string, string>();
            }

            //CLIENT에서 callback을 사용할 CLIENT에서 보낸 식별자를 보내줌 
            //CLIENT에서는 그 값을 보고 해당 CLIENT가 보낸 CallApp에 대한 reply인지 식별할 수 있음
            string callbackId;
            if (_param != null && _param.TryGetValue("callbackId", out callbackId) && !string.IsNullOrWhiteSpace(callbackId))
            {
                AppsCommonLogger.Debug("callback id = ", callbackId);
                replyDataDic.Add("callbackId", callbackId);
            }

            replyDataDic.Add("KeepCB", keepCB ? "true" : "false");

            //reply 호출
            _pageCB?.Invoke(replyDataDic);
        }
    }
}
