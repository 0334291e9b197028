/*
 * Supplies the fixed catalog of installable applications for the rest of the program to show and
 * act on. BuildApps builds 29 AppInstallItem entries inline. Each entry has an Id, a display Name,
 * a Description, Benefit text and a WingetId. The entries are returned in an ObservableCollection,
 * so any view bound to it is notified when items are later added or removed. The class holds no
 * state and reads nothing from disk or the network, so calls can come in any order and each one
 * yields an independent list with the same content.
 */
using System.Collections.ObjectModel;
using NorteBex.Models;

namespace NorteBex.Services;

/// <summary>
/// Sealed and stateless, with no fields and no constructor logic. One shared instance behaves the
/// same as a new instance per use, and concurrent calls to BuildApps do not interfere with each
/// other because nothing is read or written outside the method.
/// </summary>
public sealed class AppCatalogService
{
    /// <summary>
    /// Returns a newly allocated collection on every call, and nothing is cached between calls. A
    /// caller that adds, removes or reorders items never affects another caller's list. Entries
    /// appear in exactly the order written in the initializer below, starting with 7-Zip and ending
    /// with Timer Resolution Service. Any sorting, filtering or grouping is left to the consumer.
    /// </summary>
    public ObservableCollection<AppInstallItem> BuildApps()
    {
        // Each entry uses a target-typed new() with an object initializer and sets only Id, Name,
        // Description, Benefit and WingetId; any other AppInstallItem members keep their defaults.
        // Ids are short lowercase keys, hyphenated where needed, and all 29 differ. A lookup by Id
        // therefore finds a single entry: "vcpp-x86" gives the 32-bit Visual C++ runtime, not the
        // x64 one. WingetId values are dotted identifiers in the form winget uses, such as
        // "Valve.Steam" or "Microsoft.VCRedist.2015+.x64". A new entry needs an Id that no other
        // entry already has.
        return new ObservableCollection<AppInstallItem>
        {
            new() { Id = "7zip", Name = "7-Zip", Description = "Lean archive manager for compressed files.", Benefit = "Installing from Vortex avoids vendor bundle installers and keeps the machine cleaner.", WingetId = "7zip.7zip" },
            new() { Id = "winrar", Name = "WinRAR", Description = "Classic archive manager for RAR, ZIP, and recovery volumes.", Benefit = "Installing from Vortex is cleaner than bouncing through mirror pages and ad-heavy download flows.", WingetId = "RARLab.WinRAR" },
            new() { Id = "chrome", Name = "Google Chrome", Description = "Mainstream browser for compatibility testing and web apps.", Benefit = "Installing through Vortex uses the package manager route instead of random web installers.", WingetId = "Google.Chrome" },
            new() { Id = "firefox", Name = "Firefox", Description = "Privacy-friendly browser with less bundled platform cruft.", Benefit = "A direct package install is less bloated than most web-downloaded stubs.", WingetId = "Mozilla.Firefox" },
            new() { Id = "zen", Name = "Zen Browser", Description = "Modern Firefox-based browser with a cleaner power-user layout.", Benefit = "Installing from Vortex keeps the browser stack tidy without vendor launcher clutter.", WingetId = "Zen-Team.Zen-Browser" },
            new() { Id = "brave", Name = "Brave", Description = "Another lean browser option with good tab sleep and privacy defaults.", Benefit = "Direct package deployment avoids the usual promotional stub installers.", WingetId = "Brave.Brave" },
            new() { Id = "vlc", Name = "VLC", Description = "No-nonsense media player that handles almost everything.", Benefit = "Using the app installer path skips the usual ad-heavy download funnels.", WingetId = "VideoLAN.VLC" },
            new() { Id = "obs", Name = "OBS Studio", Description = "Streaming and capture stack for clean game recording.", Benefit = "Winget installation keeps the capture stack tidy and easier to maintain.", WingetId = "OBSProject.OBSStudio" },
            new() { Id = "discord", Name = "Discord", Description = "Voice chat client used by most gaming setups.", Benefit = "Installing from Vortex keeps the setup flow predictable and easy to optimize afterwards.", WingetId = "Discord.Discord" },
            new() { Id = "steam", Name = "Steam", Description = "Primary PC game launcher and library manager.", Benefit = "Vortex can install Steam directly, then trim startup helpers from the optimizer tab.", WingetId = "Valve.Steam" },
            new() { Id = "epic", Name = "Epic Games Launcher", Description = "Epic launcher for Fortnite, Unreal Engine, and game libraries.", Benefit = "A clean package install is easier to manage and repair than web stubs.", WingetId = "EpicGames.EpicGamesLauncher" },
            new() { Id = "ea-app", Name = "EA App", Description = "EA launcher required by Battlefield, Apex, and EA Sports titles.", Benefit = "Vortex keeps the launcher install in the same game-readiness workflow.", WingetId = "ElectronicArts.EADesktop" },
            new() { Id = "ubisoft-connect", Name = "Ubisoft Connect", Description = "Ubisoft launcher for Siege, Assassin's Creed, and Far Cry.", Benefit = "Centralized install makes later launcher cleanup much easier.", WingetId = "Ubisoft.Connect" },
            new() { Id = "msi-afterburner", Name = "MSI Afterburner", Description = "GPU monitoring and tuning utility with RTSS support.", Benefit = "Installing from Vortex keeps monitoring tools close to the telemetry workflow.", WingetId = "Guru3D.Afterburner" },
            new() { Id = "ddu", Name = "Display Driver Uninstaller", Description = "Clean GPU driver removal utility for stubborn driver issues.", Benefit = "Useful for the driver reinstall workflow without hunting sketchy mirrors.", WingetId = "Wagnardsoft.DisplayDriverUninstaller" },
            new() { Id = "nvidia-app", Name = "NVIDIA App", Description = "Official NVIDIA driver and settings companion.", Benefit = "Use Vortex to install it, then apply profile cleanup from the GPU area.", WingetId = "Nvidia.NvidiaApp" },
            new() { Id = "amd-software", Name = "AMD Software", Description = "Official Radeon driver and tuning companion.", Benefit = "Keeps the GPU software install inside one clean maintenance flow.", WingetId = "AdvancedMicroDevices.AMDRadeonSoftware" },
            new() { Id = "latencymon", Name = "LatencyMon", Description = "DPC latency analyzer for audio dropouts and micro-stutter.", Benefit = "Pairs directly with Vortex telemetry for real validation.", WingetId = "Resplendence.LatencyMon" },
            new() { Id = "notepadpp", Name = "Notepad++", Description = "Lightweight editor for scripts, config files, and logs.", Benefit = "A direct package install is fast, small, and easier on startup clutter.", WingetId = "Notepad++.Notepad++" },
            new() { Id = "powertoys", Name = "PowerToys", Description = "Useful Microsoft power tools for window management, keyboard remaps, and quick utilities.", Benefit = "Vortex can install it directly without the usual Microsoft Store detour.", WingetId = "Microsoft.PowerToys" },
            new() { Id = "vcpp-x64", Name = "Visual C++ Redistributable x64", Description = "Required runtime for a large number of games, launchers, and utilities.", Benefit = "Installing the runtime from inside the app is a clean way to fix missing DLL problems.", WingetId = "Microsoft.VCRedist.2015+.x64" },
            new() { Id = "vcpp-x86", Name = "Visual C++ Redistributable x86", Description = "Needed by many older launchers, games, and 32-bit support tools.", Benefit = "A direct package request keeps the Windows base software stack complete without hunting installers manually.", WingetId = "Microsoft.VCRedist.2015+.x86" },
            new() { Id = "dotnet-desktop", Name = ".NET Desktop Runtime 8", Description = "Desktop runtime commonly required by monitoring tools, launchers, and repair utilities.", Benefit = "Installing it from Vortex helps prevent missing runtime errors on client systems.", WingetId = "Microsoft.DotNet.DesktopRuntime.8" },
            new() { Id = "dotnet-runtime", Name = ".NET Runtime 8", Description = "Core .NET runtime needed by many Windows utilities and support tools.", Benefit = "A clean runtime install from Vortex is faster than troubleshooting missing runtime prompts later.", WingetId = "Microsoft.DotNet.Runtime.8" },
            new() { Id = "directx-runtime", Name = "DirectX Runtime", Description = "Legacy DirectX support files often required by older games and launchers.", Benefit = "Installing runtimes from Vortex keeps the game stack cleaner and cuts down on missing DLL errors.", WingetId = "Microsoft.DirectX" },
            new() { Id = "webview2", Name = "Edge WebView2 Runtime", Description = "Embedded web runtime used by many modern Windows apps and installers.", Benefit = "A clean package install avoids broken embedded UI components across tools.", WingetId = "Microsoft.EdgeWebView2Runtime" },
            new() { Id = "xna-runtime", Name = "XNA Framework Redistributable", Description = "Older runtime still required by some legacy Windows games and launch helpers.", Benefit = "Vortex can install it directly so you do not need to hunt through old Microsoft download pages.", WingetId = "Microsoft.XNARedist" },
            new() { Id = "hwinfo", Name = "HWiNFO", Description = "Deeper hardware inspection and sensor logging.", Benefit = "Installing from inside the app is less bloated and cleaner for the PC than random download mirrors.", WingetId = "REALiX.HWiNFO" },
            new() { Id = "timer-resolution", Name = "Timer Resolution Service", Description = "Low-level timer-resolution helper for latency-sensitive testing sessions.", Benefit = "Installing from Vortex keeps the timer utility in the same tuning workflow instead of buried in random folders.", WingetId = "AlbertoMannelli.TimerResolution" }
        };
    }
}
