// Stand-in for the CoBA home framework's Smart Hub terms service (Disclaimer): opening the terms page with no
// arguments, as the default launch.
namespace Tizen.TV.Service.CoBA.Common
{
    public partial class Disclaimer
    {
        public void Launch() => Launch(LaunchType.Default);
    }
}
