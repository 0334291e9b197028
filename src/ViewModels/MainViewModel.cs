/*
 * Holds the main window's state and turns user commands into calls on the services it creates. The
 * constructor wires the services, fills the catalogue collections, builds the commands and then
 * applies the stored licence state. A valid licence starts LoadDashboardAsync, which loads
 * settings, the snapshot, startup entries and tweak states one after another. Every command except
 * Verify goes through Gated: it runs only while IsLicensed is true, and any exception becomes an
 * "Error:" line in Activity instead of escaping. Results reach the UI through notifying properties
 * and through Activity and ChatMessages, which both take new entries at index 0.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Media;
using NorteBex.Infrastructure;
using NorteBex.Models;
using NorteBex.Services;

namespace NorteBex.ViewModels;

/// <summary>
/// State and commands of the main window. The licence tab is always open; every other tab and
/// command stays locked until LicenseService reports a valid licence. Each service is created once
/// here and handed to the services that depend on it.
/// </summary>
public sealed class MainViewModel : ObservableObject
{
    private const string AssistantName = "NorteBex AI";
    /// <summary>
    /// One client is shared by every instance; only DownloadAsync uses it.
    /// </summary>
    private static readonly HttpClient Http = new();

    private readonly LicenseService _license = new();
    private readonly PowerShellExecutionService _powerShell = new();
    private readonly SafetyNetService _safetyNet;
    private readonly TweakEngine _tweakEngine;
    private readonly TweakStateService _tweakState;
    private readonly SystemInspectionService _inspection;
    private readonly StartupEntryService _startup = new();
    private readonly AdvisorService _advisor = new();
    private readonly AppConfigService _config = new();
    private readonly AiChatService _aiChat = new();

    public MainViewModel()
    {
        // These fields are set here rather than in initializers because they need _powerShell, and
        // a field initializer cannot read another instance field; _safetyNet must exist before
        // _tweakEngine receives it.
        _safetyNet = new SafetyNetService(_powerShell);
        _tweakEngine = new TweakEngine(_powerShell, _safetyNet);
        _tweakState = new TweakStateService(_powerShell);
        _inspection = new SystemInspectionService(_powerShell);

        TweakPages = new TweakCatalogService().BuildCategories();
        // The backing field is set directly: going through SelectedPage would call
        // RefreshTweaksCommand, which is still null at this point. An empty catalogue leaves the
        // selection null.
        _selectedPage = TweakPages.FirstOrDefault();
        var profiles = new ProfileCatalogService();
        var resources = new ResourceCatalogService();
        QuickOps = new UtilityCatalogService().BuildUtilities();
        GameProfiles = profiles.BuildGameProfiles();
        AppOptimizers = profiles.BuildAppOptimizers();
        Fixes = resources.BuildFixActions();
        Shortcuts = resources.BuildShortcutActions();
        Automations = resources.BuildAutomationActions();
        Downloads = resources.BuildDownloads();
        Apps = new AppCatalogService().BuildApps();

        // Verify is the one command without the licence gate, so a key can be checked while
        // unlicensed.
        VerifyCommand = new AsyncRelayCommand(_ => VerifyAsync());
        RefreshSnapshotCommand = Gated(_ => RefreshSnapshotAsync());
        AskAdvisorCommand = Gated(_ => AskAdvisorAsync());
        CreateRestorePointCommand = Gated(_ => CreateRestorePointAsync());
        RefreshTweaksCommand = Gated(_ => RefreshTweaksAsync());
        // The casts expect the bound CommandParameter to be of the named type; any other type
        // throws InvalidCastException inside Guarded, which logs it.
        ApplyTweakCommand = Gated(p => ApplyTweakAsync((TweakDefinition)p!));
        RevertTweakCommand = Gated(p => RevertTweakAsync((TweakDefinition)p!));
        ApplyAllCommand = Gated(_ => ApplyAllAsync());
        RevertAllCommand = Gated(_ => RevertAllAsync());
        ReloadStartupCommand = Gated(_ => LoadStartupAsync());
        ToggleStartupCommand = Gated(p => ToggleStartupAsync((AutoRunItem)p!));
        RunActionCommand = Gated(p => RunActionAsync((UtilityAction)p!));
        InstallAppCommand = Gated(p => InstallAppAsync((AppInstallItem)p!));
        DownloadCommand = Gated(p => DownloadAsync((DownloadPackage)p!));
        SendChatCommand = Gated(_ => SendChatAsync());
        SaveSettingsCommand = Gated(_ => SaveSettingsAsync());

        // This runs last because a valid licence starts LoadDashboardAsync, which executes the
        // commands built above.
        ApplyLicenseState(_license.Load());
    }

    public AsyncRelayCommand VerifyCommand { get; }
    public AsyncRelayCommand RefreshSnapshotCommand { get; }
    public AsyncRelayCommand AskAdvisorCommand { get; }
    public AsyncRelayCommand CreateRestorePointCommand { get; }
    public AsyncRelayCommand RefreshTweaksCommand { get; }
    public AsyncRelayCommand ApplyTweakCommand { get; }
    public AsyncRelayCommand RevertTweakCommand { get; }
    public AsyncRelayCommand ApplyAllCommand { get; }
    public AsyncRelayCommand RevertAllCommand { get; }
    public AsyncRelayCommand ReloadStartupCommand { get; }
    public AsyncRelayCommand ToggleStartupCommand { get; }
    public AsyncRelayCommand RunActionCommand { get; }
    public AsyncRelayCommand InstallAppCommand { get; }
    public AsyncRelayCommand DownloadCommand { get; }
    public AsyncRelayCommand SendChatCommand { get; }
    public AsyncRelayCommand SaveSettingsCommand { get; }

    /// <summary>
    /// The activity feed, newest first.
    /// </summary>
    public ObservableCollection<ActivityEntry> Activity { get; } = [];

    public ObservableCollection<TweakCategory> TweakPages { get; }
    public ObservableCollection<AutoRunItem> StartupEntries { get; } = [];
    public ObservableCollection<UtilityAction> QuickOps { get; }
    public ObservableCollection<UtilityAction> GameProfiles { get; }
    public ObservableCollection<UtilityAction> AppOptimizers { get; }
    public ObservableCollection<UtilityAction> Fixes { get; }
    public ObservableCollection<UtilityAction> Shortcuts { get; }
    public ObservableCollection<UtilityAction> Automations { get; }
    public ObservableCollection<AppInstallItem> Apps { get; }
    public ObservableCollection<DownloadPackage> Downloads { get; }

    /// <summary>
    /// The chat, newest first: AiChatService.BuildHistory reverses it to get the latest messages in
    /// order.
    /// </summary>
    public ObservableCollection<ChatMessage> ChatMessages { get; } = [];

    private string _chatInput = string.Empty;
    public string ChatInput
    {
        get => _chatInput;
        set => SetProperty(ref _chatInput, value);
    }

    /// <summary>
    /// Passed through so the licence tab can show the ID the key is checked against.
    /// </summary>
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
        // Every Gated command reads this in CanExecute; the buttons pick up a change on the next
        // CommandManager requery.
        private set => SetProperty(ref _isLicensed, value);
    }

    private UiConfig _settings = new();
    /// <summary>
    /// UiConfig raises no change events, so only swapping the whole object here notifies bindings.
    /// </summary>
    public UiConfig Settings
    {
        get => _settings;
        private set => SetProperty(ref _settings, value);
    }

    private SystemSnapshot _snapshot = new();
    /// <summary>
    /// Until the first refresh this is the default instance, so HasSsd is false and SSD-only tweaks
    /// are refused.
    /// </summary>
    public SystemSnapshot Snapshot
    {
        get => _snapshot;
        private set => SetProperty(ref _snapshot, value);
    }

    private IReadOnlyList<AdvisorInsight> _insights = [];
    public IReadOnlyList<AdvisorInsight> Insights
    {
        get => _insights;
        private set => SetProperty(ref _insights, value);
    }

    private string _advisorQuestion = string.Empty;
    public string AdvisorQuestion
    {
        get => _advisorQuestion;
        set => SetProperty(ref _advisorQuestion, value);
    }

    private string _advisorTitle = string.Empty;
    public string AdvisorTitle
    {
        get => _advisorTitle;
        private set => SetProperty(ref _advisorTitle, value);
    }

    private string _advisorDetail = string.Empty;
    public string AdvisorDetail
    {
        get => _advisorDetail;
        private set => SetProperty(ref _advisorDetail, value);
    }

    /// <summary>
    /// Selecting a page detects the state of its tweaks.
    /// </summary>
    private TweakCategory? _selectedPage;
    public TweakCategory? SelectedPage
    {
        get => _selectedPage;
        set
        {
            // SetProperty returns false when the same page is picked again, so reselecting does
            // not refresh. The refresh goes through the command, so the gate and Guarded apply,
            // and its task is not awaited.
            if (SetProperty(ref _selectedPage, value))
            {
                _ = RefreshTweaksCommand.ExecuteAsync(null);
            }
        }
    }

    /// <summary>
    /// There is no separate hardware probe: the profile and telemetry come from the snapshot, and
    /// everything else stays at "no reading".
    /// </summary>
    private HardwareProfile Profile => new()
    {
        PrimaryDisk = Snapshot.PrimaryDisk,
        DiskType = Snapshot.StorageType,
        HasSsd = Snapshot.HasSsd,
        LogicalProcessors = Environment.ProcessorCount
    };

    /// <summary>
    /// Each access builds a new object from the current Snapshot; members left unset stay 0,
    /// meaning no reading.
    /// </summary>
    private TelemetrySnapshot Telemetry => new()
    {
        CpuUsage = Snapshot.CpuUsage,
        MemoryUsagePercent = Snapshot.MemoryUsage
    };

    /// <summary>
    /// Each access flattens all pages into a fresh list.
    /// </summary>
    private List<TweakDefinition> AllTweaks => TweakPages.SelectMany(page => page.Tweaks).ToList();

    private Task VerifyAsync()
    {
        // The check is synchronous and only wrapped in a completed task to fit AsyncRelayCommand.
        ApplyLicenseState(_license.ValidateAndSave(LicenseKey));
        return Task.CompletedTask;
    }

    private void ApplyLicenseState(LicenseState state)
    {
        LicenseMessage = state.Message;
        // IsLicensed must be true before LoadDashboardAsync starts: the commands it executes check
        // it and would otherwise return without doing anything.
        IsLicensed = state.IsValid;
        if (state.IsValid)
        {
            // Not awaited, since this also runs from the constructor; errors inside are caught by
            // Guarded and the gated commands.
            _ = LoadDashboardAsync();
        }
    }

    private async Task LoadDashboardAsync()
    {
        // A failed load is logged and leaves Settings at its defaults; the refreshes below still
        // run.
        await Guarded(async () => Settings = await _config.LoadAsync());
        // Each step goes through its command, so one that throws is logged and the next still
        // runs.
        await RefreshSnapshotCommand.ExecuteAsync(null);
        await ReloadStartupCommand.ExecuteAsync(null);
        await RefreshTweaksCommand.ExecuteAsync(null);
    }

    private async Task RefreshSnapshotAsync()
    {
        Snapshot = await _inspection.CaptureAsync();
        // Insights are built after Snapshot is set because Profile and Telemetry read it. "0.#"
        // prints 37.25 as "37.3" and 40 as "40".
        Insights = _advisor.BuildInsights(Profile, Telemetry, AllTweaks);
        Log($"Snapshot: {Snapshot.PrimaryDisk} ({Snapshot.StorageType}), CPU {Snapshot.CpuUsage:0.#}%, memory {Snapshot.MemoryUsage:0.#}%.");
    }

    private Task AskAdvisorAsync()
    {
        // The answer is computed locally and synchronously from the current settings and readings.
        var (title, detail) = _advisor.AnswerQuestion(AdvisorQuestion, Profile, Telemetry, AllTweaks,
            Settings.AiProvider, Settings.AiTone, Settings.AiBehavior, Settings.AiAggression, Settings.AiVerbosity);
        AdvisorTitle = title;
        AdvisorDetail = detail;
        Log("Advisor: " + title);
        return Task.CompletedTask;
    }

    private async Task CreateRestorePointAsync()
    {
        var result = await _safetyNet.CreateRestorePointAsync("NorteBex manual restore point");
        Report("Restore point", result);
    }

    private async Task RefreshTweaksAsync()
    {
        // With no selected page nothing runs and nothing is logged.
        if (SelectedPage is { } page)
        {
            await _tweakState.RefreshAsync(page.Tweaks);
            Log($"{page.Title}: tweak states refreshed.");
        }
    }

    private async Task ApplyTweakAsync(TweakDefinition tweak)
    {
        // The SSD check comes first, so the user is never asked to confirm a tweak that would be
        // refused anyway.
        if (tweak.RequiresSsd && !Snapshot.HasSsd)
        {
            Log($"{tweak.Name} was not applied: it needs an SSD and none was detected.");
            return;
        }

        if (tweak.RequiresConfirmation && !Confirm(tweak))
        {
            Log($"{tweak.Name} was not applied: not confirmed.");
            return;
        }

        await ShowTweakResultAsync(tweak, await _tweakEngine.ApplyAsync(tweak));
    }

    private async Task RevertTweakAsync(TweakDefinition tweak)
    {
        await ShowTweakResultAsync(tweak, await _tweakEngine.RevertAsync(tweak));
    }

    private async Task ShowTweakResultAsync(TweakDefinition tweak, PowerShellResult result)
    {
        // The state is re-detected after the script instead of being inferred from which script
        // ran. A failed run shows "Failed" whatever detection returns; otherwise only true gives
        // "Active", while false or null give "Inactive".
        tweak.IsEnabled = await _tweakState.DetectAsync(tweak);
        tweak.Status = !result.Success ? "Failed" : tweak.IsEnabled == true ? "Active" : "Inactive";
        Report(tweak.Name, result);
    }

    private async Task ApplyAllAsync()
    {
        // Each tweak goes through ApplyTweakAsync, so the SSD check and any confirmation dialog
        // still apply one by one; Guarded keeps one exception from stopping the rest.
        foreach (var tweak in AllTweaks.Where(x => x.IncludeInApplyAll))
        {
            await Guarded(() => ApplyTweakAsync(tweak));
        }
    }

    private async Task RevertAllAsync()
    {
        // Only tweaks detected as enabled are reverted. Tweaks on pages never selected stay null
        // unless applied here, so they are skipped.
        foreach (var tweak in AllTweaks.Where(x => x.IsEnabled == true))
        {
            await Guarded(() => RevertTweakAsync(tweak));
        }
    }

    private async Task LoadStartupAsync()
    {
        // Entries are read in full before the list is cleared, so it is not empty while the read
        // is awaited.
        var entries = await _startup.LoadEntriesAsync();
        StartupEntries.Clear();
        foreach (var entry in entries)
        {
            StartupEntries.Add(entry);
        }

        Log($"Loaded {entries.Count} startup entries.");
    }

    private async Task ToggleStartupAsync(AutoRunItem item)
    {
        item.IsBusy = true;
        // The success flag is ignored; the message is logged either way, and the list is then
        // reloaded so it shows the entries as read after the change.
        var (_, message) = await _startup.ToggleAsync(item);
        item.IsBusy = false;
        Log($"{item.Name}: {message}");
        await LoadStartupAsync();
    }

    /// <summary>
    /// A failed restore point throws, which stops the action before its script runs.
    /// </summary>
    private async Task RunActionAsync(UtilityAction action)
    {
        if (action.CreateRestorePoint)
        {
            await _safetyNet.EnsureRestorePointAsync();
        }

        // Report logs the output on success and the error, or the output when the error is blank,
        // on failure.
        Report(action.Name, await _powerShell.ExecuteAsync(action.Script, action.ShowConsole));
    }

    private async Task InstallAppAsync(AppInstallItem app)
    {
        // The status is set before the run so it shows while winget works.
        app.IsBusy = true;
        app.Status = "Installing...";
        // Stop turns a missing winget into a failure, and the exit line hands on winget's own code.
        var result = await _powerShell.ExecuteAsync(
            $"$ErrorActionPreference = 'Stop'\nwinget install --id '{app.WingetId}' --exact --silent --accept-package-agreements --accept-source-agreements\nexit $LASTEXITCODE");
        app.Status = result.Success ? "Installed" : "Failed";
        app.IsBusy = false;
        Report(app.Name, result);
    }

    private async Task DownloadAsync(DownloadPackage package)
    {
        // ResponseHeadersRead returns once the headers arrive, so the status is checked before the
        // body is read, and the body then streams into the file rather than being buffered first.
        using var response = await Http.GetAsync(package.Url, HttpCompletionOption.ResponseHeadersRead);
        if (!response.IsSuccessStatusCode)
        {
            Log($"{package.Name} download failed: HTTP {(int)response.StatusCode} {response.ReasonPhrase}");
            return;
        }

        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, package.FileName);
        // File.Create replaces an existing file with the same name; the block closes the file
        // before the path is logged.
        await using (var file = File.Create(path))
        {
            await response.Content.CopyToAsync(file);
        }

        Log($"{package.Name} saved to {path}");
    }

    private async Task SendChatAsync()
    {
        // Whitespace input is ignored and left in the box.
        if (string.IsNullOrWhiteSpace(ChatInput))
        {
            return;
        }

        var prompt = ChatInput;
        // The box is cleared before the request is awaited, so it empties while the answer is
        // pending.
        ChatInput = string.Empty;
        var context = $"PC: {Profile.PrimaryDisk} ({Profile.DiskType}, SSD: {Profile.HasSsd}), {Profile.LogicalProcessors} logical processors. " +
                      $"Load: CPU {Telemetry.CpuUsage:0.#}%, memory {Telemetry.MemoryUsagePercent:0.#}%. Enabled tweaks: {AllTweaks.Count(x => x.IsEnabled == true)}.";
        string answer;
        var status = "Answered";
        try
        {
            // ChatMessages is passed before the new prompt is inserted, so the history holds only
            // earlier messages and the prompt travels separately.
            answer = await _aiChat.AskAsync(Settings.AiProvider, AssistantName, prompt, context, ChatMessages, Settings.OpenAiApiKey);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            answer = "The request failed: " + ex.Message;
            status = "Failed";
        }

        ChatMessages.Insert(0, Chat("You", "User", prompt, "Sent", Brushes.SteelBlue));
        // The answer is inserted after the prompt, so in the newest-first list it sits above its
        // question.
        ChatMessages.Insert(0, Chat(AssistantName, "Assistant", answer, status, Brushes.SeaGreen));
        Log($"{AssistantName}: {status.ToLowerInvariant()}.");
    }

    private async Task SaveSettingsAsync()
    {
        // The current Settings instance is saved as it stands.
        await _config.SaveAsync(Settings);
        Log("Settings saved.");
    }

    /// <summary>
    /// The timestamp is local time as 24-hour hours and minutes, such as "21:07".
    /// </summary>
    private static ChatMessage Chat(string author, string role, string body, string status, Brush accent) => new()
    {
        Author = author,
        Role = role,
        Body = body,
        Timestamp = DateTime.Now.ToString("HH:mm"),
        AccentBrush = accent,
        Status = status
    };

    /// <summary>
    /// The dialog blocks until the user answers; any answer other than Yes refuses the tweak.
    /// </summary>
    private static bool Confirm(TweakDefinition tweak) =>
        MessageBox.Show(tweak.ConfirmationMessage, tweak.Name, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;

    private void Log(string message) => Activity.Insert(0, new ActivityEntry { Message = message });

    /// <summary>
    /// For example, a failing script with an empty error and the output "Access denied" is logged
    /// as "X failed: Access denied".
    /// </summary>
    private void Report(string name, PowerShellResult result) =>
        Log(result.Success ? $"{name}: {result.Output}" : $"{name} failed: {(string.IsNullOrWhiteSpace(result.Error) ? result.Output : result.Error)}");

    /// <summary>
    /// Runs one step and writes any exception it throws to the feed, so a failing service never
    /// takes the window down.
    /// </summary>
    private async Task Guarded(Func<Task> step)
    {
        try
        {
            await step();
        }
        catch (Exception ex)
        {
            // Every exception type is caught here, cancellation included.
            Log("Error: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds a command that refuses to run while the licence is not verified.
    /// </summary>
    private AsyncRelayCommand Gated(Func<object?, Task> execute) => new(p => Guarded(() => execute(p)), () => IsLicensed);
}
