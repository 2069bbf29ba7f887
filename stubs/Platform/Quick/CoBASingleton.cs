// Stand-in for the CoBA home framework's Singleton<T> (Tizen.TV.Service.CoBA.Common): one instance a type, made
// on first use and dropped when the host starts over.
using Platform;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class Singleton<T> where T : class, new()
    {
        private static T instance;

        static Singleton()
        {
            Host.ResetHooks += () => instance = null;
        }

        public static T GetInstance() => instance ??= new T();
    }
}
