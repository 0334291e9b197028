/*
 * Runs one tweak per row through TweakStateService.RefreshAsync and checks its IsEnabled and
 * Status. "Enabled" output sets it active and "Inactive" sets it inactive. A throwing detection
 * script also counts as inactive. With no detection script, a known state is kept and null becomes
 * inactive.
 */
using NorteBex.Models;
using NorteBex.Services;

namespace NorteBex.Tests;

public class TweakStateServiceTests
{
    [Theory]
    [InlineData("'Enabled'", null, true, "Active")]
    [InlineData("'Inactive'", true, false, "Inactive")]
    [InlineData("throw 'value missing'", true, false, "Inactive")]
    [InlineData("", true, true, "Active")]
    [InlineData("", null, false, "Inactive")]
    public async Task Refresh_reads_detection_output_and_keeps_state_without_a_script(string detectionScript, bool? before, bool after, string status)
    {
        var tweak = new TweakDefinition
        {
            Id = "detect-test",
            Name = "Detect Test",
            Page = "Performance",
            Category = "Test",
            Description = "A tweak made by the tests.",
            ApplyScript = "'apply'",
            RevertScript = "'revert'",
            DetectionScript = detectionScript,
            IsEnabled = before
        };

        // RefreshAsync changes the tweak object it is given, so the asserts read the same
        // instance.
        await new TweakStateService(new PowerShellExecutionService()).RefreshAsync([tweak]);

        Assert.Equal(after, tweak.IsEnabled);
        Assert.Equal(status, tweak.Status);
    }
}
