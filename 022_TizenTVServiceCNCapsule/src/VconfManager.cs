/*
 * Declares an empty class holding no state, with only a parameterless constructor.
 */
using Tizen.TV.System;
using Tizen.TV.Multimedia;
using Tizen.TV.Common;
using Tizen.TV.Application;
using Tizen.TV.Log;

namespace Tizen.TV.Service.CNCapsule
{
    class VconfManager
    {
        public VconfManager()
        {
        }
    }
}
