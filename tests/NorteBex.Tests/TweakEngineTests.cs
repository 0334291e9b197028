/*
 * Runs TweakEngine with a real PowerShellExecutionService and SafetyNetService, then checks the
 * result and the entries in tweak-log.json. Every tweak gets a fresh id, and LogEntries filters by
 * that id, so each test sees only its own entries. Where a script would create the marker file, a
 * missing marker proves the script never ran. The cases cover the network guard, a clean apply,
 * the network check after a Network page apply, a failing revert and a failed restore point.
 */
using System.Text.Json;
using NorteBex.Models;
using NorteBex.Services;

namespace NorteBex.Tests;

/// <summary>
/// TweakEngine with the services it is built on, as the main window builds them. These tests are
/// the only writers of the action log, and they run one after another.
/// </summary>
public class TweakEngineTests
{
    private readonly TweakEngine _engine;
    /// <summary>
    /// A new path for each test instance, so no earlier run can leave the marker behind.
    /// </summary>
    private readonly string _marker = Path.Combine(Path.GetTempPath(), "nortebex-marker-" + Guid.NewGuid().ToString("N"));

    public TweakEngineTests()
    {
        var powerShell = new PowerShellExecutionService();
        // The engine and its safety net share one PowerShell service.
        _engine = new TweakEngine(powerShell, new SafetyNetService(powerShell));
    }

    [Fact]
    public async Task Guard_refuses_a_network_risk_script_without_running_or_logging_it()
    {
        // The risky command comes before the marker line, so the guard has to refuse the whole
        // script before anything runs.
        var tweak = Tweak($"Disable-NetAdapter -Name Ethernet -Confirm:$false\nNew-Item -ItemType File -Path '{_marker}'");

        var result = await _engine.ApplyAsync(tweak);

        Assert.False(result.Success);
        // The error names both the tweak and the command that matched.
        Assert.Equal($"Safety guard blocked '{tweak.Name}' because it contains network-risk command 'Disable-NetAdapter'.", result.Error);
        Assert.False(File.Exists(_marker));
        Assert.Empty(LogEntries(tweak.Id));
    }

    [Fact]
    public async Task Harmless_tweak_applies_and_lands_in_the_action_log()
    {
        // PowerShell evaluates 40 + 2, so "applied 42" proves the script ran and was not just
        // echoed.
        var tweak = Tweak("'applied ' + (40 + 2)");

        var result = await _engine.ApplyAsync(tweak);

        Assert.True(result.Success, result.Error);
        Assert.Equal("applied 42", result.Output);
        var entry = Assert.Single(LogEntries(tweak.Id));
        Assert.Equal("apply", entry.GetProperty("Action").GetString());
        Assert.Equal("applied 42", entry.GetProperty("Output").GetString());
    }

    [Fact]
    public async Task Network_tweak_that_fails_the_network_check_keeps_its_output_but_fails()
    {
        // This machine offers no Windows network adapter, so the check after the apply fails.
        var tweak = Tweak("'network applied'", page: "Network");

        var result = await _engine.ApplyAsync(tweak);

        Assert.False(result.Success);
        Assert.Equal("network applied", result.Output);
        Assert.NotEmpty(result.Error);
        var entry = Assert.Single(LogEntries(tweak.Id));
        Assert.Equal("network applied", entry.GetProperty("Output").GetString());
        // The log keeps the script's own empty error, not the network check's failure, which
        // reaches only the result.
        Assert.Equal(string.Empty, entry.GetProperty("Error").GetString());
    }

    [Fact]
    public async Task Revert_that_throws_comes_back_failed_with_the_message()
    {
        // Only the revert script runs here; it throws.
        var tweak = Tweak("'unused'", revertScript: "throw 'revert broke'");

        var result = await _engine.RevertAsync(tweak);

        Assert.False(result.Success);
        Assert.Contains("revert broke", result.Error);
        // A failed revert is still logged, as a revert.
        Assert.Equal("revert", Assert.Single(LogEntries(tweak.Id)).GetProperty("Action").GetString());
    }

    [Fact]
    public async Task Hklm_tweak_stops_before_its_script_when_the_restore_point_fails()
    {
        // The HKLM path appears only inside a PowerShell comment, yet it makes the engine require
        // a restore point.
        var tweak = Tweak($"# touches HKLM:\\SOFTWARE\\NorteBexTest\nNew-Item -ItemType File -Path '{_marker}'");

        // A failed restore point throws rather than returning a failed result.
        await Assert.ThrowsAsync<InvalidOperationException>(() => _engine.ApplyAsync(tweak));

        Assert.False(File.Exists(_marker));
        Assert.Empty(LogEntries(tweak.Id));
    }

    private static TweakDefinition Tweak(string applyScript, string revertScript = "'reverted'", string page = "Performance") => new()
    {
        Id = "test-" + Guid.NewGuid().ToString("N"),
        Name = "Test Tweak",
        Page = page,
        Category = "Test",
        Description = "A tweak made by the tests.",
        ApplyScript = applyScript,
        RevertScript = revertScript
    };

    /// <summary>
    /// Returns an empty list when no tweak has been logged yet.
    /// </summary>
    private static List<JsonElement> LogEntries(string tweakId)
    {
        var path = Path.Combine(TestEnvironment.AppFolder, "tweak-log.json");
        if (!File.Exists(path))
        {
            return [];
        }

        using var document = JsonDocument.Parse(File.ReadAllText(path));
        // Clone copies each entry out, since the document is disposed when this method returns.
        return document.RootElement.EnumerateArray()
            .Where(entry => entry.GetProperty("TweakId").GetString() == tweakId)
            .Select(entry => entry.Clone())
            .ToList();
    }
}
