/*
 * Reads the current on/off state of each tweak by running its detection script through
 * PowerShellExecutionService. RefreshAsync goes through the tweaks one at a time, awaiting each
 * detection. It then writes IsEnabled and an "Active"/"Inactive" Status back onto each tweak.
 */
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class TweakStateService
{
    private readonly PowerShellExecutionService _powerShell;

    public TweakStateService(PowerShellExecutionService powerShell)
    {
        _powerShell = powerShell;
    }

    public async Task RefreshAsync(IEnumerable<TweakDefinition> tweaks)
    {
        foreach (var tweak in tweaks)
        {
            tweak.IsEnabled = await DetectAsync(tweak);
            // Status follows the detected value, so a tweak is only "Active" when detection
            // returned true.
            tweak.Status = tweak.IsEnabled == true ? "Active" : "Inactive";
        }
    }

    public async Task<bool> DetectAsync(TweakDefinition tweak)
    {
        // With no detection script, the tweak keeps whatever IsEnabled it already had, with null
        // treated as false.
        if (string.IsNullOrWhiteSpace(tweak.DetectionScript))
        {
            return tweak.IsEnabled == true;
        }

        // Any error in the detection script is caught and printed as "Disabled", so a failing
        // check reads as off.
        var script = $"$ErrorActionPreference = 'Stop'\ntry {{{Environment.NewLine}{Indent(tweak.DetectionScript, 2)}{Environment.NewLine}}}\ncatch {{\n  \"Disabled\"\n}}";

        var result = await _powerShell.ExecuteAsync(script);
        // Falls back to the error text when the output is blank. The whole output must be one of
        // the words, so output such as "Inactive" or "Not enabled" counts as disabled.
        var output = string.IsNullOrWhiteSpace(result.Output) ? result.Error : result.Output;
        return output.Equals("Enabled", StringComparison.OrdinalIgnoreCase)
               || output.Equals("Active", StringComparison.OrdinalIgnoreCase)
               || output.Equals("True", StringComparison.OrdinalIgnoreCase);
    }

    private static string Indent(string text, int spaces)
    {
        var prefix = new string(' ', spaces);
        var lines = text.Replace("\r\n", "\n").Split('\n');
        return string.Join(Environment.NewLine, lines.Select(line => $"{prefix}{line}"));
    }
}
