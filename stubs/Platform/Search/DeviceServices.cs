// Stand-in for the TV's device services that search reads: power and ambient state (Tizen.TV.System.Manager:
// Deviced, from the device file's "power" section; the host loop's `power STATE` changes it and raises
// StateChanged), the screen's rotation (Tizen.TV.System.DisplayRotator: landscape), the terms-and-conditions
// agreements (Tizen.TV.Device.Terms, the device file's "terms" section), the source list with its USB sources
// (Tizen.TV.Service.SourceList, the device file's "usbStorage"), the voice control client (Tizen.Uix.VoiceControl,
// its language from vconf).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.TV.System.Manager
{
    public enum PowerState
    {
        Normal,
        ScreenOff,
        Standby,
    }

    public enum AmbientMode
    {
        Off,
        On,
    }

    public enum AmbientModeType
    {
        None,
        Ambient,
        ArtStore,
    }

    public partial class PowerStateChangedEventArgs : EventArgs
    {
        public PowerState State { get; set; }
    }

    public static partial class Deviced
    {
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            Host.Commands["power"] = words =>
            {
                Host.Section("power")["state"] = words[0];
                StateChanged?.Invoke(null, new PowerStateChangedEventArgs { State = Enum.Parse<PowerState>(words[0]) });
            };
        }

        public static event EventHandler<PowerStateChangedEventArgs> StateChanged;

        public static PowerState GetPowerState() => Enum.TryParse((string)Host.Section("power")["state"], out PowerState state) ? state : PowerState.Normal;

        public static AmbientMode GetAmbientMode() => Enum.TryParse((string)Host.Section("power")["ambientMode"], out AmbientMode mode) ? mode : AmbientMode.Off;

        public static AmbientModeType GetAmbientModeType() => Enum.TryParse((string)Host.Section("power")["ambientModeType"], out AmbientModeType type) ? type : AmbientModeType.None;
    }
}

namespace Tizen.TV.Device.Terms
{
    public partial class Terms
    {
        private static readonly Terms instance = new Terms();

        public static Terms GetInstance() => instance;

        /// <summary>1 where the user agreed to that disclaimer item.</summary>
        public int GetDisclaimerItemAgreement(string item, ref int value)
        {
            value = (int?)Host.Section("terms")[item] ?? 0;
            return 0;
        }
    }
}

namespace Tizen.TV.Service.SourceList
{
    public partial class SourceItem
    {
        public string uniqueKey;
    }

    public partial class USBData
    {
        public string devicePath;
    }

    public static partial class SourceList
    {
        public static int GetUsbData(string uniqueKey, out USBData data)
        {
            data = new USBData { devicePath = uniqueKey };
            return 0;
        }
    }
}

namespace Tizen.Uix.VoiceControl
{
    public static partial class VoiceControlClient
    {
        public static void Initialize() { }

        public static string CurrentLanguage => Tizen.TV.System.Vconf.GetString("db/voice/vc/language") ?? "";
    }
}

namespace Tizen.TV.FLUX.Component.Internal.Interop
{
    public static partial class Native
    {
    }
}
