using System.Runtime.CompilerServices;

namespace NorteBex.Tests;

/// <summary>
/// Points local app data (XDG_DATA_HOME on Linux) at a fresh temporary folder before any service is
/// built, so that nothing is written into the real home.
/// </summary>
internal static class TestEnvironment
{
    public static string DataHome { get; } = Path.Combine(Path.GetTempPath(), "nortebex-tests-" + Guid.NewGuid().ToString("N"));

    public static string AppFolder => Path.Combine(DataHome, "Vortex");

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(DataHome);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
    }
}
