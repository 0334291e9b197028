using System.Collections.ObjectModel;
using NorteBex.Infrastructure;

namespace NorteBex.Models;

/// <summary>
/// One tweak with its apply, revert and detection scripts. IsEnabled starts null until detection
/// runs, and both IsEnabled and Status notify the UI when they change.
/// </summary>
public sealed class TweakDefinition : ObservableObject
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public required string Page { get; init; }
    public required string Category { get; init; }
    public string EstimatedGain { get; init; } = string.Empty;
    public string ImpactLevel { get; init; } = string.Empty;
    public required string Description { get; init; }
    public string SafetyNote { get; init; } = string.Empty;

    /// <summary>
    /// Registry keys exported before the apply script runs, in PowerShell drive form (HKLM:\...).
    /// </summary>
    public List<string> BackupRegistryPaths { get; init; } = [];

    public required string ApplyScript { get; init; }
    public required string RevertScript { get; init; }
    public string DetectionScript { get; init; } = string.Empty;
    public bool CreateRestorePoint { get; init; }
    public bool RequiresConfirmation { get; init; }
    public string ConfirmationMessage { get; init; } = string.Empty;
    public bool RequiresSsd { get; init; }
    public bool IncludeInApplyAll { get; init; }

    private bool? _isEnabled;
    public bool? IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    private string _status = "Unknown";
    public string Status
    {
        get => _status;
        set => SetProperty(ref _status, value);
    }
}

/// <summary>
/// One tweak page: its key, heading and the tweaks shown on it.
/// </summary>
public sealed class TweakCategory
{
    public required string Page { get; init; }
    public required string Title { get; init; }
    public required string Subtitle { get; init; }
    public required ObservableCollection<TweakDefinition> Tweaks { get; init; }
}
