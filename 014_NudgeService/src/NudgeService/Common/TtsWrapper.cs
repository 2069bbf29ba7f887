/*
 * Wraps a Tizen TTS client as one shared instance that speaks text only while the accessibility
 * TTS setting is on. The constructor creates the client and watches the setting; Init switches to
 * screen-reader mode, attaches the state and error handlers and prepares the client once, which
 * bTtsInit records. Play checks the setting and that flag, then Run acts on the client's current
 * state: it queues and plays when Ready, appends when Playing and asked to continue, and otherwise
 * keeps the text in strNeedRead for TtsStateChanged to play once Ready comes. Deinitialize
 * detaches everything and disposes the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ComponentResourceLoader;
using NudgeService.Common;

namespace NudgeService.Common
{
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Logger;
    using Tizen.Uix.Tts;

    public class TtsWrapper
    {
        /// <summary>
        /// Created when the class is first used; Program calls Init on this instance during
        /// OnCreate.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();
        public static TtsWrapper Instance { get { return instance; } } // instance

        /// <summary>
        /// Null when creation failed or after Deinitialize; each method that uses it checks for
        /// null first.
        /// </summary>
        private TtsClient client = null;
        /// <summary>
        /// Text waiting for the client to reach Ready; TtsStateChanged plays it and clears it, and
        /// a newer Run call overwrites it.
        /// </summary>
        private string strNeedRead = null;
        /// <summary>
        /// Starting limit, also used as a marker: while it still equals 1900 and the client is
        /// Ready, getSplitStringArray and getMaxText replace it with client.MaxTextSize.
        /// </summary>
        private uint maxTextSize = 1900;
        /// <summary>
        /// Set once Init has prepared the client; Play, Stop and Deinitialize do nothing while it
        /// is false.
        /// </summary>
        private bool bTtsInit = false;

        public TtsWrapper()
        {
            Logger.Info("new TtsClient start");
            try
            {
                client = new TtsClient();
            }
            catch (Exception ex)
            {
                Logger.Info("new TtsClient error" + ex);
            }
            Logger.Info("new TtsClient end");

            // Registers for changes of the TTS setting; an exception from creating the client is
            // caught above, but one from this call is not.
            Tizen.TV.System.Vconf.NotifyKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack, IntPtr.Zero);
        }

        public uint GetMaxTextSize() { return maxTextSize; }

        public void Init()
        {
            Logger.Info("@alex, init in~");

            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            // Returns when the setting is off or Init already ran, so repeated calls never attach
            // the handlers twice.
            if (!isTtsOn() || bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }

            client.CurrentMode = Mode.ScreenReader;
            client.StateChanged += TtsStateChanged;
            client.ErrorOccurred += ErrorOccuredChanged;
            // The client may not be Ready right after this; Run and TtsStateChanged handle the
            // states before Ready.
            client.Prepare();
            bTtsInit = true;
            Logger.Info("init out");
        }

        /// <summary>
        /// Runs Init when the setting turns on and the client is not yet initialized; turning the
        /// setting off leaves the initialization in place.
        /// </summary>
        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            Logger.Info("tts value changed");
            bool ttsStatus = false;
            Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out ttsStatus);
            if (ttsStatus && !bTtsInit)
            {
                Init();
                bTtsInit = true;
            }
        }

        /// <summary>
        /// Splits text into chunks of maxTextSize minus 100 characters. With a limit of 1900,
        /// chunkSize is 1800, and a 4000-character string gives (4000+1799)/1800 = 3 chunks of
        /// 1800, 1800 and 400; an empty string gives none. Returns false with a null result when
        /// the client is null. The chunks are built lazily while the caller iterates.
        /// </summary>
        private bool getSplitStringArray(string longString, out IEnumerable<String> stringEnumable)
        {
            Logger.Info("");
            int chunkSize;
            stringEnumable = null;

            if (client == null)
            {
                Logger.Err("tts client null");
                return false;
            }

            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }
            chunkSize = (int)maxTextSize - 100;
            stringEnumable = Enumerable.Range(0, (longString.Length + chunkSize - 1) / chunkSize).Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));

            return true;
        }

        /// <summary>
        /// Cuts text to the first maxTextSize characters, so 2500 characters become 1900 under the
        /// default limit; returns an empty string when the client is null.
        /// </summary>
        private string getMaxText(string srcStr)
        {
            Logger.Info("getMaxText!");

            if (client == null)
            {
                Logger.Info("tts client null");
                return "";
            }

            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }

            if (srcStr.Length > maxTextSize)
            {
                Logger.Info("contents length is too long");
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                Logger.Info("convert contents size is : " + srcStr.Length);
            }

            Logger.Info("src string length = " + srcStr.Length);

            return srcStr;
        }

        /// <summary>
        /// Removes the setting callback first, even when TTS is off. The client is stopped,
        /// unprepared and disposed only when the setting is on and Init ran; otherwise it is left
        /// as it is.
        /// </summary>
        public void Deinitialize()
        {
            Logger.Info("Deinitialize func in");

            Tizen.TV.System.Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack);

            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }

            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;
                // A playing or paused client is stopped before Unprepare; the Ready check below
                // then sees whatever state that leaves.
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    client.Stop();
                    client.Unprepare();
                }
                if (client.CurrentState == State.Ready)
                {
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Reads the setting fresh on every call, so a change takes effect at once; ttsOn stays
        /// false unless the read sets it.
        /// </summary>
        private bool isTtsOn()
        {
            bool ttsOn = false;
            Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            Logger.Info("ttsOn is : " + ttsOn);
            return ttsOn;
        }

        /// <summary>
        /// Acts only while the client is Playing; any other state is just logged.
        /// </summary>
        public void Stop()
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            if (client.CurrentState == State.Playing)
            {
                Logger.Info("stop playing tts");
                client.Stop();
                Logger.Info("current state = " + client.CurrentState);
            }
            else
            {
                Logger.Info("tts is not playing");
            }
        }

        /// flagHandleLongText == true splits long text into chunks that are all read.
        /// ifContinue == true adds the text without stopping the current playback.
        public void Play(string contents, bool flagHandleLongText = false, bool ifContinue = false)
        {
            // Null or empty text is dropped before the setting is checked.
            if (String.IsNullOrEmpty(contents))
            {
                Logger.Info("tts text is null or empty, return");
                return;
            }

            Logger.Info(" contents.length:" + contents.Length);

            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            Run(contents, flagHandleLongText, ifContinue);
        }

        /// <summary>
        /// Chooses by the client's state how to handle the new text; the bottom block then plays it
        /// at once if the client is Ready, or keeps it for TtsStateChanged.
        /// </summary>
        private void Run(string contents, bool flagHandlLongText = false, bool ifContinue = false)
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            Logger.Info("Contents.length : " + contents.Length + ",Contents : " + contents);
            Logger.Info("currentState: " + client.CurrentState);
            switch (client.CurrentState)
            {
                // After Prepare, the Ready check below decides whether to play now or to store the
                // text in strNeedRead.
                case State.Created:
                    // "client unprepared"
                    client.Prepare();
                    break;
                case State.Playing:
                    // The user may want to read tts. So that stop earlier tts.
                    Logger.Info("ifContinue22222:" + ifContinue);
                    // Without ifContinue, the current speech is stopped and the new text is
                    // handled by the Ready check below.
                    if (!ifContinue)
                        client.Stop();
                    else
                    {
                        Logger.Info("");
                        // Appends to the speech already playing and returns without calling Play,
                        // since playback is running.
                        if (flagHandlLongText)
                        {
                            Logger.Info("flagHandlLongText TRUE");
                            IEnumerable<String> splitString = null;
                            getSplitStringArray(contents, out splitString);
                            if (splitString != null)
                            {
                                foreach (var line in splitString)
                                {
                                    Logger.Info("---CHUNK[" + line + "]CHUNK---");
                                    client.AddText(line, null, 0, 0);
                                }
                            }
                            else
                            {
                                Logger.Err("splitString is null");
                            }
                        }
                        else
                        {
                            contents = getMaxText(contents);
                            client.AddText(contents, null, 0, 0);
                        }
                        return;
                    }
                    break;
                // Stops paused speech so the new text replaces it instead of resuming the old one.
                case State.Paused:
                    // "client paused, because of change focus"
                    client.Stop();
                    break;
                default:
                    break;
            }

            Logger.Info("current state = " + client.CurrentState);
            try
            {
                // In Ready the text is queued, whole or in chunks, then Play starts it.
                if (client.CurrentState == State.Ready)
                {
                    if (flagHandlLongText)
                    {
                        IEnumerable<String> splitString = null;
                        getSplitStringArray(contents, out splitString);
                        foreach (var line in splitString)
                        {
                            Logger.Info("---CHUNK[" + line + "]CHUNK---");
                            client.AddText(line, null, 0, 0);
                        }
                    }
                    else
                    {
                        contents = getMaxText(contents);
                        client.AddText(contents, null, 0, 0);
                    }
                    client.Play();
                }
                else
                {
                    Logger.Info("CurrentState is not ready, need to wait state==ready");
                    // Only the latest text is kept; it is stored uncut, and TtsStateChanged later
                    // cuts it with getMaxText even if long-text splitting was asked for.
                    strNeedRead = contents;
                }
            }
            catch (Exception e)
            {
                Logger.Info(e.Message);
            }
        }

        /// <summary>
        /// On each state change, if the client is Ready and text is pending, the text is cut to the
        /// limit, queued and played, and strNeedRead is cleared before Play.
        /// </summary>
        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            Logger.Info("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);
            if (client.CurrentState == State.Ready)
            {
                if (!string.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = getMaxText(strNeedRead);

                    client.AddText(strNeedRead, null, 0, 0);
                    strNeedRead = null;
                    client.Play();
                }
            }
            else
            {
                Logger.Info("");
            }
        }

        /// <summary>
        /// Only logs the error message; playback state is not changed.
        /// </summary>
        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            Logger.Info("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
