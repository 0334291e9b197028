using NorteBex.Services;

namespace NorteBex.Tests;

public class SystemInspectionServiceTests
{
    [Fact]
    public async Task Output_that_does_not_fit_the_snapshot_gives_the_default_snapshot()
    {
        // Under the PowerShell stand-in the CIM reads fail, so the script prints MemoryUsage as "NaN".
        var snapshot = await new SystemInspectionService(new PowerShellExecutionService()).CaptureAsync();

        Assert.Equal("Unknown", snapshot.PrimaryDisk);
        Assert.Equal(0, snapshot.MemoryUsage);
    }
}
