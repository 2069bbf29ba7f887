/*
 * Event arguments carrying one flag, IsIMEShow, which is set at construction.
 */
using System;

namespace CSServiceProvider
{
    public class InputPanelShowStateArgs : EventArgs
    {
        public bool IsIMEShow { get; set; }

        public InputPanelShowStateArgs(bool isShow) : base()
        {
            IsIMEShow = isShow;
        }
    }
}
