// Stand-in for the SAF app framework's app state, focus manager and UI task scheduler
// (Tizen.TV.Service.Flux.SAF): the state is kept, focus goes through the NUI focus manager, and UI tasks run on
// the host loop's thread.
using System;
using global::System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF
{
    public static partial class AppController
    {
        public enum AppState
        {
            Idle,
            Active,
            Stat_Active,
            Stat_Deactive,
            Stat_Pause,
            Stat_Resume,
            Stat_Terminate,
        }

        private static AppState state = AppState.Idle;

        public static dynamic AppInstant { get; set; }

        public static bool IsTerminate { get; set; }

        public static string DeeplinkToMainPublicTVList { get; set; }

        public static AppState GetAppState() => state;

        public static void SetAppState(AppState newState) => state = newState;

        public static void OnActive()
        {
            state = AppState.Stat_Active;
            EventMediator.Trigger("EVENT_ON_ACTIVE", null);
        }

        public static void OnDeactive()
        {
            state = AppState.Stat_Deactive;
            EventMediator.Trigger("EVENT_ON_DEACTIVE", null);
        }

        public static void OnPause() => state = AppState.Stat_Pause;

        public static void OnResume() => state = AppState.Stat_Resume;

        public static void OnTerminate()
        {
            state = AppState.Stat_Terminate;
            IsTerminate = true;
        }

        public static void OnExit() => IsTerminate = true;
    }

    public partial class SAFFocusMgr
    {
        private static readonly SAFFocusMgr instance = new SAFFocusMgr();

        public static SAFFocusMgr GetInstance() => instance;

        /// <summary>The view that had focus when the app went inactive.</summary>
        public Tizen.NUI.BaseComponents.View DeactiveFocusedView { get; set; }

        public Tizen.NUI.BaseComponents.View GetFocus() => FocusManager.Instance.GetCurrentFocusView();

        public void SetFocus(Tizen.NUI.BaseComponents.View view)
        {
            if (view != null) FocusManager.Instance.SetCurrentFocusView(view);
        }
    }

    public partial class UITaskSchedulerService
    {
        public static UITaskSchedulerService Instance { get; } = new UITaskSchedulerService();

        private TaskScheduler scheduler;

        public TaskScheduler GetUITaskScheduler()
        {
            if (scheduler == null)
            {
                var old = global::System.Threading.SynchronizationContext.Current;
                global::System.Threading.SynchronizationContext.SetSynchronizationContext(Platform.Host.Context);
                scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                global::System.Threading.SynchronizationContext.SetSynchronizationContext(old);
            }
            return scheduler;
        }
    }
}
