/*
 * Declares a stateless class whose only member is an empty constructor.
 */
using Tizen.TV.System;
using TelephonyManager = Tizen.TV.TelephonyManager;

namespace Tizen.TV.Service.CNCapsule
{
    class WallModeManager
    {
        public WallModeManager()
        {
        }
    }

   }
