// Stand-in host: the core commands of the host loop (`key`, `dump`, `vconf`) and the screen dump.
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Platform
{
    public static partial class Host
    {
        static Host()
        {
            Commands["key"] = words => Window.Instance.FeedKey(words[0]);
            Commands["dump"] = words => Print(Dump());
            Commands["vconf"] = words => Tizen.TV.System.Vconf.SetFromHost(words);
            Commands["network"] = words => Tizen.TV.Network.TVConnection.NetworkAPIs.SetFromHost(words);
        }

        /// <summary>The window's view tree, one view a line, indented: type, name, text, focused, hidden; then "Window
        /// hidden" while the window is.</summary>
        public static string Dump()
        {
            var text = new StringBuilder();
            foreach (Layer layer in Window.Instance.Layers)
            {
                text.Append("Layer ").Append(layer.Name ?? "").Append('\n');
                foreach (View view in layer.drawn)
                {
                    Dump(view, 1, text);
                }
            }
            if (!Window.Instance.IsVisible()) text.Append("Window hidden");
            return text.ToString().TrimEnd('\n');
        }

        private static void Dump(View view, int depth, StringBuilder text)
        {
            text.Append(' ', depth * 2).Append(view.GetType().Name);
            if (!string.IsNullOrEmpty(view.Name)) text.Append(" name=").Append(view.Name);
            string shown = view.DumpText;
            if (!string.IsNullOrEmpty(shown)) text.Append(" text=\"").Append(shown.Replace("\n", "\\n")).Append('"');
            if (view.HasFocus()) text.Append(" focused");
            if (!view.Visibility) text.Append(" hidden");
            text.Append('\n');
            foreach (View child in view.drawn)
            {
                Dump(child, depth + 1, text);
            }
        }
    }
}
