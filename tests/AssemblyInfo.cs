using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game and the engine stand-in keep their state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telretor.Tests
{
    static class TestHome
    {
        /// <summary>PlayerPrefs and screenshots of in-process tests go to a folder of their own.</summary>
        [ModuleInitializer]
        internal static void Isolate()
        {
            string home = Path.Combine(Path.GetTempPath(), "telretor-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }
}
