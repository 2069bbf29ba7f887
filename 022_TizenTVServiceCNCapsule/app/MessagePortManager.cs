using System.Linq;
using LitJson;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// The app's message ports. The voice engine sends its results to the local port VOICE_UI_PORT as JSON under
    /// the key "data"; the page on screen sends its list under "uidata". Replies go to the voice client's port.
    /// </summary>
    class MessagePortManager
    {
        public static readonly MessagePortManager Instance = new MessagePortManager();

        public const string VOICE_UI_PORT = "cnvoice_ui_port";
        public const string VC_CLIENT_APP_ID = "org.tizen.voice-client";
        public const string VC_CLIENT_PORT = "vc_client_iot_port";

        private MessagePort port;

        public void Init()
        {
            port = new MessagePort(VOICE_UI_PORT, false);
            port.MessageReceived += OnMessageReceived;
            port.Listen();
        }

        public void Deinit()
        {
            if (port != null)
            {
                port.MessageReceived -= OnMessageReceived;
                port.StopListening();
                port = null;
            }
        }

        public void SendMsgToVCClientForIoT(string msg)
        {
            Logger.Log(msg);
            var bundle = new Bundle();
            bundle.AddItem("data", msg);
            port?.Send(bundle, VC_CLIENT_APP_ID, VC_CLIENT_PORT);
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            if (e.Message.Contains("uidata"))
            {
                SearchUiData.Instance.SetUiData(e.Message.GetItem<string>("uidata"));
            }
            if (!e.Message.Contains("data"))
            {
                return;
            }
            DataManager data = DataManager.Instance;
            CommonDefine.MessagePortEventType type = data.ParseData(e.Message.GetItem<string>("data"));
            Logger.Log("event: " + type);
            switch (type)
            {
                case CommonDefine.MessagePortEventType.ShowView:
                    ViewManager.Instance.ShowResultView(data.GetUiType());
                    break;
                case CommonDefine.MessagePortEventType.Select:
                    // A spoken ordinal picks the entry of that id on the search page's list; CheckNavigation says
                    // whether it is out of the page's range or on an entry with several providers ("True").
                    SearchUiData.Instance.CheckNavigation(data.nNumberTag.ToString(), out string strMultiCp);
                    JsonData entry = SearchUiData.Instance.JData?["listData"]?.FirstOrDefault(e => e?["id"]?.ToString() == data.nNumberTag.ToString());
                    ViewManager.Instance.ShowSelection(data.nNumberTag, strMultiCp, entry);
                    break;
                case CommonDefine.MessagePortEventType.PageOperation:
                    ViewManager.Instance.ShowSelection(0, data.pageOperation);
                    break;
                case CommonDefine.MessagePortEventType.TTSFinished:
                case CommonDefine.MessagePortEventType.AppLaunched:
                    ViewManager.Instance.HideAll();
                    break;
            }
        }
    }
}
