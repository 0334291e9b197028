/*
 * Holds one installable application entry: fixed identity and install-identifier fields set at
 * creation, plus Status (starting at "Ready") and IsBusy, which change later through the
 * ObservableObject base's SetProperty.
 */
using NorteBex.Infrastructure;

namespace NorteBex.Models;

public sealed class AppInstallItem : ObservableObject
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string Benefit { get; init; }
    public required string WingetId { get; init; }

    private string _status = "Ready";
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
