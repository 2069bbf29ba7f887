/*
 * Builds a single focusable up-arrow button, centered at the top of a vertical layout, that asks
 * its owner to scroll back to the top. The owner assigns GotoTopHandler, and the handler is called
 * when the button's Execute event fires or when the Return key goes down on it. Focusing the
 * button reads out its label through the voice guide, and explicit disposal tears down the icon
 * and the layout.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI ;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    class GotoTop : Component
    {
        public delegate void MoveToTopDelegator();

        Layout rootLayout;

        public ButtonBasicIcon gotoTopIcon;

        /// <summary>
        /// Optional callback set by the owner; when it is null, activating the button does nothing
        /// beyond hiding the info toast.
        /// </summary>
        public MoveToTopDelegator GotoTopHandler;

        public GotoTop()
        {
            SearchLogger.Log($"---start---");
            rootLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearLayoutForVerticalStraight);
            rootLayout.LayoutParam.Align = Aligns.Top | Aligns.CenterHorizontal;
            Add(rootLayout);

            gotoTopIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01", null);
            gotoTopIcon.Name = "gotoTopIcon";
            gotoTopIcon.Focusable = true;
            gotoTopIcon.IconResourceURL = ResourceManager.ICON_PARTIAL_VIEW_ARROW_UP;
            gotoTopIcon.UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H;
            gotoTopIcon.UnitSizeWidth =  CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H;
            // Keeps the focused-state scale at 1 on every axis, so the icon is not enlarged when
            // it gains focus.
            gotoTopIcon.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1,1,1) );

            gotoTopIcon.UpdateLayout();
            gotoTopIcon.FocusGained += GotoTopIcon_FocusGained;
            gotoTopIcon.KeyEvent += GotoTopIcon_KeyEvent;
            gotoTopIcon.Execute += GotoTopIcon_Execute;

            rootLayout.Add(gotoTopIcon);
            SearchLogger.Log($"---end---");
        }

        private void GotoTopIcon_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log($"---start---");
            ThumbInfoToastView.Instance.HideInfo();
            // The toast is hidden before the handler runs, so any info shown for the previous
            // position is gone before the view moves.
            GotoTopHandler?.Invoke();
            SearchLogger.Log($"---end---");
        }

        private bool GotoTopIcon_KeyEvent(object source, View.KeyEventArgs e)
        {

            SearchLogger.Log($"e.Key.State : {e.Key.State.ToString()}");
            SearchLogger.Log($"e.Key.KeyPressedName : {e.Key.KeyPressedName}");
            // Only the key-down phase of Return is handled and consumed by returning true; every
            // other key or phase returns false so it can propagate.
            if ( e.Key.State == Key.StateType.Down &&
                e.Key.KeyPressedName == "Return" )
            {
                GotoTopHandler?.Invoke();
                return true;
            }
            return false;
        }

        public override void UpdateLayout()
        {
            SearchLogger.Log($"---start---");
            // Copies this component's UnitSize onto the root layout before relayout, so the layout
            // follows whatever size the owner assigns to GotoTop.
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
        }


        private void GotoTopIcon_FocusGained(object sender, EventArgs e)
        {
            FunctionProvider.Instance.VoiceGuide($"{SearchTextResources.TextResources.Resources.TV_SID_EDEN_MOVE_TO_TOP}, {SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON}", false); 
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The Disposed check makes repeated calls do nothing; children are unparented and
            // disposed only on explicit disposal, then base disposal runs.
            if (!Disposed)
            {
                SearchLogger.Log($"---start---");
                if (type == DisposeTypes.Explicit)
                {
                    gotoTopIcon.Unparent();
                    gotoTopIcon.Dispose();
                    rootLayout.Unparent();
                    rootLayout.Dispose();
                }
                base.Dispose(type);
                SearchLogger.Log($"---end---");
            }
        }
    }
}
