using NorteBex.Infrastructure;
using NorteBex.Services;

namespace NorteBex.ViewModels;

/// <summary>
/// State and commands of the main window. The licence tab is always open; every other tab and
/// command stays locked until LicenseService reports a valid licence.
/// </summary>
public sealed class MainViewModel : ObservableObject
{
    private readonly LicenseService _license = new();

    public MainViewModel()
    {
        VerifyCommand = new AsyncRelayCommand(_ => VerifyAsync());
        ApplyLicenseState(_license.Load());
    }

    public AsyncRelayCommand VerifyCommand { get; }

    public string HardwareId => _license.HardwareId;

    private string _licenseKey = string.Empty;
    public string LicenseKey
    {
        get => _licenseKey;
        set => SetProperty(ref _licenseKey, value);
    }

    private string _licenseMessage = string.Empty;
    public string LicenseMessage
    {
        get => _licenseMessage;
        private set => SetProperty(ref _licenseMessage, value);
    }

    private bool _isLicensed;
    public bool IsLicensed
    {
        get => _isLicensed;
        private set => SetProperty(ref _isLicensed, value);
    }

    private Task VerifyAsync()
    {
        ApplyLicenseState(_license.ValidateAndSave(LicenseKey));
        return Task.CompletedTask;
    }

    private void ApplyLicenseState(LicenseState state)
    {
        LicenseMessage = state.Message;
        IsLicensed = state.IsValid;
    }
}
