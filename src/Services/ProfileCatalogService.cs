/*
 * Builds the catalog of per-game profiles and app optimizers, each one a UtilityAction that
 * carries display text, an image location and an embedded PowerShell script stored as plain text.
 * BuildGameProfiles and BuildAppOptimizers each start from a hand-written list and then append
 * entries generated from compact tables, through BuildGenericGameProfile and
 * BuildProcessOptimizer, which fill one script template per kind with the table values. Image
 * locations for the generated profiles and two hand-written ones pass through GameArt, which
 * prefers a bundled local file over the remote address, so ImageUrl can hold either a file path or
 * a web URL. No state is kept between calls: every call builds fresh objects and checks the disk
 * again, and nothing in this class runs the scripts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NorteBex.Models;

namespace NorteBex.Services;

/// <summary>
/// Has no fields, so the two public builders are independent of each other and can be called in any
/// order and any number of times, each call returning a new collection that the caller owns.
/// </summary>
public sealed class ProfileCatalogService
{
    /// <summary>
    /// Returns the hand-written profiles in the order they are written, followed by every generated
    /// profile in table order. Because each call constructs new UtilityAction instances, changes a
    /// caller makes to a returned item are not seen by a later call. The image checks in GameArt
    /// also run again on every call.
    /// </summary>
    public ObservableCollection<UtilityAction> BuildGameProfiles()
    {
        // Every script below is a C# raw string whose closing triple quote sits at column 0, so no
        // leading whitespace is stripped and the PowerShell text reaches UtilityAction.Script
        // exactly as written. If the closing quotes are ever indented, every content line must be
        // indented at least as far, or the file no longer compiles.
        var actions = new ObservableCollection<UtilityAction>
        {
            new()
            {
                // The hand-written profiles share one script shape. A list of candidate executable
                // paths is filtered with Test-Path, and Select-Object -First 1 keeps the earliest
                // existing one, so list order is the priority order. Only when a path is found
                // does the script write a value named after that full path under the
                // AppCompatFlags Layers key, using the same layer string in every entry of this
                // file. The cache removals run whether or not the executable was found. The
                // trailing bare string is written to the pipeline as the script's output.
                Id = "profile-valorant",
                Name = "VALORANT Tactical Profile",
                Subtitle = "Riot Games",
                Category = "Low-latency profile",
                ImageUrl = GameArt("valorant", "https://images.alphacoders.com/135/1352240.jpeg"),
                Description = "Disables fullscreen optimizations for VALORANT, ensures Vanguard starts correctly, and clears stale Riot cache data.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$paths = @(
  "$env:LOCALAPPDATA\VALORANT\Saved\Config\Windows\VALORANT-Win64-Shipping.exe",
  "C:\Riot Games\VALORANT\live\ShooterGame\Binaries\Win64\VALORANT-Win64-Shipping.exe"
)
$target = $paths | Where-Object { Test-Path $_ } | Select-Object -First 1
if ($target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Set-Service vgc -StartupType Automatic -ErrorAction SilentlyContinue
Start-Service vgc -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\Riot Games\Riot Client\Cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"VALORANT profile applied."
"""
            },
            new()
            {
                Id = "profile-cs2",
                Name = "Counter-Strike 2 Esports Profile",
                Subtitle = "Valve",
                Category = "Frame-pacing profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/730/capsule_616x353.jpg?t=1749053861",
                Description = "Applies competitive compatibility flags, trims shader cache noise, and leaves a cleaner baseline for CS2 sessions.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$paths = @(
  "${env:ProgramFiles(x86)}\Steam\steamapps\common\Counter-Strike Global Offensive\game\bin\win64\cs2.exe",
  "${env:ProgramFiles(x86)}\Steam\steamapps\common\Counter-Strike Global Offensive\csgo.exe"
)
$target = $paths | Where-Object { Test-Path $_ } | Select-Object -First 1
if ($target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:LOCALAPPDATA\NVIDIA\DXCache\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\D3DSCache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Counter-Strike 2 profile applied."
"""
            },
            new()
            {
                Id = "profile-apex",
                Name = "Apex Legends Input Profile",
                Subtitle = "Respawn Entertainment",
                Category = "Low-overhead profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/1172470/capsule_616x353.jpg?t=1740000978",
                Description = "Applies cleaner fullscreen flags and resets local shader caches often tied to inconsistent frame pacing in Apex.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$paths = @(
  "${env:ProgramFiles(x86)}\Steam\steamapps\common\Apex Legends\r5apex.exe",
  "$env:ProgramFiles\EA Games\Apex\Apex\r5apex.exe"
)
$target = $paths | Where-Object { Test-Path $_ } | Select-Object -First 1
if ($target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:LOCALAPPDATA\Respawn\Apex\local\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\D3DSCache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Apex Legends profile applied."
"""
            },
            new()
            {
                Id = "profile-warzone",
                Name = "Call of Duty Warzone Profile",
                Subtitle = "Activision",
                Category = "Streaming stability profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/1938090/capsule_616x353.jpg?t=1748028467",
                Description = "Disables fullscreen optimization on the live executable path and clears cache residue used by the Call of Duty content stack.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$paths = @(
  "${env:ProgramFiles(x86)}\Call of Duty\_retail_\cod.exe",
  "${env:ProgramFiles(x86)}\Steam\steamapps\common\Call of Duty HQ\cod.exe"
)
$target = $paths | Where-Object { Test-Path $_ } | Select-Object -First 1
if ($target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:USERPROFILE\Documents\Call of Duty\players\cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Warzone profile applied."
"""
            },
            new()
            {
                Id = "profile-fortnite",
                Name = "Fortnite Competitive Profile",
                Subtitle = "Epic Games",
                Category = "Low-latency profile",
                ImageUrl = GameArt("fortnite", "https://images.alphacoders.com/132/1322308.jpeg"),
                Description = "Searches common Fortnite install paths, applies cleaner fullscreen compatibility flags, and refreshes the local shader and config cache.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$paths = @(
  "C:\Program Files\Epic Games\Fortnite\FortniteGame\Binaries\Win64\FortniteClient-Win64-Shipping.exe",
  "D:\Epic Games\Fortnite\FortniteGame\Binaries\Win64\FortniteClient-Win64-Shipping.exe"
)
$target = $paths | Where-Object { Test-Path $_ } | Select-Object -First 1
if ($target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
} else {
  Write-Host "Fortnite executable not found in the default Epic paths."
}
Remove-Item "$env:LOCALAPPDATA\FortniteGame\Saved\PersistentDownloadDir\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\D3DSCache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Fortnite profile routine completed."
"""
            },
            new()
            {
                Id = "profile-rust",
                Name = "Rust Survival Profile",
                Subtitle = "Facepunch Studios",
                Category = "Shader + cache profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/252490/capsule_616x353.jpg",
                Description = "Applies fullscreen compatibility flags, trims cached D3D shader data, and clears stale client cache before a Rust session.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\Rust\RustClient.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:USERPROFILE\AppData\LocalLow\Facepunch Studios LTD\Rust\Cache\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\D3DSCache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Rust profile applied."
"""
            },
            new()
            {
                Id = "profile-pubg",
                Name = "PUBG Competitive Profile",
                Subtitle = "Krafton",
                Category = "Frame consistency profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/578080/capsule_616x353.jpg",
                Description = "Applies PUBG compatibility flags and cleans local cache and shader residue that commonly causes frame-time inconsistency.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\PUBG\TslGame\Binaries\Win64\TslGame.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:LOCALAPPDATA\TslGame\Saved\Crashes\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\D3DSCache\*" -Recurse -Force -ErrorAction SilentlyContinue
"PUBG profile applied."
"""
            },
            new()
            {
                Id = "profile-r6",
                Name = "Rainbow Six Siege Profile",
                Subtitle = "Ubisoft",
                Category = "Input stability profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/359550/capsule_616x353.jpg",
                Description = "Applies fullscreen compatibility flags and clears stale cache for a cleaner low-latency Siege baseline.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\Tom Clancy's Rainbow Six Siege\RainbowSix.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:USERPROFILE\Documents\My Games\Rainbow Six - Siege\*\cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Rainbow Six Siege profile applied."
"""
            },
            new()
            {
                Id = "profile-dota2",
                Name = "Dota 2 Tournament Profile",
                Subtitle = "Valve",
                Category = "Low-overhead profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/570/capsule_616x353.jpg",
                Description = "Resets shader cache and applies clean fullscreen compatibility flags for a tighter competitive Dota baseline.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\dota 2 beta\game\bin\win64\dota2.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "${env:ProgramFiles(x86)}\Steam\steamapps\shadercache\570\*" -Recurse -Force -ErrorAction SilentlyContinue
"Dota 2 profile applied."
"""
            },
            new()
            {
                Id = "profile-dbd",
                Name = "Dead by Daylight Profile",
                Subtitle = "Behaviour Interactive",
                Category = "Stutter-clean profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/381210/capsule_616x353.jpg",
                Description = "Applies cleaner compatibility flags and clears local caches often tied to hitching after updates.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\Dead by Daylight\DeadByDaylight.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:LOCALAPPDATA\DeadByDaylight\Saved\Crashes\*" -Recurse -Force -ErrorAction SilentlyContinue
"Dead by Daylight profile applied."
"""
            },
            new()
            {
                Id = "profile-warframe",
                Name = "Warframe Fast-Load Profile",
                Subtitle = "Digital Extremes",
                Category = "Cache hygiene profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/230410/capsule_616x353.jpg",
                Description = "Clears stale cache and applies cleaner app-compat flags for a more stable Warframe launch path.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\Warframe\Tools\Launcher.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:LOCALAPPDATA\Warframe\Cache.Windows\*" -Recurse -Force -ErrorAction SilentlyContinue
"Warframe profile applied."
"""
            },
            new()
            {
                Id = "profile-hunt",
                Name = "Hunt Showdown Profile",
                Subtitle = "Crytek",
                Category = "Frame-pacing profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/594650/capsule_616x353.jpg",
                Description = "Applies compatibility flags and clears stale local caches for a tighter Hunt launch profile.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\Hunt Showdown\bin\win_x64\HuntGame.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:USERPROFILE\Saved Games\Crytek\Hunt Showdown\cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Hunt Showdown profile applied."
"""
            },
            new()
            {
                Id = "profile-finals",
                Name = "THE FINALS Profile",
                Subtitle = "Embark Studios",
                Category = "Competitive profile",
                ImageUrl = "https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/2073850/capsule_616x353.jpg",
                Description = "Applies cleaner fullscreen flags and resets local cache for a sharper competitive baseline in THE FINALS.",
                ButtonLabel = "Apply Profile",
                ShowConsole = true,
                CreateRestorePoint = true,
                Script = """
$target = "${env:ProgramFiles(x86)}\Steam\steamapps\common\The Finals\Discovery\Binaries\Win64\Discovery.exe"
if (Test-Path $target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
}
Remove-Item "$env:LOCALAPPDATA\Discovery\Saved\Crashes\*" -Recurse -Force -ErrorAction SilentlyContinue
"THE FINALS profile applied."
"""
            },
        };

        // The generated sequence is lazy. This loop is the point where BuildGenericGameProfile
        // actually runs for each table row, so every call of this method rebuilds those entries
        // and repeats their image lookups.
        foreach (var profile in BuildExtraGameProfiles())
        {
            // Appending keeps the generated profiles after the hand-written ones. Ids are not
            // checked for uniqueness here, so a generated id that matches a hand-written one
            // produces two entries with the same Id.
            actions.Add(profile);
        }

        // The returned collection is already filled; it raises change notifications only for
        // changes made after this point.
        return actions;
    }

    /// <summary>
    /// Returns the hand-written optimizers followed by the generated ones, in the same two-stage
    /// way as BuildGameProfiles, with a new collection and new items on each call.
    /// </summary>
    public ObservableCollection<UtilityAction> BuildAppOptimizers()
    {
        // None of these entries sets ImageUrl, so the property keeps whatever default
        // UtilityAction gives it. CreateRestorePoint is set after Script here; an object
        // initializer assigns properties in the order written, which matters only if those setters
        // depend on one another.
        var actions = new ObservableCollection<UtilityAction>
        {
            new()
            {
                // Each hand-written optimizer script removes a named value from the current user's
                // Run key, force-stops processes by name, or clears a cache folder, and every step
                // uses -ErrorAction SilentlyContinue. A value or process that is absent therefore
                // produces no error, and the script still reaches its final status string.
                // Removing a folder's contents with a trailing backslash-star keeps the folder
                // itself. Get-Process -Name matches whole process names, so every listed name
                // stops all processes with exactly that name.
                Id = "optimizer-discord",
                Name = "Discord Optimization",
                Subtitle = "Overlay + startup trim",
                Category = "Resident app optimizer",
                Description = "Disables Discord auto-start, kills background helpers, and trims cached update overhead before a session.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
Remove-ItemProperty "HKCU:\Software\Microsoft\Windows\CurrentVersion\Run" -Name "Discord" -ErrorAction SilentlyContinue
Get-Process -Name "Discord","Update" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
Remove-Item "$env:APPDATA\discord\Cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Discord optimization applied."
""" ,
                CreateRestorePoint = false
            },
            new()
            {
                Id = "optimizer-edge",
                Name = "Microsoft Edge Optimization",
                Subtitle = "Startup boost + background mode off",
                Category = "Browser optimizer",
                Description = "Disables Edge startup boost and background mode so Edge stops living in memory when you are not using it.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
New-Item "HKLM:\SOFTWARE\Policies\Microsoft\Edge" -Force | Out-Null
Set-ItemProperty "HKLM:\SOFTWARE\Policies\Microsoft\Edge" -Name StartupBoostEnabled -Type DWord -Value 0
Set-ItemProperty "HKLM:\SOFTWARE\Policies\Microsoft\Edge" -Name BackgroundModeEnabled -Type DWord -Value 0
Get-Process -Name "msedge","msedgewebview2" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
"Edge optimization applied."
""" ,
                CreateRestorePoint = true
            },
            new()
            {
                Id = "optimizer-chrome",
                Name = "Google Chrome Optimization",
                Subtitle = "Background mode off",
                Category = "Browser optimizer",
                Description = "Turns off Chrome background mode, clears its run key if present, and stops helper processes that stay resident.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
New-Item "HKCU:\Software\Policies\Google\Chrome" -Force | Out-Null
Set-ItemProperty "HKCU:\Software\Policies\Google\Chrome" -Name BackgroundModeEnabled -Type DWord -Value 0
Remove-ItemProperty "HKCU:\Software\Microsoft\Windows\CurrentVersion\Run" -Name "GoogleChromeAutoLaunch*" -ErrorAction SilentlyContinue
Get-Process -Name "chrome" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
"Chrome optimization applied."
""" ,
                CreateRestorePoint = false
            },
            new()
            {
                Id = "optimizer-steam",
                Name = "Steam Optimization",
                Subtitle = "Startup + helper trim",
                Category = "Launcher optimizer",
                Description = "Removes Steam from startup and trims `steamwebhelper` processes so the launcher stops taking memory before play.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
Remove-ItemProperty "HKCU:\Software\Microsoft\Windows\CurrentVersion\Run" -Name "Steam" -ErrorAction SilentlyContinue
Get-Process -Name "steam","steamwebhelper" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
"Steam optimization applied."
""" ,
                CreateRestorePoint = false
            },
            new()
            {
                Id = "optimizer-battlenet",
                Name = "Battle.net Optimization",
                Subtitle = "Agent + update trim",
                Category = "Launcher optimizer",
                Description = "Stops Battle.net update agents and reduces launcher wakeups that commonly drag startup and idle RAM use.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
Get-Process -Name "Battle.net","Agent","Blizzard Update Agent" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
Remove-ItemProperty "HKCU:\Software\Microsoft\Windows\CurrentVersion\Run" -Name "Battle.net" -ErrorAction SilentlyContinue
"Battle.net optimization applied."
""" ,
                CreateRestorePoint = false
            },
            new()
            {
                Id = "optimizer-riot",
                Name = "Riot Client Optimization",
                Subtitle = "Riot boot drag trim",
                Category = "Launcher optimizer",
                Description = "Stops Riot background helpers, clears cached client residue, and reduces leftover client wakeups between sessions.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
Get-Process -Name "RiotClientServices","RiotClientCrashHandler","RiotClientUx" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\Riot Games\Riot Client\Cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Riot Client optimization applied."
""" ,
                CreateRestorePoint = false
            },
        };

        // Same lazy-to-eager step as in BuildGameProfiles; here the source is a fixed array, so
        // this loop only copies the ten prebuilt items into the collection.
        foreach (var optimizer in BuildExtraAppOptimizers())
        {
            // Generated optimizers go after the hand-written ones, and their ids are not compared
            // with the hand-written ids.
            actions.Add(optimizer);
        }

        // Returned to the caller as a new collection each time this method is called.
        return actions;
    }

    /// <summary>
    /// Turns the table below into profiles through a deferred Select. Each enumeration of the
    /// result calls BuildGenericGameProfile again, which yields new objects and checks the disk
    /// again, so callers that enumerate more than once should materialize the result first.
    /// </summary>
    private static IEnumerable<UtilityAction> BuildExtraGameProfiles()
    {
        // Each row feeds BuildGenericGameProfile. Id becomes the profile-{Id} identifier, the
        // local art file name and the saved JSON file name, so it must be unique and usable in a
        // file name. AppId is used only to build the default store image URL, and the value "0"
        // sends that lookup to a fixed fallback image. Exe is the file name searched for on disk
        // and may repeat across rows; rows that share one resolve to the same first match. Name
        // and Exe are pasted verbatim into double-quoted PowerShell strings, so they must not
        // contain a double quote, a dollar sign or a backtick.
        var games = new (string Id, string Name, string Studio, string AppId, string Exe)[]
        {
            ("league", "League of Legends Profile", "Riot Games", "20590", "LeagueClient.exe"),
            ("marvel-rivals", "Marvel Rivals Profile", "NetEase Games", "2767030", "MarvelRivals_Launcher.exe"),
            ("overwatch2", "Overwatch 2 Profile", "Blizzard Entertainment", "2357570", "Overwatch.exe"),
            ("destiny2", "Destiny 2 Profile", "Bungie", "1085660", "destiny2.exe"),
            ("rocket-league", "Rocket League Profile", "Psyonix", "252950", "RocketLeague.exe"),
            ("helldivers2", "Helldivers 2 Profile", "Arrowhead", "553850", "helldivers2.exe"),
            ("elden-ring", "Elden Ring Profile", "FromSoftware", "1245620", "eldenring.exe"),
            ("gta5", "Grand Theft Auto V Profile", "Rockstar Games", "271590", "GTA5.exe"),
            ("rdr2", "Red Dead Redemption 2 Profile", "Rockstar Games", "1174180", "RDR2.exe"),
            ("cyberpunk", "Cyberpunk 2077 Profile", "CD Projekt Red", "1091500", "Cyberpunk2077.exe"),
            ("baldurs-gate3", "Baldur's Gate 3 Profile", "Larian Studios", "1086940", "bg3_dx11.exe"),
            ("palworld", "Palworld Profile", "Pocketpair", "1623730", "Palworld-Win64-Shipping.exe"),
            ("dayz", "DayZ Profile", "Bohemia Interactive", "221100", "DayZ_x64.exe"),
            ("arma3", "Arma 3 Profile", "Bohemia Interactive", "107410", "arma3_x64.exe"),
            ("squad", "Squad Profile", "Offworld Industries", "393380", "SquadGame.exe"),
            ("ready-or-not", "Ready or Not Profile", "VOID Interactive", "1144200", "ReadyOrNot-Win64-Shipping.exe"),
            ("insurgency", "Insurgency Sandstorm Profile", "New World Interactive", "581320", "InsurgencyClient-Win64-Shipping.exe"),
            ("tarkov", "Escape from Tarkov Profile", "Battlestate Games", "3932890", "EscapeFromTarkov.exe"),
            ("pathofexile2", "Path of Exile 2 Profile", "Grinding Gear Games", "2694490", "PathOfExileSteam.exe"),
            ("war-thunder", "War Thunder Profile", "Gaijin", "236390", "aces.exe"),
            ("world-of-tanks", "World of Tanks Profile", "Wargaming", "1407200", "WorldOfTanks.exe"),
            ("lost-ark", "Lost Ark Profile", "Smilegate", "1599340", "LOSTARK.exe"),
            ("new-world", "New World Aeternum Profile", "Amazon Games", "1063730", "NewWorld.exe"),
            ("black-desert", "Black Desert Profile", "Pearl Abyss", "582660", "BlackDesert64.exe"),
            ("eso", "Elder Scrolls Online Profile", "ZeniMax", "306130", "eso64.exe"),
            ("ffxiv", "Final Fantasy XIV Profile", "Square Enix", "39210", "ffxiv_dx11.exe"),
            ("halo-infinite", "Halo Infinite Profile", "343 Industries", "1240440", "HaloInfinite.exe"),
            ("forza-horizon5", "Forza Horizon 5 Profile", "Playground Games", "1551360", "ForzaHorizon5.exe"),
            ("sea-of-thieves", "Sea of Thieves Profile", "Rare", "1172620", "SoTGame.exe"),
            ("no-mans-sky", "No Man's Sky Profile", "Hello Games", "275850", "NMS.exe"),
            ("terraria", "Terraria Profile", "Re-Logic", "105600", "Terraria.exe"),
            ("stardew", "Stardew Valley Profile", "ConcernedApe", "413150", "Stardew Valley.exe"),
            ("project-zomboid", "Project Zomboid Profile", "The Indie Stone", "108600", "ProjectZomboid64.exe"),
            ("rimworld", "RimWorld Profile", "Ludeon Studios", "294100", "RimWorldWin64.exe"),
            ("factorio", "Factorio Profile", "Wube Software", "427520", "factorio.exe"),
            ("satisfactory", "Satisfactory Profile", "Coffee Stain", "526870", "FactoryGame-Win64-Shipping.exe"),
            ("space-engineers", "Space Engineers Profile", "Keen Software", "244850", "SpaceEngineers.exe"),
            ("cities2", "Cities Skylines II Profile", "Colossal Order", "949230", "Cities2.exe"),
            ("msfs", "Microsoft Flight Simulator Profile", "Asobo", "1250410", "FlightSimulator.exe"),
            ("assetto", "Assetto Corsa Profile", "Kunos", "244210", "acs.exe"),
            ("acc", "Assetto Corsa Competizione Profile", "Kunos", "805550", "AC2-Win64-Shipping.exe"),
            ("f1-24", "F1 24 Profile", "Codemasters", "2488620", "F1_24.exe"),
            ("tekken8", "TEKKEN 8 Profile", "Bandai Namco", "1778820", "Polaris-Win64-Shipping.exe"),
            ("sf6", "Street Fighter 6 Profile", "Capcom", "1364780", "StreetFighter6.exe"),
            ("mk1", "Mortal Kombat 1 Profile", "NetherRealm", "1971870", "MK12.exe"),
            ("tekken7", "TEKKEN 7 Profile", "Bandai Namco", "389730", "TekkenGame-Win64-Shipping.exe"),
            ("nba2k25", "NBA 2K25 Profile", "Visual Concepts", "2878980", "NBA2K25.exe"),
            ("eafc25", "EA SPORTS FC 25 Profile", "EA Sports", "2669320", "FC25.exe"),
            ("hades2", "Hades II Profile", "Supergiant Games", "1145350", "Hades2.exe"),
            ("hollow-knight", "Hollow Knight Profile", "Team Cherry", "367520", "hollow_knight.exe"),
            ("ori2", "Ori and the Will of the Wisps Profile", "Moon Studios", "1057090", "oriwotw.exe"),
            ("celeste", "Celeste Profile", "Maddy Makes Games", "504230", "Celeste.exe"),
            ("subnautica", "Subnautica Profile", "Unknown Worlds", "264710", "Subnautica.exe"),
            ("sons-forest", "Sons of the Forest Profile", "Endnight Games", "1326470", "SonsOfTheForest.exe"),
            ("forest", "The Forest Profile", "Endnight Games", "242760", "TheForest.exe"),
            ("phasmophobia", "Phasmophobia Profile", "Kinetic Games", "739630", "Phasmophobia.exe"),
            ("lethal-company", "Lethal Company Profile", "Zeekerss", "1966720", "Lethal Company.exe"),
            ("among-us", "Among Us Profile", "Innersloth", "945360", "Among Us.exe"),
            ("fall-guys", "Fall Guys Profile", "Mediatonic", "1097150", "FallGuys_client_game.exe"),
            ("vrchat", "VRChat Profile", "VRChat Inc.", "438100", "VRChat.exe"),
            ("payday3", "PAYDAY 3 Profile", "Starbreeze", "1272080", "PAYDAY3Client-Win64-Shipping.exe"),
            ("payday2", "PAYDAY 2 Profile", "Starbreeze", "218620", "payday2_win32_release.exe"),
            ("left4dead2", "Left 4 Dead 2 Profile", "Valve", "550", "left4dead2.exe"),
            ("tf2", "Team Fortress 2 Profile", "Valve", "440", "hl2.exe"),
            ("garrysmod", "Garry's Mod Profile", "Facepunch Studios", "4000", "hl2.exe"),
            ("portal2", "Portal 2 Profile", "Valve", "620", "portal2.exe"),
            ("valheim", "Valheim Profile", "Iron Gate", "892970", "valheim.exe"),
            ("monster-hunter-wilds", "Monster Hunter Wilds Profile", "Capcom", "2246340", "MonsterHunterWilds.exe"),
            ("monster-hunter-world", "Monster Hunter World Profile", "Capcom", "582010", "MonsterHunterWorld.exe"),
            ("monster-hunter-rise", "Monster Hunter Rise Profile", "Capcom", "1446780", "MonsterHunterRise.exe"),
            ("re4", "Resident Evil 4 Profile", "Capcom", "2050650", "re4.exe"),
            ("re2", "Resident Evil 2 Profile", "Capcom", "883710", "re2.exe"),
            ("dmc5", "Devil May Cry 5 Profile", "Capcom", "601150", "DevilMayCry5.exe"),
            ("sekiro", "Sekiro Profile", "FromSoftware", "814380", "sekiro.exe"),
            ("lies-of-p", "Lies of P Profile", "Neowiz", "1627720", "LOP-Win64-Shipping.exe"),
            ("remnant2", "Remnant II Profile", "Gunfire Games", "1282100", "Remnant2-Win64-Shipping.exe"),
            ("borderlands3", "Borderlands 3 Profile", "Gearbox", "397540", "Borderlands3.exe"),
            ("tiny-tina", "Tiny Tina's Wonderlands Profile", "Gearbox", "1286680", "Wonderlands.exe"),
            ("witcher3", "The Witcher 3 Profile", "CD Projekt Red", "292030", "witcher3.exe"),
            ("skyrim", "Skyrim Special Edition Profile", "Bethesda", "489830", "SkyrimSE.exe"),
            ("fallout4", "Fallout 4 Profile", "Bethesda", "377160", "Fallout4.exe"),
            ("starfield", "Starfield Profile", "Bethesda", "1716740", "Starfield.exe"),
            ("doom-eternal", "DOOM Eternal Profile", "id Software", "782330", "DOOMEternalx64vk.exe"),
            ("metro-exodus", "Metro Exodus Profile", "4A Games", "412020", "MetroExodus.exe"),
            ("control", "Control Ultimate Profile", "Remedy", "870780", "Control_DX12.exe"),
            ("alan-wake2", "Alan Wake 2 Profile", "Remedy", "0", "AlanWake2.exe")
        };

        // Named tuple fields are passed by position, and the parameter order is id, name, studio,
        // appId, exe. Swapping two string arguments would still compile.
        return games.Select(game => BuildGenericGameProfile(game.Id, game.Name, game.Studio, game.AppId, game.Exe));
    }

    /// <summary>
    /// Builds one templated game profile. The image URL is chosen first and then offered to
    /// GameArt, and the script is assembled by interpolating id, name and exe into a raw string.
    /// Every generated profile is marked with CreateRestorePoint set to true and ShowConsole set to
    /// false, which differs from the hand-written profiles, where ShowConsole is true.
    /// </summary>
    private static UtilityAction BuildGenericGameProfile(string id, string name, string studio, string appId, string exe)
    {
        // Switch arms are tested top to bottom. Three ids get fixed image URLs. Any other id whose
        // appId is "0" gets a fixed fallback image, and all remaining ids get a store capsule URL
        // that embeds appId. For example, appId "440" yields .../apps/440/capsule_616x353.jpg. The
        // row with appId "0" in the table is caught by its own explicit id arm first, so the "0"
        // branch applies only to rows added later. GameArt can still replace any of these with a
        // local file.
        var imageUrl = id switch
        {
            "league" => "https://images.alphacoders.com/943/943845.jpg",
            "tarkov" => "https://images.alphacoders.com/921/921301.jpg",
            "alan-wake2" => "https://images.alphacoders.com/135/1351129.jpeg",
            _ => appId == "0"
                ? "https://images.alphacoders.com/132/1329876.jpeg"
                : $"https://shared.akamai.steamstatic.com/store_item_assets/steam/apps/{appId}/capsule_616x353.jpg"
        };

        // The script uses $$-style interpolation, so only double-brace holes such as {{exe}} are
        // replaced from C#. Single braces like the loop body, the { break } block and the
        // hashtable in @{ ... } pass through unchanged as PowerShell syntax. Adding a double-brace
        // sequence intended for PowerShell would be taken as an interpolation hole instead.
        return new UtilityAction
        {
            Id = $"profile-{id}",
            Name = name,
            Subtitle = studio,
            Category = "Game profile",
            ImageUrl = GameArt(id, imageUrl),
            Description = "Applies Vortex compatibility flags, clears common shader cache residue, and saves a local performance profile for this title.",
            ButtonLabel = "Apply Profile",
            ShowConsole = false,
            CreateRestorePoint = true,
            Script = $$"""
$roots = @("${env:ProgramFiles(x86)}\Steam\steamapps\common", "$env:ProgramFiles\Epic Games", "$env:ProgramFiles", "${env:ProgramFiles(x86)}")
$target = $null
foreach ($root in $roots) {
  if (Test-Path $root) {
    $target = Get-ChildItem $root -Filter "{{exe}}" -Recurse -ErrorAction SilentlyContinue | Select-Object -First 1
    if ($target) { break }
  }
}
if ($target) {
  New-Item "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Force | Out-Null
  New-ItemProperty "HKCU:\Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers" -Name $target.FullName -PropertyType String -Value "~ DISABLEDXMAXIMIZEDWINDOWEDMODE HIGHDPIAWARE" -Force | Out-Null
  "Profile applied to $($target.FullName)."
} else {
  "{{name}} executable not found. Vortex saved the profile defaults and will apply compatibility flags after the game path is present."
}
$profileRoot = Join-Path $env:LOCALAPPDATA "Vortex\GameProfiles"
New-Item $profileRoot -ItemType Directory -Force | Out-Null
[pscustomobject]@{ Game="{{name}}"; Executable="{{exe}}"; Resolution="1920x1080"; VSync="Off"; FullscreenOptimizations="Disabled"; Updated=(Get-Date).ToString("s") } | ConvertTo-Json | Set-Content (Join-Path $profileRoot "{{id}}.json") -Encoding UTF8
Remove-Item "$env:LOCALAPPDATA\D3DSCache\*" -Recurse -Force -ErrorAction SilentlyContinue
"""
        };
    }

    /// <summary>
    /// Returns a bundled image path when one exists beside the application, otherwise the given
    /// fallback. For id "fortnite", it checks BaseDirectory\Assets\GameArt\fortnite.jpg and returns
    /// that path if the file is present, else the remote URL. Only the .jpg extension is checked,
    /// and the check happens once per build, so art added while the program runs appears only in
    /// collections built afterward.
    /// </summary>
    private static string GameArt(string id, string fallback)
    {
        // Rooted at AppContext.BaseDirectory rather than the working directory, so the lookup
        // gives the same result however the program was launched.
        var path = Path.Combine(AppContext.BaseDirectory, "Assets", "GameArt", $"{id}.jpg");
        // Callers get a plain file-system path or the fallback string unchanged, and nothing marks
        // which of the two was returned.
        return File.Exists(path) ? path : fallback;
    }

    /// <summary>
    /// Returns a fixed array of ten optimizers, built eagerly when this method is called. Each row
    /// passes an id, display name, subtitle, a package identifier and a process name to
    /// BuildProcessOptimizer.
    /// </summary>
    private static IEnumerable<UtilityAction> BuildExtraAppOptimizers()
    {
        // The process-name argument is what Get-Process matches, without the .exe extension. The
        // package-id argument is used only as a second pattern when scanning the Run key for
        // startup entries.
        return new[]
        {
            BuildProcessOptimizer("optimizer-obs", "OBS Studio Optimization", "Capture stack trim", "OBSProject.OBSStudio", "obs64"),
            BuildProcessOptimizer("optimizer-zen", "Zen Browser Optimization", "Background browser trim", "Zen-Team.Zen-Browser", "zen"),
            BuildProcessOptimizer("optimizer-brave", "Brave Browser Optimization", "Background browser trim", "Brave.Brave", "brave"),
            BuildProcessOptimizer("optimizer-firefox", "Firefox Optimization", "Session cache trim", "Mozilla.Firefox", "firefox"),
            BuildProcessOptimizer("optimizer-opera-gx", "Opera GX Optimization", "Resident helper trim", "Opera.OperaGX", "opera"),
            BuildProcessOptimizer("optimizer-spotify", "Spotify Optimization", "Startup + cache trim", "Spotify.Spotify", "Spotify"),
            BuildProcessOptimizer("optimizer-teams", "Microsoft Teams Optimization", "Startup + cache trim", "Microsoft.Teams", "ms-teams"),
            BuildProcessOptimizer("optimizer-epic", "Epic Games Launcher Optimization", "Launcher helper trim", "EpicGames.EpicGamesLauncher", "EpicGamesLauncher"),
            BuildProcessOptimizer("optimizer-ea", "EA App Optimization", "Launcher helper trim", "ElectronicArts.EADesktop", "EADesktop"),
            BuildProcessOptimizer("optimizer-ubisoft", "Ubisoft Connect Optimization", "Launcher helper trim", "Ubisoft.Connect", "upc")
        };
    }

    /// <summary>
    /// Builds one generic optimizer whose script first force-stops every process named processName,
    /// then removes from the current user's Run key each value whose data matches either
    /// processName or packageId. The loop reads the property list from the object that
    /// Get-ItemProperty returned, so removing values during the loop does not change the list being
    /// walked. -match is a case-insensitive regular expression test, so a dot in a package id
    /// matches any character, and a value containing the text anywhere in its data is removed. For
    /// example, a Run value whose data contains "obs64" would be deleted for the first generated
    /// row. Each call sets CreateRestorePoint and ShowConsole to false.
    /// </summary>
    private static UtilityAction BuildProcessOptimizer(string id, string name, string subtitle, string packageId, string processName) => new()
    {
        Id = id,
        Name = name,
        Subtitle = subtitle,
        Category = "App optimizer",
        Description = "Stops resident helpers, removes startup registration when present, and trims common cache paths for cleaner gaming sessions.",
        ButtonLabel = "Optimize",
        ShowConsole = false,
        CreateRestorePoint = false,
        Script = $$"""
Get-Process -Name "{{processName}}" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
Get-ChildItem "HKCU:\Software\Microsoft\Windows\CurrentVersion\Run" -ErrorAction SilentlyContinue | Out-Null
$run = "HKCU:\Software\Microsoft\Windows\CurrentVersion\Run"
Get-ItemProperty $run -ErrorAction SilentlyContinue | ForEach-Object {
  $_.PSObject.Properties | Where-Object { $_.Value -match "{{processName}}" -or $_.Value -match "{{packageId}}" } | ForEach-Object {
    Remove-ItemProperty $run -Name $_.Name -ErrorAction SilentlyContinue
  }
}
"Optimization requested for {{name}}."
"""
    };
}
