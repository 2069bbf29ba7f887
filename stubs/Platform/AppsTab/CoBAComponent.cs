// Stand-in for the CoBA home framework's component tree (Tizen.TV.Service.CoBA.Core/BPI): components
// registered by class ID, built into a tree from the IDs their ComponentCache gives, with elements that
// hold UIJson. The home shell (examples/HomeShell) draws the tree; nothing here is drawn.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    using Tizen.TV.Service.CoBA.Core;

    public partial class Entity
    {
        public string InstanceID { get; set; }
        public virtual string ID => InstanceID;
        public Element[] Elements { get; set; }
        public Element CurrentElement { get; set; }
    }

    public enum BPIEvent { Show, Hide, Resume, Exit }

    public interface OnBPIListener
    {
        void OnBPIEvent(BPIEvent e);
    }
}

namespace Tizen.TV.Service.CoBA.Core
{
    using Tizen.TV.Service.CoBA.BPI;

    public delegate Component ComponentFork(Component parent, string instanceId);

    public partial class ComponentAgent
    {
        public ComponentAgent(ComponentFork fork, int version)
        {
            Fork = fork;
            Version = version;
        }

        public ComponentFork Fork { get; }
        public int Version { get; }
    }

    /// <summary>The components that a component assembly's Factory adds, by class ID.</summary>
    public partial class ComponentVersionManager
    {
        public Dictionary<string, ComponentAgent> Agents { get; } = new Dictionary<string, ComponentAgent>();

        public bool Add(string classId, ComponentAgent agent)
        {
            if (Agents.ContainsKey(classId)) return false;
            Agents[classId] = agent;
            return true;
        }
    }

    public partial class Component : Entity
    {
        /// <summary>The agents the host registered from every loaded ComponentVersionManager.</summary>
        public static Dictionary<string, ComponentAgent> Registry { get; } = new Dictionary<string, ComponentAgent>();

        /// <summary>Raised after a component's tree or elements changed (the home shell redraws).</summary>
        public static event Action<Component> Changed;

        static Component()
        {
            Platform.Host.ResetHooks += () =>
            {
                Registry.Clear();
                Changed = null;
                AppListManager.GetInstance().Roots.Clear();
            };
        }

        public enum ChildEvent { Add, Remove, Focused, Unfocused, Selected, Menu }

        public enum Status { NORMAL, MOVE, EDIT }

        public partial class State
        {
            public bool IsResume { get; set; }
        }

