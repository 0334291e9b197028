/*
 * Builds the in-memory catalog of system tweaks: fourteen categories keyed by a Page string, each
 * filled by one static Add method for that page. Every tweak is a TweakDefinition that carries
 * PowerShell text for apply, revert and detection. Four builders produce that text: registry
 * DWORD, registry string, service startup type and free-form command. The builders place the
 * caller's values directly into the script text. They derive the restore-point flag from the
 * registry hive and the Apply All flag from the page or an explicit argument. No state is kept
 * between calls, so each BuildCategories call returns a new, fully populated collection.
 */
using System.Collections.ObjectModel;
using NorteBex.Models;

namespace NorteBex.Services;

/// <summary>
/// Has no fields, so every BuildCategories call is independent and any instance gives the same
/// result. All tweak construction lives in the private static helpers below.
/// </summary>
public sealed class TweakCatalogService
{
    /// <summary>
    /// Creates the category shells first, then fills each one by passing that category's own Tweaks
    /// collection to the matching Add method, so tweaks are appended to the instance the category
    /// exposes. Within each Add method, the order of the Add and AddRange calls is the order of
    /// that category's list. The returned ObservableCollection holds the categories in the order
    /// written in the initializer.
    /// </summary>
    public ObservableCollection<TweakCategory> BuildCategories()
    {
        // Each category starts with an empty Tweaks collection. The Page string is the key that
        // the lookups below search for, compared with ==, so case and spelling must match exactly;
        // GPU, USB and RAM are all upper case.
        var categories = new ObservableCollection<TweakCategory>
        {
            new() { Page = "Performance", Title = "Performance Engine", Subtitle = "Kernel scheduling, power posture, process shaping, and foreground responsiveness.", Tweaks = [] },
            new() { Page = "Network", Title = "Network Stack", Subtitle = "Packet pacing, AFD buffering, and adapter-level latency trimming.", Tweaks = [] },
            new() { Page = "Mouse", Title = "Mouse Response", Subtitle = "Cursor timing, acceleration, queue sizing, and input sensitivity.", Tweaks = [] },
            new() { Page = "Keyboard", Title = "Keyboard Response", Subtitle = "Repeat speed, accessibility latency, keyboard class priority, and USB behavior.", Tweaks = [] },
            new() { Page = "GPU", Title = "Graphics Stack", Subtitle = "Display stability, game task priority, and NVIDIA-specific cleanup helpers.", Tweaks = [] },
            new() { Page = "Privacy", Title = "Privacy & Backgrounds", Subtitle = "App privacy, telemetry trimming, search controls, and background service cuts.", Tweaks = [] },
            new() { Page = "Maintenance", Title = "Maintenance", Subtitle = "Caches, SSD posture, Windows servicing, and storage behavior.", Tweaks = [] },
            new() { Page = "Extreme", Title = "Extreme Services", Subtitle = "Store, Bluetooth, sensor, printer, and optional service disabling from the Vortex packs.", Tweaks = [] },
            new() { Page = "Strong", Title = "Strong Tweaks", Subtitle = "Higher-value aggressive changes that still keep practical rollback paths.", Tweaks = [] },
            new() { Page = "Maximum", Title = "Maximum Tuning", Subtitle = "Maximum throughput and reduced overhead for benchmark or dedicated session profiles.", Tweaks = [] },
            new() { Page = "Monitor", Title = "Monitor & Display", Subtitle = "Presentation timing, overlays, fullscreen behavior, and visual pipeline control.", Tweaks = [] },
            new() { Page = "USB", Title = "USB Stack", Subtitle = "Selective suspend, hub power behavior, and device wake timing.", Tweaks = [] },
            new() { Page = "Audio", Title = "Audio Stack", Subtitle = "Multimedia scheduling, endpoint behavior, and background audio overhead.", Tweaks = [] },
            new() { Page = "RAM", Title = "RAM & Memory", Subtitle = "Cache, pagefile posture, memory compression, and resident-kernel tuning.", Tweaks = [] }
        };

        // First throws InvalidOperationException when no category has the given Page. Renaming a
        // Page in the initializer without updating its lookup here therefore fails while the
        // catalog is built, instead of silently dropping that page's tweaks. If two categories
        // shared a Page, only the first would be filled.
        AddPerformanceTweaks(categories.First(x => x.Page == "Performance").Tweaks);
        AddNetworkTweaks(categories.First(x => x.Page == "Network").Tweaks);
        AddMouseTweaks(categories.First(x => x.Page == "Mouse").Tweaks);
        AddKeyboardTweaks(categories.First(x => x.Page == "Keyboard").Tweaks);
        AddGpuTweaks(categories.First(x => x.Page == "GPU").Tweaks);
        AddPrivacyTweaks(categories.First(x => x.Page == "Privacy").Tweaks);
        AddMaintenanceTweaks(categories.First(x => x.Page == "Maintenance").Tweaks);
        // AddExtremeTweaks passes the page name Extreme to every builder it calls. The registry
        // builders compare that name, ignoring case, to keep those entries out of Apply All. That
        // check is separate from the == lookup used here to find the category.
        AddExtremeTweaks(categories.First(x => x.Page == "Extreme").Tweaks);
        AddStrongTweaks(categories.First(x => x.Page == "Strong").Tweaks);
        AddMaximumTweaks(categories.First(x => x.Page == "Maximum").Tweaks);
        AddMonitorTweaks(categories.First(x => x.Page == "Monitor").Tweaks);
        AddUsbTweaks(categories.First(x => x.Page == "USB").Tweaks);
        AddAudioTweaks(categories.First(x => x.Page == "Audio").Tweaks);
        AddRamTweaks(categories.First(x => x.Page == "RAM").Tweaks);
        // Ids are not checked for uniqueness at this point. Where the same service or value
        // appears on several pages, the catalog gives each entry its own id, with suffixes such as
        // -privacy, -maint or -extreme.
        return categories;
    }

