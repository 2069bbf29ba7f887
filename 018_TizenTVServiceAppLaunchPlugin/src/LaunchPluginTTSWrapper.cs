/*
 * Speaks text through the Tizen TTS client in screen-reader mode, gated on the accessibility TTS
 * setting read from vconf. One shared instance creates the client and watches that setting; Init,
 * or the setting-change callback, attaches the state and error handlers and prepares the client.
 * Play checks the setting and the init flag, then Run either hands text to a Ready client directly
 * or parks it in strNeedRead until the state handler sees Ready. Deinitialize stops, unprepares
 * and disposes the client, after which every method returns early.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginTTSWrapper
    {
        public static LaunchPluginTTSWrapper GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Built when the type is first used; GetInstance returns this object, and its constructor
        /// makes the vconf subscription.
        /// </summary>
        private readonly static LaunchPluginTTSWrapper instance = new LaunchPluginTTSWrapper();

        /// <summary>
        /// Holds the result of the last IsTtsOn read, which is refreshed on every call.
        /// </summary>
        private bool bTTSOn = false;

        private TtsClient ttsClient;

        /// <summary>
        /// Text waiting for the client to reach Ready; only the text from the latest such Run call
        /// is kept, and TtsStateChanged consumes and clears it.
        /// </summary>
        private string strNeedRead;

        /// <summary>
        /// Set once handlers are attached and Prepare is called, or directly by SetTTSAvailable;
        /// Init skips when it is set, while Play, Stop and Deinitialize require it.
        /// </summary>
        private bool bTtsInit;

        /// <summary>
        /// 1900 is both the starting limit and a marker: GetMaxText swaps in the engine's
        /// MaxTextSize the first time it finds the client Ready while the value is still 1900.
        /// </summary>
        private uint maxTextSize = 1900;

        public LaunchPluginTTSWrapper()
        {
            LaunchPluginLogger.Log("");
            // Creation and subscription share one try, so if TtsClient throws, the setting is
            // never watched and ttsClient stays null, making later calls return early.
            try
            {
                //Creating TTS client
                ttsClient = new TtsClient();
                LaunchPluginLogger.Log("new ttsClient end");
                VconfWrapper.NotifyKeyChanged("db/setting/accessibility/tts", TtsChangedCallBack, null);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("new ttsClient error : " + e);
            }
        }

        public bool IsTtsOn()
        {
            // Reads vconf on every call instead of trusting bTTSOn, so gating follows the current
            // setting.
            bTTSOn = VconfWrapper.GetBool("db/setting/accessibility/tts");
            LaunchPluginLogger.Log("bTTSOn :" + bTTSOn);
            return bTTSOn;
        }

        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        public void Init()
        {

            LaunchPluginLogger.Log("");
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }
                // The init check keeps the handlers from being attached twice, which would run
                // each event handler twice.
                if (!IsTtsOn() || bTtsInit)
                {
                    LaunchPluginLogger.Log("Tts is off");
                    return;
                }
                ttsClient.CurrentMode = Mode.ScreenReader;

                //Registering event handler(Optional)
                ttsClient.StateChanged += TtsStateChanged;
                ttsClient.ErrorOccurred += ErrorOccuredChanged;

                // Prepare moves the client toward Ready; the StateChanged handler attached just
                // above is what later plays any text Run had to park.
                ttsClient.Prepare();

                bTtsInit = true;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("tts exception: " + e.Message);
            }

            LaunchPluginLogger.Log("init out");
        }

        public void SetTTSAvailable(bool noNeedReadTTS)
        {
            LaunchPluginLogger.Log("noNeedReadTTS :" + noNeedReadTTS);
            // Passing true clears the flag so Play and Stop return early; passing false sets it
            // without preparing, and Init will then skip.
            bTtsInit = !noNeedReadTTS;
        }

        void TtsChangedCallBack(IntPtr node, IntPtr userData)
        {
            LaunchPluginLogger.Log("tts value changed");
            try
            {
                // Reacts only to the setting turning on while not initialized; turning it off
                // leaves the client prepared, since Play and Stop check the setting themselves.
                if (VconfWrapper.GetBool("db/setting/accessibility/tts") && !bTtsInit)
                {
                    Init();
                    bTtsInit = true;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("tts exception: " + e.Message);
            }
        }

        /// <summary>
        /// According to the different TTS engine, limit according to actual size
        /// </summary>
        private String GetMaxText(String srcStr)
        {
            LaunchPluginLogger.Log("");
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");

                    return "";
                }

                // The engine limit can only be read once the client is Ready; until then the 1900
                // default is used.
                if (ttsClient.CurrentState == State.Ready && maxTextSize == 1900)
                {
                    maxTextSize = ttsClient.MaxTextSize;
                }

                // Example: a 2500-character string with a limit of 1900 keeps its first 1900
                // characters; Convert.ToInt32 is needed because Substring takes an int.
                if (srcStr.Length > maxTextSize)
                {
                    srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                }

            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("tts exception: " + e.Message);
            }

            LaunchPluginLogger.Log("src string length = " + srcStr.Length);

            return srcStr;
        }

        public void Deinitialize()
        {
            LaunchPluginLogger.Log("Deinitialize func in");
            try
            {
                // Unsubscribes first so the callback cannot call Init during teardown; this runs
                // even when the early return below is taken.
                VconfWrapper.IgnoreKeyChanged("db/setting/accessibility/tts", TtsChangedCallBack);
                if (!IsTtsOn() || !bTtsInit)
                {
                    LaunchPluginLogger.Log("Tts is off");
                    return;
                }

                bTtsInit = false;
                if (ttsClient != null)
                {
                    //Unregistering event handler(Optional)
                    ttsClient.StateChanged -= TtsStateChanged;
                    ttsClient.ErrorOccurred -= ErrorOccuredChanged;

                    // A Playing or Paused client is stopped before being unprepared.
                    if (ttsClient.CurrentState == State.Playing || ttsClient.CurrentState == State.Paused)
                    {
                        ttsClient.Stop();
                        ttsClient.Unprepare();
                    }

                    if (ttsClient.CurrentState == State.Ready)
                    {
                        //Unpreparing TTS client
                        ttsClient.Unprepare();
                    }

                    // Once disposed and nulled, Init, Stop, Run and GetMaxText return early; no
                    // new client is created anywhere in this class.
                    ttsClient.Dispose();
                    ttsClient = null;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("tts exception: " + e.Message);

            }
        }

        public void Stop()
        {
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }
                if (!IsTtsOn() || !bTtsInit)
                {
                    LaunchPluginLogger.Log("ttsOn is turn off, do not play tts voice, return");
                    return;
                }

                // Only the Playing state is stopped; a Paused client is left as it is.
                if (ttsClient.CurrentState == State.Playing)
                {
                    LaunchPluginLogger.Log("stop playing tts");
                    ttsClient.Stop();
                    LaunchPluginLogger.Log("current state = " + ttsClient.CurrentState);
                }
                else
                {
                    LaunchPluginLogger.Log("tts is not playing");
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("tts exception: " + e.Message);
            }
        }

        public void Play(String contents, bool ifContinue = false)
        {
            // Null or empty text is rejected before the vconf setting is read.
            if (string.IsNullOrEmpty(contents))
            {
                LaunchPluginLogger.Log("tts text is null or empty, return");
                return;
            }
            LaunchPluginLogger.Log(" contents.length:" + contents.Length + ",content:" + contents);

            if (!IsTtsOn() || !bTtsInit)
            {
                LaunchPluginLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            Run(contents, ifContinue);
        }

        private void Run(String contents, bool ifContinue = false)
        {
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }

                LaunchPluginLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents);

                LaunchPluginLogger.Log("currentState: " + ttsClient.CurrentState);

                // Created is prepared, Paused is stopped, and Playing is stopped unless
                // ifContinue; the Ready check below then decides between playing now and parking
                // the text.
                switch (ttsClient.CurrentState)
                {
                    case State.Created:
                        //Preparing TTS client
                        ttsClient.Prepare();
                        break;
                    case State.Playing:
                        LaunchPluginLogger.Log("ifContinue22222:" + ifContinue);
                        // With ifContinue and the client already playing, the text is appended to
                        // the engine's queue and Play is skipped, so it is spoken after the
                        // current text.
                        if (!ifContinue)
                        {
                            ttsClient.Stop();
                        }
                        else
                        {
                            LaunchPluginLogger.Log("");
                            contents = GetMaxText(contents);
                            ttsClient.AddText(contents, null, 0, 0);
                            return;
                        }
                        break;
                    case State.Paused:
                        ttsClient.Stop();
                        break;
                }

                LaunchPluginLogger.Log("current state = " + ttsClient.CurrentState);
                //Calling TTS API for initialize and play the TTS operation
                if (ttsClient.CurrentState == State.Ready)
                {
                    contents = GetMaxText(contents);
                    ttsClient.AddText(contents, null, 0, 0);
                    ttsClient.Play();
                }
                else
                {
                    LaunchPluginLogger.Log("CurrentState is not ready, need to wait state==ready");
                    // Overwrites any text parked earlier, so only the latest request is spoken
                    // once Ready.
                    strNeedRead = contents;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("tts exception: " + e.Message);
            }
        }

        /// <summary>
        /// Implementing event handler for state change
        /// </summary>
        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }
                LaunchPluginLogger.Log("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);

                // Checks the client's own CurrentState rather than e.Current before playing parked
                // text.
                if (ttsClient.CurrentState == State.Ready && !String.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = GetMaxText(strNeedRead);
                    ttsClient.AddText(strNeedRead, null, 0, 0);
                    // Cleared before Play so later transitions back to Ready do not speak the same
                    // text again.
                    strNeedRead = null;
                    ttsClient.Play();
                }
            }
            catch (Exception e2)
            {
                LaunchPluginLogger.Log("tts exception: " + e2.Message);
            }
        }

        /// <summary>
        /// Implementing event handler for Error occurred
        /// </summary>
        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            LaunchPluginLogger.Log("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
