// The home shell's part, and no more: loads the Apps tab's components (CompAppsTab.dll) and tiles
// (ViewPluginAppsTabTiles.dll) through 019's loaders, creates the tab's component on the window and runs the
// host loop. Each row of the tab is a line of tiles under its title; a component whose UIJson names a
// tile type is drawn by that tile. Keys move through a row (Left/Right) and between rows (Up/Down); Return
// selects the focused tile. Beside the host loop's commands: `show` and `hide` (the page's BPI events), `menu`
// (opens the focused tile's long-press menu and lists it), `menu N` (selects its item N) and `move FROM TO`
// (moves a tile of the focused tile's row, as the home's edit mode does).
//   TZ_SYS_RW_APP=/opt/usr/apps TV_DEVICE=device.json dotnet out/HomeShell.dll < commands
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Platform;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Dotnet.ReflectionEliminator;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using Layout = Tizen.TV.FLUX.Component.Layout;
using RootLayout = Tizen.TV.FLUX.Component.RootLayout;

namespace HomeShell
{
    public static class Program
    {
        private const string ComponentDll = "/opt/usr/apps/com.quavilor.tv.store/shared/res/CompAppsTab.dll";
        private const string TileDll = "/opt/usr/apps/com.quavilor.tv.store/shared/res/ViewPluginAppsTabTiles.dll";

        private static ViewPluginVersionManager tiles;
        private static Component tab;
        private static RootLayout screen;
        /// <summary>The tiles on the screen and their views, by component instance.</summary>
        private static readonly Dictionary<string, (ViewPluginBase tile, View view)> shown = new Dictionary<string, (ViewPluginBase, View)>();
        private static bool drawPending;
        private static string lastTile;
        /// <summary>A popup of the tab's widget is shown: it keeps the focus over a redraw.</summary>
        private static bool popupShown;

