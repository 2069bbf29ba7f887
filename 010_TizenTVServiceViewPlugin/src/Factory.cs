/*
 * Registers seven tile view plugins with the version manager passed in, all at version 3, and
 * first loads the shared resources they rely on. LoadDependencies runs once before any
 * registration and swallows its own failures, so registration goes ahead even if loading fails.
 * Each plugin whose Add succeeds is also registered with the ServiceManager singleton as a command
 * under its class ID, with this factory as the handler, so those commands arrive at OnCommand.
 */
using System;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using System.Runtime.Loader;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory, IHandleService
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            AppsCommonLogger.Debug("This is Apps ViewPlugin process.");

            AppsCommonLogger.Debug($"[AppsTab] Add Full Apps Tab ViewPlugins");
            LoadDependencies();
            // A single version number is shared by every plugin registered below and is stored in
            // each ViewPluginAgent.
            int ver = 3;

            AddViewPlugin(ref vvm, VPATTileView.CLASS_ID, VPATTileView.DOXYGEN, ver, VPATTileView.Alloc);
            AddViewPlugin(ref vvm, VPATAppContentTile.CLASS_ID, VPATAppContentTile.DOXYGEN, ver, VPATAppContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATDownloadaedAppTile.CLASS_ID, VPATDownloadaedAppTile.DOXYGEN, ver, VPATDownloadaedAppTile.Alloc);
            AddViewPlugin(ref vvm, VPATGroupContentTile.CLASS_ID, VPATGroupContentTile.DOXYGEN, ver, VPATGroupContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATGenreContentTile.CLASS_ID, VPATGenreContentTile.DOXYGEN, ver, VPATGenreContentTile.Alloc);
            AddViewPlugin(ref vvm, VPATSettingOptionTile.CLASS_ID, VPATSettingOptionTile.DOXYGEN, ver, VPATSettingOptionTile.Alloc);
            AddViewPlugin(ref vvm, VPATPreviewGuide.CLASS_ID, VPATPreviewGuide.DOXYGEN, ver, VPATPreviewGuide.Alloc);

            return true;
        }

        void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            // Only a successful Add leads to command registration; when Add returns false the
            // class ID is just logged and gets no command handler.
            if (vvm.Add(classID, new ViewPluginAgent(function, version), doxygen))
            {
                AppsCommonLogger.Debug("[AppsTab] Add :" + classID + ", version :" + version + " Pass");
                Singleton<ServiceManager>.GetInstance().RegisterCommand(classID, doxygen, this);
            }
            else
                AppsCommonLogger.Debug("[AppsTab] Add " + classID + " failed");
        }

        /// <summary>
        /// Receives the commands registered in AddViewPlugin and only logs the command name; values
        /// and callback are not used here.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            AppsCommonLogger.Debug("Command :" + command);
        }

        void LoadDependencies()
        {
            AppsCommonLogger.Debug($"[AppsTab] LoadDependencies");
            // The four steps run in order inside one try, so an exception in an earlier step skips
            // the later ones and only its message is logged.
            try
            {
                AppsLanguageResources.LoadAppsLanguageResource();
                // Loads AppsCommon.dll from the shared/res folder of another package's install
                // path, which PackageManagerAgent looks up, into the default load context.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(
                    PackageManagerAgent.GetInstance().Path("com.quavilor.tv.store") + "/shared/res/AppsCommon.dll");
                InstallManager.Instance.Init("Presentation Process");
                AppsDeviceInfo.Instance.Init("");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.Message);
            }

        }
    }
}
