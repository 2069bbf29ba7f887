// Stand-in for Tizen.Applications.ApplicationManager, the platform's registry of installed and running apps.
namespace Tizen.Applications
{
    public static partial class ApplicationManager
    {
    }
}
