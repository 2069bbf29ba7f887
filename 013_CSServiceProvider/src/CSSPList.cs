/*
 * A vertical FLUX list whose constructor sets the preferred and maximum unit size to one value and
 * the minimum to another; its focus-gained override has an empty body, so no base focus handling
 * runs.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace CSServiceProvider
{
    public class CSSPList : ListV
    {
        public CSSPList(UnitSize size, UnitSize minsize, string preset = "P_ListV_01") :base(preset)
        {
            UnitSize = size;
            MaximumUnitSize = size;
            MinimumUnitSize = minsize;
        }

        public override void OnFocusGained()
        {

        }

        void OnListEvent(object? sender, ListBase.ListEventArgs e)
        {

        }

        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("");

            base.Dispose(type);
        }
    }
}
