/*
 * Runs catalogue scripts through PowerShellExecutionService and checks how its result reflects
 * each outcome. An error the script throws lands in Error with Success false, written text lands
 * in Output, and cancelling the token stops the script before it finishes. One test creates the
 * tool file a launcher looks for and deletes it afterwards, so the other tests still find it
 * missing.
 */
using NorteBex.Services;

namespace NorteBex.Tests;

/// <summary>
/// Catalogue actions run through PowerShellExecutionService as the Run button runs them, under the
/// PowerShell stand-in. Only actions that touch nothing outside the stand-in's scratch folder run.
/// </summary>
public class ActionTests
{
    private readonly PowerShellExecutionService _powerShell = new();

    [Fact]
    public async Task Action_that_throws_comes_back_failed_with_its_error()
    {
        // The launcher fails here because Autoruns64.exe is absent from the scratch folder.
        var action = new UtilityCatalogService().BuildUtilities().Single(x => x.Id == "autoruns-launch");

        var result = await _powerShell.ExecuteAsync(action.Script, action.ShowConsole);

        Assert.False(result.Success);
        Assert.Contains("Autoruns64.exe not found.", result.Error);
    }

    [Fact]
    public async Task Action_that_succeeds_comes_back_with_its_output()
    {
        var action = new ResourceCatalogService().BuildAutomationActions().Single(x => x.Id == "automation-driver-reinstall");

        var result = await _powerShell.ExecuteAsync(action.Script, action.ShowConsole);

        Assert.True(result.Success, result.Error);
        Assert.Equal("Driver reinstall script not found in the Vortex pack.", result.Output);
    }

    [Fact]
    public async Task Tool_launcher_finds_its_tool_in_the_users_documents()
    {
        var action = new UtilityCatalogService().BuildUtilities().Single(x => x.Id == "autoruns-launch");
        // The stand-in's user profile folder.
        var pack = Path.Combine(Path.GetTempPath(), "nortebex-windows", "Users", "User", "Documents", "Vortex Ultimate");
        var tool = Path.Combine(pack, "Disable Services Vortex", "Autoruns64.exe");
        Directory.CreateDirectory(Path.GetDirectoryName(tool)!);
        // A shell script marked executable is enough for the launch to succeed on a Unix host;
        // SetUnixFileMode is not supported on Windows.
        File.WriteAllText(tool, "#!/bin/sh\n");
        File.SetUnixFileMode(tool, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        try
        {
            var result = await _powerShell.ExecuteAsync(action.Script, action.ShowConsole);

            Assert.True(result.Success, result.Error);
            Assert.Equal("Autoruns launched.", result.Output);
        }
        finally
        {
            // Removing the pack in finally keeps the missing-tool test valid even when the asserts
            // fail.
            Directory.Delete(pack, recursive: true);
        }
    }

    [Fact]
    public async Task Cancelled_script_is_stopped()
    {
        var folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.DataHome, "cancel-test")).FullName;
        var started = Path.Combine(folder, "started");
        var finished = Path.Combine(folder, "finished");
        using var cancel = new CancellationTokenSource();

        var run = _powerShell.ExecuteAsync($"Set-Content '{started}' 1\nStart-Sleep -Seconds 3\nSet-Content '{finished}' 1", false, cancel.Token);
        // Waiting for the marker ensures the cancel lands while the script runs; the IsCompleted
        // check ends the loop if the run stops early.
        while (!File.Exists(started) && !run.IsCompleted)
        {
            await Task.Delay(100);
        }

        cancel.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => run);
        // Four seconds outlasts the three-second sleep, so a script left running would have
        // written the finished marker.
        await Task.Delay(TimeSpan.FromSeconds(4));
        Assert.False(File.Exists(finished));
    }
}
