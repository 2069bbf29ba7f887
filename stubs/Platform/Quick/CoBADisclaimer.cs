// Stand-in for the CoBA home framework's Smart Hub terms service (Disclaimer): whether the terms are agreed comes
// from the device file's "disclaimer" section ("agreed"); Launch opens the terms page, printed as a launch.
using Platform;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class Disclaimer
    {
        public const string TermsAppId = "org.tizen.smarthub-terms";

        public bool IsDisclaimerAgreeDefault() => (bool?)Host.Section("disclaimer")["agreed"] ?? false;

        public void Launch() => Host.PrintLaunch(TermsAppId, null, null);
    }
}
