namespace NorteBex.Models;

/// <summary>
/// The outcome of one PowerShell run. Output and Error are never null, so callers can trim or
/// search them without a check.
/// </summary>
public sealed class PowerShellResult
{
    public bool Success { get; init; }
    public string Output { get; init; } = string.Empty;
    public string Error { get; init; } = string.Empty;
}
