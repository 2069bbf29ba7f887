// Stand-in for the home framework's ViewPlugin API (Tizen.TV.Service.ViewPlugin): tile plug-ins added by
// class ID, created on a FluxView for a component (the Entity) whose UIJson "type" names them. Selecting
// a tile hands the selection to its component, as the framework does.
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin
{
    public delegate ViewPluginBase DelegateFork(ViewPluginBase parent, string instanceId);

    public partial class ViewPluginAgent
    {
        public ViewPluginAgent(DelegateFork fork, int version)
        {
            Fork = fork;
            Version = version;
        }

        public DelegateFork Fork { get; }
        public int Version { get; }
    }

    public interface IViewPluginFactory
    {
        bool GetViewPlugin(ref ViewPluginVersionManager vvm);
    }

    /// <summary>The tiles that a plug-in's Factory adds, by class ID.</summary>
    public partial class ViewPluginVersionManager
    {
        public Dictionary<string, ViewPluginAgent> Agents { get; } = new Dictionary<string, ViewPluginAgent>();

        public bool Add(string classId, ViewPluginAgent agent, string doxygen)
        {
            if (Agents.ContainsKey(classId)) return false;
            Agents[classId] = agent;
            return true;
        }
    }

    public partial class ViewPluginBase
    {
        public ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        {
            ClassID = classId;
            InstanceID = instanceId;
        }

        public string ClassID { get; }
        public string InstanceID { get; }
        public FluxView MyFluxView { get; private set; }
        public Entity MyEntity { get; private set; }
        public bool PortraitMode { get; set; }

        public virtual string Doxygen() => "";

        public virtual void Create(FluxView myView, Entity entity)
        {
            MyFluxView = myView;
            MyEntity = entity;
        }

        public virtual void Update(Entity entity) { MyEntity = entity; }
        public virtual void Destroy() { }
        public virtual void Show() { }
        public virtual void Hide() { }
        public virtual void OnFocused(bool notifyEvent = true) { }
        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true) { }

        /// <summary>Hands the selection to the component the tile shows.</summary>
        public virtual void OnSelected()
        {
            (MyEntity as Tizen.TV.Service.CoBA.Core.Component)?.OnSelected(MyEntity.CurrentElement);
        }

        public virtual void UpdateDummyResource(bool isDummy) { }
        public virtual UnitSize UnfocusedUnitSize() => MyFluxView?.UnitSize;
    }
}

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>Local paths of tile images: the paths in the tile data are used as they are.</summary>
    public partial class ResourceManager
    {
        static readonly ResourceManager instance = new ResourceManager();
        public static ResourceManager GetInstance() => instance;

        public void GetLocalPath(Entity entity, string url, out string localPath)
        {
            localPath = url;
        }

        public void GetLocalPath(Entity entity, string focusedUrl, string unfocusedUrl, out string focusedPath, out string unfocusedPath)
        {
            focusedPath = focusedUrl;
            unfocusedPath = unfocusedUrl;
        }
    }

    public static partial class EraseUtil
    {
        public static void DisposeAndEraseComponent<T>(ref T component) where T : Tizen.NUI.BaseComponents.View => DisposeAndErase(ref component);

        public static void DisposeAndEraseLayout<T>(ref T layout) where T : Tizen.NUI.BaseComponents.View => DisposeAndErase(ref layout);

        public static void DisposeAndErase<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view == null) return;
            view.Unparent();
            view.Dispose();
            view = null;
        }
    }
}
