/*
 * Supplies helpers and containers for building FLUX/NUI layouts. Flux holds a style record, a
 * padding factory, a text setter that tolerates null, a random colour and Select, which walks
 * nested containers by name. FluxLayout and FluxRootLayout wrap the library layouts with a
 * name-to-view map, so a child can be placed, replaced, looked up or removed by a string key.
 * Assigning null through the indexer removes the named child.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public static class Flux
    {
        /// <summary>
        /// Plain holder of layout settings with public, mutable fields; each constructor fills only
        /// its own subset and leaves the rest at their defaults.
        /// </summary>
        public class LayoutStyle
        {
            public LayoutTypes layoutTypes;
            public Aligns aligns;
            public Tizen.TV.FLUX.Component.Padding padding;
            public int itemGap;
            public RearrangeRules rearrangeRules;
            public int weight;
            public UnitSize unitSize;
            public UnitSize maxUnitSize;
            public UnitSize minUnitSize;
            public ResizePolicyTypes widthResizePolicyTypes;
            public ResizePolicyTypes heightResizePolicyTypes;

            /// <summary>
            /// Full form that sets every field except weight, which stays 0.
            /// </summary>
            public LayoutStyle(LayoutTypes _layoutTypes, Aligns _aligns, int _itemGap, RearrangeRules _rearrangeRules, UnitSize _unitSize, UnitSize _maxUnitSize, UnitSize _minUnitSize, ResizePolicyTypes _widthResizePolicyTypes, ResizePolicyTypes _heightResizePolicyTypes, Tizen.TV.FLUX.Component.Padding _padding)
            {
                layoutTypes = _layoutTypes;
                aligns = _aligns;
                itemGap = _itemGap;
                rearrangeRules = _rearrangeRules;
                unitSize = _unitSize;
                maxUnitSize = _maxUnitSize;
                minUnitSize = _minUnitSize;
                widthResizePolicyTypes = _widthResizePolicyTypes;
                heightResizePolicyTypes = _heightResizePolicyTypes;
                padding = _padding;
            }
            /// <summary>
            /// Short form for resize policies and padding; layoutTypes, rearrangeRules and the
            /// three unit sizes keep their default values.
            /// </summary>
            public LayoutStyle(ResizePolicyTypes _widthResizePolicyTypes, ResizePolicyTypes _heightResizePolicyTypes, Tizen.TV.FLUX.Component.Padding _padding, Aligns _aligns = Aligns.Left, int _itemGap = 0, int _weight = 0)
            {
                itemGap = _itemGap;

                widthResizePolicyTypes = _widthResizePolicyTypes;
                heightResizePolicyTypes = _heightResizePolicyTypes;
                padding = _padding;
                weight = _weight;
                aligns = _aligns;
            }
        }

        /// <summary>
        /// Does nothing when the text box is null, so callers can pass a lookup result without
        /// checking it.
        /// </summary>
        public static void SetText(this TextBox tb, string text)
        {
            if (tb != null)
            {
                tb.Text = text;
            }
        }

        /// <summary>
        /// Resolves a path such as ("header", "title"): every name but the last must name an
        /// IFluxObject child, and the last is cast to T. A missing step or a wrong type returns
        /// null, and names must hold at least one entry.
        /// </summary>
        public static T Select<T>(this IFluxObject layout, params string[] names) where T : View
        {
            Log.Info(string.Join(" > ", names));
            if (layout == null)
            {
                return default;
            }
            IFluxObject fluxObject = layout;
            for (int i = 0; i < names.Length - 1; i++)
            {
                fluxObject = fluxObject[names[i]] as IFluxObject;
                if (fluxObject == null)
                {
                    return default;
                }
            }
            return fluxObject[names[names.Length - 1]] as T;
        }

        public class Padding
        {
            /// <summary>
            /// The arguments run in the order left, right, top, bottom.
            /// </summary>
            public static Tizen.TV.FLUX.Component.Padding Only(int left, int right, int top, int bottom)
            {
                return new Tizen.TV.FLUX.Component.Padding
                {
                    Left = left,
                    Right = right,
                    Top = top,
                    Bottom = bottom
                };
            }
        }

        public static Color RandomColor()
        {
            // Each channel takes a value from 0 to 255 and divides it by 255 to get 0 to 1, so 128
            // becomes about 0.502; alpha is always fully opaque.
            return new Color(new System.Random().Next(256) / 255f, new System.Random().Next(256) / 255f, new System.Random().Next(256) / 255f, 1);
        }

    }
    public class FluxLayout : Layout, IFluxObject
    {
        /// <summary>
        /// Name-to-child map, created on the first add or remove; it tracks only views added
        /// through AddView or the indexer.
        /// </summary>
        Dictionary<string, View> name2View;

        public FluxLayout() : base() { }

        public FluxLayout(LayoutTypes value) : base(value) { }

        public FluxLayout(string name = null) : base(name) { }

        /// <summary>
        /// A null view is ignored. If the name already maps to a different view, that view is first
        /// taken out of the layout, so each name holds one child. The new view then gets the name,
        /// is added, the layout is updated and the map entry is overwritten.
        /// </summary>
        public void AddView(string name, View value)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (value != null)
            {
                if (name2View.TryGetValue(name, out View old) && old != value)
                {
                    this.Remove(old);
                }
                value.Name = name;
                this.Add(value);
                this.UpdateLayout();
                name2View[name] = value;
            }
        }

        /// <summary>
        /// Removes the child from both the layout and the map; an unknown name only logs an error.
        /// </summary>
        public void RemoveView(string name)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (name2View.ContainsKey(name))
            {
                this.Remove(name2View[name]);
                name2View.Remove(name);
                Log.Info("Remove " + name);
            }
            else
            {
                Log.Err("Not found " + name);
            }
        }

        /// <summary>
        /// Hides the base indexer. The getter returns null for an unknown name or before any add,
        /// and the setter sends null to RemoveView and any other value to AddView.
        /// </summary>
        public new View this[string name]
        {
            get
            {
                if (name2View != null)
                {
                    if (name2View.ContainsKey(name))
                    {
                        return name2View[name];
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
    }

    /// <summary>
    /// Uses the same name map and the same add, replace, remove and indexer rules as FluxLayout, on
    /// top of a RootLayout bound to a layer.
    /// </summary>
    public class FluxRootLayout : RootLayout, IFluxObject
    {
        Dictionary<string, View> name2View;

        public FluxRootLayout(Layer layer, LayoutTypes type) : base(layer, type) { }
        public void AddView(string name, View value)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (value != null)
            {
                if (name2View.TryGetValue(name, out View old) && old != value)
                {
                    this.Remove(old);
                }
                value.Name = name;
                this.Add(value);
                this.UpdateLayout();
                name2View[name] = value;
            }
        }

        public void RemoveView(string name)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (name2View.ContainsKey(name))
            {
                this.Remove(name2View[name]);
                name2View.Remove(name);
                Log.Info("Remove " + name);
            }
            else
            {
                Log.Err("Not found " + name);
            }
        }

        public new View this[string name]
        {
            get
            {
                if (name2View != null)
                {
                    if (name2View.ContainsKey(name))
                    {
                        return name2View[name];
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
    }
}
