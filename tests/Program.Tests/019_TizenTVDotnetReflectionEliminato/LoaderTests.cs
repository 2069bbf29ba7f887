/*
 * Checks the two loader entry points against CompEPG.dll in the test output folder. A library with
 * no compiled binding is loaded by reflection, and BPILoader rejects an assembly that has none of
 * the requested type.
 */
using System;
using System.IO;
using Tizen.TV.Dotnet.ReflectionEliminator;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Program.Tests.ReflectionEliminator
{
    [Collection("Host")]
    public class LoaderTests
    {
        private static readonly string EPG = Path.Combine(AppContext.BaseDirectory, "CompEPG.dll");

        [Fact]
        public void APathWithNoCompiledBindingIsLoadedByReflectionInItsOwnContext()
        {
            // Points TZ_SYS_RW_APP at the test output folder, where CompEPG.dll sits.
            Environment.SetEnvironmentVariable("TZ_SYS_RW_APP", AppContext.BaseDirectory);

            object manager = ComponentLoader.Invoke(EPG);
            // Calls Factory.GetComponents by its type and method names, and the test expects it to
            // return true.
            object result = Loader.Invoke(EPG, "Tizen.Tv.App.CoBA.Components.Factory", "GetComponents", new ComponentVersionManager());

            Assert.IsType<ComponentVersionManager>(manager);
            Assert.Empty(((ComponentVersionManager)manager).Agents);
            Assert.Equal(true, result);
        }

        [Fact]
        public void BPILoaderRefusesAnAssemblyWithNoTypeOfTheKindAsked()
        {
            Environment.SetEnvironmentVariable("TZ_SYS_RW_APP", AppContext.BaseDirectory);

            // BPILoader reports the missing type as a plain Exception, and its message names the
            // interface it asked for.
            Exception e = Assert.Throws<Exception>(() => BPILoader.Invoke(typeof(IHandleService), EPG));

            Assert.Contains("Could not load type Tizen.TV.Service.CoBA.Core.IHandleService", e.Message);
        }
    }
}
