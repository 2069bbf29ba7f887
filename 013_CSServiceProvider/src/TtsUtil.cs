/*
 * Speaks text through one Tizen TTS client in screen-reader mode, following the accessibility TTS
 * setting stored in vconf. Init subscribes to changes of that setting and calls Create. Create
 * either builds and prepares a client or, when the setting is off, detaches and disposes the
 * existing one. Preparation finishes asynchronously: OnStateChanged tracks the Ready state in
 * isReady, and Play either speaks at once or parks the text in waitPlayText for OnStateChanged to
 * play later. OnTerminate tears the client down.
 */
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace CSServiceProvider
{
    public class TtsUtil
    {
        private static readonly TtsUtil instance = new TtsUtil();

        public static TtsUtil Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Shared state: client is null while TTS is off or torn down; waitPlayText holds at most
        /// one pending utterance; isTtsInit records that a client was created; isReady is set true
        /// only in OnStateChanged.
        /// </summary>
        private TtsClient client = null;
        private string waitPlayText = string.Empty;
        private bool isTtsInit = false;
        private bool isReady = false;

        /// <summary>
        /// Call once at startup, before Play; after that, the vconf callback re-runs Create
        /// whenever the TTS setting changes.
        /// </summary>
        public void Init()
        {
            Log.Start();
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", OnTtsChanged, System.IntPtr.Zero);

            Create();
        }

        public void Create()
        {
            Log.Start();
            try
            {
                // With TTS off, an existing client is released in state order. Handlers are
                // removed first so no callbacks fire during teardown; Playing or Paused needs Stop
                // before Unprepare, Ready needs only Unprepare, and Dispose comes last.
                if (!IsTtsOn())
                {
                    Log.Err("tts is off.");
                    if (client!=null)
                    {
                        client.StateChanged -= OnStateChanged;
                        client.ErrorOccurred -= OnErrorOccured;
                        if (client.CurrentState == Tizen.Uix.Tts.State.Playing || client.CurrentState == Tizen.Uix.Tts.State.Paused)
                        {
                            client.Stop();
                            client.Unprepare();
                        }
                        else if (client.CurrentState == Tizen.Uix.Tts.State.Ready)
                        {
                            client.Unprepare();
                        }
                        client.Dispose();
                        client = null;
                    }
                    return;
                }

                client = new TtsClient();
                Log.Err($"isReady = {isReady},Current state = {client.CurrentState}");
                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += OnStateChanged;
                client.ErrorOccurred += OnErrorOccured;
                // Prepare does not complete here; isReady is cleared and becomes true only when
                // StateChanged reports Ready.
                client.Prepare();
                isTtsInit = true;
                isReady = false;
            }
            catch (System.Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        private void OnTtsChanged(System.IntPtr node, System.IntPtr userData)
        {
            Log.Info("");
            Create();
        }

        /// <summary>
        /// Does nothing when TTS is off or no client was created. A Created client is prepared, and
        /// a Playing or Paused one is stopped first, so new text replaces whatever is being spoken.
        /// </summary>
        public void Play(string ttsText)
        {
            try
            {
                if (!IsTtsOn() || !isTtsInit)
                {
                    Log.Err("tts is off.");
                    return;
                }
                Log.Info("Current state: " + client.CurrentState.ToString());

                switch (client.CurrentState)
                {
                    case Tizen.Uix.Tts.State.Created:
                        client.Prepare();
                        break;
                    case Tizen.Uix.Tts.State.Playing:
                        client.Stop();
                        break;
                    case Tizen.Uix.Tts.State.Paused:
                        client.Stop();
                        break;
                }
                Log.Err($"isReady = {isReady},Current state = {client.CurrentState}");

                // The client state and the isReady flag must both say Ready; if the flag has not
                // yet caught up, the text is stored and spoken on the next Ready transition. Only
                // the latest waiting text is kept, so two calls before Ready speak just the
                // second.
                if (client.CurrentState == Tizen.Uix.Tts.State.Ready && isReady)
                {
                    client.AddText(ttsText, null, 0, 0);
                    client.Play();
                }
                else
                {
                    Log.Err("CurrentState is not ready, need to wait");
                    waitPlayText = ttsText;
                }

            }
            catch (System.Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        private void OnErrorOccured(object sender, ErrorOccurredEventArgs e)
        {
            Log.Info("Error occurred: " + e.ErrorMessage);
        }

        /// <summary>
        /// Runs on every client state change and keeps isReady equal to whether the client is now
        /// Ready.
        /// </summary>
        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                Log.Info(string.Format("preState: {0}, curState: {1}", e.Previous, e.Current));
                if (client == null)
                {
                    Log.Err("Null client");
                    return;
                }
                Log.Err($"isReady = {isReady},Current state = {client.CurrentState}");
                if (client.CurrentState == Tizen.Uix.Tts.State.Ready ) 
                {
                    isReady = true;
                    // Plays the waiting text once and clears it, so a later Ready transition does
                    // not repeat it.
                    if (!string.IsNullOrEmpty(waitPlayText))
                    {
                        client.AddText(waitPlayText, null, 0, 0);
                        client.Play();
                        waitPlayText = string.Empty;
                    }
                }
                else
                {
                    isReady = false;
                }
            }
            catch (System.Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        /// <summary>
        /// Reads the vconf setting on every call rather than caching it, so Play and ConcatTtsText
        /// see changes at once.
        /// </summary>
        public bool IsTtsOn()
        {
            bool ttsOn = false;
            Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            Log.Info("ttsOn: " + ttsOn.ToString());
            return ttsOn;
        }

        /// <summary>
        /// Releases the client in the same order as Create's off path, then stops listening to the
        /// TTS setting.
        /// </summary>
        public void OnTerminate()
        {
            Log.Info("");
            try
            { 
                if (client !=null)
                {
                    client.StateChanged -= OnStateChanged;
                    client.ErrorOccurred -= OnErrorOccured;
                    if (client.CurrentState == Tizen.Uix.Tts.State.Playing || client.CurrentState == Tizen.Uix.Tts.State.Paused)
                    {
                        client.Stop();
                        client.Unprepare();
                    }
                    else if (client.CurrentState == Tizen.Uix.Tts.State.Ready)
                    {
                        client.Unprepare();
                    }
                    client.Dispose();
                    client = null;
                    Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", OnTtsChanged);
                }
            }
            catch (System.Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        /// <summary>
        /// Joins two parts with segSymbol and drops an empty part: ("Next", "Button") gives "Next,
        /// Button", and ("", "Button") gives "Button". Returns an empty string while TTS is off or
        /// uninitialised, so callers then build no speech text.
        /// </summary>
        public string ConcatTtsText(string sourceText, string subText, string segSymbol = ", ")
        {
            try
            {
                if (!IsTtsOn() || !isTtsInit)
                {
                    return "";
                }
                Log.Err("sourceText:" + sourceText);
                Log.Err("subText:" + subText);
                if (!string.IsNullOrEmpty(sourceText) && !string.IsNullOrEmpty(subText))
                {
                    return (sourceText + segSymbol + subText);
                }
                else if (string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(subText))
                {
                    return string.Empty;
                }
                else if (string.IsNullOrEmpty(subText))
                {
                    return (sourceText);
                }
                else
                {
                    return (subText);
                }
            }
            catch (System.Exception exp)
            {
                Log.All(exp.ToString());
            }

            return sourceText;
        }
    }
}
