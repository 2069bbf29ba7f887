// Stand-in for the FLUX component events the search plug-in handles (Tizen.TV.FLUX.Component): high contrast
// changes (never raised here), an image's resource-ready event and a selection's state change.
using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        protected virtual void OnHighContrastChanged(object sender, EventArgs e) { }
    }

    public partial class ImageBox
    {
        public partial class ResourceReadyEventArgs : EventArgs
        {
            public LoadingStatusTypes Status { get; set; }
        }
    }

    public partial class Selection : Component
    {
        public partial class StateChangeEventArgs : EventArgs
        {
        }
    }
}
