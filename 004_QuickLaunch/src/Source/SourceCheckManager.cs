/*
 * Classifies what the TV is showing as TV, STB or ETC when initialized, and caches the result for
 * IsLiveTV until Terminate resets it to ETC. Classification starts from the full-screen app id
 * stored in vconf. If that app is a TV viewer, it is resolved through viewer 0's current source
 * and, failing that, through the MBR activity. In multi-view mode, the viewer that holds audio
 * focus is resolved through its own source and, failing that, through the source list's device
 * type. Any other state leaves ETC. Initialize must run before IsLiveTV, or IsLiveTV always
 * reports false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Tables.PsiTs.ProgramMap;
using static Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;
using Tizen.TV.System.RscManCenter;
using Tizen.TV.System.UsbSwitch;

namespace QuickLaunch.Source
{
    using Source = Tizen.TV.Broadcast.TVService.Types.Source;

    class SourceCheckManager : Singleton<SourceCheckManager>
    {
        /// <summary>
        /// The position in this list is the viewer index passed to CreateSourceControl, so the
        /// order of entries matters: sub2 is index 2.
        /// </summary>
        private static readonly List<string> TvViewerList = new List<string>
        {
            "org.tizen.tv-viewer",
            "org.tizen.tv-viewer-sub1",
            "org.tizen.tv-viewer-sub2",
            "org.tizen.tv-viewer-sub3",
            "org.tizen.tv-viewer-sub4",
        };

        public enum QLSource
        {
            TV,
            STB,
            ETC
        };

        /// <summary>
        /// Only CheckCurrentSource and Terminate change this value, so reads between them return
        /// the result of the last Initialize.
        /// </summary>
        private QLSource currentSource = QLSource.ETC;

        public void Initialize()
        {
            CheckCurrentSource();
        }

        public void Terminate()
        {
            currentSource = QLSource.ETC;
        }

        public bool IsLiveTV()
        {
            // Dtv, Range and Catv map to ETC, so only an Atv or Stb source, or an MBR or
            // device-type STB match, counts as live TV here.
            bool isTvViewer = currentSource == QLSource.TV || currentSource == QLSource.STB;
            Log.E($"Current Source : {currentSource}, IsLiveTV {isTvViewer}");
            return isTvViewer;
        }

        private void CheckCurrentSource()
        {
            // Starts at ETC. Each Try method writes qlSource only when it succeeds, so if every
            // step fails the result stays ETC.
            QLSource qlSource = QLSource.ETC;
            Log.E("==== Check Current Source Start ====");

            if (IsFullScreenAppIsTVViewer())
            {
                // Viewer 0 is queried here. Dtv, Range and Catv also return true, with ETC, and Stb
                // returns true with STB, so the MBR lookup only runs when the source falls to the
                // default branch.
                if (TryGetQLSourceBySource(0, ref qlSource, out _))
                {
                    Log.E("source case");
                }
                else if (TryGetQLSourceByMbr(ref qlSource))
                {
                    Log.E("MBR case");
                }
            }
            else if (IsMultiViewMode())
            {
                if (TryGetQLSourceByMultiView(ref qlSource))
                {
                    Log.E("multiview source case");
                }
            }
            else
            {
                Log.E("It's not tv viewer case.");
            }

            currentSource = qlSource;
            Log.E("==== Check Current Source End ====");
        }

        private bool IsTVViewer(string appID)
        {
            return TvViewerList.Contains(appID);
        }

        private bool IsFullScreenAppIsTVViewer()
        {
            return IsTVViewer(GetFullScreenAppId());
        }

        private string GetFullScreenAppId()
        {
            string fullScreenAppId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            Log.E(fullScreenAppId);
            return fullScreenAppId;
        }

        private bool IsMultiViewMode()
        {
            // Looks for the literal "mode":"on" substring in the stored text instead of parsing
            // it, so any spacing around the colon makes the check false.
            bool result = Vconf.GetString("memory/multiscreen/info").Contains(@"""mode"":""on""");
            Log.E($"{result}");
            return result;
        }

        private bool TryGetQLSourceByMultiView(ref QLSource qlSource)
        {
            // A nonzero return means the focused zone could not be read, and classification stops
            // with false.
            int ret = RscCenter.GetAudioFocus(out int focusedZone);
            if (ret != 0)
            {
                Log.E($"fail to get focused zone");
                return false;
            }

            Log.E($"multiview current focused zone : {focusedZone}");

            List<RscZone> zoneList = RscCenter.GetZoneList();
            if (zoneList != null)
            {
                // The focused zone id is matched against the zone list to find the app that owns
                // audio focus. A missing list or an unmatched zone gives false.
                RscZone zone = zoneList.Find(x => x.GetZoneId() == focusedZone);
                if (zone != null)
                {
                    string focusedAppId = zone?.GetAppId();
                    Log.E("multiview current focused zone : " + focusedAppId);
                    if (IsTVViewer(focusedAppId))
                    {
                        // Example: focus on org.tizen.tv-viewer-sub1 queries viewer index 1. If
                        // that source is not one of the mapped types, the Source value it reported
                        // is passed on to the device-type lookup.
                        if (TryGetQLSourceBySource(GetTVVIewerAppID(focusedAppId), ref qlSource, out Source source))
                        {
                            Log.E("multiview source case");
                            return true;
                        }
                        else
                        {
                            if (TryGetLatestSourceList(out List<SourceItem> sourceList) &&
                                TryGetDeviceType(sourceList, source, ref qlSource))
                            {
                                Log.E("multiview STB case");
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool TryGetQLSourceBySource(int tvviewerId, ref QLSource qlSource, out Source source)
        {
            // Preset to -1 so that, if GetCurrentSourceInfo does not overwrite it, the switch
            // falls to default and returns false.
            source = (Source)(-1);

            // The using block disposes the source control right after its single query.
            using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, (ushort)tvviewerId))
            {
                sourceControl.GetCurrentSourceInfo(ref source);
            }

            bool result = true;
            switch (source)
            {
                case Source.Atv:
                    qlSource = QLSource.TV;
                    break;
                case Source.Dtv:
                case Source.Range:
                case Source.Catv:
                    qlSource = QLSource.ETC;
                    break;
                case Source.Stb:
                    qlSource = QLSource.STB;
                    break;
                // An unmapped source returns false and leaves qlSource as it was passed in.
                default:
                    result = false;
                    break;
            }
            Log.E($"success : {result}, source : {qlSource}");
            return result;
        }

        private bool TryGetQLSourceByMbr(ref QLSource qlSource)
        {
            bool result = false;
            ActivityInfoUnit activity = null;
            try
            {
                // An exception is logged and treated like a missing activity, which gives false.
                Mbr.GetCurrentActivityInfo(out activity);
            }
            catch (Exception exception)
            {
                Log.E(exception.Message);
            }

            if (activity != null)
            {
                // Activity and OSP modes both count as STB; any other mode gives false.
                switch (activity.activityMode)
                {
                    case MbrActivityMode.Activity_Mode_Activity:
                    case MbrActivityMode.Activity_Mode_OSP:
                        qlSource = QLSource.STB;
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }
            }
            Log.E($"success : {result}, source : {qlSource}");
            return result;
        }

        private int GetTVVIewerAppID(string appId)
        {
            if (TvViewerList.Contains(appId))
            {
                // Returns the list position, so org.tizen.tv-viewer-sub3 gives 3. An id not in the
                // list falls back to the main viewer's index, 0.
                return TvViewerList.IndexOf(appId);
            }
            return TvViewerList.IndexOf("org.tizen.tv-viewer");
        }

        private bool TryGetLatestSourceList(out List<SourceItem> sourceList)
        {
            try
            {
                SourceList.GetSourceList(out sourceList);
            }
            catch (Exception exception)
            {
                Log.E(exception.Message);
                sourceList = null;
            }

            return sourceList != null;
        }

        private bool TryGetDeviceType(List<SourceItem> sourceList, Source type, ref QLSource qlSource)
        {
            try
            {
                // Finds the first source list entry whose source type name matches the requested
                // Source name, comparing the names upper-cased. That entry's type and MBR activity
                // index are then used to query the device type.
                SourceItem sourceItem = sourceList.Where(source => ((Source)source.sourceType).ToString().ToUpperInvariant() == type.ToString().ToUpperInvariant()).FirstOrDefault();
                SourceList.GetSourceDeviceType(sourceItem.sourceType, out int deviceType, sourceItem.mbrActivityIndex);
                // Only these four device type values count as STB. Any exception during the lookup
                // is logged and returns false.
                if (deviceType == 3 ||
                    deviceType == 4 ||
                    deviceType == 5 ||
                    deviceType == 50)
                {
                    Log.E($"Current Source: [{deviceType}]");
                    qlSource = QLSource.STB;
                    return true;
                }
                else
                {
                    Log.E("current source is not STB.");
                    return false;
                }
            }
            catch (Exception exception)
            {
                Log.E(exception.Message);
                return false;
            }
        }
    }
}
