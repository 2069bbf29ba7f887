using LitJson;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// The app's views on its window: a toast, and the result view of the last voice answer (its view type,
    /// domain label and icon, text, hints, the weather, or the entry a spoken number picked).
    /// </summary>
    class ViewManager
    {
        public static readonly ViewManager Instance = new ViewManager();

        private TextLabel toast;
        private View resultView;

        public void ShowToastView(string text)
        {
            Logger.Log(text);
            if (toast?.GetParent() != Window.Instance.GetDefaultLayer())
            {
                toast = new TextLabel { Name = "Toast" };
                Window.Instance.Add(toast);
            }
            toast.Text = text;
            toast.Show();
        }

        /// <summary>
        /// Shows the answer that DataManager parsed as a view of type uiType. An answer with no result that reads as
        /// a content request is handed to the search app instead.
        /// </summary>
        public void ShowResultView(string uiType)
        {
            DataManager data = DataManager.Instance;
            string asr = data.GetIflyTekASRText();
            if (data.GetDomain().Contains("no result") && data.IsHandleAsSearch(asr, data.strKPISessionId))
            {
                var search = new AppControl { ApplicationId = TVStatusGetter.Instance.GetSearchAllAppName(), Operation = AppControlOperations.Default };
                search.ExtraData.Add("keyword", asr);
                AppControl.SendLaunchRequest(search);
                return;
            }

            View view = NewResultView(uiType);
            view.Add(new TextLabel(data.strDomainName) { Name = "Domain" });
            view.Add(new ImageView(data.strDomainIcon) { Name = "DomainIcon" });
            view.Add(new TextLabel(uiType == "message" ? data.GetMessage() : data.GetIflyTekChatMessage()) { Name = "Text" });
            if (uiType.StartsWith("weather"))
            {
                JsonData slots = data.JIflytekData != null && data.JIflytekData.ContainsKey("params") ? data.JIflytekData["params"] : null;
                string location = slots != null && slots.ContainsKey("location") ? slots["location"].ToString() : "";
                WeatherAdapter.ResponseType response = WeatherAdapter.Instance.RequestWeatherData(location);
                view.Add(new TextLabel(response + " " + WeatherAdapter.Instance.JWeatherData?.ToString()) { Name = "Weather" });
            }
            JsonData hints = data.GetRecommend();
            if (hints != null && hints.ContainsKey("list"))
            {
                foreach (JsonData hint in hints["list"])
                {
                    view.Add(new TextLabel(hint["text"].ToString()) { Name = "Hint" });
                }
            }
        }

        /// <summary>Shows a spoken number (or the page operation) with what the page says of it, and the search page's
        /// entry that it picked, as the page sent it.</summary>
        public void ShowSelection(int number, string detail, JsonData entry = null)
        {
            View view = NewResultView("select");
            view.Add(new TextLabel(number + " " + detail) { Name = "Selection" });
            if (entry != null) view.Add(new TextLabel(entry.ToJson()) { Name = "Entry" });
        }

        public void HideAll()
        {
            toast?.Hide();
            resultView?.Hide();
        }

        private View NewResultView(string uiType)
        {
            if (resultView != null)
            {
                Window.Instance.Remove(resultView);
                resultView.Dispose();
            }
            resultView = new View { Name = "ResultView" };
            resultView.Add(new TextLabel(uiType) { Name = "UiType" });
            Window.Instance.Add(resultView);
            return resultView;
        }
    }
}
