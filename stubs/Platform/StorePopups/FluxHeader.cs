// Stand-in for the FLUX header's areas (Tizen.TV.FLUX.Component.Header): the component area and the function area are
// parts of the header, side by side, found by name, so what a page puts in them is on screen; laying the header out
// raises Relayout on the views in it, as the toolkit does once it has placed them.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        internal void RaiseRelayout() => Relayout?.Invoke(this, EventArgs.Empty);
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Header
    {
        internal override Placing Places => Placing.Row;

        protected override Component CreateElement(string name) => name == "ComponentArea" ? ComponentArea : name == "FunctionArea" ? FunctionArea : null;

        public override void UpdateLayout()
        {
            GetElement("ComponentArea");
            GetElement("FunctionArea");
            RaiseRelayout(this);
        }

        private static void RaiseRelayout(View view)
        {
            foreach (View child in view.Children.ToArray())
            {
                (child as FluxView)?.RaiseRelayout();
                RaiseRelayout(child);
            }
        }
    }
}