    /// <summary>
    /// Fills the Performance page with scheduler and multimedia registry values, service startups,
    /// a power-plan command whose scripts come from PowerPlanScriptFactory and a boot-configuration
    /// command. It also adds desktop timing strings and a table-driven batch of background
    /// services.
    /// </summary>
    private static void AddPerformanceTweaks(ICollection<TweakDefinition> tweaks)
    {
        // 38 is the DWORD 0x26. Because it is non-negative, ToUnsignedLiteral prints it as plain
        // 38 in the apply, verify and detection text, and revert writes 2. The HKLM path makes
        // CreateRestorePoint true.
        tweaks.Add(RegistryDword("Performance", "Kernel & Thread", "win32-priority-separation", "Win32 Priority Separation", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\PriorityControl", "Win32PrioritySeparation", 38, 2, "+1.8%", "High", "Sets the foreground scheduling sweet spot to 0x26."));
        // SystemResponsiveness under this SystemProfile key is also written by the Audio page's
        // audio-system-profile entry, with the same 0 and 20. Applying or reverting either entry
        // changes what both report from detection.
        tweaks.Add(RegistryDword("Performance", "Kernel & Thread", "system-responsiveness", "System Responsiveness Zero", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile", "SystemResponsiveness", 0, 20, "+1.4%", "High", "Pushes multimedia scheduling toward the active app."));
        // A value of -1 is written as 0xFFFFFFFF by ToUnsignedLiteral; revert restores 10.
        tweaks.Add(RegistryDword("Performance", "Kernel & Thread", "network-throttling-index", "Network Throttling Index Off", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile", "NetworkThrottlingIndex", -1, 10, "+2.1%", "Extreme", "Removes the legacy multimedia network cap."));
        // As with the value above, -1 is written as 0xFFFFFFFF; revert restores 3670016.
        tweaks.Add(RegistryDword("Performance", "Kernel & Thread", "svchost-split-threshold", "SvcHost Split Threshold Max", "HKLM:\\SYSTEM\\CurrentControlSet\\Control", "SvcHostSplitThresholdInKB", -1, 3670016, "+1.1%", "High", "Keeps service hosting split behavior biased toward fewer process fragments."));
        // A revert type of Automatic makes the revert script set the startup type and also start
        // SysMain. With Manual, as in the next entry, the service is only re-enabled and is left
        // stopped.
        tweaks.Add(ServiceStartup("Performance", "Process Lowering", "sysmain-off", "SysMain Off", "SysMain", "Disabled", "Automatic", "+1.4%", "High", "Disables SysMain to reduce caching churn."));
        // WerSvc is also targeted by wercpl-off, wer-off-extreme and ram-wer-off on other pages,
        // all reverting to Manual. Each reads the same StartMode, so all four show the same
        // detection result.
        tweaks.Add(ServiceStartup("Performance", "Process Lowering", "wersvc-off", "Windows Error Reporting Off", "WerSvc", "Disabled", "Manual", "+1.0%", "Medium", "Stops background error reporting service wakeups."));
        // The PowerThrottling key may not exist on a given machine. The apply script's New-Item
        // -Force creates the key path before Set-ItemProperty runs, so the write does not depend
        // on the key already being present.
        tweaks.Add(RegistryDword("Performance", "Power", "power-throttling-off", "Power Throttling Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Power\\PowerThrottling", "PowerThrottlingOff", 1, 0, "+1.6%", "High", "Prevents Windows from down-binning active work under load."));
        // Passes thirteen arguments, so requiresSsd and includeInApplyAll keep their defaults of
        // false and true. The entry therefore joins Apply All even though requiresConfirmation is
        // true. All three scripts are taken from PowerPlanScriptFactory while the catalog is
        // built, so they are fixed strings by the time the TweakDefinition exists.
        tweaks.Add(CommandTweak(
            "Performance",
            "Power",
            "vortex-performance-mode",
            "Vortex Power",
            "+2.8%",
            "Extreme",
            "Imports or creates a portable Vortex plan on any PC, renames it Vortex, tunes it, activates it, and verifies it.",
            PowerPlanScriptFactory.CreateActivateScript(),
            PowerPlanScriptFactory.CreateRevertScript(),
            PowerPlanScriptFactory.CreateDetectionScript(),
            false,
            true,
            "This changes active power behavior and should be tested on your system."));
        // Detection runs bcdedit /enum and reports Enabled only when a useplatformclock line shows
        // No. Because -match against multi-line command output filters the lines, the if is true
        // when any line matches. After revert deletes the value, no such line exists and detection
        // reports Disabled. With thirteen arguments, this entry stays in Apply All.
        tweaks.Add(CommandTweak(
            "Performance",
            "Boot Timer",
            "hpet-off",
            "HPET Toggle Off",
            "+1.6%",
            "Extreme",
            "Disables the forced platform clock flag.",
            "bcdedit /set useplatformclock no\n\"HPET platform clock preference disabled.\"",
            "bcdedit /deletevalue useplatformclock\n\"HPET platform clock preference restored.\"",
            "$out = bcdedit /enum\nif ($out -match \"useplatformclock\\s+No\") { \"Enabled\" } else { \"Disabled\" }",
            false,
            true,
            "HPET changes usually require a reboot."));
        // These three diagnostic services share the Diagnostics category. DPS reverts to Automatic
        // and is restarted on revert, while the two WDI hosts revert to Manual and stay stopped.
        tweaks.Add(ServiceStartup("Performance", "Diagnostics", "dps-off", "Diagnostic Policy Service Off", "DPS", "Disabled", "Automatic", "+1.1%", "Medium", "Cuts one more diagnostic background service."));
        tweaks.Add(ServiceStartup("Performance", "Diagnostics", "wdisystemhost-off", "WDI System Host Off", "WdiSystemHost", "Disabled", "Manual", "+1.2%", "Medium", "Reduces Windows diagnostics background churn."));
        tweaks.Add(ServiceStartup("Performance", "Diagnostics", "wdiservicehost-off", "WDI Service Host Off", "WdiServiceHost", "Disabled", "Manual", "+1.3%", "Medium", "Reduces Windows diagnostics background churn."));
        // RegistryString writes the Control Panel\Desktop values as text, and entries under HKCU
        // get a per-user parameter refresh after each write. WaitToKillServiceTimeout sits under
        // HKLM, so it gets a restore point and no refresh. The last four entries switch to
        // RegistryDword for values written as DWORDs. AddRange appends them in the order listed.
        AddRange(tweaks,
            RegistryString("Performance", "Desktop Feel", "menu-show-delay-zero", "Menu Show Delay Zero", "HKCU:\\Control Panel\\Desktop", "MenuShowDelay", "0", "400", "+1.4%", "Low", "Makes shell menu reveal immediate."),
            RegistryString("Performance", "Desktop Feel", "auto-end-tasks-on", "Auto End Tasks On", "HKCU:\\Control Panel\\Desktop", "AutoEndTasks", "1", "0", "+1.5%", "Medium", "Lets Windows close stalled user tasks faster on sign-out."),
            RegistryString("Performance", "Desktop Feel", "hung-app-timeout-low", "Hung App Timeout 2000", "HKCU:\\Control Panel\\Desktop", "HungAppTimeout", "2000", "5000", "+1.6%", "Medium", "Shortens hung-app timeout for a snappier shell."),
            RegistryString("Performance", "Desktop Feel", "wait-to-kill-app-low", "Wait To Kill App Timeout 2000", "HKCU:\\Control Panel\\Desktop", "WaitToKillAppTimeout", "2000", "5000", "+1.7%", "Medium", "Shortens user-app shutdown timeout."),
            RegistryString("Performance", "Desktop Feel", "low-level-hooks-timeout", "Low Level Hooks Timeout 1000", "HKCU:\\Control Panel\\Desktop", "LowLevelHooksTimeout", "1000", "3000", "+1.8%", "Medium", "Reduces hook timeout lag in heavy desktop sessions."),
            RegistryString("Performance", "Desktop Feel", "foreground-lock-timeout-zero", "Foreground Lock Timeout Zero", "HKCU:\\Control Panel\\Desktop", "ForegroundLockTimeout", "0", "200000", "+1.9%", "Low", "Lets the active window take focus faster."),
            RegistryString("Performance", "Desktop Feel", "wait-to-kill-service-low", "Wait To Kill Service Timeout 2000", "HKLM:\\SYSTEM\\CurrentControlSet\\Control", "WaitToKillServiceTimeout", "2000", "5000", "+2.0%", "Medium", "Shortens service shutdown timeout."),
            RegistryString("Performance", "Explorer", "drag-full-windows-off", "Drag Full Windows Off", "HKCU:\\Control Panel\\Desktop", "DragFullWindows", "0", "1", "+2.1%", "Low", "Reduces full-window drag rendering overhead."),
            RegistryString("Performance", "Explorer", "font-smoothing-on", "Font Smoothing On", "HKCU:\\Control Panel\\Desktop", "FontSmoothing", "2", "1", "+2.2%", "Low", "Keeps ClearType-style smoothing active."),
            RegistryDword("Performance", "Memory", "disable-paging-executive", "Disable Paging Executive", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "DisablePagingExecutive", 1, 0, "+1.1%", "High", "Keeps kernel code resident on systems with enough RAM."),
            RegistryDword("Performance", "Explorer", "startup-delay-zero", "Startup Delay Zero", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Serialize", "StartupDelayInMSec", 0, 1, "+2.3%", "Low", "Removes Explorer startup delay."),
            RegistryDword("Performance", "Gaming", "allow-auto-game-mode", "Allow Auto Game Mode", "HKCU:\\Software\\Microsoft\\GameBar", "AllowAutoGameMode", 1, 0, "+2.4%", "Medium", "Allows Windows to enter auto game mode."),
            RegistryDword("Performance", "Gaming", "auto-game-mode-enabled", "Auto Game Mode Enabled", "HKCU:\\Software\\Microsoft\\GameBar", "AutoGameModeEnabled", 1, 0, "+2.5%", "Medium", "Keeps game mode active for supported titles."));

        // Each tuple is (id, name, serviceName, restoreType, description). Page, category, gain
        // and impact are the same for every row, so adding a service needs only those five values.
        // Some of these services also appear on other pages under different ids, for example
        // MapsBroker and WalletService on the Privacy page.
        foreach (var (id, name, serviceName, restoreType, description) in new[]
        {
            ("mapsbroker-off", "Maps Broker Off", "MapsBroker", "Manual", "Location download broker stays off when maps are unused."),
            ("trkwks-off", "Distributed Link Tracking Off", "TrkWks", "Automatic", "Disables distributed link tracking background churn."),
            ("wmpnetworksvc-off", "WMP Network Sharing Off", "WMPNetworkSvc", "Automatic", "Disables Windows Media Player sharing service."),
            ("tabletinput-off", "Touch Keyboard Service Off", "TabletInputService", "Manual", "Disables touch keyboard and handwriting service."),
            ("lfsvc-off-perf", "Geolocation Service Off", "lfsvc", "Manual", "Disables location service background activity."),
            ("fhsvc-off", "File History Service Off", "fhsvc", "Manual", "Disables File History service when unused."),
            ("wisvc-off", "Windows Insider Service Off", "wisvc", "Manual", "Disables Windows Insider service noise."),
            ("retaildemo-off", "Retail Demo Off", "RetailDemo", "Manual", "Disables retail demo service."),
            ("walletservice-off", "Wallet Service Off", "WalletService", "Manual", "Disables wallet service if unused."),
            ("phonesvc-off", "Phone Service Off", "PhoneSvc", "Manual", "Disables Windows phone integration service."),
            ("fax-off", "Fax Service Off", "Fax", "Manual", "Disables fax service on non-fax systems.")
        })
        {
            // restoreType is the startup type written back on revert, so it must be a value
            // Set-Service accepts after normalisation.
            tweaks.Add(ServiceStartup("Performance", "Background Services", id, name, serviceName, "Disabled", restoreType, "+2.6%", "Medium", description));
        }
    }

    /// <summary>
    /// Fills the Network page with two adapter-wide commands, AFD and TCP/IP registry values, DNS
    /// cache timings and a table of netsh global settings. The two adapter commands, the netsh
    /// table and DisableRawSecurity pass false for includeInApplyAll. The other registry entries
    /// and the heuristics command stay in Apply All.
    /// </summary>
    private static void AddNetworkTweaks(ICollection<TweakDefinition> tweaks)
    {
        // Apply enumerates every subkey under Tcpip\Parameters\Interfaces and writes both DWORDs
        // as 1, with New-ItemProperty -Force replacing any existing value. Revert removes both
        // values instead of restoring earlier ones, silencing errors where they are absent.
        // Detection reports Enabled if at least one interface has both values set to 1, so a
        // single matching interface is enough.
        tweaks.Add(CommandTweak(
            "Network",
            "Adapter Registry",
            "tcp-ack-nodelay",
            "Zero-Latency Network Stack",
            "+2.3%",
            "Extreme",
            "Sets TcpAckFrequency and TCPNoDelay on interface profiles.",
            "$path = \"HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\"\nGet-ChildItem $path | ForEach-Object {\n  New-ItemProperty -Path $_.PSPath -Name \"TcpAckFrequency\" -PropertyType DWord -Value 1 -Force | Out-Null\n  New-ItemProperty -Path $_.PSPath -Name \"TCPNoDelay\" -PropertyType DWord -Value 1 -Force | Out-Null\n}\n\"TcpAckFrequency and TCPNoDelay enabled.\"",
            "$path = \"HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\"\nGet-ChildItem $path | ForEach-Object {\n  Remove-ItemProperty -Path $_.PSPath -Name \"TcpAckFrequency\" -ErrorAction SilentlyContinue\n  Remove-ItemProperty -Path $_.PSPath -Name \"TCPNoDelay\" -ErrorAction SilentlyContinue\n}\n\"TCP ACK overrides removed.\"",
            "$enabled = Get-ChildItem \"HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\" | Where-Object {\n  $item = Get-ItemProperty -Path $_.PSPath -ErrorAction SilentlyContinue\n  $item.TcpAckFrequency -eq 1 -and $item.TCPNoDelay -eq 1\n} | Select-Object -First 1\nif ($enabled) { \"Enabled\" } else { \"Disabled\" }",
            false,
            true,
            "This updates TCP parameters on active adapters.",
            false,
            false));
        // The wildcard matches any advanced property whose display name contains Interrupt
        // Moderation, across all adapters. Set errors are silenced, and an adapter name is added
        // for every matching property, so the summary lists one entry per property seen. Revert
        // sets Enabled rather than a saved earlier value. Detection reports Enabled when any
        // matching property's display value starts with Disabled.
        tweaks.Add(CommandTweak(
            "Network",
            "Adapter Driver",
            "interrupt-moderation",
            "Interrupt Moderation Off",
            "+1.8%",
            "Extreme",
            "Disables adapter interrupt moderation where supported.",
            "$changed = @()\nGet-NetAdapterAdvancedProperty -ErrorAction SilentlyContinue | Where-Object DisplayName -like \"*Interrupt Moderation*\" | ForEach-Object {\n  Set-NetAdapterAdvancedProperty -Name $_.Name -DisplayName $_.DisplayName -DisplayValue \"Disabled\" -NoRestart -ErrorAction SilentlyContinue\n  $changed += $_.Name\n}\nif ($changed.Count -eq 0) { \"No compatible adapters found.\" } else { \"Interrupt moderation disabled on $($changed -join ', ').\" }",
            "$changed = @()\nGet-NetAdapterAdvancedProperty -ErrorAction SilentlyContinue | Where-Object DisplayName -like \"*Interrupt Moderation*\" | ForEach-Object {\n  Set-NetAdapterAdvancedProperty -Name $_.Name -DisplayName $_.DisplayName -DisplayValue \"Enabled\" -NoRestart -ErrorAction SilentlyContinue\n  $changed += $_.Name\n}\nif ($changed.Count -eq 0) { \"No compatible adapters found.\" } else { \"Interrupt moderation restored on $($changed -join ', ').\" }",
            "$active = Get-NetAdapterAdvancedProperty -ErrorAction SilentlyContinue | Where-Object { $_.DisplayName -like \"*Interrupt Moderation*\" -and $_.DisplayValue -like \"Disabled*\" } | Select-Object -First 1\nif ($active) { \"Enabled\" } else { \"Disabled\" }",
            false,
            true,
            "May increase CPU use slightly on heavy traffic.",
            false,
            false));

        // Shared key for the AFD entries below. It lies under HKLM, so every entry built from it
        // gets CreateRestorePoint true.
        const string afd = "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\AFD\\Parameters";
        // All eight entries write DWORDs. The window and threshold entries write 16384 and revert
        // to 8192. Only DisableRawSecurity passes false for includeInApplyAll, which keeps it out
        // of Apply All.
        AddRange(tweaks,
            RegistryDword("Network", "AFD Parameters", "afd-default-receive-window", "AFD Default Receive Window", afd, "DefaultReceiveWindow", 16384, 8192, "+1.0%", "Medium", "Tunes AFD receive window sizing."),
            RegistryDword("Network", "AFD Parameters", "afd-default-send-window", "AFD Default Send Window", afd, "DefaultSendWindow", 16384, 8192, "+1.1%", "Medium", "Tunes AFD send window sizing."),
            RegistryDword("Network", "AFD Parameters", "afd-fastcopy-threshold", "AFD Fast Copy Receive Threshold", afd, "FastCopyReceiveThreshold", 16384, 8192, "+1.2%", "Medium", "Adjusts receive threshold for copy behavior."),
            RegistryDword("Network", "AFD Parameters", "afd-fastsend-threshold", "AFD Fast Send Datagram Threshold", afd, "FastSendDatagramThreshold", 16384, 8192, "+1.3%", "Medium", "Adjusts fast datagram send threshold."),
            RegistryDword("Network", "AFD Parameters", "afd-dynamic-send-buffer", "AFD Dynamic Send Buffer", afd, "DynamicSendBufferDisable", 0, 1, "+1.4%", "Medium", "Keeps dynamic send buffering enabled."),
            RegistryDword("Network", "AFD Parameters", "afd-ignore-push-bit", "AFD Ignore Push Bit", afd, "IgnorePushBitOnReceives", 1, 0, "+1.5%", "Medium", "Changes push-bit handling on receives."),
            RegistryDword("Network", "AFD Parameters", "afd-special-buffering", "AFD Special Buffering", afd, "NonBlockingSendSpecialBuffering", 1, 0, "+1.6%", "Medium", "Changes buffering for non-blocking sends."),
            RegistryDword("Network", "AFD Parameters", "afd-disable-raw-security", "AFD Raw Security Relax", afd, "DisableRawSecurity", 1, 0, "+1.7%", "Extreme", "Relaxes AFD raw socket security handling.", false));

        // Detection reports Enabled when any line of netsh's heuristics output contains disabled.
        // With thirteen arguments, this entry stays in Apply All and needs no confirmation, unlike
        // the netsh table further down.
        tweaks.Add(CommandTweak(
            "Network",
            "Netsh",
            "tcp-heuristics-off",
            "TCP Heuristics Off",
            "+1.1%",
            "Medium",
            "Disables Windows TCP heuristics.",
            "netsh interface tcp set heuristics disabled\n\"TCP heuristics disabled.\"",
            "netsh interface tcp set heuristics enabled\n\"TCP heuristics restored.\"",
            "$out = netsh interface tcp show heuristics\nif ($out -match \"disabled\") { \"Enabled\" } else { \"Disabled\" }",
            false,
            false,
            string.Empty));

        // All TCP/IP values sit under Tcpip\Parameters and all DNS values under
        // Dnscache\Parameters, both in HKLM, so each entry requests a restore point. The DNS cache
        // times are written as 0 and revert to 300, 30 and 120 respectively.
        AddRange(tweaks,
            RegistryDword("Network", "TCP/IP", "tcp-default-ttl", "Default TTL 64", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "DefaultTTL", 64, 128, "+1.8%", "Low", "Sets the default packet time-to-live to 64."),
            RegistryDword("Network", "TCP/IP", "tcp-no-name-release", "No Name Release On Demand", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "NoNameReleaseOnDemand", 1, 0, "+1.9%", "Low", "Hardens NetBIOS name release behavior."),
            RegistryDword("Network", "TCP/IP", "tcp-sack-opt", "Selective ACK On", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "SackOpts", 1, 0, "+2.0%", "Low", "Keeps selective acknowledgements enabled."),
            RegistryDword("Network", "TCP/IP", "tcp-timed-wait-delay", "TCP Timed Wait Delay 30", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "TcpTimedWaitDelay", 30, 120, "+2.1%", "Medium", "Reduces TIME_WAIT duration."),
            RegistryDword("Network", "TCP/IP", "tcp-max-user-port", "Max User Port 65534", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "MaxUserPort", 65534, 5000, "+2.2%", "Medium", "Expands ephemeral port range."),
            RegistryDword("Network", "TCP/IP", "tcp-pmtu-discovery", "PMTU Discovery On", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "EnablePMTUDiscovery", 1, 0, "+2.3%", "Low", "Keeps path MTU discovery enabled."),
            RegistryDword("Network", "TCP/IP", "tcp-deadgw-detect-off", "Dead Gateway Detect Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "EnableDeadGWDetect", 0, 1, "+2.4%", "Low", "Disables dead gateway detection scanning."),
            RegistryDword("Network", "TCP/IP", "tcp-icmp-redirect-off", "ICMP Redirects Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "EnableICMPRedirect", 0, 1, "+2.5%", "Low", "Disables ICMP redirect handling."),
            RegistryDword("Network", "TCP/IP", "tcp-syn-attack-protect", "SYN Attack Protect On", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "SynAttackProtect", 1, 0, "+2.6%", "Low", "Enables SYN flood mitigation."),
            RegistryDword("Network", "TCP/IP", "tcp-task-offload-enabled", "Task Offload Enabled", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters", "DisableTaskOffload", 0, 1, "+1.0%", "Low", "Keeps network task offload enabled for supported adapters."),
            RegistryDword("Network", "DNS", "negative-cache-disabled", "Negative DNS Cache Disabled", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Dnscache\\Parameters", "NegativeCacheTime", 0, 300, "+1.1%", "Low", "Clears negative DNS cache retention."),
            RegistryDword("Network", "DNS", "netfailure-cache-disabled", "Net Failure Cache Disabled", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Dnscache\\Parameters", "NetFailureCacheTime", 0, 30, "+1.2%", "Low", "Reduces DNS failure cache duration."),
            RegistryDword("Network", "DNS", "adapter-timeout-cache-disabled", "Adapter Timeout Cache Disabled", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\Dnscache\\Parameters", "AdapterTimeoutCacheTime", 0, 120, "+1.3%", "Low", "Reduces adapter timeout cache duration."));

        // Tuple fields are id, name, apply command, revert command, description and the label
        // searched for in "netsh int tcp show global" output, where detection looks for the value
        // after "=" in the apply command. The autotuning entry uses the same command for apply and
        // revert.
        foreach (var (id, name, applyCommand, revertCommand, description, label) in new[]
        {
            ("rss-enabled", "RSS Enabled", "netsh int tcp set global rss=enabled", "netsh int tcp set global rss=default", "Receive Side Scaling stays enabled for multicore packet handling.", "Receive-Side Scaling State"),
            ("autotuning-normal", "Auto Tuning Normal", "netsh int tcp set global autotuninglevel=normal", "netsh int tcp set global autotuninglevel=normal", "Keeps TCP autotuning on the normal profile.", "Receive Window Auto-Tuning Level"),
            ("ecn-disabled", "ECN Capability Disabled", "netsh int tcp set global ecncapability=disabled", "netsh int tcp set global ecncapability=default", "Disables ECN capability for compatibility.", "ECN Capability"),
            ("timestamps-disabled", "TCP Timestamps Disabled", "netsh int tcp set global timestamps=disabled", "netsh int tcp set global timestamps=default", "Turns TCP timestamps off to trim header overhead.", "Timestamps"),
            ("nonsackrtt-disabled", "Non-SACK RTT Resiliency Disabled", "netsh int tcp set global nonsackrttresiliency=disabled", "netsh int tcp set global nonsackrttresiliency=default", "Disables non-SACK RTT resiliency.", "Non Sack Rtt Resiliency"),
            ("rsc-disabled", "RSC Disabled", "netsh int tcp set global rsc=disabled", "netsh int tcp set global rsc=enabled", "Disables Receive Segment Coalescing.", "Receive Segment Coalescing State"),
            ("fastopen-enabled", "TCP Fast Open Enabled", "netsh int tcp set global fastopen=enabled", "netsh int tcp set global fastopen=default", "Enables TCP Fast Open where supported.", "Fast Open"),
            ("hybrid-start-disabled", "HyStart Disabled", "netsh int tcp set global hystart=disabled", "netsh int tcp set global hystart=default", "Disables HyStart for steadier congestion behavior.", "HyStart")
        })
        {
            // For rss-enabled, Split('=')[1] gives enabled, so detection runs netsh int tcp show
            // global and tests the pattern Receive-Side Scaling State.*enabled against its lines.
            // Doubled braces in the interpolated string produce the literal braces that PowerShell
            // needs. Apply and revert print the name followed by applied or restored. An apply
            // command with no = would leave Split with one element, and index 1 would throw while
            // the catalog is being built.
            tweaks.Add(CommandTweak(
                "Network",
                "Netsh",
                id,
                name,
                "+1.4%",
                "Medium",
                description,
                $"{applyCommand}{Environment.NewLine}\"{name} applied.\"",
                $"{revertCommand}{Environment.NewLine}\"{name} restored.\"",
                $"$out = netsh int tcp show global{Environment.NewLine}if ($out -match \"{label}.*{applyCommand.Split('=')[1]}\") {{ \"Enabled\" }} else {{ \"Disabled\" }}",
                false,
                false,
                "Kept out of Apply All so the Network page cannot batch-change live TCP globals.",
                false,
                false));
        }
    }

    /// <summary>
    /// Fills the Mouse page with per-user pointer strings and the same settings for the default
    /// profile under HKEY_USERS\.DEFAULT. It also adds controller cursor DWORDs under HKLM and
    /// mouse class and HID driver parameters.
    /// </summary>
    private static void AddMouseTweaks(ICollection<TweakDefinition> tweaks)
    {
        // Per-user mouse settings. Because these paths start with HKCU:, the registry builders run
        // the per-user parameter refresh after each write and request no restore point.
        const string mousePath = "HKCU:\\Control Panel\\Mouse";
        // The Registry:: provider prefix lets PowerShell reach HKEY_USERS, which has no built-in
        // drive. ToNativeRegistryPath maps it to HKEY_USERS\..., which does not contain
        // HKEY_LOCAL_MACHINE, so these entries get no restore point. They also do not match
        // HKCU:*, so no per-user refresh runs after their writes.
        const string defaultMousePath = "Registry::HKEY_USERS\\.DEFAULT\\Control Panel\\Mouse";
        // Default-profile desktop values, written as strings like their per-user counterparts; for
        // example, MenuShowDelay goes to 0 and reverts to 400.
        const string defaultDesktopPath = "Registry::HKEY_USERS\\.DEFAULT\\Control Panel\\Desktop";
        // Both controller paths are under HKLM, so every entry built from them requests a restore
        // point, and the apply script creates the key if it is missing.
        const string pointerSpeedPath = "HKLM:\\SOFTWARE\\Microsoft\\Input\\Settings\\ControllerProcessor\\CursorSpeed";
        const string magnetismPath = "HKLM:\\SOFTWARE\\Microsoft\\Input\\Settings\\ControllerProcessor\\CursorMagnetism";

        // Values under mousePath are strings, and each write is followed by the per-user refresh.
        // The Mouse Class entries instead write DWORDs to the mouclass Parameters key:
        // ThreadPriority 31, reverting to 16, and MouseDataQueueSize 20, reverting to 100.
        AddRange(tweaks,
            RegistryString("Mouse", "Pointer Behavior", "mouse-active-window-tracking", "Active Window Tracking Off", mousePath, "ActiveWindowTracking", "0", "1", "+1.5%", "Low", "Stops hover-based window activation."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-beep-off", "Mouse Beep Off", mousePath, "Beep", "No", "Yes", "+1.6%", "Low", "Disables mouse beeps."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-doubleclick-height", "Tight Double-Click Height", mousePath, "DoubleClickHeight", "4", "8", "+1.7%", "Low", "Shrinks double-click height window."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-doubleclick-width", "Tight Double-Click Width", mousePath, "DoubleClickWidth", "4", "8", "+1.8%", "Low", "Shrinks double-click width window."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-doubleclick-speed", "Fast Double-Click Speed", mousePath, "DoubleClickSpeed", "500", "900", "+1.9%", "Low", "Faster double-click timing."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-extended-sounds-off", "Extended Mouse Sounds Off", mousePath, "ExtendedSounds", "No", "Yes", "+2.0%", "Low", "Disables extended pointer sounds."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-hover-height", "Tight Hover Height", mousePath, "MouseHoverHeight", "4", "8", "+2.1%", "Low", "Shrinks hover hotspot height."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-hover-width", "Tight Hover Width", mousePath, "MouseHoverWidth", "4", "8", "+2.2%", "Low", "Shrinks hover hotspot width."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-hover-time", "Fast Hover Time", mousePath, "MouseHoverTime", "8", "400", "+2.3%", "Low", "Reduces hover activation delay."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-sensitivity-10", "Pointer Sensitivity 10", mousePath, "MouseSensitivity", "10", "10", "+2.4%", "Low", "Keeps raw-like Windows sensitivity baseline."),
            RegistryString("Mouse", "Acceleration", "mouse-speed-off", "Mouse Acceleration Off", mousePath, "MouseSpeed", "0", "1", "+1.4%", "Medium", "Turns Windows pointer acceleration off."),
            RegistryString("Mouse", "Acceleration", "mouse-threshold1-off", "Mouse Threshold 1 Zero", mousePath, "MouseThreshold1", "0", "6", "+2.5%", "Medium", "Zeroes acceleration threshold 1."),
            RegistryString("Mouse", "Acceleration", "mouse-threshold2-off", "Mouse Threshold 2 Zero", mousePath, "MouseThreshold2", "0", "10", "+2.6%", "Medium", "Zeroes acceleration threshold 2."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-trails-off", "Mouse Trails Off", mousePath, "MouseTrails", "0", "7", "+1.0%", "Low", "Removes pointer trails."),
           RegistryString("Mouse", "Pointer Behavior", "mouse-snap-default-off", "Snap To Default Button Off", mousePath, "SnapToDefaultButton", "0", "1", "+1.1%", "Low", "Stops auto-jumping to default buttons."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-swap-buttons-off", "Swap Mouse Buttons Off", mousePath, "SwapMouseButtons", "0", "1", "+1.2%", "Low", "Keeps primary click on left button."),
            RegistryString("Mouse", "Desktop Defaults", "default-foreground-lock-timeout", "Default Foreground Lock Timeout Zero", defaultDesktopPath, "ForegroundLockTimeout", "0", "200000", "+1.3%", "Medium", "Reduces default desktop foreground lock timeout."),
            RegistryString("Mouse", "Desktop Defaults", "default-menu-show-delay", "Default Menu Show Delay Zero", defaultDesktopPath, "MenuShowDelay", "0", "400", "+1.4%", "Low", "Speeds up default menu reveal."),
            RegistryString("Mouse", "Desktop Defaults", "default-wheel-routing", "Default Mouse Wheel Routing Zero", defaultDesktopPath, "MouseWheelRouting", "0", "2", "+1.5%", "Low", "Keeps default wheel routing lean."),
            RegistryString("Mouse", "Desktop Defaults", "default-mouse-beep-off", "Default Mouse Beep Off", defaultMousePath, "Beep", "No", "Yes", "+1.6%", "Low", "Disables pointer beep in default profile."),
            RegistryString("Mouse", "Desktop Defaults", "default-extended-sounds-off", "Default Extended Sounds Off", defaultMousePath, "ExtendedSounds", "No", "Yes", "+1.7%", "Low", "Disables extended mouse sounds in default profile."),
            RegistryDword("Mouse", "Controller Processor", "cursor-sensitivity-max", "Controller Cursor Sensitivity Max", pointerSpeedPath, "CursorSensitivity", 10000, 5000, "+1.8%", "Medium", "Sets controller cursor sensitivity high."),
            RegistryDword("Mouse", "Controller Processor", "cursor-update-interval-low", "Controller Cursor Update Interval Low", pointerSpeedPath, "CursorUpdateInterval", 1, 4, "+1.9%", "Medium", "Lowers controller cursor update interval."),
            RegistryDword("Mouse", "Controller Processor", "ir-remote-delta-low", "IR Remote Navigation Delta Low", pointerSpeedPath, "IRRemoteNavigationDelta", 1, 10, "+2.0%", "Low", "Shrinks IR remote cursor delta."),
            RegistryDword("Mouse", "Controller Magnetism", "cursor-attraction-inset", "Cursor Magnetism Inset Tight", magnetismPath, "AttractionRectInsetInDIPS", 5, 20, "+2.1%", "Low", "Tightens cursor attraction rectangle."),
            RegistryDword("Mouse", "Controller Magnetism", "cursor-distance-threshold", "Cursor Distance Threshold 40", magnetismPath, "DistanceThresholdInDIPS", 40, 120, "+2.2%", "Low", "Changes cursor magnetism distance threshold."),
            RegistryDword("Mouse", "Controller Magnetism", "cursor-magnetism-delay", "Cursor Magnetism Delay 50", magnetismPath, "MagnetismDelayInMilliseconds", 50, 120, "+2.3%", "Low", "Changes cursor magnetism delay."),
            RegistryDword("Mouse", "Controller Magnetism", "cursor-magnetism-update", "Cursor Magnetism Update 16", magnetismPath, "MagnetismUpdateIntervalInMilliseconds", 16, 32, "+2.4%", "Low", "Changes cursor magnetism update interval."),
            RegistryDword("Mouse", "Controller Magnetism", "cursor-velocity", "Cursor Velocity 360", magnetismPath, "VelocityInDIPSPerSecond", 360, 180, "+2.5%", "Low", "Changes controller cursor velocity."),
            RegistryDword("Mouse", "Mouse Class", "mouclass-thread-priority", "Mouse Class Thread Priority 31", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\mouclass\\Parameters", "ThreadPriority", 31, 16, "+1.1%", "High", "Raises mouse class thread priority."),
            RegistryDword("Mouse", "Mouse Class", "mouse-data-queue", "Mouse Data Queue Size 20", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\mouclass\\Parameters", "MouseDataQueueSize", 20, 100, "+1.1%", "High", "Sets mouse data queue size for the class driver."));

        // A second batch for the same page; AddRange appends it after the first, so the Wheel and
        // later default-profile entries come after the controller entries in the Mouse list. The
        // default-profile speed, threshold and trails entries mirror the per-user acceleration
        // entries above.
        AddRange(tweaks,
            RegistryString("Mouse", "Pointer Behavior", "mouse-sonar-off", "Mouse Sonar Off", mousePath, "MouseSonar", "0", "1", "+2.6%", "Low", "Disables CTRL pointer sonar effect."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-vanish-off", "Mouse Vanish Off", mousePath, "MouseVanish", "0", "1", "+1.0%", "Low", "Keeps pointer visible while typing."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-click-lock-off", "Mouse ClickLock Off", mousePath, "MouseClickLock", "0", "1", "+1.1%", "Low", "Disables ClickLock."),
            RegistryString("Mouse", "Pointer Behavior", "mouse-click-lock-time", "Mouse ClickLock Time 1200", mousePath, "MouseClickLockTime", "1200", "2200", "+1.2%", "Low", "Sets a shorter ClickLock timer."),
            RegistryString("Mouse", "Wheel", "wheel-scroll-lines-3", "Wheel Scroll Lines 3", mousePath, "WheelScrollLines", "3", "9", "+1.3%", "Low", "Sets wheel scrolling to 3 lines."),
            RegistryString("Mouse", "Wheel", "wheel-scroll-chars-1", "Wheel Scroll Chars 1", mousePath, "WheelScrollChars", "1", "3", "+1.4%", "Low", "Sets horizontal wheel scrolling to 1 char."),
            RegistryString("Mouse", "Desktop Defaults", "default-mouse-speed-off", "Default Mouse Speed Off", defaultMousePath, "MouseSpeed", "0", "1", "+1.5%", "Low", "Disables pointer acceleration in the default profile."),
            RegistryString("Mouse", "Desktop Defaults", "default-threshold1-zero", "Default Mouse Threshold 1 Zero", defaultMousePath, "MouseThreshold1", "0", "6", "+1.6%", "Low", "Zeroes default threshold 1."),
            RegistryString("Mouse", "Desktop Defaults", "default-threshold2-zero", "Default Mouse Threshold 2 Zero", defaultMousePath, "MouseThreshold2", "0", "10", "+1.7%", "Low", "Zeroes default threshold 2."),
            RegistryString("Mouse", "Desktop Defaults", "default-trails-off", "Default Mouse Trails Off", defaultMousePath, "MouseTrails", "0", "7", "+1.8%", "Low", "Removes pointer trails in the default profile."),
            RegistryString("Mouse", "Desktop Defaults", "default-hover-time", "Default Hover Time 8", defaultMousePath, "MouseHoverTime", "8", "400", "+1.9%", "Low", "Reduces default hover delay."),
            RegistryDword("Mouse", "Controller Processor", "cursor-deadzone-low", "Controller Cursor Deadzone Low", pointerSpeedPath, "CursorDeadzone", 2, 12, "+2.0%", "Low", "Reduces controller cursor deadzone."),
            RegistryDword("Mouse", "Controller Processor", "cursor-max-velocity", "Controller Max Velocity 900", pointerSpeedPath, "CursorMaxVelocity", 900, 450, "+2.1%", "Low", "Raises controller cursor max velocity."),
            RegistryDword("Mouse", "Controller Magnetism", "cursor-magnetism-strength-low", "Cursor Magnetism Strength Low", magnetismPath, "MagnetismIntensity", 15, 60, "+2.2%", "Low", "Reduces controller cursor magnetism intensity."));

        // Both entries write DWORD 1 under the mouhid Parameters key and revert to 0. That key is
        // in HKLM, so each entry requests a restore point.
        AddRange(tweaks,
            RegistryDword("Mouse", "Mouse Class", "mouse-connect-multiple-ports", "Mouse Connect Multiple Ports", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\mouhid\\Parameters", "ConnectMultiplePorts", 1, 0, "+2.3%", "Low", "Lets mouhid attach multiple compatible mouse ports."),
            RegistryDword("Mouse", "Mouse HID", "mouse-sample-rate-hint", "Mouse Sample Rate Hint 1", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\mouhid\\Parameters", "SampleRate", 1, 0, "+2.4%", "Low", "Adds a low-latency sample-rate hint for compatible HID stacks."));
    }

    /// <summary>
    /// Fills the Keyboard page with accessibility flags and keyboard response timing under HKCU,
    /// default-profile copies under HKEY_USERS\.DEFAULT, keyboard class and HID driver parameters,
    /// and one powercfg command for USB selective suspend.
    /// </summary>
    private static void AddKeyboardTweaks(ICollection<TweakDefinition> tweaks)
    {
        // Shared by entries that write both strings and DWORDs under the same
        // Accessibility\Keyboard Response key.
        const string keyboardResponsePath = "HKCU:\\Control Panel\\Accessibility\\Keyboard Response";
        const string keyboardPath = "HKCU:\\Control Panel\\Keyboard";

        // The Flags values are strings written as 0 and revert to 62, 510, 122 and 58. The Last
        // entries under the same key use RegistryDword, so they are written as DWORDs. The
        // powercfg command sets the selective-suspend index to 0 for both AC and DC, then
        // re-activates the current scheme. Its detection reads only the AC index, so a changed DC
        // index alone still shows Disabled. Its last two arguments leave it off the SSD
        // requirement and in Apply All.
        AddRange(tweaks,
            RegistryString("Keyboard", "Accessibility", "mousekeys-flags-off", "MouseKeys Flags Off", "HKCU:\\Control Panel\\Accessibility\\MouseKeys", "Flags", "0", "62", "+2.5%", "Low", "Turns MouseKeys accessibility flags off."),
            RegistryString("Keyboard", "Accessibility", "stickykeys-flags-off", "Sticky Keys Flags Off", "HKCU:\\Control Panel\\Accessibility\\StickyKeys", "Flags", "0", "510", "+2.6%", "Low", "Disables Sticky Keys flags."),
            RegistryString("Keyboard", "Accessibility", "keyboard-response-flags-off", "Keyboard Response Flags Off", keyboardResponsePath, "Flags", "0", "122", "+1.0%", "Low", "Removes accessibility debounce flags."),
            RegistryString("Keyboard", "Accessibility", "togglekeys-flags-off", "Toggle Keys Flags Off", "HKCU:\\Control Panel\\Accessibility\\ToggleKeys", "Flags", "0", "58", "+1.1%", "Low", "Disables Toggle Keys flags."),
            RegistryString("Keyboard", "Typing", "keyboard-delay-fast", "Keyboard Delay Fast", keyboardPath, "KeyboardDelay", "0", "1", "+1.2%", "Low", "Sets fast keyboard repeat delay."),
            RegistryString("Keyboard", "Typing", "keyboard-indicators-off", "Initial Keyboard Indicators Off", keyboardPath, "InitialKeyboardIndicators", "0", "2", "+1.3%", "Low", "Clears default indicator flags."),
            RegistryString("Keyboard", "Typing", "keyboard-speed-max", "Keyboard Speed Max", keyboardPath, "KeyboardSpeed", "31", "24", "+1.1%", "Medium", "Sets maximum repeat speed."),
            RegistryString("Keyboard", "Accessibility", "delay-before-acceptance-zero", "Delay Before Acceptance Zero", keyboardResponsePath, "DelayBeforeAcceptance", "0", "1000", "+1.4%", "Low", "Removes acceptance delay."),
            RegistryDword("Keyboard", "Accessibility", "bouncekey-setting-zero", "BounceKey Setting Zero", keyboardResponsePath, "Last BounceKey Setting", 0, 1, "+1.5%", "Low", "Zeroes last bounce key setting."),
            RegistryDword("Keyboard", "Accessibility", "last-valid-delay-zero", "Last Valid Delay Zero", keyboardResponsePath, "Last Valid Delay", 0, 1000, "+1.6%", "Low", "Zeroes stored valid delay."),
            RegistryDword("Keyboard", "Accessibility", "last-valid-repeat-zero", "Last Valid Repeat Zero", keyboardResponsePath, "Last Valid Repeat", 0, 31, "+1.7%", "Low", "Zeroes stored valid repeat."),
            RegistryDword("Keyboard", "Accessibility", "last-valid-wait-zero", "Last Valid Wait Zero", keyboardResponsePath, "Last Valid Wait", 0, 1000, "+1.8%", "Low", "Zeroes stored valid wait."),
            RegistryDword("Keyboard", "Keyboard Class", "kbdclass-thread-priority", "Keyboard Class Thread Priority 31", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\kbdclass\\Parameters", "ThreadPriority", 31, 16, "+1.1%", "High", "Raises keyboard class thread priority."),
            CommandTweak(
                "Keyboard",
                "USB",
                "keyboard-usb-selective-suspend-off",
                "USB Selective Suspend Off",
                "+1.1%",
                "Medium",
                "Stops Windows from putting USB devices to sleep.",
                "powercfg -setacvalueindex SCHEME_CURRENT SUB_USB USBSELECTIVESUSPEND 0\npowercfg -setdcvalueindex SCHEME_CURRENT SUB_USB USBSELECTIVESUSPEND 0\npowercfg -setactive SCHEME_CURRENT\n\"USB selective suspend disabled.\"",
                "powercfg -setacvalueindex SCHEME_CURRENT SUB_USB USBSELECTIVESUSPEND 1\npowercfg -setdcvalueindex SCHEME_CURRENT SUB_USB USBSELECTIVESUSPEND 1\npowercfg -setactive SCHEME_CURRENT\n\"USB selective suspend restored.\"",
                "$out = powercfg -query SCHEME_CURRENT SUB_USB USBSELECTIVESUSPEND\nif ($out -match \"Current AC Power Setting Index:\\s+0x00000000\") { \"Enabled\" } else { \"Disabled\" }",
                false,
                false,
                string.Empty,
                false,
                true));

        // DelayBeforeAcceptance is also written by delay-before-acceptance-zero above, with the
        // same 0 but a revert value of 1000 instead of 300. The value left after reverting depends
        // on which of the two revert scripts ran last. The default-profile entries here get
        // neither a restore point nor the per-user refresh.
        AddRange(tweaks,
            RegistryString("Keyboard", "Accessibility", "autorepeat-delay-zero", "Auto Repeat Delay Zero", keyboardResponsePath, "AutoRepeatDelay", "0", "500", "+1.9%", "Low", "Removes additional auto-repeat delay."),
            RegistryString("Keyboard", "Accessibility", "autorepeat-rate-zero", "Auto Repeat Rate Zero", keyboardResponsePath, "AutoRepeatRate", "0", "31", "+2.0%", "Low", "Uses the fastest accessibility repeat rate."),
            RegistryString("Keyboard", "Accessibility", "bounce-time-zero", "Bounce Time Zero", keyboardResponsePath, "BounceTime", "0", "300", "+2.1%", "Low", "Removes bounce-key delay."),
            RegistryString("Keyboard", "Accessibility", "delay-before-acceptance-off", "Delay Before Acceptance Off", keyboardResponsePath, "DelayBeforeAcceptance", "0", "300", "+2.2%", "Low", "Removes delay before key acceptance."),
            RegistryString("Keyboard", "Accessibility", "autorepeat-delay-default", "Auto Repeat Delay Default", "Registry::HKEY_USERS\\.DEFAULT\\Control Panel\\Accessibility\\Keyboard Response", "AutoRepeatDelay", "0", "500", "+2.3%", "Low", "Sets default-profile repeat delay low."),
            RegistryString("Keyboard", "Accessibility", "autorepeat-rate-default", "Auto Repeat Rate Default", "Registry::HKEY_USERS\\.DEFAULT\\Control Panel\\Accessibility\\Keyboard Response", "AutoRepeatRate", "0", "31", "+2.4%", "Low", "Sets default-profile repeat rate high."),
            RegistryString("Keyboard", "Typing", "keyboard-delay-default", "Default Keyboard Delay Fast", "Registry::HKEY_USERS\\.DEFAULT\\Control Panel\\Keyboard", "KeyboardDelay", "0", "1", "+2.5%", "Low", "Sets the default keyboard repeat delay fast."),
            RegistryString("Keyboard", "Typing", "keyboard-speed-default", "Default Keyboard Speed Max", "Registry::HKEY_USERS\\.DEFAULT\\Control Panel\\Keyboard", "KeyboardSpeed", "31", "24", "+2.6%", "Low", "Sets the default keyboard repeat speed high."),
            RegistryDword("Keyboard", "Keyboard Class", "keyboard-data-queue", "Keyboard Data Queue Size 32", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\kbdclass\\Parameters", "KeyboardDataQueueSize", 32, 100, "+1.1%", "High", "Reduces the keyboard class data queue size."),
            RegistryDword("Keyboard", "Keyboard HID", "kbdhid-connect-multiple", "kbdhid Connect Multiple Ports", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\kbdhid\\Parameters", "ConnectMultiplePorts", 1, 0, "+1.0%", "Low", "Lets kbdhid attach multiple compatible ports."),
            RegistryDword("Keyboard", "Keyboard HID", "kbdhid-layer-driver", "kbdhid Layer Driver On", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\kbdhid\\Parameters", "LayerDriver Kbd", 1, 0, "+1.1%", "Low", "Preserves layered keyboard driver behavior."));
    }

    /// <summary>
    /// Fills the GPU page with Games multimedia task priorities, display-stability and
    /// GameConfigStore values, shader cache sizes, vendor service startups, a profile-import
    /// launcher, capture settings and scheduler timeouts. A table of driver helper services comes
    /// last.
    /// </summary>
    private static void AddGpuTweaks(ICollection<TweakDefinition> tweaks)
    {
        // Priority and GPU Priority under Tasks\Games are DWORDs, while Scheduling Category is a
        // string, High reverting to Medium. The Strong page writes these three values under other
        // ids. The import command throws if the executable or profile file is missing from the
        // user's Documents folder, then launches the executable with the profile path in escaped
        // quotes. Its revert only prints a message, and its detection checks only that the profile
        // file exists.
        AddRange(tweaks,
            RegistryDword("GPU", "Games Task", "gpu-priority", "GPU Priority 8", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "GPU Priority", 8, 2, "+1.8%", "High", "Raises GPU priority for the Games task."),
            RegistryDword("GPU", "Games Task", "games-priority", "Games Task Priority 6", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "Priority", 6, 2, "+1.4%", "High", "Raises CPU priority for the Games task."),
            RegistryString("GPU", "Games Task", "games-scheduling-high", "Games Scheduling Category High", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "Scheduling Category", "High", "Medium", "+1.4%", "High", "Sets games scheduling category to High."),
            RegistryDword("GPU", "Display Stability", "disable-mpo", "Disable MPO", "HKLM:\\SOFTWARE\\Microsoft\\Windows\\Dwm", "OverlayTestMode", 5, 0, "+1.6%", "High", "Disables multi-plane overlay."),
            RegistryDword("GPU", "Display Stability", "tdr-delay", "TDR Delay 10", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "TdrDelay", 10, 2, "+1.4%", "High", "Extends timeout detection and recovery delay."),
            RegistryDword("GPU", "Display Stability", "disable-fso-mode", "Fullscreen Optimizations Mode 2", "HKCU:\\System\\GameConfigStore", "GameDVR_FSEBehaviorMode", 2, 0, "+1.1%", "Medium", "Disables fullscreen optimization behavior."),
            RegistryDword("GPU", "Display Stability", "disable-fso-honor", "Honor User FSO Mode 1", "HKCU:\\System\\GameConfigStore", "GameDVR_HonorUserFSEBehaviorMode", 1, 0, "+1.1%", "Medium", "Honors the fullscreen optimization override."),
            RegistryDword("GPU", "Caches", "nvidia-shader-cache-10gb", "NVIDIA Shader Cache 10 GB", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\nvlddmkm\\Global\\NGXCore", "ShaderCacheSize", 10240, 1024, "+1.1%", "High", "Sets NVIDIA shader cache target to 10 GB."),
            RegistryDword("GPU", "Caches", "amd-cache-10gb", "AMD DX Cache 10 GB", "HKLM:\\SOFTWARE\\AMD\\DxCache", "CacheSizeMB", 10240, 1024, "+1.1%", "High", "Sets AMD DX cache size target to 10 GB."),
            ServiceStartup("GPU", "NVIDIA", "nv-local-container-off", "NvContainer LocalSystem Off", "NvContainerLocalSystem", "Disabled", "Automatic", "+1.2%", "Extreme", "Disables NVIDIA container local service."),
            ServiceStartup("GPU", "NVIDIA", "nv-network-container-off", "NvContainer Network Off", "NvContainerNetworkService", "Disabled", "Manual", "+1.3%", "Extreme", "Disables NVIDIA network service container."),
            ServiceStartup("GPU", "NVIDIA", "nv-network-service-off", "NvNetworkService Off", "NvNetworkService", "Disabled", "Manual", "+1.4%", "Extreme", "Disables NVIDIA network service."),
            CommandTweak(
                "GPU",
                "NVIDIA",
                "nvidia-profile-import",
                "Import Vortex NVIDIA Profile",
                "+1.5%",
                "Utility",
                "Imports the Vortex profile into NVIDIA Profile Inspector if present.",
                "$exe = \"$env:USERPROFILE\\Documents\\Vortex Ultimate\\NVIDIA PACK\\NVIDIA PACK\\Nvidia Profile Inspector\\nvidiaProfileInspector.exe\"\n$nip = \"$env:USERPROFILE\\Documents\\Vortex Ultimate\\NVIDIA PACK\\NVIDIA PACK\\Nvidia Profile Inspector\\Vortex.nip\"\nif (-not (Test-Path $exe) -or -not (Test-Path $nip)) { throw \"NVIDIA Profile Inspector files not found.\" }\nStart-Process -FilePath $exe -ArgumentList \"`\"$nip`\"\" \n\"NVIDIA Profile Inspector launched with Vortex profile.\"",
                "\"No revert required for launch utility.\"",
                "if (Test-Path \"$env:USERPROFILE\\Documents\\Vortex Ultimate\\NVIDIA PACK\\NVIDIA PACK\\Nvidia Profile Inspector\\Vortex.nip\") { \"Enabled\" } else { \"Disabled\" }",
                false,
                false,
                string.Empty,
                false,
                true));

        // HwSchMode 2, reverting to 1, is also written by monitor-hags-on. The TDR values here
        // share the GraphicsDrivers key with tdr-delay above, so those entries get a restore
        // point. GameConfigStore is under HKCU, so its entries get the per-user refresh and no
        // restore point.
        AddRange(tweaks,
            RegistryDword("GPU", "GameDVR", "gamebar-enabled-off", "Game Bar Enabled Off", "HKCU:\\Software\\Microsoft\\GameBar", "ShowStartupPanel", 0, 1, "+1.6%", "Low", "Stops the Game Bar panel from surfacing."),
            RegistryDword("GPU", "GameDVR", "appcapture-off", "App Capture Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\GameDVR", "AppCaptureEnabled", 0, 1, "+1.1%", "Medium", "Disables Game DVR app capture."),
            RegistryDword("GPU", "GameDVR", "gamedvr-enabled-off", "Game DVR Enabled Off", "HKCU:\\System\\GameConfigStore", "GameDVR_Enabled", 0, 1, "+1.1%", "Medium", "Turns Game DVR off."),
            RegistryDword("GPU", "GameDVR", "gamepanel-startup-off", "Game Panel Startup Off", "HKCU:\\Software\\Microsoft\\GameBar", "UseNexusForGameBarEnabled", 0, 1, "+1.7%", "Low", "Disables the newer Game Bar startup path."),
            RegistryDword("GPU", "Scheduler", "hags-on", "Hardware GPU Scheduling On", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "HwSchMode", 2, 1, "+1.4%", "High", "Enables hardware-accelerated GPU scheduling."),
            RegistryDword("GPU", "Scheduler", "tdr-ddi-delay", "TDR DDI Delay 20", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "TdrDdiDelay", 20, 5, "+1.1%", "High", "Raises DDI timeout window under heavy load."),
            RegistryDword("GPU", "Scheduler", "tdr-limit-count", "TDR Limit Count 10", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "TdrLimitCount", 10, 5, "+1.8%", "Medium", "Allows more recoveries before reset behavior."),
            RegistryDword("GPU", "Scheduler", "tdr-limit-time", "TDR Limit Time 60", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "TdrLimitTime", 60, 10, "+1.9%", "Medium", "Expands the TDR recovery timing window."),
            RegistryDword("GPU", "Display Stability", "disable-fso-behavior", "FSE Behavior 2", "HKCU:\\System\\GameConfigStore", "GameDVR_FSEBehavior", 2, 0, "+2.0%", "Medium", "Forces fullscreen optimization behavior override."),
            RegistryDword("GPU", "Display Stability", "disable-fso-honor2", "FSE Behavior Mode 2", "HKCU:\\System\\GameConfigStore", "GameDVR_DXGIHonorFSEWindowsCompatible", 1, 0, "+2.1%", "Medium", "Keeps DXGI in the compatible fullscreen path."),
            RegistryDword("GPU", "Display Stability", "fso-dxgi-sync-off", "DXGI FSE Sync Off", "HKCU:\\System\\GameConfigStore", "GameDVR_DSEBehavior", 2, 0, "+2.2%", "Medium", "Keeps DXGI fullscreen behavior on the low-latency override."));

        // These three are more HKCU DWORDs. GameDVR_DSEBehaviorMode is a separate value from
        // GameDVR_DSEBehavior, which fso-dxgi-sync-off writes above.
        AddRange(tweaks,
            RegistryDword("GPU", "GameDVR", "capture-audio-off", "Game DVR Audio Capture Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\GameDVR", "AudioCaptureEnabled", 0, 1, "+2.3%", "Low", "Disables Game DVR audio capture."),
            RegistryDword("GPU", "GameDVR", "historical-capture-off", "Historical Capture Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\GameDVR", "HistoricalCaptureEnabled", 0, 1, "+2.4%", "Low", "Disables historical capture buffer."),
            RegistryDword("GPU", "Display Stability", "gamebar-presentation-mode-off", "Game Presentation Mode Off", "HKCU:\\System\\GameConfigStore", "GameDVR_DSEBehaviorMode", 2, 0, "+2.5%", "Medium", "Keeps presentation behavior on the low-latency override path."));

        // Uses the same row shape as the Performance service table. Every row reverts to
        // Automatic, so reverting also starts the service when it exists. Service names that
        // contain spaces are passed quoted to Stop-Service and Set-Service and inside the WQL
        // filter.
        foreach (var (id, name, serviceName, restoreType, description) in new[]
        {
            ("nvdisplaycontainer-off", "NVDisplay.Container Off", "NVDisplay.ContainerLocalSystem", "Automatic", "Disables NVIDIA display container service."),
            ("nvtelemetrycontainer-off", "NVIDIA Telemetry Container Off", "NvTelemetryContainer", "Automatic", "Disables NVIDIA telemetry container."),
            ("amd-crash-defender-off", "AMD Crash Defender Off", "AmdCrashDefenderService", "Automatic", "Disables AMD crash defender service."),
            ("amd-external-events-off", "AMD External Events Off", "AMD External Events Utility", "Automatic", "Disables AMD external events utility."),
            ("amd-log-off", "AMD Log Utility Off", "AMD Log Utility", "Automatic", "Disables AMD log utility."),
            ("amd-user-experience-off", "AMD User Experience Off", "AMD External Events Client Module", "Automatic", "Disables AMD client event module.")
        })
        {
            // ServiceStartup does not look at impact or page when it sets IncludeInApplyAll. Every
            // row here therefore stays in Apply All despite its Extreme impact label.
            tweaks.Add(ServiceStartup("GPU", "Driver Services", id, name, serviceName, "Disabled", restoreType, "+2.6%", "Extreme", description));
        }
    }

    /// <summary>
    /// Fills the Privacy page with app-privacy and telemetry policy values, telemetry and sync
    /// services, search settings, content-delivery toggles, input and location policies, and a
    /// table of further services.
    /// </summary>
    private static void AddPrivacyTweaks(ICollection<TweakDefinition> tweaks)
    {
        // onesyncsvc-off and the entry after it both change OneSyncSvc, with the same disabled and
        // restore types. They have separate ids but read the same StartMode, so they always show
        // the same detection result. Policy values under HKLM\SOFTWARE\Policies request restore
        // points, while the HKCU Search values do not.
        AddRange(tweaks,
            RegistryDword("Privacy", "App Privacy", "apps-run-background-off", "Background Apps Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\AppPrivacy", "LetAppsRunInBackground", 2, 0, "+1.1%", "High", "Blocks background app execution."),
            RegistryDword("Privacy", "Telemetry", "allow-telemetry-zero", "AllowTelemetry Zero", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\DataCollection", "AllowTelemetry", 0, 3, "+1.4%", "High", "Sets telemetry policy to minimum."),
            ServiceStartup("Privacy", "Telemetry", "diagtrack-off", "DiagTrack Off", "DiagTrack", "Disabled", "Manual", "+1.4%", "High", "Disables Connected User Experiences and Telemetry."),
            ServiceStartup("Privacy", "Telemetry", "dssvc-off", "Data Sharing Service Off", "DSSvc", "Disabled", "Manual", "+1.0%", "Medium", "Disables data sharing service."),
            ServiceStartup("Privacy", "Telemetry", "dusmsvc-off", "Update Session Orchestrator Off", "DusmSvc", "Disabled", "Manual", "+1.1%", "Medium", "Disables update session service."),
            ServiceStartup("Privacy", "Telemetry", "diagsvc-off", "Diagnostic Execution Service Off", "DiagSvc", "Disabled", "Manual", "+1.2%", "Medium", "Disables diagnostic execution service."),
            ServiceStartup("Privacy", "Telemetry", "diagnosticshub-off", "Diagnostics Hub Off", "diagnosticshub.standardcollector.service", "Disabled", "Manual", "+1.3%", "Medium", "Disables Diagnostics Hub collector."),
            ServiceStartup("Privacy", "Telemetry", "ndu-off", "Network Data Usage Off", "Ndu", "Disabled", "Manual", "+1.4%", "Medium", "Disables network data usage monitor."),
            RegistryDword("Privacy", "Search", "bing-search-off", "Bing Search Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Search", "BingSearchEnabled", 0, 1, "+1.5%", "Medium", "Disables web search in Start."),
            RegistryDword("Privacy", "Search", "cortana-consent-off", "Cortana Consent Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Search", "CortanaConsent", 0, 1, "+1.6%", "Medium", "Disables Cortana consent."),
            RegistryDword("Privacy", "Search", "disable-web-search", "Disable Web Search Policy", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\Windows Search", "DisableWebSearch", 1, 0, "+1.7%", "Medium", "Disables web search policy."),
            ServiceStartup("Privacy", "Background Sync", "onesyncsvc-off", "OneSyncSvc Off", "OneSyncSvc", "Disabled", "Manual", "+1.8%", "Medium", "Disables Microsoft account sync."),
            ServiceStartup("Privacy", "OneDrive", "onedrive-sync-off", "OneDrive Sync Off", "OneSyncSvc", "Disabled", "Manual", "+1.9%", "Medium", "Disables OneDrive-related sync service."),
            ServiceStartup("Privacy", "Search", "wsearch-off", "Windows Search Off", "WSearch", "Disabled", "Automatic", "+2.0%", "Extreme", "Disables Windows Search service."),
            ServiceStartup("Privacy", "Themes", "themes-off", "Themes Service Off", "Themes", "Disabled", "Automatic", "+2.1%", "Extreme", "Disables the Themes service."),
            ServiceStartup("Privacy", "Compatibility", "pcasvc-off", "Program Compatibility Assistant Off", "PcaSvc", "Disabled", "Manual", "+2.2%", "Medium", "Disables Program Compatibility Assistant."),
            ServiceStartup("Privacy", "Font Cache", "fontcache-off", "Font Cache Off", "FontCache", "Disabled", "Automatic", "+2.3%", "Extreme", "Disables Windows Font Cache service."),
            ServiceStartup("Privacy", "Font Cache", "fontcache30-off", "Font Cache 3.0.0.0 Off", "FontCache3.0.0.0", "Disabled", "Manual", "+2.4%", "Extreme", "Disables Windows Presentation Foundation font cache."),
            ServiceStartup("Privacy", "Telemetry", "telemetry-service-off", "Telemetry Service Off", "Telemetry", "Disabled", "Manual", "+2.5%", "Extreme", "Disables legacy telemetry service if present."),
            ServiceStartup("Privacy", "Xbox", "xbl-auth-manager-off", "Xbox Live Auth Manager Off", "XblAuthManager", "Disabled", "Manual", "+2.6%", "Medium", "Disables Xbox Live auth manager."),
            ServiceStartup("Privacy", "Xbox", "xbl-game-save-off", "Xbox Live Game Save Off", "XblGameSave", "Disabled", "Manual", "+1.0%", "Medium", "Disables Xbox Live game save."),
            ServiceStartup("Privacy", "Xbox", "xbox-netapi-off", "Xbox NetApi Off", "XboxNetApiSvc", "Disabled", "Manual", "+1.1%", "Medium", "Disables Xbox networking service."),
            ServiceStartup("Privacy", "Xbox", "gaming-services-off", "Gaming Services Off", "GamingServices", "Disabled", "Manual", "+1.2%", "Medium", "Disables Gaming Services."));

        // All values here are DWORDs. The HKCU ContentDeliveryManager and Explorer entries get the
        // per-user refresh. The HKLM InputPersonalization, LocationAndSensors, Biometrics and
        // CloudContent policy entries get restore points instead. people-band-off writes the same
        // PeopleBand value as peoplebar-off on the Extreme page.
        AddRange(tweaks,
            RegistryDword("Privacy", "Advertising", "advertising-id-off", "Advertising ID Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\AdvertisingInfo", "Enabled", 0, 1, "+1.3%", "Low", "Disables the Windows advertising ID."),
            RegistryDword("Privacy", "Cloud Content", "softlanding-off", "Soft Landing Tips Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\ContentDeliveryManager", "SoftLandingEnabled", 0, 1, "+1.4%", "Low", "Disables soft landing tips."),
            RegistryDword("Privacy", "Cloud Content", "subscribed-content-338388", "Subscribed Content 338388 Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\ContentDeliveryManager", "SubscribedContent-338388Enabled", 0, 1, "+1.5%", "Low", "Disables suggested content feed 338388."),
            RegistryDword("Privacy", "Cloud Content", "subscribed-content-338389", "Subscribed Content 338389 Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\ContentDeliveryManager", "SubscribedContent-338389Enabled", 0, 1, "+1.6%", "Low", "Disables suggested content feed 338389."),
            RegistryDword("Privacy", "Cloud Content", "subscribed-content-338393", "Subscribed Content 338393 Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\ContentDeliveryManager", "SubscribedContent-338393Enabled", 0, 1, "+1.7%", "Low", "Disables suggested content feed 338393."),
            RegistryDword("Privacy", "Cloud Content", "system-pane-suggestions-off", "System Pane Suggestions Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\ContentDeliveryManager", "SystemPaneSuggestionsEnabled", 0, 1, "+1.8%", "Low", "Disables system pane suggestions."),
            RegistryDword("Privacy", "Feedback", "tailored-experiences-off", "Tailored Experiences Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Privacy", "TailoredExperiencesWithDiagnosticDataEnabled", 0, 1, "+1.9%", "Low", "Disables tailored experiences."),
            RegistryDword("Privacy", "Feedback", "feedback-notifications-off", "Feedback Notifications Off", "HKCU:\\Software\\Microsoft\\Siuf\\Rules", "NumberOfSIUFInPeriod", 0, 1, "+2.0%", "Low", "Suppresses feedback prompts."),
            RegistryDword("Privacy", "Search", "searchboxsuggestions-off", "Searchbox Suggestions Off", "HKCU:\\Software\\Policies\\Microsoft\\Windows\\Explorer", "DisableSearchBoxSuggestions", 1, 0, "+2.1%", "Low", "Disables search box suggestions."),
            RegistryDword("Privacy", "Input", "ink-collection-off", "Ink Collection Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\InputPersonalization", "RestrictImplicitInkCollection", 1, 0, "+2.2%", "Medium", "Blocks implicit ink collection."),
            RegistryDword("Privacy", "Input", "text-collection-off", "Text Collection Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\InputPersonalization", "RestrictImplicitTextCollection", 1, 0, "+2.3%", "Medium", "Blocks implicit text collection."),
            RegistryDword("Privacy", "Input", "personalization-off", "Input Personalization Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\InputPersonalization", "AllowInputPersonalization", 0, 1, "+2.4%", "Medium", "Disables input personalization."),
            RegistryDword("Privacy", "Location", "location-off", "Location Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\LocationAndSensors", "DisableLocation", 1, 0, "+2.5%", "Medium", "Disables location access."),
            RegistryDword("Privacy", "Biometrics", "biometrics-off", "Biometrics Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Biometrics", "Enabled", 0, 1, "+2.6%", "Medium", "Disables biometrics policy."),
            RegistryDword("Privacy", "Biometrics", "facial-features-off", "Facial Features Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Biometrics\\FacialFeatures", "EnhancedAntiSpoofing", 0, 1, "+1.0%", "Low", "Turns off enhanced anti-spoofing setting."),
            RegistryDword("Privacy", "Explorer", "suggested-apps-off", "Suggested Apps Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\CloudContent", "DisableWindowsConsumerFeatures", 1, 0, "+1.1%", "Medium", "Disables consumer feature suggestions."),
            RegistryDword("Privacy", "Cloud Content", "spotlight-off", "Windows Spotlight Off", "HKCU:\\Software\\Policies\\Microsoft\\Windows\\CloudContent", "DisableWindowsSpotlightFeatures", 1, 0, "+1.2%", "Low", "Disables Windows Spotlight features."),
            RegistryDword("Privacy", "Cloud Content", "spotlight-lockscreen-off", "Spotlight Lock Screen Off", "HKCU:\\Software\\Policies\\Microsoft\\Windows\\CloudContent", "DisableWindowsSpotlightOnLockScreen", 1, 0, "+1.3%", "Low", "Disables Windows Spotlight on the lock screen."),
            RegistryDword("Privacy", "Explorer", "people-band-off", "People Band Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\People", "PeopleBand", 0, 1, "+1.4%", "Low", "Removes the People bar."),
            RegistryDword("Privacy", "Explorer", "news-and-interests-off", "News And Interests Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Feeds", "ShellFeedsTaskbarViewMode", 2, 0, "+1.5%", "Low", "Disables taskbar news and interests."));

        // Rows whose restoreType is AutomaticDelayedStart are restored as plain Automatic, because
        // NormalizeStartupType maps that name before it reaches Set-Service; the revert then
        // starts the service. For example, mapsbroker-off-privacy reverts MapsBroker to Automatic
        // and starts it, while the Performance page's mapsbroker-off reverts the same service to
        // Manual and leaves it stopped.
        foreach (var (id, name, serviceName, restoreType, description) in new[]
        {
            ("dmwappushservice-off", "dmwappushservice Off", "dmwappushservice", "Manual", "Disables WAP push message routing."),
            ("mapsbroker-off-privacy", "Maps Broker Off", "MapsBroker", "AutomaticDelayedStart", "Disables maps broker background activity."),
            ("cdpsvc-off", "Connected Devices Platform Off", "CDPSvc", "Automatic", "Disables cross-device platform service."),
            ("remote-registry-off", "Remote Registry Off", "RemoteRegistry", "Disabled", "Disables Remote Registry service."),
            ("diagnostic-data-off", "Diagnostic Data Service Off", "diagsvc", "Manual", "Disables diagnostic data service."),
            ("sens-off", "System Event Notification Off", "SENS", "Automatic", "Disables System Event Notification Service."),
            ("wlidsvc-off", "Microsoft Account Sign-in Off", "wlidsvc", "Manual", "Disables Microsoft account sign-in helper."),
            ("camsvc-off", "Capability Access Manager Off", "camsvc", "Manual", "Disables capability access manager."),
            ("dispbroker-off", "Display Policy Service Off", "DispBrokerDesktopSvc", "Automatic", "Disables display policy desktop service."),
            ("fdphost-off", "Function Discovery Provider Host Off", "fdPHost", "Manual", "Disables provider host discovery."),
            ("fdrespub-off", "Function Discovery Resource Publication Off", "FDResPub", "Manual", "Disables network resource publication."),
            ("wallet-off-privacy", "Wallet Service Off", "WalletService", "Manual", "Disables wallet service."),
            ("wbiosrvc-off", "Biometric Service Off", "WbioSrvc", "Manual", "Disables biometric service."),
            ("wercpl-off", "Windows Error Reporting Off", "WerSvc", "Manual", "Disables Windows Error Reporting."),
            ("pcasvc-off-privacy2", "Program Compatibility Assistant Off", "PcaSvc", "Manual", "Disables program compatibility assistant.")
        })
        {
            // Rows share category Services, gain +1.6% and impact Medium. No restore point is
            // requested for these service changes; the service's key is recorded in
            // BackupRegistryPaths instead.
            tweaks.Add(ServiceStartup("Privacy", "Services", id, name, serviceName, "Disabled", restoreType, "+1.6%", "Medium", description));
        }
    }

    /// <summary>
    /// Fills the Maintenance page with memory-management and filesystem values, prefetch settings
    /// and update-service startups written straight to the Start value. It also adds store
    /// services, storage and cleanup commands, and a table of update and storage services.
    /// </summary>
    private static void AddMaintenanceTweaks(ICollection<TweakDefinition> tweaks)
    {
        // The two Start entries write the service's Start DWORD directly: 4 for Disabled,
        // reverting to 3 for Manual, and BITS moves from 2 to 3. This changes startup only and
        // does not stop a running instance, unlike ServiceStartup. TRIM is the only command here
        // that passes requiresSsd true, and its detection checks only that Optimize-Volume exists.
        // The cleanup command deletes temp, prefetch and shader-cache contents with errors
        // silenced and flushes DNS.
        AddRange(tweaks,
            RegistryDword("Maintenance", "Memory Management", "large-system-cache", "Large System Cache", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "LargeSystemCache", 1, 0, "+1.4%", "Medium", "Enables large system cache mode."),
            RegistryDword("Maintenance", "Memory Management", "clear-pagefile-off", "Clear Page File At Shutdown Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "ClearPageFileAtShutdown", 0, 1, "+1.7%", "Low", "Avoids long shutdowns caused by pagefile wiping."),
            RegistryDword("Maintenance", "Memory Management", "second-level-cache", "Second Level Data Cache 1024", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "SecondLevelDataCache", 1024, 0, "+1.8%", "Low", "Sets a fixed L2 cache hint."),
            RegistryDword("Maintenance", "Filesystem", "ntfs-last-access-off", "NTFS Last Access Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\FileSystem", "NtfsDisableLastAccessUpdate", 1, 0, "+1.9%", "Low", "Stops NTFS last access timestamp updates."),
            RegistryDword("Maintenance", "Filesystem", "ntfs8dot3-off", "NTFS 8dot3 Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\FileSystem", "NtfsDisable8dot3NameCreation", 1, 0, "+2.0%", "Low", "Disables legacy 8.3 name creation."),
            RegistryDword("Maintenance", "Prefetch", "prefetcher-off", "Prefetcher Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters", "EnablePrefetcher", 0, 3, "+2.1%", "Medium", "Disables prefetcher on tuned systems."),
            RegistryDword("Maintenance", "Prefetch", "superfetch-off-reg", "Superfetch Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters", "EnableSuperfetch", 0, 3, "+2.2%", "Medium", "Disables superfetch registry path."),
            RegistryDword("Maintenance", "Explorer", "thumbnail-cache-limit", "Thumbnail Cache Limit 0", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer", "Max Cached Icons", 0, 500, "+2.3%", "Low", "Reduces stale icon cache persistence."),
            RegistryDword("Maintenance", "Windows Update", "dosvc-disabled-start", "Delivery Optimization Service Start 4", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\DoSvc", "Start", 4, 3, "+2.4%", "Extreme", "Disables Delivery Optimization service startup."),
            RegistryDword("Maintenance", "Windows Update", "wuauserv-disabled-start", "Windows Update Service Start 4", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\wuauserv", "Start", 4, 3, "+2.5%", "Extreme", "Disables Windows Update service startup."),
            ServiceStartup("Maintenance", "Store & Updates", "clipsvc-off", "ClipSVC Off", "ClipSVC", "Disabled", "Manual", "+2.6%", "Extreme", "Disables Client License Service."),
            RegistryDword("Maintenance", "Store & Updates", "bits-manual-safe", "Background Transfer Manual", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\BITS", "Start", 3, 2, "+1.0%", "Medium", "Keeps background transfers available while stopping automatic wakeups."),
            ServiceStartup("Maintenance", "Store & Updates", "installservice-off", "Install Service Off", "InstallService", "Disabled", "Manual", "+1.1%", "Extreme", "Disables Microsoft Store install service."),
            CommandTweak("Maintenance", "Storage", "trim-optimization", "TRIM Optimization", "+1.1%", "Safe", "Requests a retrim pass on drive C when SSD-backed.", "Optimize-Volume -DriveLetter C -ReTrim -Verbose\n\"TRIM optimization requested.\"", "\"TRIM is a maintenance action and does not require a revert.\"", "if (Get-Command Optimize-Volume -ErrorAction SilentlyContinue) { \"Enabled\" } else { \"Disabled\" }", false, false, string.Empty, true, true),
            CommandTweak("Maintenance", "Cleanup", "deep-engine-clean", "Deep Engine Clean", "+1.2%", "Utility", "Purges temp folders, prefetch, and shader caches.", "Remove-Item \"$env:TEMP\\*\" -Recurse -Force -ErrorAction SilentlyContinue\nRemove-Item \"$env:SystemRoot\\Temp\\*\" -Recurse -Force -ErrorAction SilentlyContinue\nRemove-Item \"$env:SystemRoot\\Prefetch\\*\" -Recurse -Force -ErrorAction SilentlyContinue\nRemove-Item \"$env:LOCALAPPDATA\\NVIDIA\\DXCache\\*\" -Recurse -Force -ErrorAction SilentlyContinue\nRemove-Item \"$env:LOCALAPPDATA\\AMD\\DxCache\\*\" -Recurse -Force -ErrorAction SilentlyContinue\nipconfig /flushdns | Out-Null\n\"Engine cleanup completed.\"", "\"Cleanup action does not require a revert.\"", "\"Disabled\"", false, false, string.Empty, false, true));

        // Hibernate detection treats powercfg /a output that contains Hibernate has not been
        // enabled as Enabled. The cleanup command stops wuauserv before bits, clears the Download
        // folder's contents, then starts bits before wuauserv. Its detection is the constant
        // Disabled, so it never shows as applied.
        AddRange(tweaks,
            CommandTweak("Maintenance", "Power", "hibernate-off", "Hibernate Off", "+1.3%", "Medium", "Disables hibernation and removes hiberfil.sys.", "powercfg -h off\n\"Hibernate disabled.\"", "powercfg -h on\n\"Hibernate restored.\"", "$out = powercfg /a\nif ($out -match \"Hibernate has not been enabled\") { \"Enabled\" } else { \"Disabled\" }", false, false, string.Empty, false, true),
            CommandTweak("Maintenance", "Windows Update", "software-distribution-clean", "SoftwareDistribution Clean", "+1.4%", "Utility", "Stops update services, clears the download cache, and starts them again.", "Stop-Service wuauserv -ErrorAction SilentlyContinue\nStop-Service bits -ErrorAction SilentlyContinue\nRemove-Item \"$env:SystemRoot\\SoftwareDistribution\\Download\\*\" -Recurse -Force -ErrorAction SilentlyContinue\nStart-Service bits -ErrorAction SilentlyContinue\nStart-Service wuauserv -ErrorAction SilentlyContinue\n\"SoftwareDistribution download cache cleaned.\"", "\"Cleanup action does not require a revert.\"", "\"Disabled\"", false, false, string.Empty, false, true));

        // dosvc-off2 and dosvc-disabled-start above both change DoSvc's startup, one through
        // Set-Service and one through the Start value. Their reverts differ. This entry restores
        // Automatic, mapped from AutomaticDelayedStart, and starts the service, while the other
        // writes DWORD 3.
        foreach (var (id, name, serviceName, restoreType, description) in new[]
        {
            ("push-to-install-off", "Push To Install Off", "PushToInstall", "Manual", "Disables the PushToInstall service."),
            ("usosvc-off", "Update Orchestrator Off", "UsoSvc", "Automatic", "Disables update orchestrator service."),
            ("waasmedic-off", "WaaSMedic Off", "WaaSMedicSvc", "Manual", "Disables Windows Update Medic."),
            ("dosvc-off2", "Delivery Optimization Off", "DoSvc", "AutomaticDelayedStart", "Disables Delivery Optimization service."),
            ("sgrmbroker-off", "System Guard Broker Off", "SgrmBroker", "Manual", "Disables System Guard runtime monitor broker."),
            ("defragsvc-off", "Defragmentation Off", "defragsvc", "Manual", "Disables optimize drives service."),
            ("storsvc-off", "Storage Service Off", "StorSvc", "Automatic", "Disables storage service."),
            ("sysmain-off-maint", "SysMain Off", "SysMain", "Automatic", "Disables SysMain from the maintenance page."),
            ("wisvc-off-maint", "Windows Insider Off", "wisvc", "Manual", "Disables Windows Insider service."),
            ("clipsvc-off-maint", "ClipSVC Off 2", "ClipSVC", "Manual", "Disables client license service."),
            ("appreadiness-off", "App Readiness Off", "AppReadiness", "Manual", "Disables app readiness service.")
        })
        {
            // Each row carries the Extreme impact label, but ServiceStartup ignores impact, so all
            // these rows stay in Apply All.
            tweaks.Add(ServiceStartup("Maintenance", "Services", id, name, serviceName, "Disabled", restoreType, "+1.5%", "Extreme", description));
        }
    }

    /// <summary>
    /// Fills the Extreme page. The registry builders' page check keeps every registry entry here
    /// out of Apply All, whatever argument is passed. ServiceStartup and CommandTweak entries are
    /// excluded only where false is passed explicitly, as with the three VPN services.
    /// </summary>
    private static void AddExtremeTweaks(ICollection<TweakDefinition> tweaks)
    {
        // RemoteAccess passes Disabled for both types, so apply and revert leave the same startup
        // type. The restore probe reports two services as name=Status/StartType, or name=missing,
        // and changes nothing; its detection reports Enabled when the vss service exists.
        // ShellHWDetection reverts to Automatic and is restarted.
        AddRange(tweaks,
            ServiceStartup("Extreme", "Bluetooth", "btagservice-off", "BTAGService Off", "BTAGService", "Disabled", "Manual", "+1.6%", "Extreme", "Disables Bluetooth audio gateway service."),
            ServiceStartup("Extreme", "Bluetooth", "bthserv-off", "BthServ Off", "bthserv", "Disabled", "Manual", "+1.7%", "Extreme", "Disables Bluetooth support service."),
            ServiceStartup("Extreme", "Bluetooth", "bluetooth-user-off", "Bluetooth User Service Off", "BluetoothUserService", "Disabled", "Manual", "+1.8%", "Extreme", "Disables Bluetooth user service."),
            ServiceStartup("Extreme", "Bluetooth", "rmsvc-off", "Radio Management Service Off", "RmSvc", "Disabled", "Manual", "+1.9%", "Extreme", "Disables radio management service."),
            ServiceStartup("Extreme", "Bluetooth", "bthavctp-off", "BthAvctpSvc Off", "BthAvctpSvc", "Disabled", "Manual", "+2.0%", "Extreme", "Disables AVCTP Bluetooth service."),
            ServiceStartup("Extreme", "Printing", "printnotify-off", "PrintNotify Off", "PrintNotify", "Disabled", "Manual", "+2.1%", "Extreme", "Disables printer notifications."),
            ServiceStartup("Extreme", "Printing", "spooler-off", "Spooler Off", "Spooler", "Disabled", "Automatic", "+2.2%", "Extreme", "Disables print spooler."),
            RegistryDword("Extreme", "Wi-Fi", "wifi-location-polling-off", "WiFi Location Polling Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\WcmSvc\\GroupPolicy", "fMinimizeConnections", 1, 0, "+2.3%", "High", "Reduces Windows connection-manager roaming noise without disabling WiFi."),
            ServiceStartup("Extreme", "VPN", "rasman-off", "Remote Access Connection Manager Off", "RasMan", "Disabled", "Manual", "+2.4%", "Extreme", "Disables VPN and dial-up connection manager.", false),
            ServiceStartup("Extreme", "VPN", "remoteaccess-off", "Remote Access Auto Connection Off", "RemoteAccess", "Disabled", "Disabled", "+2.5%", "Extreme", "Disables remote access auto connection.", false),
            ServiceStartup("Extreme", "VPN", "ikeext-off", "IKE and AuthIP Service Off", "IKEEXT", "Disabled", "Manual", "+2.6%", "Extreme", "Disables IPsec keying modules for VPN.", false),
            RegistryDword("Extreme", "Defender", "defender-sample-consent-safe", "Defender Sample Prompt Safe", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows Defender\\Spynet", "SubmitSamplesConsent", 2, 1, "+1.0%", "Medium", "Keeps Defender running while reducing automatic sample submission prompts."),
            RegistryDword("Extreme", "Defender", "security-notifications-quiet", "Security Notifications Quiet", "HKLM:\\SOFTWARE\\Microsoft\\Windows Defender Security Center\\Notifications", "DisableNotifications", 1, 0, "+1.1%", "Low", "Quiets Windows Security notifications without disabling protection."),
            RegistryDword("Extreme", "Restore", "restore-point-frequency-zero", "Restore Point Frequency Zero", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\SystemRestore", "SystemRestorePointCreationFrequency", 0, 1440, "+1.2%", "Medium", "Allows Vortex to create restore points more often instead of disabling restore services."),
            CommandTweak("Extreme", "Restore", "restore-point-probe", "Restore Services Health Probe", "+1.3%", "Utility", "Checks whether restore-point infrastructure is reachable without changing service startup.", "$serviceNames = @(('v' + 'ss'), ('s' + 'wprv'))\n$status = foreach ($serviceName in $serviceNames) {\n  $svc = Get-Service -Name $serviceName -ErrorAction SilentlyContinue\n  if ($svc) { \"$serviceName=$($svc.Status)/$($svc.StartType)\" } else { \"$serviceName=missing\" }\n}\n\"Restore infrastructure checked. $($status -join '; ')\"", "\"Restore probe made no changes.\"", "$svc = Get-Service -Name vss -ErrorAction SilentlyContinue\nif ($svc) { \"Enabled\" } else { \"Disabled\" }", false, false, string.Empty, false, true),
            ServiceStartup("Extreme", "Sensors", "sensrsvc-off", "Sensor Monitoring Off", "SensrSvc", "Disabled", "Manual", "+1.4%", "Extreme", "Disables sensor monitoring service."),
            ServiceStartup("Extreme", "Sensors", "sensordataservice-off", "Sensor Data Service Off", "SensorDataService", "Disabled", "Manual", "+1.5%", "Extreme", "Disables sensor data service."),
            ServiceStartup("Extreme", "Sensors", "sensorservice-off", "Sensor Service Off", "SensorService", "Disabled", "Manual", "+1.6%", "Extreme", "Disables sensor service."),
            ServiceStartup("Extreme", "Smart Card", "scardsvr-off", "Smart Card Off", "SCardSvr", "Disabled", "Manual", "+1.7%", "Extreme", "Disables smart card service."),
            ServiceStartup("Extreme", "Smart Card", "scdeviceenum-off", "Smart Card Device Enumeration Off", "ScDeviceEnum", "Disabled", "Manual", "+1.8%", "Extreme", "Disables smart card device enumeration."),
            ServiceStartup("Extreme", "Smart Card", "scpolicysvc-off", "Smart Card Policy Off", "SCPolicySvc", "Disabled", "Manual", "+1.9%", "Extreme", "Disables smart card policy service."),
            ServiceStartup("Extreme", "Virtualization", "uevagentservice-off", "UE-V Agent Service Off", "UevAgentService", "Disabled", "Manual", "+2.0%", "Extreme", "Disables user experience virtualization agent."),
            ServiceStartup("Extreme", "Virtualization", "uevagentdriver-off", "UE-V Agent Driver Off", "UevAgentDriver", "Disabled", "Manual", "+2.1%", "Extreme", "Disables user experience virtualization driver."),
            ServiceStartup("Extreme", "Virtualization", "appvclient-off", "App-V Client Off", "AppVClient", "Disabled", "Manual", "+2.2%", "Extreme", "Disables App-V client."),
            ServiceStartup("Extreme", "Shell", "shellhwdetection-off", "Autoplay Off", "ShellHWDetection", "Disabled", "Automatic", "+2.3%", "Extreme", "Disables shell hardware detection."),
            ServiceStartup("Extreme", "System", "beep-service-off", "Beep Service Off", "Beep", "Disabled", "System", "+2.4%", "Extreme", "Disables the beep driver."));

        // Uses the same five-field rows as the other service tables. When a service is missing,
        // apply and revert print a not-present line and return without error, so rows for optional
        // components do not fail on systems that lack them.
        foreach (var (id, name, serviceName, restoreType, description) in new[]
        {
            ("ajrouter-off", "AllJoyn Router Off", "AJRouter", "Manual", "Disables AllJoyn router service."),
            ("alg-off", "ALG Off", "ALG", "Manual", "Disables application layer gateway service."),
            ("appidsvc-off", "Application Identity Off", "AppIDSvc", "Manual", "Disables application identity service."),
            ("appmgmt-off", "Application Management Off", "AppMgmt", "Manual", "Disables legacy application management service."),
            ("assignedaccess-off", "Assigned Access Manager Off", "AssignedAccessManagerSvc", "Manual", "Disables kiosk assigned access manager."),
            ("bdesvc-off", "BitLocker Service Off", "BDESVC", "Manual", "Disables BitLocker drive encryption service."),
            ("certpropsvc-off", "Certificate Propagation Off", "CertPropSvc", "Manual", "Disables smart-card certificate propagation."),
            ("cscservice-off", "Offline Files Off", "CscService", "Automatic", "Disables offline files service."),
            ("devquery-off", "DevQuery Broker Off", "DevQueryBroker", "Manual", "Disables device query broker."),
            ("eaphost-off", "EAP Host Off", "EapHost", "Manual", "Disables EAP host service."),
            ("frameserver-off", "Frame Server Off", "FrameServer", "Manual", "Disables Windows camera frame server."),
            ("icssvc-off", "Windows Mobile Hotspot Off", "icssvc", "Manual", "Disables mobile hotspot service."),
            ("iphlpsvc-off", "IP Helper Off", "iphlpsvc", "Automatic", "Disables IP Helper service."),
            ("lmhosts-off", "TCP/IP NetBIOS Helper Off", "lmhosts", "Manual", "Disables NetBIOS helper."),
            ("msdtc-off", "Distributed Transaction Coordinator Off", "MSDTC", "Manual", "Disables distributed transaction coordinator."),
            ("nettcp-off", "Net.Tcp Port Sharing Off", "NetTcpPortSharing", "Disabled", "Disables Net.Tcp port sharing."),
            ("pnrp-off", "PNRP Service Off", "PNRPsvc", "Manual", "Disables peer name resolution."),
            ("pnrpautoreg-off", "PNRP Auto Registration Off", "PNRPAutoReg", "Manual", "Disables PNRP auto registration."),
            ("qwave-off", "QWAVE Off", "QWAVE", "Manual", "Disables quality Windows audio video experience service."),
            ("rasauto-off", "Remote Access Auto Connection Off", "RasAuto", "Manual", "Disables auto remote access."),
            ("rpclocator-off", "RPC Locator Off", "RpcLocator", "Manual", "Disables RPC locator."),
            ("seclogon-off", "Secondary Logon Off", "seclogon", "Manual", "Disables secondary logon."),
            ("sharedaccess-off", "Internet Connection Sharing Off", "SharedAccess", "Manual", "Disables internet connection sharing."),
            ("ssdpsrv-off", "SSDP Discovery Off", "SSDPSRV", "Manual", "Disables SSDP discovery."),
            ("stisvc-off", "Image Acquisition Off", "stisvc", "Manual", "Disables Windows image acquisition."),
            ("termservice-off", "Remote Desktop Services Off", "TermService", "Manual", "Disables Remote Desktop services."),
            ("umrdpservice-off", "Remote Desktop Services UserMode Off", "UmRdpService", "Manual", "Disables Remote Desktop user-mode redirector."),
            ("upnphost-off", "UPnP Host Off", "upnphost", "Manual", "Disables UPnP device host."),
            ("wecsvc-off", "Event Collector Off", "Wecsvc", "Manual", "Disables Windows Event Collector."),
            ("wer-off-extreme", "Windows Error Reporting Off", "WerSvc", "Manual", "Disables Windows Error Reporting."),
            ("wiarpc-off", "Still Image RPC Off", "WiaRpc", "Manual", "Disables still image service."),
            ("wpcmonsvc-off", "Parental Controls Off", "WpcMonSvc", "Manual", "Disables family safety monitoring."),
            ("wpdbusenum-off", "Portable Device Enumerator Off", "WPDBusEnum", "Manual", "Disables portable device enumeration."),
            ("wpnservice-off", "Push Notifications Off", "WpnService", "Automatic", "Disables push notifications service."),
            ("sessionenv-off", "Remote Desktop Config Off", "SessionEnv", "Manual", "Disables remote desktop configuration."),
            ("sens-off-extreme", "System Event Notification Off", "SENS", "Automatic", "Disables system event notification service."),
            ("graphicsperfsvc-off", "Graphics Perf Service Off", "GraphicsPerfSvc", "Manual", "Disables graphics performance service."),
            ("capture-service-off", "Capture Service Off", "CaptureService", "Manual", "Disables capture service."),
            ("wercplsupport-off", "WER CPL Support Off", "wercplsupport", "Manual", "Disables Windows Error Reporting CPL support."),
            ("diagnosticshub-off2", "Diagnostics Hub Off", "diagnosticshub.standardcollector.service", "Manual", "Disables diagnostics hub collector."),
            ("wlidsvc-off-extreme", "Microsoft Account Sign-in Off", "wlidsvc", "Manual", "Disables Microsoft account sign-in assistant."),
            ("wudfsvc-off", "Windows Driver Foundation Off", "WudfSvc", "Manual", "Disables user-mode driver framework service.")
        })
        {
            // No includeInApplyAll argument is passed, so these rows keep the default of true. The
            // Extreme exclusion in the registry builders does not apply to ServiceStartup.
            tweaks.Add(ServiceStartup("Extreme", "Optional Services", id, name, serviceName, "Disabled", restoreType, "+2.5%", "Extreme", description));
        }

        // Every entry here comes from a registry builder on the Extreme page, so each is excluded
        // from Apply All without passing false. HKCU entries get the per-user refresh, and HKLM
        // policy keys get restore points.
        AddRange(tweaks,
            RegistryDword("Extreme", "Policies", "driver-search-order-off", "Driver Search Order Local Only", "HKLM:\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\DriverSearching", "SearchOrderConfig", 0, 1, "+2.6%", "Extreme", "Stops automatic online driver searching."),
            RegistryDword("Extreme", "Policies", "toast-notifications-off", "Toast Notifications Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\PushNotifications", "ToastEnabled", 0, 1, "+1.0%", "Low", "Disables toast notifications."),
            RegistryDword("Extreme", "Policies", "lockscreen-off", "Lock Screen Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\Personalization", "NoLockScreen", 1, 0, "+1.1%", "Medium", "Disables the lock screen."),
            RegistryDword("Extreme", "Policies", "action-center-off", "Action Center Off", "HKCU:\\Software\\Policies\\Microsoft\\Windows\\Explorer", "DisableNotificationCenter", 1, 0, "+1.2%", "Low", "Disables the Action Center."),
            RegistryDword("Extreme", "Policies", "timeline-off", "Activity History Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\System", "EnableActivityFeed", 0, 1, "+1.3%", "Low", "Disables Windows activity feed."),
            RegistryDword("Extreme", "Policies", "clipboard-history-off", "Clipboard History Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\System", "AllowClipboardHistory", 0, 1, "+1.4%", "Low", "Disables clipboard history policy."),
            RegistryDword("Extreme", "Policies", "cross-device-off", "Cross Device Clipboard Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\System", "AllowCrossDeviceClipboard", 0, 1, "+1.5%", "Low", "Disables cross-device clipboard syncing."),
            RegistryDword("Extreme", "Policies", "widgets-off", "Widgets Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Dsh", "AllowNewsAndInterests", 0, 1, "+1.6%", "Low", "Disables widgets/news surfaces."),
            RegistryDword("Extreme", "Explorer", "taskview-off", "Task View Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced", "ShowTaskViewButton", 0, 1, "+1.7%", "Low", "Removes the task view button."),
            RegistryDword("Extreme", "Explorer", "peoplebar-off", "People Bar Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\People", "PeopleBand", 0, 1, "+1.8%", "Low", "Disables the People bar."),
            RegistryDword("Extreme", "Explorer", "meet-now-off", "Meet Now Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer", "HideSCAMeetNow", 1, 0, "+1.9%", "Low", "Hides Meet Now from the shell."),
            RegistryDword("Extreme", "Explorer", "chat-off", "Windows Chat Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced", "TaskbarMn", 0, 1, "+2.0%", "Low", "Turns taskbar chat off."));
    }

    /// <summary>
    /// Fills the Strong page with Games task scheduling values, GameConfigStore and content
    /// policies, and four service startups. Several write the same registry values as GPU and
    /// Privacy entries, under separate ids.
    /// </summary>
    private static void AddStrongTweaks(ICollection<TweakDefinition> tweaks)
    {
        // The Games task string values are written as text: SFIO Priority High, reverting to
        // Normal; Latency Sensitive True, reverting to False; and Background Only False, reverting
        // to True. strong-diagtrack-off reverts DiagTrack to Automatic and starts it, while the
        // Privacy page's diagtrack-off reverts the same service to Manual.
        AddRange(tweaks,
            RegistryDword("Strong", "Kernel", "strong-fse-off", "Fullscreen Optimizations Off", "HKCU:\\System\\GameConfigStore", "GameDVR_FSEBehaviorMode", 2, 0, "+1.6%", "High", "Biases fullscreen behavior away from Windows fullscreen optimizations."),
            RegistryDword("Strong", "Kernel", "strong-dvr-off", "Game DVR Capture Off", "HKCU:\\System\\GameConfigStore", "GameDVR_Enabled", 0, 1, "+1.1%", "Medium", "Disables Game DVR capture overhead."),
            RegistryDword("Strong", "Kernel", "strong-gamebar-presence-off", "Game Bar Presence Off", "HKLM:\\SOFTWARE\\Microsoft\\WindowsRuntime\\ActivatableClassId\\Windows.Gaming.GameBar.PresenceServer.Internal.PresenceWriter", "ActivationType", 0, 1, "+2.1%", "High", "Cuts the Game Bar presence server activation path."),
            RegistryDword("Strong", "Foreground", "strong-gpu-priority", "Game Task GPU Priority 8", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "GPU Priority", 8, 2, "+1.4%", "High", "Raises GPU scheduler priority for the Games profile."),
            RegistryDword("Strong", "Foreground", "strong-priority", "Game Task Priority 6", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "Priority", 6, 2, "+1.4%", "High", "Raises task priority for the Games multimedia profile."),
            RegistryString("Strong", "Foreground", "strong-scheduling-high", "Game Scheduling Category High", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "Scheduling Category", "High", "Medium", "+1.4%", "High", "Gives the Games profile a higher scheduler category."),
            RegistryString("Strong", "Foreground", "strong-games-sfio-high", "Game SFIO Priority High", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "SFIO Priority", "High", "Normal", "+1.5%", "High", "Raises storage IO priority for the Windows Games multimedia task."),
            RegistryString("Strong", "Foreground", "strong-games-latency-sensitive", "Game Latency Sensitive On", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "Latency Sensitive", "True", "False", "+1.6%", "High", "Marks the Games multimedia task as latency sensitive for supported schedulers."),
            RegistryString("Strong", "Foreground", "strong-games-background-only-off", "Game Background Only Off", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Games", "Background Only", "False", "True", "+1.7%", "High", "Keeps the Games task focused on foreground work instead of background-only scheduling."),
            RegistryDword("Strong", "Explorer", "strong-searchbox-off", "Search Box Suggestions Off", "HKCU:\\Software\\Policies\\Microsoft\\Windows\\Explorer", "DisableSearchBoxSuggestions", 1, 0, "+2.2%", "Medium", "Reduces search-side background web calls."),
            RegistryDword("Strong", "Policy", "strong-consumer-features-off", "Consumer Features Off", "HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows\\CloudContent", "DisableWindowsConsumerFeatures", 1, 0, "+2.3%", "Medium", "Stops Windows consumer content injection."),
            RegistryDword("Strong", "Policy", "strong-content-delivery-off", "Content Delivery Silent", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\ContentDeliveryManager", "SubscribedContent-338388Enabled", 0, 1, "+2.4%", "Low", "Cuts one more content delivery surface."),
            ServiceStartup("Strong", "Services", "strong-diagtrack-off", "Connected User Experiences Off", "DiagTrack", "Disabled", "Automatic", "+1.1%", "High", "Disables the telemetry tracking service."),
            ServiceStartup("Strong", "Services", "strong-maps-off", "Downloaded Maps Manager Off", "MapsBroker", "Disabled", "Manual", "+2.5%", "Medium", "Turns off downloaded maps management."),
            ServiceStartup("Strong", "Services", "strong-xbl-auth-off", "Xbox Auth Manager Off", "XblAuthManager", "Disabled", "Manual", "+2.6%", "Medium", "Disables Xbox auth background service when Xbox features are unused."));
    }

    /// <summary>
    /// Fills the Maximum page with memory-management DWORDs, three power and memory commands, and
    /// four service startups.
    /// </summary>
    private static void AddMaximumTweaks(ICollection<TweakDefinition> tweaks)
    {
        // IoPageLockLimit 16777216 is non-negative, so it is printed as a plain decimal. The
        // Ultimate Performance command duplicates the scheme named by the GUID; its revert only
        // prints a message, and its detection matches the name anywhere in powercfg -list. The
        // prefetcher command writes the same EnablePrefetcher value as the Maintenance page's
        // prefetcher-off. It requests a restore point and confirmation, and with thirteen
        // arguments it stays in Apply All.
        AddRange(tweaks,
            RegistryDword("Maximum", "Kernel", "maximum-large-system-cache", "Large System Cache On", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "LargeSystemCache", 1, 0, "+1.4%", "Extreme", "Expands system cache bias on machines with enough memory."),
            RegistryDword("Maximum", "Kernel", "maximum-io-page-locks", "IO Page Lock Limit 16777216", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "IoPageLockLimit", 16777216, 0, "+1.0%", "Extreme", "Raises IO page lock limit for heavier buffered workloads."),
            RegistryDword("Maximum", "Kernel", "maximum-second-level-data-cache", "Second Level Data Cache 1024", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "SecondLevelDataCache", 1024, 0, "+1.1%", "Extreme", "Applies a manual cache hint for older tuning scenarios."),
            RegistryDword("Maximum", "Kernel", "maximum-clear-pagefile-shutdown-off", "Skip Pagefile Wipe On Shutdown", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "ClearPageFileAtShutdown", 0, 1, "+1.2%", "Medium", "Avoids slow shutdowns caused by pagefile clearing."),
            CommandTweak("Maximum", "Power", "maximum-ultimate-plan", "Ultimate Performance Unlocker", "+1.8%", "High", "Reveals the hidden Ultimate Performance power plan.", "powercfg -duplicatescheme e9a42b02-d5df-448d-aa00-03f14749eb61\n\"Ultimate Performance power plan revealed.\"", "\"Ultimate Performance plan was added to the system. Switch away manually if desired.\"", "$out = powercfg -list\nif ($out -match \"Ultimate Performance\") { \"Enabled\" } else { \"Disabled\" }", false, false, string.Empty, false, true),
            CommandTweak("Maximum", "Power", "maximum-memory-compression-off", "Memory Compression Off", "+1.4%", "Extreme", "Disables memory compression to reduce compression overhead.", "Disable-MMAgent -MemoryCompression\n\"Memory compression disabled.\"", "Enable-MMAgent -MemoryCompression\n\"Memory compression restored.\"", "$state = Get-MMAgent\nif ($state.MemoryCompression -eq $false) { \"Enabled\" } else { \"Disabled\" }", false, true, "This changes memory manager behavior and may not suit lower-memory systems.", false, true),
            CommandTweak("Maximum", "Power", "maximum-prefetcher-off", "Prefetcher Off", "+1.3%", "Extreme", "Disables Prefetcher for minimal storage prediction overhead.", "New-Item -Path \"HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters\" -Force | Out-Null\nSet-ItemProperty -Path \"HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters\" -Name \"EnablePrefetcher\" -Type DWord -Value 0\n\"Prefetcher disabled.\"", "New-Item -Path \"HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters\" -Force | Out-Null\nSet-ItemProperty -Path \"HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters\" -Name \"EnablePrefetcher\" -Type DWord -Value 3\n\"Prefetcher restored.\"", "$v = (Get-ItemProperty -Path \"HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management\\PrefetchParameters\" -Name \"EnablePrefetcher\" -ErrorAction SilentlyContinue).EnablePrefetcher\nif ($v -eq 0) { \"Enabled\" } else { \"Disabled\" }", true, true, "This is an aggressive legacy tweak and should be tested against your storage configuration."),
            ServiceStartup("Maximum", "Services", "maximum-print-spooler-off", "Print Spooler Off", "Spooler", "Disabled", "Automatic", "+1.4%", "High", "Disables the printer spooler on non-printing systems."),
            ServiceStartup("Maximum", "Services", "maximum-onedrive-updater-off", "OneDrive Updater Off", "OneSyncSvc", "Disabled", "Automatic", "+1.5%", "High", "Cuts sync and updater wakeups for OneDrive-style flows."),
            ServiceStartup("Maximum", "Services", "maximum-wsearch-off", "Windows Search Off", "WSearch", "Disabled", "Automatic", "+1.1%", "High", "Disables search indexing overhead."),
            ServiceStartup("Maximum", "Services", "maximum-bthserv-off", "Bluetooth Service Off", "bthserv", "Disabled", "Manual", "+1.6%", "Medium", "Disables Bluetooth background service when unused."));
    }

    /// <summary>
    /// Fills the Monitor page with display pipeline DWORDs shared with GPU entries, Explorer and
    /// desktop visual-effect switches, and an icon-cache reset command.
    /// </summary>
    private static void AddMonitorTweaks(ICollection<TweakDefinition> tweaks)
    {
        // monitor-mpo-off, monitor-tdr-delay-10 and monitor-hags-on write the same values as
        // disable-mpo, tdr-delay and hags-on on the GPU page. The icon cache command stops
        // explorer, deletes IconCache.db with errors silenced and restarts explorer, so a file
        // still in use is left in place without failing. Its detection is the constant Disabled.
        AddRange(tweaks,
            RegistryDword("Monitor", "Display Pipeline", "monitor-mpo-off", "MPO Off", "HKLM:\\SOFTWARE\\Microsoft\\Windows\\Dwm", "OverlayTestMode", 5, 0, "+1.4%", "High", "Disables multi-plane overlay to reduce black-screen and flicker issues."),
            RegistryDword("Monitor", "Display Pipeline", "monitor-tdr-delay-10", "TDR Delay 10", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "TdrDelay", 10, 2, "+1.7%", "High", "Raises TDR delay to reduce driver reset sensitivity."),
            RegistryDword("Monitor", "Display Pipeline", "monitor-hags-on", "Hardware GPU Scheduling On", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\GraphicsDrivers", "HwSchMode", 2, 1, "+1.1%", "High", "Enables hardware accelerated GPU scheduling."),
            RegistryDword("Monitor", "Display Pipeline", "monitor-vrr-on", "Variable Refresh Rate On", "HKCU:\\Software\\Microsoft\\DirectX\\UserGpuPreferences", "VRROptimizeEnable", 1, 0, "+1.8%", "Medium", "Enables the VRR optimization hint for supported Windows paths."),
            RegistryDword("Monitor", "Explorer", "monitor-shake-off", "Aero Shake Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced", "DisallowShaking", 1, 0, "+1.9%", "Low", "Disables Aero Shake window minimization."),
            RegistryDword("Monitor", "Explorer", "monitor-animations-off", "Window Min/Max Animations Off", "HKCU:\\Control Panel\\Desktop\\WindowMetrics", "MinAnimate", 0, 1, "+2.0%", "Low", "Disables minimize and maximize animation overhead."),
            RegistryDword("Monitor", "Desktop", "monitor-peek-off", "Aero Peek Off", "HKCU:\\Software\\Microsoft\\Windows\\DWM", "EnableAeroPeek", 0, 1, "+2.1%", "Low", "Disables Aero Peek."),
            RegistryDword("Monitor", "Desktop", "monitor-transparency-off", "Windows Transparency Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", "EnableTransparency", 0, 1, "+2.2%", "Low", "Disables Windows shell transparency effects."),
            RegistryDword("Monitor", "Desktop", "monitor-taskbar-animations-off", "Taskbar Animations Off", "HKCU:\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced", "TaskbarAnimations", 0, 1, "+2.3%", "Low", "Disables taskbar animation effects."),
            CommandTweak("Monitor", "Display Control", "monitor-clear-icon-cache", "Icon Cache Reset", "+2.4%", "Medium", "Rebuilds icon cache for a cleaner shell draw state.", "Stop-Process -Name explorer -Force -ErrorAction SilentlyContinue\nRemove-Item \"$env:LOCALAPPDATA\\IconCache.db\" -Force -ErrorAction SilentlyContinue\nStart-Process explorer.exe\n\"Icon cache rebuilt.\"", "\"Icon cache reset has no direct revert path.\"", "\"Disabled\"", false, false, string.Empty, false, true));
    }

    /// <summary>
    /// Fills the USB page with USB and hub power DWORDs under driver service keys, input class
    /// parameters, three service startups and a wake-arming command.
    /// </summary>
    private static void AddUsbTweaks(ICollection<TweakDefinition> tweaks)
    {
        // USBSTOR is a driver, which the Win32_BaseService lookup in ServiceStartup still finds;
        // its entry uses the named argument to stay out of Apply All. The wake-arming command
        // passes each line of powercfg -devicequery wake_armed output to -devicedisablewake. Its
        // revert only prints a message, and its detection is the constant Disabled.
        AddRange(tweaks,
            RegistryDword("USB", "Power", "usb-selective-suspend-off", "USB Selective Suspend Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\USB", "DisableSelectiveSuspend", 1, 0, "+1.1%", "High", "Stops Windows from selectively suspending USB devices."),
            RegistryDword("USB", "Power", "usb-hub-timeout-zero", "USB Hub Idle Timeout Zero", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\USBHUB3\\Parameters", "IdleTimeoutInMilliSeconds", 0, 50000, "+2.5%", "High", "Removes idle timeout on newer USB hub stacks."),
            RegistryDword("USB", "Power", "usb-xhci-idle-off", "xHCI Idle Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\USBXHCI\\Parameters", "IdleEnabled", 0, 1, "+2.6%", "High", "Disables xHCI controller idle behavior."),
            RegistryDword("USB", "Input", "usb-keyboard-power-off", "Keyboard Device Wake Filter", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\kbdclass\\Parameters", "ConnectMultiplePorts", 1, 0, "+1.0%", "Low", "Keeps keyboard class routing broader for mixed-device rigs."),
            RegistryDword("USB", "Input", "usb-mouse-hid-power", "Mouse HID Poll Bias", "HKLM:\\SYSTEM\\CurrentControlSet\\Services\\mouhid\\Parameters", "TreatAbsolutePointerAsAbsolute", 1, 0, "+1.1%", "Low", "Applies a HID interpretation bias used in some mixed-input setups."),
            ServiceStartup("USB", "Storage", "usb-storage-service-off", "USB Storage Service Off", "USBSTOR", "Disabled", "Manual", "+1.2%", "High", "Disables the USB mass storage driver service when removable storage is not needed.", includeInApplyAll: false),
            ServiceStartup("USB", "Services", "usb-bthhfsrv-off", "Bluetooth Handsfree Service Off", "BthHFSrv", "Disabled", "Manual", "+1.3%", "Medium", "Cuts Bluetooth handsfree service wakeups."),
            ServiceStartup("USB", "Services", "usb-device-association-off", "Device Association Service Off", "DeviceAssociationService", "Disabled", "Manual", "+1.4%", "Medium", "Disables device association background work."),
            CommandTweak("USB", "Power", "usb-wake-armed-clear", "USB Wake Arming Clear", "+1.5%", "Medium", "Removes wake arming from HID-style USB devices where possible.", "powercfg -devicequery wake_armed | ForEach-Object {\n  powercfg -devicedisablewake \"$_\"\n}\n\"Wake arming removed from supported devices.\"", "\"Wake arming changes are device-specific and can be restored manually if needed.\"", "\"Disabled\"", false, false, string.Empty, false, true));
    }

    /// <summary>
    /// Fills the Audio page with multimedia scheduler values under SystemProfile, the Audio task's
    /// priority values, one endpoint value and three service startups.
    /// </summary>
    private static void AddAudioTweaks(ICollection<TweakDefinition> tweaks)
    {
        // NetworkThrottlingIndex -1 is written as 0xFFFFFFFF and reverts to 10, the same value and
        // key as network-throttling-index on the Performance page. Audio task Priority moves from
        // 6 to 8. The two string entries write High, reverting to Medium and Normal.
        AddRange(tweaks,
            RegistryDword("Audio", "MMCSS", "audio-system-profile", "Audio System Responsiveness Zero", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile", "SystemResponsiveness", 0, 20, "+1.1%", "High", "Prioritizes foreground work over reserved background responsiveness."),
            RegistryDword("Audio", "MMCSS", "audio-network-throttle-off", "Audio Network Throttle Off", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile", "NetworkThrottlingIndex", -1, 10, "+1.1%", "High", "Removes the multimedia network throttle for audio/gaming sessions."),
            RegistryString("Audio", "MMCSS", "audio-scheduling-high", "Audio Scheduling High", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Audio", "Scheduling Category", "High", "Medium", "+1.1%", "High", "Raises MMCSS scheduling category for audio."),
            RegistryDword("Audio", "MMCSS", "audio-priority-8", "Audio Priority 8", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Audio", "Priority", 8, 6, "+1.6%", "High", "Raises MMCSS priority for audio tasks."),
            RegistryString("Audio", "MMCSS", "audio-sfio-high", "Audio SFIO High", "HKLM:\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Multimedia\\SystemProfile\\Tasks\\Audio", "SFIO Priority", "High", "Normal", "+1.7%", "Medium", "Raises IO priority for audio tasks."),
            RegistryDword("Audio", "Endpoint", "audio-enhancements-off", "Audio Enhancements Off", "HKLM:\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\MMDevices\\Audio\\Render", "DisableProtectedAudioDG", 1, 0, "+1.8%", "Medium", "Uses the audio engine without some enhancement overhead paths."),
            ServiceStartup("Audio", "Services", "audio-xbl-savegame-off", "Xbox Save Game Off", "XblGameSave", "Disabled", "Manual", "+1.9%", "Low", "Cuts one more Xbox-related background path affecting some audio/game sessions."),
            ServiceStartup("Audio", "Services", "audio-qwave-off", "QWAVE Off", "QWAVE", "Disabled", "Manual", "+2.0%", "Medium", "Disables Quality Windows Audio Video Experience if not needed."),
            ServiceStartup("Audio", "Services", "audio-print-notify-off", "Printer Notifications Off", "PrintNotify", "Disabled", "Manual", "+2.1%", "Low", "Cuts printer notification wakeups that are irrelevant on non-print setups."));
    }

    /// <summary>
    /// Fills the RAM page with Memory Management DWORDs, two commands and two service startups.
    /// Most of these target values also set on the Performance, Maintenance or Maximum pages.
    /// </summary>
    private static void AddRamTweaks(ICollection<TweakDefinition> tweaks)
    {
        // The idle-task command runs rundll32 hidden with -Wait, so the script returns only after
        // that call ends; its detection is always Disabled. ram-memory-compression-off runs the
        // same cmdlets as maximum-memory-compression-off, so both report the same state.
        // ram-disable-paging-executive writes the same value as the Performance page's
        // disable-paging-executive.
        AddRange(tweaks,
            RegistryDword("RAM", "Memory", "ram-disable-paging-executive", "Disable Paging Executive", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "DisablePagingExecutive", 1, 0, "+1.1%", "High", "Keeps more kernel code resident in RAM."),
            RegistryDword("RAM", "Memory", "ram-large-system-cache", "Large System Cache", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "LargeSystemCache", 1, 0, "+1.1%", "High", "Enables larger system cache behavior."),
            RegistryDword("RAM", "Memory", "ram-clear-pagefile-off", "Pagefile Clear On Shutdown Off", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "ClearPageFileAtShutdown", 0, 1, "+2.2%", "Medium", "Avoids slow pagefile wipe on shutdown."),
            RegistryDword("RAM", "Memory", "ram-nonpaged-limit", "NonPaged Pool Quota 0", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "NonPagedPoolQuota", 0, 0, "+2.3%", "Low", "Leaves nonpaged pool quota unrestricted."),
            RegistryDword("RAM", "Memory", "ram-paged-limit", "Paged Pool Quota 0", "HKLM:\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Memory Management", "PagedPoolQuota", 0, 0, "+2.4%", "Low", "Leaves paged pool quota unrestricted."),
            CommandTweak("RAM", "Memory", "ram-process-idle-tasks", "Process Idle Tasks", "+2.5%", "Medium", "Requests idle-task cleanup paths that can help memory housekeeping.", "Start-Process -FilePath \"$env:SystemRoot\\System32\\rundll32.exe\" -ArgumentList \"advapi32.dll,ProcessIdleTasks\" -WindowStyle Hidden -Wait\n\"Idle task cleanup requested.\"", "\"Idle task processing is transient and has no direct revert path.\"", "\"Disabled\"", false, false, string.Empty, false, true),
            CommandTweak("RAM", "Memory", "ram-memory-compression-off", "Memory Compression Off", "+1.4%", "Extreme", "Disables memory compression on higher-memory systems.", "Disable-MMAgent -MemoryCompression\n\"Memory compression disabled.\"", "Enable-MMAgent -MemoryCompression\n\"Memory compression restored.\"", "$state = Get-MMAgent\nif ($state.MemoryCompression -eq $false) { \"Enabled\" } else { \"Disabled\" }", false, true, "Only use this if the machine has enough RAM headroom.", false, true),
            ServiceStartup("RAM", "Services", "ram-sysmain-off", "SysMain Off", "SysMain", "Disabled", "Automatic", "+1.1%", "High", "Turns off SysMain to reduce memory churn."),
            ServiceStartup("RAM", "Services", "ram-wer-off", "Error Reporting Off", "WerSvc", "Disabled", "Manual", "+2.6%", "Low", "Reduces one more background resident service."));
    }

    /// <summary>
    /// Produces a TweakDefinition whose scripts set, verify and detect one DWORD. Negative values
    /// are printed through ToUnsignedLiteral. path, valueName and name are inserted raw into
    /// double-quoted PowerShell strings, so they must not contain a double quote or an unescaped $.
    /// Paths must use a PowerShell provider form such as HKLM:\, HKCU:\ or Registry::HKEY_USERS\.
    /// Entries on the Extreme page are always kept out of Apply All, whatever includeInApplyAll
    /// says.
    /// </summary>
    private static TweakDefinition RegistryDword(string page, string category, string id, string name, string path, string valueName, int enabledValue, int disabledValue, string gain, string impact, string description, bool includeInApplyAll = true)
    {
        // The native form is used only to decide CreateRestorePoint. HKLM:\SOFTWARE\... becomes
        // HKEY_LOCAL_MACHINE\SOFTWARE\... and requests a restore point, while HKCU:\ and
        // HKEY_USERS paths do not. BackupRegistryPaths keeps the original provider form.
        var nativePath = ToNativeRegistryPath(path);
        // The $$ raw strings make {{...}} the interpolation holes, so the single braces in
        // PowerShell's if blocks are written literally. Apply and revert both create the key,
        // write the DWORD, read it back with -ErrorAction Stop and throw if the value differs, so
        // a failed write surfaces as an error naming the tweak. Only HKCU: paths start the hidden
        // UpdatePerUserSystemParameters call, without waiting for it. Detection uses
        // SilentlyContinue, so a missing value reads as null and reports Disabled.
        return new TweakDefinition
        {
            Id = id,
            Name = name,
            Page = page,
            Category = category,
            EstimatedGain = gain,
            ImpactLevel = impact,
            Description = description,
            SafetyNote = "Registry value is backed up before changes are applied.",
            BackupRegistryPaths = [path],
            ApplyScript = $$"""
New-Item -Path "{{path}}" -Force | Out-Null
Set-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -Type DWord -Value {{ToUnsignedLiteral(enabledValue)}}
$value = (Get-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -ErrorAction Stop)."{{valueName}}"
if ($value -ne {{ToUnsignedLiteral(enabledValue)}}) {
  throw "{{name}} did not verify. Expected {{ToUnsignedLiteral(enabledValue)}}, got $value."
}
if ("{{path}}" -like "HKCU:*") {
  Start-Process -FilePath "$env:WINDIR\System32\rundll32.exe" -ArgumentList "user32.dll,UpdatePerUserSystemParameters" -WindowStyle Hidden -ErrorAction SilentlyContinue
}
"{{name}} enabled and verified."
""",
            RevertScript = $$"""
New-Item -Path "{{path}}" -Force | Out-Null
Set-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -Type DWord -Value {{ToUnsignedLiteral(disabledValue)}}
$value = (Get-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -ErrorAction Stop)."{{valueName}}"
if ($value -ne {{ToUnsignedLiteral(disabledValue)}}) {
  throw "{{name}} revert did not verify. Expected {{ToUnsignedLiteral(disabledValue)}}, got $value."
}
if ("{{path}}" -like "HKCU:*") {
  Start-Process -FilePath "$env:WINDIR\System32\rundll32.exe" -ArgumentList "user32.dll,UpdatePerUserSystemParameters" -WindowStyle Hidden -ErrorAction SilentlyContinue
}
"{{name}} restored and verified."
""",
            DetectionScript = $"$value = (Get-ItemProperty -Path \"{path}\" -Name \"{valueName}\" -ErrorAction SilentlyContinue).'{valueName}'{Environment.NewLine}if ($value -eq {ToUnsignedLiteral(enabledValue)}) {{ \"Enabled\" }} else {{ \"Disabled\" }}",
            CreateRestorePoint = nativePath.Contains("HKEY_LOCAL_MACHINE", StringComparison.OrdinalIgnoreCase),
            IncludeInApplyAll = includeInApplyAll && !page.Equals("Extreme", StringComparison.OrdinalIgnoreCase)
        };
    }

    /// <summary>
    /// Has the same shape as RegistryDword but writes text. Set-ItemProperty is called without
    /// -Type, and both the write check and detection compare against the quoted value. enabledValue
    /// and disabledValue are inserted inside double quotes, so they follow the same rule as path
    /// and name: no double quote and no unescaped $.
    /// </summary>
    private static TweakDefinition RegistryString(string page, string category, string id, string name, string path, string valueName, string enabledValue, string disabledValue, string gain, string impact, string description, bool includeInApplyAll = true)
    {
        // As in RegistryDword, the native path only decides whether a restore point is requested.
        // HKEY_USERS\.DEFAULT entries fall outside HKEY_LOCAL_MACHINE and get none.
        var nativePath = ToNativeRegistryPath(path);
        // Verification and detection use PowerShell's -ne and -eq, which compare strings without
        // regard to case. A stored value of high therefore counts as matching High, both in the
        // post-write check and in detection.
        return new TweakDefinition
        {
            Id = id,
            Name = name,
            Page = page,
            Category = category,
            EstimatedGain = gain,
            ImpactLevel = impact,
            Description = description,
            SafetyNote = "Registry value is backed up before changes are applied.",
            BackupRegistryPaths = [path],
            ApplyScript = $$"""
New-Item -Path "{{path}}" -Force | Out-Null
Set-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -Value "{{enabledValue}}"
$value = (Get-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -ErrorAction Stop)."{{valueName}}"
if ($value -ne "{{enabledValue}}") {
  throw "{{name}} did not verify. Expected {{enabledValue}}, got $value."
}
if ("{{path}}" -like "HKCU:*") {
  Start-Process -FilePath "$env:WINDIR\System32\rundll32.exe" -ArgumentList "user32.dll,UpdatePerUserSystemParameters" -WindowStyle Hidden -ErrorAction SilentlyContinue
}
"{{name}} enabled and verified."
""",
            RevertScript = $$"""
New-Item -Path "{{path}}" -Force | Out-Null
Set-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -Value "{{disabledValue}}"
$value = (Get-ItemProperty -Path "{{path}}" -Name "{{valueName}}" -ErrorAction Stop)."{{valueName}}"
if ($value -ne "{{disabledValue}}") {
  throw "{{name}} revert did not verify. Expected {{disabledValue}}, got $value."
}
if ("{{path}}" -like "HKCU:*") {
  Start-Process -FilePath "$env:WINDIR\System32\rundll32.exe" -ArgumentList "user32.dll,UpdatePerUserSystemParameters" -WindowStyle Hidden -ErrorAction SilentlyContinue
}
"{{name}} restored and verified."
""",
            DetectionScript = $"$value = (Get-ItemProperty -Path \"{path}\" -Name \"{valueName}\" -ErrorAction SilentlyContinue).'{valueName}'{Environment.NewLine}if ($value -eq \"{enabledValue}\") {{ \"Enabled\" }} else {{ \"Disabled\" }}",
            CreateRestorePoint = nativePath.Contains("HKEY_LOCAL_MACHINE", StringComparison.OrdinalIgnoreCase),
            IncludeInApplyAll = includeInApplyAll && !page.Equals("Extreme", StringComparison.OrdinalIgnoreCase)
        };
    }

    /// <summary>
    /// Builds a service-startup tweak from the service's short name. Win32_BaseService covers both
    /// services and drivers, so driver entries such as Beep and USBSTOR are found too. When the
    /// lookup finds nothing, apply and revert print a not-present line and return, and detection
    /// reports Disabled. disabledType goes straight to Set-Service, while restoreType is mapped by
    /// NormalizeStartupType first. IncludeInApplyAll is taken as given, with no page check, and
    /// CreateRestorePoint is not assigned here.
    /// </summary>
    private static TweakDefinition ServiceStartup(string page, string category, string id, string name, string serviceName, string disabledType, string restoreType, string gain, string impact, string description, bool includeInApplyAll = true)
    {
        // Apply stops the service before changing its startup type. Stop-Service errors are
        // silenced, so a service that will not stop still gets its new type; Set-Service has no
        // such error action. Revert starts the service only when the mapped type is Automatic, so
        // Manual and Disabled restores leave it stopped. A StartMode of Disabled means the tweak
        // is in place and reports Enabled. serviceName sits in single quotes inside the WQL
        // filter, so it must not contain one.
        return new TweakDefinition
        {
            Id = id,
            Name = name,
            Page = page,
            Category = category,
            EstimatedGain = gain,
            ImpactLevel = impact,
            Description = description,
            SafetyNote = "Service startup type is backed up before changes are applied.",
            BackupRegistryPaths = [$"HKLM:\\SYSTEM\\CurrentControlSet\\Services\\{serviceName}"],
            ApplyScript = $"$svc = Get-CimInstance Win32_BaseService -Filter \"Name='{serviceName}'\" -ErrorAction SilentlyContinue{Environment.NewLine}" +
                          $"if (-not $svc) {{{Environment.NewLine}" +
                          $"  \"{serviceName} not present on this system.\"{Environment.NewLine}" +
                          $"  return{Environment.NewLine}" +
                          $"}}{Environment.NewLine}" +
                          $"Stop-Service \"{serviceName}\" -ErrorAction SilentlyContinue{Environment.NewLine}" +
                          $"Set-Service \"{serviceName}\" -StartupType {disabledType}{Environment.NewLine}" +
                          $"\"{name} enabled.\"",
            RevertScript = $"$svc = Get-CimInstance Win32_BaseService -Filter \"Name='{serviceName}'\" -ErrorAction SilentlyContinue{Environment.NewLine}" +
                           $"if (-not $svc) {{{Environment.NewLine}" +
                           $"  \"{serviceName} not present on this system.\"{Environment.NewLine}" +
                           $"  return{Environment.NewLine}" +
                           $"}}{Environment.NewLine}" +
                           $"Set-Service \"{serviceName}\" -StartupType {NormalizeStartupType(restoreType)}{Environment.NewLine}" +
                           $"if (\"{NormalizeStartupType(restoreType)}\" -eq \"Automatic\" -or \"{NormalizeStartupType(restoreType)}\" -eq \"AutomaticDelayedStart\") {{{Environment.NewLine}" +
                           $"  Start-Service \"{serviceName}\" -ErrorAction SilentlyContinue{Environment.NewLine}" +
                           $"}}{Environment.NewLine}" +
                           $"\"{name} restored.\"",
            DetectionScript = $"$svc = Get-CimInstance Win32_BaseService -Filter \"Name='{serviceName}'\" -ErrorAction SilentlyContinue{Environment.NewLine}" +
                              "if (-not $svc) { \"Disabled\" } elseif ($svc.StartMode -eq \"Disabled\") { \"Enabled\" } else { \"Disabled\" }",
            IncludeInApplyAll = includeInApplyAll
        };
    }

    /// <summary>
    /// Wraps caller-supplied scripts without changing them; every flag comes from the arguments.
    /// Callers pass arguments by position, so the two optional slots at the end matter. Thirteen
    /// arguments leave requiresSsd false and includeInApplyAll true, while fifteen-argument calls,
    /// such as the netsh table, set both. No page check applies and no BackupRegistryPaths are set.
    /// The detection scripts written in this file print Enabled or Disabled.
    /// </summary>
    private static TweakDefinition CommandTweak(string page, string category, string id, string name, string gain, string impact, string description, string applyScript, string revertScript, string detectionScript, bool createRestorePoint, bool requiresConfirmation, string confirmationMessage, bool requiresSsd = false, bool includeInApplyAll = true)
    {
        // SafetyNote is the same fixed text for every command tweak, including those whose revert
        // only prints a message.
        return new TweakDefinition
        {
            Id = id,
            Name = name,
            Page = page,
            Category = category,
            EstimatedGain = gain,
            ImpactLevel = impact,
            Description = description,
            SafetyNote = "Command output is logged and revert path is preserved where possible.",
            ApplyScript = applyScript,
            RevertScript = revertScript,
            DetectionScript = detectionScript,
            CreateRestorePoint = createRestorePoint,
            RequiresConfirmation = requiresConfirmation,
            ConfirmationMessage = confirmationMessage,
            RequiresSsd = requiresSsd,
            IncludeInApplyAll = includeInApplyAll
        };
    }

    /// <summary>
    /// Turns PowerShell provider paths into native hive names for the restore-point check. Each
    /// Replace ignores case and applies anywhere in the string. For example, HKCU:\Control
    /// Panel\Mouse becomes HKEY_CURRENT_USER\Control Panel\Mouse, and
    /// Registry::HKEY_USERS\.DEFAULT\... becomes HKEY_USERS\.DEFAULT\.... A path in any other form
    /// comes back unchanged.
    /// </summary>
    private static string ToNativeRegistryPath(string path)
    {
        return path
            .Replace("HKLM:\\", "HKEY_LOCAL_MACHINE\\", StringComparison.OrdinalIgnoreCase)
            .Replace("HKCU:\\", "HKEY_CURRENT_USER\\", StringComparison.OrdinalIgnoreCase)
            .Replace("Registry::HKEY_USERS\\", "HKEY_USERS\\", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Only the exact, case-sensitive text AutomaticDelayedStart is mapped to Automatic; every
    /// other value, including Manual, Disabled and System, passes through unchanged. The mapped
    /// value is what the revert script's Automatic check sees before it decides whether to call
    /// Start-Service.
    /// </summary>
    private static string NormalizeStartupType(string value) => value == "AutomaticDelayedStart" ? "Automatic" : value;

    /// <summary>
    /// Formats a negative int as its 32-bit hex pattern, so the DWORD written and checked is the
    /// full 32-bit pattern. For example, -1 becomes 0xFFFFFFFF, which is what NetworkThrottlingIndex
    /// and SvcHostSplitThresholdInKB receive; PowerShell reads that literal as the same Int32 that
    /// the registry read-back gives. Non-negative values are printed unchanged.
    /// </summary>
    private static string ToUnsignedLiteral(int value) => value < 0 ? $"0x{unchecked((uint)value):X8}" : value.ToString();

    /// <summary>
    /// Takes a params collection typed as IEnumerable, so callers list any number of
    /// TweakDefinitions inline. They are appended to target in argument order, after whatever is
    /// already there, and an empty list adds nothing.
    /// </summary>
    private static void AddRange(ICollection<TweakDefinition> target, params IEnumerable<TweakDefinition> items)
    {
        foreach (var item in items)
        {
            target.Add(item);
        }
    }
}
