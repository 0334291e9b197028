namespace NorteBex.Models;

/// <summary>
/// One restore point in SafetyNetService's local catalogue, stored as JSON.
/// </summary>
public sealed class RestorePointRecord
{
    public string SequenceNumber { get; init; } = string.Empty;
    public string Description { get; init; } = string.Empty;
    public string CreatedAt { get; init; } = string.Empty;
    public string Type { get; init; } = string.Empty;
}
