// Stand-in for the CoBA home framework's Smart Hub terms service (Disclaimer): opening the terms page, printed as a
// launch of "disclaimer" as the Apps tab's stand-in prints it.
using Platform;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class Disclaimer
    {
        public void Launch() => Host.PrintLaunch("disclaimer", "Default", null);
    }
}
