/*
 * Builds the fixed catalog of one-click utility actions. Each UtilityAction carries an Id, display
 * text, a button label and a PowerShell script, plus a CreateRestorePoint flag and, on some
 * entries, ShowConsole. The class holds no state, and how a script is run or what the flags
 * trigger is left to the code that consumes the collection. Most scripts end by emitting a
 * one-line message on success and use throw to stop with a readable reason when a file, adapter or
 * route is missing.
 */
using System.Collections.ObjectModel;
using System.IO;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class UtilityCatalogService
{
    /// <summary>
    /// Creates a new collection of new items on each call, so changes a caller makes to one
    /// result's items do not reach another result. The order is fixed: malware scans, network
    /// actions, process trimming, packaged batch runs, DNS, power plan, cache cleanup, launchers
    /// for tools under the user's Documents folder, built-in Windows consoles, and finally
    /// launchers for batch panels and GPU tools.
    /// </summary>
    public ObservableCollection<UtilityAction> BuildUtilities()
    {
        // The scripts are raw string literals, so PowerShell quotes, backslashes and backtick
        // escapes are written as-is. The closing quotes sit at column zero, so no indentation is
        // stripped, and lines written with leading spaces keep them. The two entries using $$
        // interpolate only through double braces, which puts
        // PowerPlanScriptFactory.CreateActivateScript() output first and leaves single PowerShell
        // braces literal.
        return new ObservableCollection<UtilityAction>
        {
            new()
            {
                Id = "defender-quick-scan",
                Name = "Quick Virus Scan",
                Description = "Runs a real Microsoft Defender quick scan without leaving the app shell.",
                ButtonLabel = "Scan",
                Script = "Start-MpScan -ScanType QuickScan; \"Microsoft Defender quick scan started.\"",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "defender-full-scan",
                Name = "Full Malware Scan",
                Description = "Starts a deeper Microsoft Defender full scan for client delivery checks and post-tune hygiene.",
                ButtonLabel = "Full Scan",
                Script = "Start-MpScan -ScanType FullScan; \"Microsoft Defender full scan started.\"",
                ShowConsole = true,
                CreateRestorePoint = false
            },
            new()
            {
                Id = "network-optimizer",
                Name = "Network Optimizer",
                Description = "Flushes DNS, disables TCP heuristics, keeps autotuning on normal, and verifies the active adapter stays routed.",
                ButtonLabel = "Optimize",
                ShowConsole = true,
                Script = """
ipconfig /flushdns | Out-Null
netsh interface tcp set heuristics disabled | Out-Null
netsh interface tcp set global autotuninglevel=normal | Out-Null
netsh interface tcp set global ecncapability=disabled | Out-Null
$adapters = @(Get-NetAdapter -ErrorAction SilentlyContinue | Where-Object { $_.Status -eq "Up" -and $_.HardwareInterface -eq $true })
if ($adapters.Count -eq 0) {
  throw "No active hardware network adapter was found. No adapter settings were changed."
}
$route = Get-NetRoute -DestinationPrefix "0.0.0.0/0" -ErrorAction SilentlyContinue | Where-Object { $_.InterfaceIndex -in $adapters.ifIndex } | Select-Object -First 1
if (-not $route) {
  throw "Active adapter found, but no default route is present. Vortex stopped before changing DNS."
}
"Network optimizer applied. Adapter and default route verified."
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "network-health-check",
                Name = "Network Safety Check",
                Description = "Checks active adapters, default route, DNS server source, and TCP autotuning without changing anything.",
                ButtonLabel = "Check",
                Script = """
$adapters = @(Get-NetAdapter -ErrorAction SilentlyContinue | Where-Object { $_.Status -eq "Up" -and $_.HardwareInterface -eq $true })
$route = Get-NetRoute -DestinationPrefix "0.0.0.0/0" -ErrorAction SilentlyContinue | Where-Object { $_.InterfaceIndex -in $adapters.ifIndex } | Select-Object -First 1
$dns = Get-DnsClientServerAddress -AddressFamily IPv4 -ErrorAction SilentlyContinue | Where-Object { $_.InterfaceIndex -in $adapters.ifIndex } | Select-Object -First 3
$tcp = netsh interface tcp show global
[pscustomobject]@{
  ActiveHardwareAdapters = $adapters.Count
  HasDefaultRoute = [bool]$route
  DnsAdapters = ($dns | ForEach-Object { "$($_.InterfaceAlias): $($_.ServerAddresses -join ',')" }) -join " | "
  TcpAutoTuningNormal = (($tcp | Out-String) -match "Receive Window Auto-Tuning Level.*normal")
} | Format-List | Out-String
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "game-mode-plus",
                Name = "Game Mode+",
                Description = "Kills Chrome, Discord, and Steam Web Helper to claw back RAM before a session.",
                ButtonLabel = "Free RAM",
                Script = """
    Get-Process -Name "chrome","discord","steamwebhelper" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
    "Game Mode+ trimmed browser and overlay helper processes."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "process-reducer",
                Name = "Process Reducer",
                Description = "Stops common launchers, overlays, widgets, update helpers, and browser background processes while leaving core Windows services intact.",
                ButtonLabel = "Reduce",
                Script = """
$targets = @(
  "chrome","msedge","firefox","brave","zen","opera","operagx",
  "discord","steamwebhelper","epicwebhelper","battle.net","EADesktop","RiotClientServices",
  "Spotify","Teams","OneDrive","PhoneExperienceHost","YourPhone","Widgets","WidgetService",
  "GameBar","GameBarFTServer","XboxPcApp","SearchHost","AdobeCollabSync","CCXProcess",
  "GoogleCrashHandler","GoogleCrashHandler64","msedgewebview2"
)
$closed = 0
foreach ($name in $targets) {
  $items = Get-Process -Name $name -ErrorAction SilentlyContinue
  foreach ($process in $items) {
    try {
      Stop-Process -Id $process.Id -Force -ErrorAction Stop
      $closed++
    } catch {
    }
  }
}

$startupNames = @("OneDrive","Microsoft Teams","Discord","Steam","EpicGamesLauncher","Battle.net","Spotify")
foreach ($runPath in @("HKCU:\Software\Microsoft\Windows\CurrentVersion\Run","HKLM:\Software\Microsoft\Windows\CurrentVersion\Run")) {
  foreach ($startupName in $startupNames) {
    Remove-ItemProperty -Path $runPath -Name $startupName -ErrorAction SilentlyContinue
  }
}

"Process Reducer completed. Closed $closed helper processes and trimmed common launcher autoruns."
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "windows-ascension",
                Name = "Windows Ascension",
                Description = "Launches a stronger visible PowerShell pass for high power, browser/helper cleanup, and session-focused latency trimming.",
                ButtonLabel = "Ascend",
                ShowConsole = true,
                Script = $$"""
{{PowerPlanScriptFactory.CreateActivateScript()}}
    Get-Process -Name "chrome","discord","steamwebhelper","msedge","battle.net" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
    ipconfig /flushdns | Out-Null
    netsh interface tcp set heuristics disabled | Out-Null
    "Windows Ascension sequence applied for this session."
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "zero-delay-pack",
                Name = "0Delay",
                Description = "Launches the packaged 0Delay latency batch from the Vortex toolkit.",
                ButtonLabel = "Run",
                ShowConsole = true,
                Script = """
$packaged = Join-Path $PSScriptRoot "Tools\0Delay.bat"
$fallback = "$env:USERPROFILE\Documents\0Delay.bat"
$path = if (Test-Path $packaged) { $packaged } elseif (Test-Path $fallback) { $fallback } else { throw "0Delay.bat was not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`"" -Wait
"0Delay sequence completed."
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "keyboard-mouse-pack",
                Name = "Keyboard + Mouse",
                Description = "Launches the packaged keyboard and mouse tuning batch from the Vortex toolkit.",
                ButtonLabel = "Run",
                ShowConsole = true,
                Script = """
$packaged = Join-Path $PSScriptRoot "Tools\Kb+Mouse.bat"
$fallback = "$env:USERPROFILE\Documents\Kb+Mouse.bat"
$path = if (Test-Path $packaged) { $packaged } elseif (Test-Path $fallback) { $fallback } else { throw "Kb+Mouse.bat was not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`"" -Wait
"Keyboard + Mouse sequence completed."
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "cloudflare-dns",
                Name = "DNS Flush + Cloudflare",
                Description = "Flushes stale DNS and assigns Cloudflare 1.1.1.1 / 1.0.0.1 to the active adapter.",
                ButtonLabel = "Apply DNS",
                Script = """
ipconfig /flushdns | Out-Null
$adapter = Get-NetAdapter -ErrorAction SilentlyContinue | Where-Object { $_.Status -eq "Up" -and $_.HardwareInterface -eq $true } | Select-Object -First 1
if (-not $adapter) {
  throw "No active hardware network adapter was found."
}
$before = Get-DnsClientServerAddress -InterfaceIndex $adapter.ifIndex -AddressFamily IPv4 -ErrorAction SilentlyContinue
Set-DnsClientServerAddress -InterfaceIndex $adapter.ifIndex -ServerAddresses 1.1.1.1,1.0.0.1
$after = Get-DnsClientServerAddress -InterfaceIndex $adapter.ifIndex -AddressFamily IPv4 -ErrorAction Stop
if ($after.ServerAddresses -notcontains "1.1.1.1") {
  Set-DnsClientServerAddress -InterfaceIndex $adapter.ifIndex -ResetServerAddresses -ErrorAction SilentlyContinue
  throw "Cloudflare DNS did not verify, so DNS was reset to automatic."
}
"Cloudflare DNS applied to $($adapter.Name). Previous DNS: $($before.ServerAddresses -join ', ')"
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "vortex-plan-activate",
                Name = "Activate Vortex Mode",
                Description = "Imports or creates the Vortex power plan on any PC, tunes it, activates it, and verifies it.",
                ButtonLabel = "Activate",
                Script = $$"""
{{PowerPlanScriptFactory.CreateActivateScript()}}
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "deep-engine-clean",
                Name = "Deep Engine Clean",
                Description = "Purges temp, prefetch, and shader caches in one pass.",
                ButtonLabel = "Clean",
                Script = """
Remove-Item "$env:TEMP\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:SystemRoot\Temp\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:SystemRoot\Prefetch\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\NVIDIA\DXCache\*" -Recurse -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\AMD\DxCache\*" -Recurse -Force -ErrorAction SilentlyContinue
ipconfig /flushdns | Out-Null
"Engine cleanup completed."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "autoruns-launch",
                Name = "Open Autoruns",
                Description = "Launches the Sysinternals Autoruns tool from your Vortex pack for deeper startup inspection.",
                ButtonLabel = "Open",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\Disable Services Vortex\Autoruns64.exe"
if (-not (Test-Path $path)) { throw "Autoruns64.exe not found." }
Start-Process -FilePath $path
"Autoruns launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "msi-utility-launch",
                Name = "Open MSI Utility v3",
                Description = "Launches MSI Utility v3 from your pack for interrupt policy tuning.",
                ButtonLabel = "Open",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\NVIDIA PACK\NVIDIA PACK\MSI_util_v3.exe"
if (-not (Test-Path $path)) { throw "MSI_util_v3.exe not found." }
Start-Process -FilePath $path
"MSI Utility launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "msconfig-launch",
                Name = "System Configuration",
                Description = "Opens the built-in Windows System Configuration utility for service and boot-level checks.",
                ButtonLabel = "Open",
                Script = """
$path = Join-Path $env:SystemRoot "System32\msconfig.exe"
Start-Process -FilePath $path
"System Configuration launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "services-launch",
                Name = "Services Console",
                Description = "Opens the Windows Services console for direct service inspection and verification.",
                ButtonLabel = "Open",
                Script = """
$msc = Join-Path $env:SystemRoot "System32\services.msc"
$mmc = Join-Path $env:SystemRoot "System32\mmc.exe"
Start-Process -FilePath $mmc -ArgumentList "`"$msc`""
"Services console launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "device-manager-launch",
                Name = "Device Manager",
                Description = "Opens Device Manager for driver checks, adapter state review, and hardware verification.",
                ButtonLabel = "Open",
                Script = """
$msc = Join-Path $env:SystemRoot "System32\devmgmt.msc"
$mmc = Join-Path $env:SystemRoot "System32\mmc.exe"
Start-Process -FilePath $mmc -ArgumentList "`"$msc`""
"Device Manager launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "task-scheduler-launch",
                Name = "Task Scheduler",
                Description = "Opens Task Scheduler to inspect scheduled tasks that can affect boot and background load.",
                ButtonLabel = "Open",
                Script = """
$msc = Join-Path $env:SystemRoot "System32\taskschd.msc"
$mmc = Join-Path $env:SystemRoot "System32\mmc.exe"
Start-Process -FilePath $mmc -ArgumentList "`"$msc`""
"Task Scheduler launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "event-viewer-launch",
                Name = "Event Viewer",
                Description = "Opens Event Viewer for system diagnostics, boot errors, and service fault inspection.",
                ButtonLabel = "Open",
                Script = """
$msc = Join-Path $env:SystemRoot "System32\eventvwr.msc"
$mmc = Join-Path $env:SystemRoot "System32\mmc.exe"
Start-Process -FilePath $mmc -ArgumentList "`"$msc`""
"Event Viewer launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "resource-monitor-launch",
                Name = "Resource Monitor",
                Description = "Opens Resource Monitor for live CPU, disk, network, and memory diagnostics.",
                ButtonLabel = "Open",
                Script = """
$path = Join-Path $env:SystemRoot "System32\resmon.exe"
Start-Process -FilePath $path
"Resource Monitor launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "reliability-launch",
                Name = "Reliability Monitor",
                Description = "Opens Reliability Monitor for a cleaner view of crashes, updates, and system stability history.",
                ButtonLabel = "Open",
                Script = """
$path = Join-Path $env:SystemRoot "System32\perfmon.exe"
Start-Process -FilePath $path -ArgumentList "/rel"
"Reliability Monitor launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "system-information-launch",
                Name = "System Information",
                Description = "Opens System Information for a formal hardware, BIOS, and driver inventory view.",
                ButtonLabel = "Open",
                Script = """
$path = Join-Path $env:SystemRoot "System32\msinfo32.exe"
Start-Process -FilePath $path
"System Information launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "task-manager-launch",
                Name = "Task Manager",
                Description = "Opens Task Manager for live process, startup impact, and performance inspection.",
                ButtonLabel = "Open",
                Script = """
$path = Join-Path $env:SystemRoot "System32\Taskmgr.exe"
Start-Process -FilePath $path
"Task Manager launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "vortex-master-pack",
                Name = "Vortex Master Pack",
                Description = "Launches your original V20 batch pack from inside the Vortex shell.",
                ButtonLabel = "Launch",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\Vortex V20.bat"
if (-not (Test-Path $path)) { throw "Vortex V20.bat not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
"Vortex master pack launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "mouse-panel-legacy",
                Name = "Legacy Mouse Panel",
                Description = "Launches the original Vortex Mouse Panel pack for HIDUSBF and older flow steps.",
                ButtonLabel = "Launch",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\Vortex Mouse Panel V2.bat"
if (-not (Test-Path $path)) { throw "Vortex Mouse Panel V2.bat not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
"Legacy mouse panel launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "keyboard-panel-legacy",
                Name = "Legacy Keyboard Panel",
                Description = "Launches the original keyboard pack for polling and power-plan steps.",
                ButtonLabel = "Launch",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\Vortex Keyboard Panel V4.bat"
if (-not (Test-Path $path)) { throw "Vortex Keyboard Panel V4.bat not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
"Legacy keyboard panel launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "network-panel-legacy",
                Name = "Legacy Network Panel",
                Description = "Launches the original network pack for MSI Utility and Ethernet-only tuning steps.",
                ButtonLabel = "Launch",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\Vortex Network Panel V3.bat"
if (-not (Test-Path $path)) { throw "Vortex Network Panel V3.bat not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
"Legacy network panel launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "process-panel-launch",
                Name = "Legacy Process Panel",
                Description = "Launches the original process lowering pack for background process trimming.",
                ButtonLabel = "Launch",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\Vortex Process Lowering\Vortex Process Lowering\Vortex Process Panel.bat"
if (-not (Test-Path $path)) { throw "Vortex Process Panel.bat not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
"Legacy process panel launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "nvidia-inspector-launch",
                Name = "Open NVIDIA Profile Inspector",
                Description = "Launches NVIDIA Profile Inspector with your Vortex profile pack nearby.",
                ButtonLabel = "Open",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\NVIDIA PACK\NVIDIA PACK\Nvidia Profile Inspector\nvidiaProfileInspector.exe"
if (-not (Test-Path $path)) { throw "nvidiaProfileInspector.exe not found." }
Start-Process -FilePath $path
"NVIDIA Profile Inspector launched."
""",
                CreateRestorePoint = false
            },
            new()
            {
                Id = "nvidia-debloat-launch",
                Name = "NVIDIA Debloat Pack",
                Description = "Launches the NVIDIA debloat pack from your Vortex toolkit.",
                ButtonLabel = "Launch",
                Script = """
$path = "$env:USERPROFILE\Documents\Vortex Ultimate\NVIDIA PACK\NVIDIA PACK\Nvidia Debloat.bat"
if (-not (Test-Path $path)) { throw "Nvidia Debloat.bat not found." }
Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
"NVIDIA debloat pack launched."
""",
                CreateRestorePoint = false
            }
        };
    }
}
