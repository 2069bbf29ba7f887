using System.Runtime.CompilerServices;
using Tizen.NUI;

[assembly: InternalsVisibleTo("Program.Tests")]

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// The voice assistant's UI app (com.quavilor.tv.cnvoice-assistant): it listens on its message port for the
    /// voice engine's messages and shows what they ask for.
    /// </summary>
    class Program : NUIApplication
    {
        /// <summary>
        /// Runs in a fixed order: data manager first, then the two voice handlers, then the message
        /// port last, so incoming messages already find their listeners registered.
        /// </summary>
        protected override void OnCreate()
        {
            Logger.I("start");
            base.OnCreate();
            DataManager.Instance.Init();
            Logger.I("default assistant: " + TVStatusGetter.Instance.GetDefaultVaAppId());
            // Navigation always passes index 0 and hands the data string on as the second
            // argument.
            EventMediator.AddListener(Events.IOT_VOICE_NAVIGATION, data => ViewManager.Instance.ShowSelection(0, (string)data));
            // The data must be a string holding a whole number: "2" gives ShowSelection(2, "iot"),
            // and anything else makes int.Parse throw FormatException.
            EventMediator.AddListener(Events.IOT_VOICE_SELECTION, data => ViewManager.Instance.ShowSelection(int.Parse((string)data), "iot"));
            MessagePortManager.Instance.Init();
            Logger.I("end");
        }

        protected override void OnTerminate()
        {
            // Shuts the message port before the listeners are dropped, so no message can arrive
            // after its handlers are gone.
            MessagePortManager.Instance.Deinit();
            EventMediator.RemoveAllListeners();
            base.OnTerminate();
        }

        public static void ExitApp()
        {
            Logger.I("exit");
            Tizen.Applications.Application.Current.Exit();
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
