/*
 * A layout container that also keeps a map from name to child view, used by the string indexer and
 * by Select to reach nested views by path. AddView and RemoveView keep the map and the children in
 * step, and an indexer assignment of null removes a view while any other value adds it. DisposeAll
 * removes and disposes children recursively.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using TextResources;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace NudgeService.Common.Widget
{
    public class NudgeLayout : Layout
    {
        private Dictionary<string, View> childViews;
        public NudgeLayout(LayoutTypes value) : base(value)
        {
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public NudgeLayout(LayoutTypes value, string name, UnitSize size, ResizePolicyTypes widthPolicy, ResizePolicyTypes heightPolicy, Aligns align) : base(value)
        {
            Name = name;
            UnitSize = size;
            this.LayoutParam.WidthResizePolicy = widthPolicy;
            this.LayoutParam.HeightResizePolicy = heightPolicy;
            this.LayoutParam.Align = align;
        }

        public void DisposeAll()
        {
            Logger.Start();

            // Walks from the last child to the first, so removing a child doesn't shift the
            // indices that are still to be visited.
            for (var i = ChildCount; i > 0; i--)
            {
                View child = GetChildAt(i - 1);
                if (child != null)
                {
                    Logger.Info(string.Format("Child Type : {0}  {1}", child.GetType(), child.Name));

                    // Children whose type namespace doesn't start with
                    // "NudgeService.Common.Widget" stay attached and are not disposed; a type with
                    // a null namespace is not skipped.
                    if (child.GetType().Namespace != null
                        && !Util.IsTextStartsWithEN(child.GetType().Namespace, "NudgeService.Common.Widget"))
                    {
                        continue;
                    }

                    if (child is NudgeLayout || child.GetType().IsSubclassOf(typeof(NudgeLayout)))
                    {
                        NudgeLayout pNudgeLayout = child as NudgeLayout;
                        // A nested layout clears its own children before it is removed and
                        // disposed.
                        pNudgeLayout?.DisposeAll();
                    }

                    Remove(child);
                    child.Dispose();
                    child = null;
                }
            }
        }

        /// <summary>
        /// A null value is ignored. A duplicate name replaces only the map entry, and the view
        /// added earlier stays a child.
        /// </summary>
        public void AddView(string name, View value)
        {
            childViews = childViews ?? new Dictionary<string, View>();
            if (value != null)
            {
                value.Name = name;
                Add(value);
                this.UpdateLayout();
                childViews[name] = value;
            }
        }


        /// <summary>
        /// The view is detached but not disposed; an unknown name only logs an error.
        /// </summary>
        public void RemoveView(string name)
        {
            childViews = childViews ?? new Dictionary<string, View>();
            if (childViews.ContainsKey(name))
            {
                Remove(childViews[name]);
                childViews.Remove(name);
                Logger.Info("Remove " + name);
            }
            else
            {
                Logger.Err("Not found " + name);
            }
        }

        public View this[string name]
        {
            get
            {
                if(childViews != null) 
                {
                    if(childViews.ContainsKey(name))
                    {
                        return childViews[name];
                    }
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    RemoveView(name);
                }
                else
                {
                    AddView(name, value);
                }
            }
        }

        /// <summary>
        /// All names except the last must lead to nested NudgeLayouts; the last is cast to T. For
        /// example, Select&lt;TextBox&gt;("body", "title") gives null when "body" is missing, is
        /// not a NudgeLayout, or "title" is not a TextBox. An empty names array throws, because the
        /// final index is -1.
        /// </summary>
        public T Select<T>(params string[] names) where T : View
        {
            NudgeLayout inspectingLayout = this;
            for (var i = 0; (i < names.Length - 1); i++)
            {
                inspectingLayout = inspectingLayout[names[i]] as NudgeLayout;
                if (inspectingLayout == null)
                {
                    return null;
                }
            }
            return inspectingLayout[names[names.Length - 1]] as T;
        }
    }
}
