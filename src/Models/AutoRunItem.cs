/*
 * Holds one startup entry: where it was found, the command it runs, and optional registry or file
 * details, with IsEnabled, Status and IsBusy changed through the ObservableObject base's
 * SetProperty.
 */
using NorteBex.Infrastructure;

namespace NorteBex.Models;

public sealed class AutoRunItem : ObservableObject
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string SourceKind { get; init; }
    public required string Source { get; init; }
    public required string Location { get; init; }
    public required string Command { get; init; }
    /// <summary>
    /// These four stay null unless the creator sets them, so code reading them must handle null;
    /// Status starts as "Unknown" and IsEnabled as false until someone sets them.
    /// </summary>
    public string? RegistryHive { get; init; }
    public string? RegistryPath { get; init; }
    public string? RegistryName { get; init; }
    public string? FilePath { get; init; }

    private bool _isEnabled;
    public bool IsEnabled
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

    private bool _isBusy;
    public bool IsBusy
    {
        get => _isBusy;
        set => SetProperty(ref _isBusy, value);
    }
}
