using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace EVTEZO.Tests
{
    internal static class TestEnvironment
    {
        // The tests run in the test host's own AppDomain (xunit.runner.json), so that the code
        // finds an entry assembly; the programs look for their siblings in the domain's base
        // folder, which is made the folder of the built programs, as when they run.
        [ModuleInitializer]
        internal static void UseProgramFolder()
        {
            string folder = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location) + Path.DirectorySeparatorChar;
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = folder;
        }
    }
}
