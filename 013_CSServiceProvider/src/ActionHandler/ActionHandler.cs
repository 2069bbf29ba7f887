/*
 * Declares callback delegate types for views, and a helper that switches the UI to mouse pointing
 * mode and attaches or detaches one shared execute handler on components.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace CSServiceProvider.ActionHandler
{
    public class ActionHandler
    {
        public delegate void ClickHandler(View obj);
        public delegate void CloseHandler(View obj);
        public delegate void FocusHandler(View obj);
    }

    public class WidgetMouseSupport
    {
        /// <summary>
        /// Shared handler given to every component passed to SetMouseEvent; subscribers must be
        /// added before that call, since the delegate value at call time is what gets attached.
        /// </summary>
        public event EventHandler<Component.ExecuteEventArgs> mouseExecute = null;

        public static void AddWidgetMouseSupport()
        {
            UIConfig.SupportPointingMode = UIConfig.PointingMode.MouseMode;
        }

        public void SetMouseEvent(Component com)
        {
            Log.Start();
            if (com != null)
            {
                com.Execute += mouseExecute;
                // Only components that receive the handler are also set to mouse pointing
                // behavior; RemoveMouseEvent detaches the handler but leaves this setting.
                com.PointingBehavior = PointingBehaviorMode.Mouse;
            }
        }

        public void RemoveMouseEvent(Component com)
        {
            if (com != null)
            {
                com.Execute -= mouseExecute;
            }
        }

        private DateTime returnClickTime = DateTime.MinValue;
    }

}
