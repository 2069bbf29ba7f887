/*
 * Extends ImageBox so that, when given both a hover-in and a hover-off handler, hovering over the
 * box calls the first while the pointer is down or moving, and the second when the pointer is
 * interrupted, leaves or is lifted. If either handler is null, the box acts as a plain ImageBox
 * and no hover subscription is made. Explicit disposal removes the subscription before base
 * disposal runs.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class ArrowImageBox : ImageBox
    {
        private ActionHandler.ActionHandler.FocusHandler customHoverIn;
        private ActionHandler.ActionHandler.FocusHandler customHoverOff;
        private bool customHover = false;

        public ArrowImageBox(ActionHandler.ActionHandler.FocusHandler hoverIn, ActionHandler.ActionHandler.FocusHandler hoverOff) : base()
        {
            if (hoverIn != null && hoverOff != null)
            {
                customHover = true;
                customHoverIn = hoverIn;
                customHoverOff = hoverOff;
                HoverEvent += OnCustomHoverEvent;
                // Requesting leave events lets the Leave state reach the handler, so hover-off
                // fires when the pointer exits the box.
                LeaveRequired = true;
            }
        }

        bool OnCustomHoverEvent(object source, HoverEventArgs e)
        {
            Log.Start();
            if (e != null && (BaseHandle)e.Hover != null)
            {
                var state = e.Hover.GetState(0);
                Log.Info("hover state is " + state);
                switch (state)
                {
                    case Tizen.NUI.PointStateType.Down:
                    case Tizen.NUI.PointStateType.Motion:
                        {
                            customHoverIn?.Invoke(this);
                            break;
                        }
                    case Tizen.NUI.PointStateType.Interrupted:
                    case Tizen.NUI.PointStateType.Leave:
                    case Tizen.NUI.PointStateType.Up:
                        {
                            customHoverOff?.Invoke(this);
                            break;
                        }
                    default:
                        {
                            Log.Info($"hover state : {state}");
                            break;
                        }
                }
            }
            // Returning false leaves the hover event unconsumed, so NUI may pass it on to parent
            // views.
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            Log.Start();
            if (type == DisposeTypes.Explicit)
            {
                HoverEvent -= OnCustomHoverEvent;
            }
            base.Dispose(type);
        }
    }
}
