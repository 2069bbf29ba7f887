/*
 * Speaks text through a TtsClient in screen-reader mode, only while the ScreenReaderOn setting is
 * true. Play takes a message whole, or as Front and Back pieces joined into one utterance; a lone
 * Back piece waits 500 ms for its Front before the timer speaks it alone. The client is created on
 * the first request, and Run stops speech in progress, waits for Ready and plays the new text.
 * Dispose releases timer and client; the finalizer releases nothing.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;
using Tizen.Uix.Tts;
using System.Threading.Tasks;

namespace QuickLaunch.TTS
{
    public class TTSWraper : IDisposable
    {
        public enum ContentPosition
        {
            Front,
            Back,
            Total
        }

        Timer waitFrontContentTimer;

        TtsClient client = null;
        /// <summary>
        /// frontContent and backContent hold the pending half of a split message; both are cleared
        /// whenever a request gets past the switch in Play.
        /// </summary>
        string frontContent;
        string backContent;

        public TTSWraper()
        {
            waitFrontContentTimer = new Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        ~TTSWraper()
        {
            Log.E("Destruct TTSWraper");
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Log.E("Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so the timer and client are released only through Dispose.
        /// The client is unprepared first unless it is still Created or Unavailable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Log.E($"Dispose TTSWraper disposing : {disposing}");
            if (disposing)
            {
                if (waitFrontContentTimer != null)
                {
                    waitFrontContentTimer.Tick -= WaitFrontContentTimerTick;
                    waitFrontContentTimer.Dispose();
                    waitFrontContentTimer = null;
                }

                if (client != null)
                {
                    if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                    {
                        Log.E($"client.CurrentState: {client.CurrentState}");

                        client.Unprepare();
                    }
                    client.Dispose();

                    client = null;
                }
            }
        }

        public bool FlagEnable()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ScreenReaderOn, out bool enabled);
            return enabled;
        }

        /// <summary>
        /// Declared async void, so callers get no task to await and learn nothing of the outcome.
        /// </summary>
        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            if (!FlagEnable())
            {
                Log.E("ttsOn is false do nothing");
                return;
            }

            // Null and empty text become a single space: the request still clears pending pieces
            // and may create the client, but nothing is spoken at the end.
            if (contents == null || contents == "")
            {
                contents = " ";
            }
            switch (position)
            {
                // With no Back pending, a Front piece is stored without starting the timer, so it
                // waits for a Back; a later Total call discards it. With a Back pending the result
                // is "front, back".
                case ContentPosition.Front:
                    {
                        if (backContent == null)
                        {
                            Log.E($"Wait back content, current content is {contents}");
                            frontContent = contents;
                            return;
                        }
                        else
                        {
                            contents = contents + ", " + backContent;
                        }
                    }
                    break;
                // Example: Back "OK" arrives alone and starts the timer; Front "Menu" within 500
                // ms then yields "Menu, OK". If a Back is already pending, a new Back is spoken
                // alone and the pending one is dropped.
                case ContentPosition.Back:
                    {
                        if (backContent == null)
                        {
                            if (frontContent == null)
                            {
                                Log.E($"Wait front content, current content is {contents}");
                                backContent = contents;
                                waitFrontContentTimer.Start();
                                return;
                            }
                            else
                            {
                                contents = frontContent + ", " + contents;
                            }
                        }
                    }
                    break;
                default:
                    {
                        Log.E($"Current call plays total content = {contents}");
                    }
                    break;
            }
            // Every request that gets this far consumes the split state and stops the timer.
            frontContent = null;
            backContent = null;
            waitFrontContentTimer.Stop();

            if (client == null)
            {
                // The client is created lazily on the first spoken request. If the session bus is
                // not ready within 10000 ms, this request is dropped and the next one waits again.
                using (CheckTime check = new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    if (SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS, 10000) != 1)
                    {
                        Log.E("SESSION_BUS is not ready");
                        return;
                    }
                }

                // The client is kept even if Prepare throws, so Run can retry Prepare from
                // Created; if the constructor throws, client stays null and Run waits all ten
                // polls before logging that nothing played.
                try
                {
                    client = new TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    if (e.Message == "AudioPolicyBlocked")
                    {
                        Log.E($"AudioPolicyBlocked do nothing");
                    }
                    else
                    {
                        Log.E(e.Message);
                    }
                }
                catch (Exception e)
                {
                    Log.E(e.Message);
                }
            }

            if (contents != " ")
            {
                await Run(contents);
            }
            else
            {
                Log.E("Contents is Null");
            }
        }

        async private Task Run(string contents)
        {
            try
            {
                Log.E($"Contents : {contents}");
                Log.E($"currentState: {client?.CurrentState}");
                // A client that is speaking or paused is stopped first and a Created one is
                // prepared; either way the code then waits for Ready.
                switch (client?.CurrentState)
                {
                    case State.Created:
                        client.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        client.Stop();
                        break;
                }
                if (client?.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                // With a null client this comparison is false, so the method does not return here.
                if (client?.IsScreenReaderOn == false)
                {
                    Log.E("ScreenReaderOn is off");
                    return;
                }
                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    Log.E($"tts is not played current state: {client?.CurrentState}");
                }
            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                {
                    Log.E($"AudioPolicyBlocked do nothing");
                }
                else
                {
                    Log.E(e.Message);
                }
            }
            catch (Exception e)
            {
                Log.E(e.Message);
            }
        }

        /// <summary>
        /// Polls once per second and checks only after each delay, so it always waits at least 1000
        /// ms; WaitFlag(10) gives up after about ten seconds without an error.
        /// </summary>
        async private Task WaitFlag(int times)
        {
            int count = 0;

            while (true)
            {
                Log.E($"Wait currentState: {client?.CurrentState} /count: {count}");

                await Task.Delay(1000);
                ++count;

                if (client?.CurrentState == State.Ready)
                {
                    break;
                }

                if (count == times)
                {
                    Log.E($"count : {times}" + "   expired");
                    break;
                }
            }
        }

        /// <summary>
        /// Speaks the waiting Back piece as a whole message, which also clears the pending state;
        /// returning false keeps the timer from ticking again.
        /// </summary>
        bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            Play(backContent, ContentPosition.Total);
            return false;
        }
    }
}
