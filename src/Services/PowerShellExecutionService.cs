/*
 * Runs PowerShell script text by writing it to a uniquely named .ps1 file in the temp directory,
 * launching a shell with -File, and deleting the file afterwards. The hidden mode captures
 * standard output and error and reports success from a zero exit code. The visible mode opens a
 * normal console window, appends a finishing message, and can report only the exit code. The shell
 * is chosen once per instance: PowerShell 7 under Program Files if it exists, otherwise Windows
 * PowerShell.
 */
using System.Diagnostics;
using System.IO;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class PowerShellExecutionService
{
    private readonly string _shellPath;

    public PowerShellExecutionService()
    {
        // Resolved once, so every script run by this instance uses the same executable.
        _shellPath = ResolveShell();
    }

    public async Task<PowerShellResult> ExecuteAsync(string script, bool showWindow = false, CancellationToken cancellationToken = default)
    {
        if (showWindow)
            return await ExecuteVisibleAsync(script, cancellationToken);

        // The GUID in "N" format gives 32 hex characters without dashes, so concurrent runs never
        // share a file.
        var tempPath = Path.Combine(Path.GetTempPath(), $"vortex-{Guid.NewGuid():N}.ps1");
        await File.WriteAllTextAsync(tempPath, script, cancellationToken);

        // Redirecting the output streams requires UseShellExecute to be false; -NonInteractive
        // makes a script that prompts fail instead of waiting.
        var startInfo = new ProcessStartInfo
        {
            FileName = _shellPath,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            Arguments = $"-NoLogo -NoProfile -NonInteractive -ExecutionPolicy Bypass -File \"{tempPath}\""
        };

        try
        {
            using var process = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
            process.Start();
            // A cancelled run stops the shell and its children instead of leaving them running.
            using var killOnCancel = cancellationToken.Register(() => process.Kill(entireProcessTree: true));

            // Both streams are read before waiting for exit, so a child that fills one pipe cannot
            // block while the wait runs.
            var outputTask = process.StandardOutput.ReadToEndAsync(cancellationToken);
            var errorTask = process.StandardError.ReadToEndAsync(cancellationToken);

            // On cancellation the wait throws OperationCanceledException, and the finally block
            // still removes the script file.
            await process.WaitForExitAsync(cancellationToken);

            var output = await outputTask;
            var error = await errorTask;

            // Success depends only on the exit code, so text written to standard error with exit
            // code 0 still counts as success.
            return new PowerShellResult
            {
                Success = process.ExitCode == 0,
                Output = output.Trim(),
                Error = error.Trim()
            };
        }
        finally
        {
            // Deletion errors are swallowed, so a locked file is left behind rather than replacing
            // the result.
            try { if (File.Exists(tempPath)) File.Delete(tempPath); } catch { }
        }
    }

    private async Task<PowerShellResult> ExecuteVisibleAsync(string script, CancellationToken cancellationToken)
    {
        var tempPath = Path.Combine(Path.GetTempPath(), $"vortex-{Guid.NewGuid():N}.ps1");
        // `n is PowerShell's newline escape inside the double-quoted string, which puts a blank
        // line before the message.
        var footer = Environment.NewLine +
                     "Write-Host \"`n[Vortex] Command sequence finished.\" -ForegroundColor Cyan" + Environment.NewLine;
        var visibleScript = script + footer;
        await File.WriteAllTextAsync(tempPath, visibleScript, cancellationToken);

        try
        {
            // Shell execution cannot redirect streams, so the script's own output appears only in
            // the window.
            var startInfo = new ProcessStartInfo
            {
                FileName = _shellPath,
                Arguments = $"-NoLogo -NoProfile -ExecutionPolicy Bypass -File \"{tempPath}\"",
                UseShellExecute = true,
                CreateNoWindow = false,
                WindowStyle = ProcessWindowStyle.Normal
            };

            using var process = Process.Start(startInfo);
            // Process.Start can return null when no new process is started.
            if (process == null)
                return new PowerShellResult { Success = false, Error = "Failed to launch visible PowerShell window." };

            await process.WaitForExitAsync(cancellationToken);
            return new PowerShellResult 
            { 
                Success = process.ExitCode == 0, 
                Output = $"Executed in visible PowerShell window. Exit code: {process.ExitCode}" 
            };
        }
        finally
        {
            try { if (File.Exists(tempPath)) File.Delete(tempPath); } catch { }
        }
    }

    private static string ResolveShell()
    {
        // A script that relies on features found only in one shell depends on which one is
        // installed.
        var pwshPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PowerShell", "7", "pwsh.exe");
        if (File.Exists(pwshPath))
            return pwshPath;

        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"WindowsPowerShell\v1.0\powershell.exe");
    }
}
