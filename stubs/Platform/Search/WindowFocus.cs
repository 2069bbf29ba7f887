// Stand-in for the window manager's focus: the host loop's `window focus` gives the program's window the focus (as
// the TV does once it shows a launched app) and `window unfocus` takes it away (another app or popup in front);
// each raises the window's FocusChanged.
using System.Runtime.CompilerServices;
using Platform;

namespace Tizen.NUI
{
    public partial class Window
    {
        internal void RaiseFocusChanged(bool gained) => FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = gained });
    }

    internal static class WindowFocusCommand
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Host.Commands["window"] = words => Window.Instance.RaiseFocusChanged(words.Length > 0 && words[0] == "focus");
        }
    }
}
