/*
 * Builds and fills the description block of an app's detail page inside a layout the page
 * provides. RenderView creates the text boxes and the More button once and adds them in display
 * order. ShowView then reads the DetailViewModel for the app id and writes the texts, and it can
 * be called again for another app on the same views. DestroyView unhooks the button's handlers,
 * then detaches and disposes every child view.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The detail page's description: the app's text, its version, size and update date, the privileges it asks
    /// for (shown until it is installed), a line under them, and a More button that opens the detail "more" popup.
    /// </summary>
    public class DetailDescriptionView
    {
        /// <summary>
        /// The parent layout belongs to the page. ShowView and HideView only show or hide it, and
        /// DestroyView leaves it in place.
        /// </summary>
        private Layout descLayout;
        private TextBox descriptionText;
        private TextBox versionText;
        private TextBox lineView;
        private DetailViewModel detailViewModel;
        private string appId;

        public ButtonBasicText MoreButton { get; private set; }

        public TextBox PrivilegeView { get; private set; }

        public void RenderView(Layout parentView, string appID)
        {
            descLayout = parentView;
            descriptionText = new TextBox("P_TextBox_Description") { Name = "DetailView.Description" };
            versionText = new TextBox("P_TextBox_Version") { Name = "DetailView.Version" };
            PrivilegeView = new TextBox("P_TextBox_Privilege") { Name = "DetailView.Privilege" };
            lineView = new TextBox("P_Line") { Name = "DetailView.DescriptionLine" };
            // The button is focusable so the remote can reach it. The two handlers added below are
            // removed again in DestroyView.
            MoreButton = new ButtonBasicText("P_ButtonBasicText_More", StoreResources.GetText("COM_TV_SID_MORE")) { Name = "DetailView.More", Focusable = true };
            MoreButton.Execute += OnMoreExecute;
            MoreButton.KeyEvent += OnMoreKeyEvent;
            descLayout.Add(descriptionText);
            descLayout.Add(versionText);
            descLayout.Add(PrivilegeView);
            descLayout.Add(lineView);
            descLayout.Add(MoreButton);
            // ShowView writes into the views made above, so RenderView must have run before any
            // later ShowView call.
            ShowView(appID);
        }

        public void ShowView(string appID)
        {
            appId = appID;
            // With no view model or model for the app id, nothing is shown or changed, and a
            // previous app's texts stay on screen.
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            DetailModel model = detailViewModel?.model;
            if (model == null)
            {
                return;
            }
            descLayout?.Show();
            // A null description shows as empty text. Otherwise the text goes through
            // ConvertFunction.ConvertHtmlText before display.
            descriptionText.Text = ConvertFunction.ConvertHtmlText(model.description ?? "");
            UpdateDescriptionForUSB();
            string privileges = "";
            // Names are joined by ", ", so privileges A and B give "A, B". No privileges gives "",
            // which also keeps the line under them hidden.
            foreach (Privileges privilege in model.privileges ?? Array.Empty<Privileges>())
            {
                privileges += (privileges.Length > 0 ? ", " : "") + privilege.name;
            }
            PrivilegeView.Text = privileges;
            if (WasWrapper.IsInstalledApp(appID))
            {
                PrivilegeView.Hide();
            }
            // This runs last because it reads the privilege text and visibility set just above.
            UpdateLineView();
        }

        /// <summary>The version, size and date lines, as the app stands now (installed, from USB or not).</summary>
        public void UpdateDescriptionForUSB()
        {
            DetailModel model = detailViewModel?.model;
            if (model == null || versionText == null)
            {
                return;
            }
            // Three localized labels, each followed by a space and the model's value, are joined
            // by ", ". A null value leaves just its label.
            versionText.Text = StoreResources.GetText("COM_SID_VERSION") + " " + model.version + ", " + StoreResources.GetText("COM_SID_SIZE") + " " + model.size
                + ", " + StoreResources.GetText("COM_TV_UPDATED_KR_NALJA") + " " + model.updated;
        }

        /// <summary>The line is shown only under privileges that are shown.</summary>
        public void UpdateLineView()
        {
            if (lineView == null)
            {
                return;
            }
            // Both checks are needed: the line shows only when the privileges are visible and not
            // empty.
            if (PrivilegeView.Visibility && !string.IsNullOrEmpty(PrivilegeView.Text))
            {
                lineView.Show();
            }
            else
            {
                lineView.Hide();
            }
        }

        public void HideView()
        {
            descLayout?.Hide();
        }

        public void DestroyView()
        {
            if (MoreButton != null)
            {
                MoreButton.Execute -= OnMoreExecute;
                MoreButton.KeyEvent -= OnMoreKeyEvent;
            }
            // Null entries are skipped, so DestroyView before RenderView disposes nothing.
            foreach (View view in new View[] { descriptionText, versionText, PrivilegeView, lineView, MoreButton })
            {
                view?.Unparent();
                view?.Dispose();
            }
            // Only the public properties are cleared. The private fields still refer to the
            // disposed views.
            MoreButton = null;
            PrivilegeView = null;
        }

        /// <summary>Return on the More button opens the popup, as a touch does (the page's buttons take both).</summary>
        private bool OnMoreKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only the key-down of Return acts. Returning true marks the key as handled, and every
            // other key is left to the default handling.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                OnMoreExecute(source, null);
                return true;
            }
            return false;
        }

        private void OnMoreExecute(object sender, Component.ExecuteEventArgs e)
        {
            // The More button is passed as the focus widget, and the model goes along as the
            // popup's data. A missing model passes null.
            PopupController.ShowPopup(CommonDefines.PopupType.DetailMorePopup, new FluxViewEx { FocusWidget = MoreButton }, null, detailViewModel?.model);
        }
    }
}
