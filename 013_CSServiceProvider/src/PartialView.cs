/*
 * Both static methods have empty bodies, so calling them has no effect.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class PartialView
    {
        public static void AddFocusLostEvent(IPartialView view)
        {
        }

        public static void RemoveFocusLostEvent(IPartialView view)
        {
        }
    }
}
