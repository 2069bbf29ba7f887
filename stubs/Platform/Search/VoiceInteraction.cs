// Stand-in for the TV's voice interaction framework (Tizen.TV.Service.VoiceInteraction): a handler that starts
// listening becomes the current one; the host loop's `voice search raw=TEXT`, `voice select N`, `voice navigate
// More`, `voice fit Maximize` and `voice title TEXT` deliver what the assistant would.
using System;
using System.Linq;
using Platform;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceApplicationState
    {
        None,
        Foreground,
        Background,
    }

    public enum VoiceNavigation
    {
        None,
        More,
        Previous,
        Next,
    }

    public enum VoiceSelection
    {
        None = 0,
    }

    public enum MediaFunctionMode
    {
        Minimize,
        Maximize,
    }

    public enum VoiceSearchTermField
    {
        Raw,
    }

    public static partial class VoiceInteractionSearchTerm
    {
        public static string GetStringDataFromSearchTerm(Bundle bundle, VoiceSearchTermField field) =>
            bundle != null && bundle.TryGetItem(field.ToString().ToLowerInvariant(), out string value) ? value : "";
    }

    public abstract partial class VoiceInteractionHandler
    {
        public static VoiceInteractionHandler Current { get; private set; }

        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterCommand()
        {
            Host.ResetHooks += () => Current = null;
            Host.Commands["voice"] = words => Current?.Deliver(words);
        }

        public void StartListeningVoiceInteractionAction() => Current = this;

        public void StopListeningVoiceInteractionAction()
        {
            if (Current == this) Current = null;
        }

        private void Deliver(string[] words)
        {
            string action = words.Length > 0 ? words[0] : "";
            string rest = string.Join(" ", words.Skip(1));
            switch (action)
            {
                case "search":
                    var bundle = new Bundle();
                    foreach (var pair in Host.Pairs(words.Skip(1)))
                    {
                        bundle.AddItem(pair.Key, pair.Value.Replace('+', ' '));
                    }
                    OnSearch(bundle);
                    break;
                case "select":
                    OnSelection((VoiceSelection)int.Parse(rest));
                    break;
                case "navigate":
                    OnNavigation(Enum.Parse<VoiceNavigation>(rest));
                    break;
                case "fit":
                    OnChangeScreenFitMode(Enum.Parse<MediaFunctionMode>(rest));
                    break;
                case "title":
                    OnTitleSelection(rest);
                    break;
            }
        }

        protected virtual VoiceApplicationState AppState() => VoiceApplicationState.None;

        protected virtual bool OnTitleSelection(string title) => false;

        protected virtual bool OnSearch(Bundle bundle) => false;

        protected virtual bool OnDefaultSearch(Bundle bundle) => false;

        protected virtual bool OnChangeScreenFitMode(MediaFunctionMode value) => false;

        protected virtual bool OnNavigation(VoiceNavigation navigation) => false;

        protected virtual bool OnSelection(VoiceSelection selection) => false;
    }
}