        public Component(Component parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        public string ClassID { get; }
        public override string ID => ComponentID(ClassID, InstanceID);
        public Component Parent { get; }
        public ComponentControl m_control;
        public State CurrentState { get; } = new State();
        public bool Visible { get; set; } = true;
        public object Node => this;
        public Status CurrentStatus { get; private set; } = Status.NORMAL;
        public bool IsRunning { get; private set; }
        public List<Component> Children => m_control?.listComponent ?? new List<Component>();

        public static string ComponentID(string classId, string instanceId) => classId + "@" + instanceId;

        /// <summary>Allocates the component that a component ID names, by its registered class ID.</summary>
        public static Component Create(Component parent, string componentId)
        {
            int at = componentId?.IndexOf('@') ?? -1;
            if (at < 0 || !Registry.TryGetValue(componentId.Substring(0, at), out ComponentAgent agent)) return null;
            return agent.Fork(parent, componentId.Substring(at + 1));
        }

        public virtual void Run(int syncCount = 0)
        {
            IsRunning = true;
            ComponentObserver.Notify(CompEventType.Run, CurrentElement);
            ReloadChild();
            UpdateElements();
        }

        public void ReloadChild()
        {
            if (m_control == null) return;
            foreach (Component child in m_control.listComponent) child.OnExit();
            m_control.listComponent.Clear();
            if (m_control.Cache == null || !m_control.Cache.GetItems(out string[] items) || items == null) return;
            foreach (string id in items)
            {
                Component child = Create(this, id);
                if (child == null) continue;
                m_control.listComponent.Add(child);
                child.Run();
                OnChildEvent(ChildEvent.Add, child);
            }
        }

        public void UpdateElements()
        {
            if (Elements == null) return;
            foreach (Element element in Elements) element?.Update();
        }

        public void UpdateAll()
        {
            UpdateElements();
            foreach (Component child in Children) child.UpdateAll();
            Changed?.Invoke(this);
        }

        public virtual void OnShow() { ComponentObserver.Notify(CompEventType.Show, CurrentElement); }
        public virtual void OnHide() { ComponentObserver.Notify(CompEventType.Hide, CurrentElement); }

        public virtual void OnExit()
        {
            IsRunning = false;
            if (m_control == null) return;
            foreach (Component child in m_control.listComponent) child.OnExit();
        }

        public virtual void OnSelected(Element element)
        {
            ComponentObserver.Notify(CompEventType.Selected, element);
            Parent?.OnChildEvent(ChildEvent.Selected, this);
        }

        public virtual void OnChildEvent(ChildEvent type, Component comp) { }

        public virtual void OnMove(int from, int to)
        {
            List<Component> list = m_control?.listComponent;
            if (list == null || from < 0 || from >= list.Count || to < 0 || to >= list.Count) return;
            Component moved = list[from];
            list.RemoveAt(from);
            list.Insert(to, moved);
            Changed?.Invoke(this);
        }

        public void SetStatus(Status status) { CurrentStatus = status; }

        public void PositionIndex(ref int position, ref string type, ref int index)
        {
            index = Parent?.Children.IndexOf(this) ?? 0;
            position = index;
            type = ClassID;
        }

        public virtual string VoiceName() => null;
        public virtual bool WantToFocus(ref int priority) => true;
        public virtual bool WantToAddSource(ref int priority, string componentId) => false;
        public virtual void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from) { }
        public virtual void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from) { }
        public virtual bool WantToAddApp(ref int priority, string storeId) => false;
        public virtual void AddApp(string storeId) { }
    }

    /// <summary>Gives the component IDs of a component's children.</summary>
    public abstract partial class ComponentCache
    {
        protected ComponentCache(Component component) { }

        public abstract bool GetItems(out string[] items);
    }

    public partial class ComponentControl
    {
        public ComponentControl(Component component, ComponentCache cache)
        {
            Cache = cache;
        }

        public ComponentCache Cache { get; }
        public List<Component> listComponent = new List<Component>();
    }

    public partial class Element
    {
        public Element(Entity parent, string json = null)
        {
            Parent = parent;
            UIJson = json;
        }

        public Entity Parent { get; }
        public string UIJson { get; set; }
        public List<MenuItem> Menu { get; set; }

        public virtual void Update() { }
    }

    public partial class MenuItem
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public bool Enable { get; set; } = true;
        public bool Visible { get; set; } = true;

        public virtual void Update() { }
        public virtual void OnSelected() { }
    }

    /// <summary>Finds the running components by class ID.</summary>
    public partial class AppListManager
    {
        static readonly AppListManager instance = new AppListManager();
        public static AppListManager GetInstance() => instance;

        public List<Component> Roots { get; } = new List<Component>();

        public void GetComponents(string classId, ref List<Component> components)
        {
            foreach (Component root in Roots) Collect(root, classId, components);
        }

        static void Collect(Component comp, string classId, List<Component> found)
        {
            if (comp.ClassID == classId && comp.IsRunning) found.Add(comp);
            foreach (Component child in comp.Children) Collect(child, classId, found);
        }
    }

    public partial class AddToHomeManager
    {
        public enum AddToHomeFrom { None, Launcher, Source, Store }
    }

    public partial class Page
    {
    }

    public enum CompEventType { Run, Show, Hide, Focused, Selected }

    public enum CompNotifyType { None, Changed }

    public interface IComponentListener
    {
        bool OnCompPreCondition(CompEventType eventType, object obj);
        void OnCompPostCondition(CompEventType eventType, object obj);
        void OnCompNotify(CompNotifyType notifyType, object obj);
    }

    public partial class ComponentObserver
    {
        static readonly List<IComponentListener> listeners = new List<IComponentListener>();

        public void SubscribeListener(IComponentListener listener, uint mask) => listeners.Add(listener);
        public void UnsubscribeListener(IComponentListener listener, uint mask) => listeners.Remove(listener);

        internal static void Notify(CompEventType type, object obj)
        {
            foreach (IComponentListener listener in listeners.ToArray())
            {
                if (listener.OnCompPreCondition(type, obj)) listener.OnCompPostCondition(type, obj);
            }
        }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Mask
{
    public static partial class EventType
    {
        public const uint Run = 1, Show = 2, Hide = 4, Focused = 8, Selected = 16;
    }
}
