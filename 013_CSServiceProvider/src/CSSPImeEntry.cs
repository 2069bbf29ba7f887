/*
 * Defines the arguments passed with an input field event: which kind of event happened, and the
 * entered text.
 */
using System;

namespace CSServiceProvider
{
    public enum InputFieldEventType
    {
        CancelEvent,
        DoneEvent,
        EmptyEvent,
        HideByOthers,
        RequestRegionList
    }

    public class ImeEntryViewArgs : EventArgs
    {
        public InputFieldEventType eType;
        public string inputText;

        /// <summary>
        /// Both parameters are optional, so a bare call gives a CancelEvent with empty text.
        /// </summary>
        public ImeEntryViewArgs(InputFieldEventType _type = InputFieldEventType.CancelEvent, string _inputText = "")
        {
            eType = _type;
            inputText = _inputText;
        }
    }
}