        public static void Main(string[] args)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(Host.Context);
            var components = (ComponentVersionManager)ComponentLoader.Invoke(ComponentDll);
            foreach (var agent in components.Agents)
            {
                Component.Registry[agent.Key] = agent.Value;
            }
            // The tiles run in the home's presentation process, apart from the tab's business process: each has its
            // own AppsCommon (InstallManager follows installs for one of them), and they share the device (vconf, WAS).
            Assembly loader = new Presentation().LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "ReflectionEliminator.dll"));
            tiles = (ViewPluginVersionManager)loader.GetType(typeof(ViewPluginLoader).FullName).GetMethod("Invoke").Invoke(null, new object[] { TileDll });
            // The Apps tab's popups (message box, toast, age lock) are a widget plug-in that serves their commands.
            BPILoader.Invoke(typeof(IHandleService), Path.Combine(AppContext.BaseDirectory, "AppsTabWidget.dll"));

            screen = new RootLayout(Window.Instance.GetDefaultLayer()) { Name = "HomeShell" };
            tab = Component.Create(null, Component.ComponentID("d/apps.tab", "d/apps.tab"));
            AppListManager.GetInstance().Roots.Add(tab);
            Component.Changed += comp => Redraw();
            tab.Run();
            Draw();

            // While a popup of the tab's widget is shown it keeps the focus; when it hides, the home gives the focus back to
            // the tab's last focused tile.
            BPIFactory.GetInstance().WidgetVisibleChanged += visible =>
            {
                popupShown = visible;
                if (!visible && shown.TryGetValue(lastTile ?? "", out var last)) FocusManager.Instance.SetCurrentFocusView(last.view);
                else if (!visible) Redraw(); // that tile went while the popup was shown: Draw focuses the first one
            };
            Host.Commands["show"] = words => BPIFactory.GetInstance().RaiseEvent(BPIEvent.Show);
            Host.Commands["hide"] = words => BPIFactory.GetInstance().RaiseEvent(BPIEvent.Hide);
            Host.Commands["menu"] = Menu;
            Host.Commands["voice"] = words => tab.Children.ToList().ForEach(row => Host.Print("voice " + row.InstanceID + ": " + row.VoiceName()));
            Host.Commands["title"] = words => tab.OnSelected(tab.CurrentElement); // `title`: selects the tab's title
            Host.Commands["add"] = AddToHome;
            // `service NAME key=value ...`: another process's command, handed to the plug-in that registered it.
            Host.Commands["service"] = words => ServiceManager.GetInstance().InvokeService(words[0],
                words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(w => w[0], w => w.Length > 1 ? w[1] : ""), reply => Host.Print("reply " + words[0] + ": " + Newtonsoft.Json.JsonConvert.SerializeObject(reply)));
            // `dummy true|false`: the focused tile stands as a placeholder while its data is not there, as the home shows it.
            Host.Commands["dummy"] = words => shown.GetValueOrDefault(lastTile ?? "").tile?.UpdateDummyResource(bool.Parse(words[0]));
            Host.Commands["move"] = words =>
            {
                Component tile = Tiles(tab).FirstOrDefault(c => c.InstanceID == lastTile);
                tile?.Parent?.OnMove(int.Parse(words[0]), int.Parse(words[1]));
            };
            Host.Loop(Host.In);
            tab.OnExit();
        }

        /// <summary>Draws once after the changes that the current work makes.</summary>
        private static void Redraw()
        {
            if (drawPending) return;
            drawPending = true;
            Host.Post(Draw);
        }

        private static void Draw()
        {
            drawPending = false;
            string focused = lastTile;
            List<View> oldRows = screen.Children.ToList();
            var kept = new HashSet<string>();

            var rows = new List<List<View>>();
            screen.Add(new TextLabel(Field(tab, "title")) { Name = tab.InstanceID }); // the tab's entry in the home's tab bar
            foreach (Component category in tab.Children.ToList())
            {
                var row = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearHorizontal) { Name = category.InstanceID };
                row.Add(new TextLabel(Field(category, "title")) { Name = "title" });
                var views = new List<View>();
                foreach (Component tile in Tiles(category).ToList())
                {
                    View view = DrawTile(tile);
                    if (view == null) continue;
                    kept.Add(tile.InstanceID);
                    row.Add(view);
                    views.Add(view);
                }
                screen.Add(row);
                if (views.Count > 0) rows.Add(views);
            }
            // A tile that stays is updated in place, as the home does; the others go.
            foreach (string gone in shown.Keys.Where(id => !kept.Contains(id)).ToList())
            {
                shown[gone].tile.Destroy();
                shown.Remove(gone);
            }
            foreach (View old in oldRows) old.Dispose();
            for (int r = 0; r < rows.Count; r++)
            {
                foreach (View view in rows[r])
                {
                    view.UpFocusableView = r > 0 ? rows[r - 1][0] : null;
                    view.DownFocusableView = r + 1 < rows.Count ? rows[r + 1][0] : null;
                }
            }
            View again = rows.SelectMany(r => r).FirstOrDefault(v => v.Name == focused) ?? rows.FirstOrDefault()?[0];
            if (again != null && !popupShown) FocusManager.Instance.SetCurrentFocusView(again);
        }

        /// <summary>The components of a row that carry a tile: its sections' children.</summary>
        private static IEnumerable<Component> Tiles(Component comp)
        {
            foreach (Component child in comp.Children)
            {
                if (child.Children.Count == 0) yield return child;
                foreach (Component tile in Tiles(child)) yield return tile;
            }
        }

        private static View DrawTile(Component comp)
        {
            string type = Field(comp, "type");
            if (type == null || !tiles.Agents.TryGetValue(type, out ViewPluginAgent agent)) return null;
            bool stays = shown.TryGetValue(comp.InstanceID, out var old) && old.tile.ClassID == type;
            if (!stays && old.tile != null) old.tile.Destroy();
            ViewPluginBase tile = stays ? old.tile : agent.Fork(null, comp.InstanceID);
            View view = stays ? old.view : new FluxView { Name = comp.InstanceID, Focusable = true };
            shown[comp.InstanceID] = (tile, view);
            try
            {
                if (stays) tile.Update(comp);
                else tile.Create((FluxView)view, comp);
            }
            catch (Exception e)
            {
                // The shell goes on with the other tiles, as the home does.
                Host.Log("E", "HomeShell", comp.ID + ": " + e);
            }
            if (stays) return view;
            view.FocusGained += (s, e) =>
            {
                lastTile = comp.InstanceID;
                tile.OnFocused();
                comp.Parent?.OnChildEvent(Component.ChildEvent.Focused, comp);
            };
            view.FocusLost += (s, e) => tile.OnUnfocused();
            view.KeyEvent += (s, e) =>
            {
                if (e.Key.KeyPressedName != "Return") return false;
                if (e.Key.State == Key.StateType.Down) tile.OnSelected();
                return true;
            };
            return view;
        }

        private static string Field(Component comp, string name)
        {
            try
            {
                return JsonNode.Parse(comp.CurrentElement?.UIJson ?? "{}")?[name]?.ToString();
            }
            catch (Exception e)
            {
                Host.Log("E", "HomeShell", comp.ID + ": " + e.Message);
                return null;
            }
        }

        /// <summary>The presentation process's own copies of the plug-ins and libraries; the platform stays shared.</summary>
        private sealed class Presentation : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return name.Name != "Platform" && name.Name != "Newtonsoft.Json" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>`add app ID` or `add source ID`: an app or a source put on the home is offered to the tab, which
        /// takes it when it wants it.</summary>
        private static void AddToHome(string[] words)
        {
            int priority = 1;
            bool app = words[0] == "app";
            bool wants = app ? tab.WantToAddApp(ref priority, words[1]) : tab.WantToAddSource(ref priority, words[1]);
            if (wants && app) tab.AddApp(words[1]);
            else if (wants) tab.AddSource(words[1], AddToHomeManager.AddToHomeFrom.Source);
            Host.Print("add " + words[1] + ": " + (wants ? "taken" : "refused") + " priority " + priority);
        }

        /// <summary>`menu`: the last focused tile's long-press menu; `menu N`: selects its item N.</summary>
        private static void Menu(string[] words)
        {
            Component comp = Tiles(tab).FirstOrDefault(c => c.InstanceID == lastTile);
            List<MenuItem> menu = comp?.CurrentElement?.Menu;
            if (menu == null)
            {
                Host.Print("menu: none");
                return;
            }
            if (words.Length == 0)
            {
                comp.Parent?.OnChildEvent(Component.ChildEvent.Menu, comp);
                for (int i = 0; i < menu.Count; i++)
                {
                    menu[i].Update();
                    Host.Print("menu " + i + ": " + menu[i].Title + (menu[i].Enable ? "" : " (disabled)"));
                }
                return;
            }
            menu[int.Parse(words[0])].OnSelected();
        }
    }
}
