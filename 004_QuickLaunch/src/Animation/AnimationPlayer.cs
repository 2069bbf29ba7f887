/*
 * Drives one FluxAnimation at a time with a fixed duration and a tag name used in logs and finish
 * logic. Each Animate call destroys the current animation, builds a new one for a single property,
 * attaches a finish handler and plays it, marking the status Playing. On finish, the handler may
 * switch the shared QuickLaunchContext showing mode, depending on the tag name, and then destroys
 * the animation. A fade to zero opacity also hides and lowers the window. AnimatePositionYTo is
 * ignored while an animation is playing, whereas the opacity and X methods interrupt it.
 */
using QuickLaunch.System;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Animation
{
    internal class AnimationPlayer
    {
        private int duration;
        /// <summary>
        /// Compared literally in the finish handlers against "aiHint", "guideMessage" and
        /// "mainLayout".
        /// </summary>
        private string animationName = string.Empty;
        private FluxAnimation animation;

        private enum Status
        {
            Stopped,
            Playing
        }
        private Status status;

        public AnimationPlayer(int duration, string animationName)
        {
            this.duration = duration;
            this.animationName = animationName;
        }

        public void AnimateOpacityTo(FluxView view, float start, float end)
        {
            Log.E("[" + animationName + "] AnimateOpacityTo");

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            // The target is cast to int, so a fractional end such as 0.5f animates to 0.
            animation.AnimateTo(view, "Opacity", (int)end);

            // Only an end of exactly 0 takes the hide path, which hides and lowers the whole
            // window when it finishes.
            if (end == 0)
            {
                animation.Finished += OnHideFinished;
            }
            else
            {
                animation.Finished += OnFinished;
            }

            animation.Play();
            status = Status.Playing;
        }

        public void AnimatePositionXTo(FluxView view, int x, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimatePositionXTo");

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "UnitPositionX", x, function);
            animation.Finished += OnFinished;

            animation.Play();
            status = Status.Playing;
        }

        public void AnimatePositionYTo(FluxView view, int y, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimatePositionYTo");

            bool isPlaying = status == Status.Playing;
            // Unlike the other two methods, a Y move never interrupts a running animation and is
            // simply dropped.
            if (isPlaying) // currently playing
            {
                return;
            }

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "UnitPositionY", y, function);
            animation.Finished += OnFinished;

            animation.Play();
            status = Status.Playing;
        }

        public void DestroyAnimation()
        {
            if (animation == null)
                return;

            // Stop Animation
            animation.Stop(Tizen.NUI.Animation.EndActions.StopFinal);

            // Unregister handler
            animation.Finished -= OnFinished;
            // Both handlers are removed because either one may be attached; removing one that was
            // never added has no effect.
            animation.Finished -= OnHideFinished;

            // Dispose animation
            animation.Dispose();
            animation = null;

            // Resetting the status here is what lets AnimatePositionYTo start again.
            status = Status.Stopped;
        }

        private void OnFinished(object sender, EventArgs e)
        {
            Log.E("[" + animationName + "] Finish Animation");

            if (animationName == "aiHint" || animationName == "guideMessage")
            {
                Log.E("[" + animationName + "] changes showing mode to Both");
                // Only these two tags switch to ShowMode.Both; other tags just clean up.
                Singleton<QuickLaunchContext>.GetInstance().ShowingMode = ShowMode.Both;
            }

            DestroyAnimation();
        }

        private void OnHideFinished(object sender, EventArgs e)
        {
            Log.E("[" + animationName + "] Hide Window");

            if (animationName == "mainLayout")
            {
                Log.E("[" + animationName + "] changes showing mode to AppsOnly");
                Singleton<QuickLaunchContext>.GetInstance().ShowingMode = ShowMode.AppsOnly;
            }

            // The window is hidden first and then lowered, after which the animation is released.
            Window.Instance.Hide();
            Window.Instance.Lower();
            DestroyAnimation();
        }
    }
}
