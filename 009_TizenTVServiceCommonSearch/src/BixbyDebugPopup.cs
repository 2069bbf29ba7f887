/*
 * Builds a debug popup under a given root layout with eight focusable text buttons, each of which
 * toggles a stored setting, shows diagnostic data in another view, or copies data to a USB drive.
 * ShowPopup must run first: it creates the popup, then adds the buttons into it, then hooks every
 * button's key event to one shared handler. Key presses reach OnButtonClick, which dispatches on
 * the button's Name, so each Name must stay unique. The popup field is shared by creation, the OK
 * button handler and HidePopup, which disposes it and then calls the callback supplied to
 * ShowPopup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    class BixbyDebugPopup : PopupBaseView
    {
        /// <summary>
        /// Null until CreateMsgPopup runs, and null again after HidePopup disposes it.
        /// </summary>
        private PopupBottom              popup       ;
        /// <summary>
        /// Root layout passed to ShowPopup; the popup is added to it on creation and removed from
        /// it in HidePopup.
        /// </summary>
        private RootLayout               bgView      ;

        /// <summary>
        /// The click handler never uses these fields; it identifies buttons only by their Name
        /// strings, "Menu 1" to "Menu 8".
        /// </summary>
        private ButtonBasicText          button1     ;
        private ButtonBasicText          button2     ;
        private ButtonBasicText          button3     ;
        private ButtonBasicText          button4     ;
        private ButtonBasicText          button5     ;
        private ButtonBasicText          button6     ;
        private ButtonBasicText          button7     ;
        private ButtonBasicText          button8     ;

        public BixbyDebugPopup()
        {
        }

        public override void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
            SearchLogger.Log("");
            // Both must be stored before anything is built: CreateMsgPopup adds the popup to
            // bgView, and HidePopup later invokes hidecallback.
            bgView = rootLayout;
            hidecallback = callback;
            // The popup must exist before CreateButtonArea runs, because every button is added
            // into the popup's custom area.
            CreateMsgPopup();
            CreateButtonArea();
            // All eight buttons share one handler, which tells them apart by Name rather than by
            // field.
            button1.KeyEvent += ButtonClickEvent;
            button2.KeyEvent += ButtonClickEvent;
            button3.KeyEvent += ButtonClickEvent;
            button4.KeyEvent += ButtonClickEvent;
            button5.KeyEvent += ButtonClickEvent;
            button6.KeyEvent += ButtonClickEvent;
            button7.KeyEvent += ButtonClickEvent;
            button8.KeyEvent += ButtonClickEvent;
        }

        private void CreateMsgPopup()
        {
            SearchLogger.Log(" ");

            popup = new PopupBottom("P_PopupBasicBottom_01");
            popup.Name = "bixby_debug_Popup";
            popup.UnitSize = new UnitSize(119, 110);
            popup.TitleText = "Bixby Debug Popup";

            popup.ButtonEvent += PopupButtonEventHandler;
            // Only one built-in button, index 0, labelled OK; PopupButtonEventHandler closes the
            // popup when it is selected.
            popup.ButtonCount = 1;

            popup.SetButtonText(0, "OK");

            bgView.Add(popup);

            FunctionProvider.Instance.UpdateLayout(popup);
            FunctionProvider.Instance.UpdateLayout(bgView);

            // Raising the root layout keeps the newly added popup above sibling views.
            bgView.RaiseToTop();

            // Initial focus goes to the OK button, not to the custom buttons.
            popup.FocusedButtonIndex = 0;
            SearchLogger.Log(" end");
        }

        private void CreateButtonArea()
        {
            SearchLogger.Log("start");

            button1 = new ButtonBasicText("C_ButtonBasicText_01");
            button1.UnitPosition = new UnitPosition(10, 3);
            button1.UnitSize = new UnitSize(80, 7);
            // Stored values are the strings "ON" and "OFF"; an empty value is treated as unset, so
            // the label defaults to ON and "ON" is written back to storage.
            string tunable_state = SearchStorage.Instance.GetItem("TunableCheck");
            if (tunable_state == "ON")
            {
                button1.Text = "1. Tunable check logic: ON";
            }
            else if (tunable_state == "OFF")
            {
                button1.Text = "1. Tunable check logic: OFF";
            }
            else if (tunable_state == "")
            {
                button1.Text = "1. Tunable check logic: ON";
                SearchStorage.Instance.SetItem("TunableCheck", "ON");
            }
            // OnButtonClick matches on this Name, so changing it without changing the handler
            // stops the button from doing anything.
            button1.Name = "Menu 1";
            button1.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button1);
            popup.AddToCustom(button1);

            button2 = new ButtonBasicText("C_ButtonBasicText_01");
            button2.UnitPosition = new UnitPosition(10, 14);
            button2.UnitSize = new UnitSize(80, 7);
            button2.Text = "2. Show TV Info Data";
            button2.Name = "Menu 2";
            button2.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button2);
            popup.AddToCustom(button2);

            button3 = new ButtonBasicText("C_ButtonBasicText_01");
            button3.UnitPosition = new UnitPosition(10, 25);
            button3.UnitSize = new UnitSize(80, 7);
            // Same scheme as the tunable setting above, but an empty value defaults to OFF here,
            // and "OFF" is written back.
            string usb_state = SearchStorage.Instance.GetItem("UseUSBData");
            if (usb_state == "ON")
            {
                button3.Text = "3. Use USB data: ON";
            }
            else if (usb_state == "OFF")
            {
                button3.Text = "3. Use USB data: OFF";
            }
            else if (usb_state == "")
            {
                button3.Text = "3. Use USB data: OFF";
                SearchStorage.Instance.SetItem("UseUSBData", "OFF");
            }
            button3.Name = "Menu 3";
            button3.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button3);
            popup.AddToCustom(button3);

            button4 = new ButtonBasicText("C_ButtonBasicText_01");
            button4.UnitPosition = new UnitPosition(10, 36);
            button4.UnitSize = new UnitSize(80, 7);
            button4.Text = "4. Export TV info data to USB";
            button4.Name = "Menu 4";
            button4.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button4);
            popup.AddToCustom(button4);

            button5 = new ButtonBasicText("C_ButtonBasicText_01");
            button5.UnitPosition = new UnitPosition(10, 48);
            button5.UnitSize = new UnitSize(80, 7);
            button5.Text = "5. Show TV Info With Plus Data";
            button5.Name = "Menu 5";
            button5.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button5);
            popup.AddToCustom(button5);

            button6 = new ButtonBasicText("C_ButtonBasicText_01");
            button6.UnitPosition = new UnitPosition(10, 60);
            button6.UnitSize = new UnitSize(80, 7);
            button6.Text = "6. Show Message From VIF";
            button6.Name = "Menu 6";
            button6.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button6);
            popup.AddToCustom(button6);

            button7 = new ButtonBasicText("C_ButtonBasicText_01");
            button7.UnitPosition = new UnitPosition(10, 60);
            button7.UnitSize = new UnitSize(80, 7);
            button7.Text = "7. Client Test Tool";
            button7.Name = "Menu 7";
            button7.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button7);
            popup.AddToCustom(button7);

            button8 = new ButtonBasicText("C_ButtonBasicText_01");
            button8.UnitPosition = new UnitPosition(10, 60);
            button8.UnitSize = new UnitSize(80, 7);
            button8.Text = "8. Save All Cached Data";
            button8.Name = "Menu 8";
            button8.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button8);
            popup.AddToCustom(button8);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Only a Return key going down counts as a click; key-up events and other keys are logged
        /// and ignored. Returning false leaves the event unconsumed, so it keeps propagating after
        /// this handler.
        /// </summary>
        private bool ButtonClickEvent(object sender, View.KeyEventArgs e)
        {
            SearchLogger.Log("btnKeyEvent key pressed State:" + e.Key.State + ", name: " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    OnButtonClick(sender);
                }
            }
            return false;
        }

        private void OnButtonClick(object source)
        {
            SearchLogger.Log("[PlayView] onButtonClick source: " + source);

            // Any sender that is not a text button is ignored.
            if (null == (source as ButtonBasicText))
            {
                  return;
            }
            ButtonBasicText button = source as ButtonBasicText;
            SearchLogger.Log("[PlayView] onButtonClick button.Name = " + button.Name);
            // Each branch either toggles a stored setting in place while the popup stays open, or
            // hides the popup before opening another view or running an action.
            if (button.Name == "Menu 1")
            {
                SearchLogger.Log("Menu 1 click");
                // The current state is read from the label text, not from storage, so label and
                // stored value must agree; for example, a label ending in OFF is relabelled ON and
                // "ON" is stored.
                if (button.Text.Contains("OFF"))
                {
                    button.Text = "1.Tunable check logic: ON";
                    SearchStorage.Instance.SetItem("TunableCheck", "ON");
                }
                else if (button.Text.Contains("ON"))
                {
                    button.Text = "1.Tunable check logic: OFF";
                    SearchStorage.Instance.SetItem("TunableCheck", "OFF");
                }
            }
            else if (button.Name == "Menu 2")
            {
                SearchLogger.Log("Menu 2 click");
                // The popup is removed and the callback fired before the info view is shown.
                HidePopup();

                TvInfoView.Instance.ShowTvInfo(SafeJsonElement.Parse(BixbyMgr.Instance.GetTVInfoData()));
            }
            else if (button.Name == "Menu 3")
            {
                SearchLogger.Log("Menu 3 click");
                if (button.Text.Contains("OFF"))
                {
                    button.Text = "3. Use USB data: ON";
                    SearchStorage.Instance.SetItem("UseUSBData", "ON");
                }
                else if (button.Text.Contains("ON"))
                {
                    button.Text = "3. Use USB data: OFF";
                    SearchStorage.Instance.SetItem("UseUSBData", "OFF");
                }
            }
            else if (button.Name == "Menu 4")
            {
                SearchLogger.Log("Menu 4 click, Export");
                // Export leaves the popup open and passes the TV info string unchanged to the USB
                // save routine.
                string tvinfo = BixbyMgr.Instance.GetTVInfoData();
                FunctionProvider.Instance.SaveDataToUSB(tvinfo);
            }
            else if (button.Name == "Menu 5")
            {
                SearchLogger.Log("Menu 5 click");
                HidePopup();

                TvInfoView.Instance.ShowTvInfo(SafeJsonElement.Parse(BixbyMgr.Instance.GetTVInfoData()));
            }
            else if (button.Name == "Menu 6")
            {
                SearchLogger.Log("Menu 6 click");
                HidePopup();

                SafeJsonElement json = CommonFunction.GetVIFDebugInfo();
                TvInfoView.Instance.ShowTvInfo(json);
            }
            else if (button.Name == "Menu 7")
            {
                SearchLogger.Log("Menu 7 click");
                HidePopup();
                // The test tool view is shown only when its initialisation returns true; the popup
                // is already hidden either way.
                if (SAFTestPluginWrapper.Instance.Init() == true)
                    SAFTestPluginWrapper.Instance.ShowView();
            }
            else if (button.Name == "Menu 8")
            {
                SearchLogger.Log("Menu 8 click");
                SaveAllCachedData();
            }
        }

        /// <summary>
        /// Handles the popup's own buttons: only a ButtonSelected event for index 0, the OK button,
        /// closes the popup, and every other event is ignored.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            SearchLogger.Log(" ");

            if (e.EventType == PopupBase.EventTypes.ButtonSelected)
            {
                if (e.ButtonIndex == 0)
                {
                    HidePopup();
                }
            }
        }

        /// <summary>
        /// Removes and disposes the popup and clears the field, so a repeated call skips removal
        /// but still invokes the callback each time, even if no popup was ever created.
        /// </summary>
        public override void HidePopup()
        {
            SearchLogger.Log("begin");
            if (popup != null)
            {
                bgView.Remove(popup);
                popup.Dispose();
                popup = null;
            }
            hidecallback?.Invoke();
        }

        /// <summary>
        /// Copies every file in sourceDirPath into destDirPath, overwriting existing files, then
        /// creates each subdirectory in the destination and recurses into it. A failed file copy is
        /// logged and the loop moves on; errors from listing or creating directories are not caught
        /// here and reach the caller. A missing source directory only logs and returns.
        /// </summary>
        private void CopyFiles(string sourceDirPath, string destDirPath)
        {
            DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceDirPath);
            if (!sourceDirInfo.Exists)
            {
                SearchLogger.Log("Source directory does not exist or could not be found.");
                return;
            }

            foreach (FileInfo file in sourceDirInfo.GetFiles())
            {
                try
                {
                    File.Copy(file.FullName, Path.Combine(destDirPath, file.Name), true);
                    SearchLogger.Log("Save " + file.FullName + " done !");
                }
                catch (Exception ex)
                {
                    SearchLogger.E("copy " + file.FullName + " failed!!! " + ex.Message);
                }
            }

            foreach (DirectoryInfo directory in sourceDirInfo.GetDirectories())
            {
                string subDirPath = Path.Combine(destDirPath, directory.Name);
                Directory.CreateDirectory(subDirPath);
                CopyFiles(directory.FullName, subDirPath);
            }
        }

        /// <summary>
        /// Copies the app's local storage file and its shared trusted folder into a new timestamped
        /// folder on a fixed USB mount path, and only logs when that mount path is absent.
        /// </summary>
        private bool SaveAllCachedData()
        {
            string USBDrive = "/opt/media/USBDriveA1/";
            // Folder name is searchall_ followed by the UTC time as year-month-day, an underscore,
            // then hours, minutes and seconds with no separators, so saves made in different
            // seconds land in separate folders.
            string SavePath = USBDrive + "searchall_" + DateTime.UtcNow.ToString("yyyy-MM-dd_HHmmss");
            if (Directory.Exists(USBDrive))
            {
                SearchLogger.Log("USB path is exist");
                if (!Directory.Exists(SavePath))
                {
                    try
                    {
                        // Failing to create the target folder ends the save before anything is
                        // copied.
                        Directory.CreateDirectory(SavePath);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.E("Create directory failed!!! " + e.Message);
                        return false;
                    }
                }

                //copy local-storage.dat to usb
                try
                {
                    // A failure here is logged but does not stop the trusted folder copy below.
                    File.Copy("/home/owner/apps_rw/com.quavilor.tv.searchall/data/local-storage.dat", SavePath + "/local-storage.dat", true);
                    SearchLogger.Log("Save local-storage.dat done !");
                }
                catch (Exception e)
                {
                    SearchLogger.E("copy local-storage.dat failed!!! " + e.Message);
                }

                //copy trusted folder to usb
                try
                {
                    // The destination must exist before CopyFiles runs, because CopyFiles only
                    // creates subdirectories; this try also catches the directory errors that
                    // CopyFiles lets through.
                    Directory.CreateDirectory(SavePath + "/trusted/");
                    CopyFiles("/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/", SavePath + "/trusted/");
                    SearchLogger.Log("Save trusted directory done !");
                }
                catch (Exception e)
                {
                    SearchLogger.E("Copy trusted directory failed!!! " + e.Message);
                }
            }
            else
            {
                SearchLogger.Log("USB path is not exist");
            }

            return false;
        }

    }
}
