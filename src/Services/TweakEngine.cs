/*
 * Applies and reverts tweaks by running their PowerShell through PowerShellExecutionService, with
 * SafetyNetService around each run. ApplyAsync screens the apply script for blocked markers and
 * may create a restore point. It then backs up registry targets, runs the wrapped script, logs the
 * run and, for network-related tweaks, runs a connectivity check. RevertAsync skips the screening,
 * restore point and backup, and only runs the wrapped script and logs it.
 */
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class TweakEngine
{
    private readonly PowerShellExecutionService _powerShell;
    private readonly SafetyNetService _safetyNet;

    public TweakEngine(PowerShellExecutionService powerShell, SafetyNetService safetyNet)
    {
        _powerShell = powerShell;
        _safetyNet = safetyNet;
    }

    public async Task<PowerShellResult> ApplyAsync(TweakDefinition tweak)
    {
        // An empty string means the script passed; the first matching marker stops the apply
        // before any restore point, backup or script run.
        var safetyError = ValidateScriptSafety(tweak);
        if (!string.IsNullOrWhiteSpace(safetyError))
        {
            return new PowerShellResult
            {
                Success = false,
                Error = safetyError
            };
        }

        // A script that mentions the local machine hive gets a restore point even when the tweak
        // does not ask for one.
        if (tweak.CreateRestorePoint || ContainsHklmMutation(tweak.ApplyScript))
        {
            await _safetyNet.EnsureRestorePointAsync();
        }

        await _safetyNet.BackupRegistryTargetsAsync(tweak);
        var result = await _powerShell.ExecuteAsync(WrapScript(tweak.ApplyScript));
        // The run is logged whatever its result, so failed applies are recorded too.
        await _safetyNet.LogActionAsync(tweak, "apply", result);
        if (result.Success && IsNetworkTouchingTweak(tweak))
        {
            // This check runs only after a successful apply. If it fails, the original output is
            // kept with the check's error, but nothing here reverts the tweak.
            var safety = await VerifyNetworkHealthAsync();
            if (!safety.Success)
            {
                return new PowerShellResult
                {
                    Success = false,
                    Output = result.Output,
                    Error = safety.Error
                };
            }
        }

        return result;
    }

    public async Task<PowerShellResult> RevertAsync(TweakDefinition tweak)
    {
        var result = await _powerShell.ExecuteAsync(WrapScript(tweak.RevertScript));
        await _safetyNet.LogActionAsync(tweak, "revert", result);
        return result;
    }

    /// <summary>
    /// Raises every error to terminating and catches it, so a failing line prints its message and
    /// ends the script with exit code 1 instead of running on.
    /// </summary>
    private static string WrapScript(string script)
    {
        return $"$ErrorActionPreference = 'Stop'\n" +
               $"try {{\n{Indent(script, 2)}\n}}\n" +
               "catch {\n  Write-Error $_.Exception.Message\n  exit 1\n}";
    }

    private static bool ContainsHklmMutation(string script)
        => script.Contains("HKLM:", StringComparison.OrdinalIgnoreCase)
           || script.Contains("HKEY_LOCAL_MACHINE", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The match is a case-insensitive substring search. Service markers include their double
    /// quotes, so they match only where the service name appears quoted in the script.
    /// </summary>
    private static string ValidateScriptSafety(TweakDefinition tweak)
    {
        var script = tweak.ApplyScript;
        string[] criticalMarkers =
        {
            "Disable-NetAdapter",
            "Restart-NetAdapter",
            "Remove-NetIPAddress",
            "New-NetIPAddress",
            "netsh winsock reset",
            "netsh int ip reset",
            "netsh interface ip reset",
            "autotuninglevel=disabled",
            "chimney=enabled",
            "dca=enabled",
            "netdns=enabled",
            "congestionprovider=ctcp",
            "\"WlanSvc\"",
            "\"Dhcp\"",
            "\"NlaSvc\"",
            "\"netprofm\"",
            "\"Dnscache\"",
            "\"WinDefend\"",
            "\"SecurityHealthService\"",
            "\"VSS\"",
            "\"swprv\"",
            "\"BITS\"",
            "\"wuauserv\""
        };

        foreach (var marker in criticalMarkers)
        {
            if (script.Contains(marker, StringComparison.OrdinalIgnoreCase))
            {
                return $"Safety guard blocked '{tweak.Name}' because it contains network-risk command '{marker}'.";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Any netsh use counts here, including commands that pass the marker screen, such as setting
    /// autotuning to normal.
    /// </summary>
    private static bool IsNetworkTouchingTweak(TweakDefinition tweak)
    {
        return tweak.Page.Equals("Network", StringComparison.OrdinalIgnoreCase)
            || tweak.ApplyScript.Contains("Get-NetAdapter", StringComparison.OrdinalIgnoreCase)
            || tweak.ApplyScript.Contains("Set-DnsClientServerAddress", StringComparison.OrdinalIgnoreCase)
            || tweak.ApplyScript.Contains("netsh", StringComparison.OrdinalIgnoreCase)
            || tweak.ApplyScript.Contains("Services\\Tcpip", StringComparison.OrdinalIgnoreCase);
    }

    private async Task<PowerShellResult> VerifyNetworkHealthAsync()
    {
        return await _powerShell.ExecuteAsync("""
$ErrorActionPreference = 'Stop'
$adapters = @(Get-NetAdapter -ErrorAction SilentlyContinue | Where-Object {
  $_.Status -eq 'Up' -and $_.HardwareInterface -eq $true
})
if ($adapters.Count -eq 0) {
  throw "Vortex safety check found no active hardware network adapter after the tweak. Revert this tweak before applying more network changes."
}

$route = Get-NetRoute -DestinationPrefix '0.0.0.0/0' -ErrorAction SilentlyContinue |
  Where-Object { $_.InterfaceIndex -in $adapters.ifIndex } |
  Select-Object -First 1
if (-not $route) {
  throw "Vortex safety check found an active adapter but no default IPv4 route. Network tweak did not pass safety verification."
}

"Network safety check passed."
""");
    }

    /// <summary>
    /// Line endings are normalized before splitting. For example, "a\r\nb" with 2 spaces gives "
    /// a" and "  b" joined by the platform newline, and an empty script gives one line of two
    /// spaces.
    /// </summary>
    private static string Indent(string text, int spaces)
    {
        var prefix = new string(' ', spaces);
        var lines = text.Replace("\r\n", "\n").Split('\n');
        return string.Join(Environment.NewLine, lines.Select(line => $"{prefix}{line}"));
    }
}
