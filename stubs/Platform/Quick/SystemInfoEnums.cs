// Stand-in for the value enums of the TV's system information (Tizen.TV.System.Config): the device file gives
// these as numbers (systemInfo "DTV_TYPE", "com.quavilor/featureconf/sc_type").
namespace Tizen.TV.System.Config
{
    public enum SystemInfoDtvTypeE
    {
        Analog = 0,
        DtvOnly = 1,
        Hybrid = 2,
    }

    public enum SystemInfoSmartControlTypeE
    {
        DefaultType0 = 0,
        ForceFocus4Color1938Microphone = 1,
        ForceFocusTizen3Color1816Back = 2,
        Acceptance3Color1938Microphone = 3,
        Acceptance3inch2Color1938Microphone = 4,
        Acceptance3inch2ColorExceptEUR1938Microphone = 5,
        Acceptance3ColorExceptEUR1938Microphone = 6,
    }
}
