using System.Runtime.CompilerServices;

namespace NorteBex.Tests;

/// <summary>
/// Points local app data (XDG_DATA_HOME on Linux) at a fresh temporary folder before any service is
/// built, so that nothing is written into the real home. The app's own folder is made up front, so
/// tests may clear its files before any service has created it.
/// </summary>
internal static class TestEnvironment
{
    public static string DataHome { get; } = Path.Combine(Path.GetTempPath(), "nortebex-tests-" + Guid.NewGuid().ToString("N"));

    public static string AppFolder => Path.Combine(DataHome, "Vortex");

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(AppFolder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
    }
}
