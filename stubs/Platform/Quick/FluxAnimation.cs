// Stand-in for the FLUX toolkit's animation (Tizen.TV.FLUX.FluxAnimation) and the NUI animation pieces it uses
// (Tizen.NUI.Animation.EndActions, AlphaFunction): an animation ends at once. Play sets each animated property to
// its end value, and Finished is raised on the host loop right after the current work, unless the animation was
// stopped or disposed before that.
using System;
using System.Collections.Generic;
using Platform;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public partial class FluxAnimation : BaseHandle
    {
        private readonly List<Action> ends = new List<Action>();
        private bool stopped;

        public FluxAnimation(int duration)
        {
            Duration = duration;
        }

        public int Duration { get; set; }

        public event EventHandler Finished;

        public void AnimateTo(FluxView view, string property, object destinationValue, AlphaFunction alphaFunction = null)
        {
            float value = Convert.ToSingle(destinationValue);
            switch (property)
            {
                case "Opacity":
                    ends.Add(() => view.Opacity = value);
                    break;
                case "UnitPositionX":
                    ends.Add(() => view.UnitPosition = new UnitPosition(value, view.UnitPosition.Y));
                    break;
                case "UnitPositionY":
                    ends.Add(() => view.UnitPosition = new UnitPosition(view.UnitPosition.X, value));
                    break;
                default:
                    throw new ArgumentException("not an animatable property: " + property);
            }
        }

        public void Play()
        {
            stopped = false;
            foreach (Action end in ends)
            {
                end();
            }
            Host.Post(() =>
            {
                if (!stopped && !Disposed) Finished?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Stop(Tizen.NUI.Animation.EndActions action = Tizen.NUI.Animation.EndActions.StopFinal) => stopped = true;
    }
}

namespace Tizen.NUI.Animation
{
    public enum EndActions
    {
        Cancel,
        Discard,
        StopFinal,
    }
}

namespace Tizen.NUI
{
    public partial class AlphaFunction : BaseHandle
    {
        public AlphaFunction(Vector2 controlPoint0, Vector2 controlPoint1) { }
    }
}
