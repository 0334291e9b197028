/*
 * Supplies the fixed catalog of one-click actions and downloadable packages that the rest of the
 * program lists. Each of the four public builders returns a new ObservableCollection built from
 * literals, so callers get fresh objects on every call and changes to one list never reach a later
 * one. Action entries carry a PowerShell script as text, a button label and optional ShowConsole
 * and CreateRestorePoint flags, which other code reads; nothing here runs the scripts. Download
 * entries all go through one private helper that maps positional arguments onto DownloadPackage
 * properties.
 */
using System.Collections.ObjectModel;
using NorteBex.Models;

namespace NorteBex.Services;

/// <summary>
/// Holds no fields or state, so the builders can be called in any order and any number of times.
/// </summary>
public sealed class ResourceCatalogService
{
    /// <summary>
    /// Builds the seven repair actions. Only the store/update and gaming runtime entries set
    /// CreateRestorePoint, and only the last three set ShowConsole; the rest keep whatever defaults
    /// UtilityAction declares.
    /// </summary>
    public ObservableCollection<UtilityAction> BuildFixActions()
    {
        // Each script ends with a bare string, which PowerShell writes to its output stream, so
        // that message becomes the visible result. Most steps use -ErrorAction SilentlyContinue,
        // so the closing message still appears when a service step fails.
        return new ObservableCollection<UtilityAction>
        {
            new()
            {
                // Ids use a fix- prefix here, while the other builders use shortcut- and
                // automation-, which keeps the three groups apart when they are matched by Id.
                Id = "fix-wifi",
                Name = "WiFi Fix",
                Description = "Refreshes WLAN AutoConfig, DNS, and TCP autotuning without resetting adapters or Winsock.",
                ButtonLabel = "Run Fix",
                Script = """
Set-Service WlanSvc -StartupType Automatic -ErrorAction SilentlyContinue
Start-Service WlanSvc -ErrorAction SilentlyContinue
ipconfig /flushdns | Out-Null
ipconfig /registerdns | Out-Null
netsh interface tcp set global autotuninglevel=normal | Out-Null
netsh interface tcp set heuristics disabled | Out-Null
$adapter = Get-NetAdapter -ErrorAction SilentlyContinue | Where-Object { $_.Status -eq "Up" -and $_.HardwareInterface -eq $true } | Select-Object -First 1
if ($adapter) { "Network refresh completed. Active adapter: $($adapter.Name)." } else { "WiFi service refreshed, but no active adapter is currently up." }
"""
            },
            new()
            {
                Id = "fix-bluetooth",
                Name = "Bluetooth Fix",
                Description = "Restarts core Bluetooth services and restores their normal startup behavior for pairing and discovery.",
                ButtonLabel = "Run Fix",
                Script = """
Set-Service bthserv -StartupType Automatic -ErrorAction SilentlyContinue
Start-Service bthserv -ErrorAction SilentlyContinue
Restart-Service DeviceAssociationService -ErrorAction SilentlyContinue
"Bluetooth services refreshed."
"""
            },
            new()
            {
                Id = "fix-store-update",
                Name = "Microsoft Store / Update Fix",
                Description = "Resets Microsoft Store state and refreshes Windows Update related services and cache paths.",
                ButtonLabel = "Run Fix",
                Script = """
Stop-Service wuauserv,bits,cryptsvc -ErrorAction SilentlyContinue
Remove-Item "$env:SystemRoot\SoftwareDistribution\Download\*" -Recurse -Force -ErrorAction SilentlyContinue
wsreset.exe
Start-Service cryptsvc,bits,wuauserv -ErrorAction SilentlyContinue
"Store and update repair sequence completed."
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "fix-system-corruption",
                Name = "System Corruption Check",
                Description = "Runs DISM and SFC to repair the Windows image and core system files.",
                ButtonLabel = "Begin System Check",
                Script = """
    DISM /Online /Cleanup-Image /RestoreHealth
    sfc /scannow
    "DISM and SFC sequence completed."
"""
            },
            new()
            {
                Id = "fix-valorant-vanguard",
                Name = "VALORANT Vanguard Fix",
                Description = "Repairs the Vanguard startup path by restoring `vgc` to automatic startup and restarting the anti-cheat service chain.",
                ButtonLabel = "Run Fix",
                Script = """
Set-Service vgc -StartupType Automatic -ErrorAction SilentlyContinue
Start-Service vgc -ErrorAction SilentlyContinue
Restart-Service vgk -ErrorAction SilentlyContinue
"Vanguard startup path refreshed."
""",
                ShowConsole = true
            },
            new()
            {
                Id = "fix-valorant-cache",
                Name = "Riot Client Cache Fix",
                Description = "Stops Riot background processes and clears Riot Client cache directories commonly tied to patching or launch failures.",
                ButtonLabel = "Run Fix",
                Script = """
Get-Process -Name "RiotClientServices","RiotClientCrashHandler","RiotClientUx" -ErrorAction SilentlyContinue | Stop-Process -Force -ErrorAction SilentlyContinue
Remove-Item "$env:LOCALAPPDATA\Riot Games\Riot Client\Cache\*" -Recurse -Force -ErrorAction SilentlyContinue
"Riot Client cache reset completed."
""",
                ShowConsole = true
            },
            new()
            {
                Id = "fix-directx-runtime",
                Name = "Gaming Runtime Repair",
                Description = "Re-registers Microsoft Store components, repairs servicing health, and refreshes DirectX-adjacent Windows gaming dependencies.",
                ButtonLabel = "Run Fix",
                Script = """
DISM /Online /Cleanup-Image /RestoreHealth
sfc /scannow
Get-AppxPackage Microsoft.GamingApp -ErrorAction SilentlyContinue | ForEach-Object {
  Add-AppxPackage -DisableDevelopmentMode -Register "$($_.InstallLocation)\AppXManifest.xml" -ErrorAction SilentlyContinue
}
"Gaming runtime repair sequence completed."
""",
                ShowConsole = true,
                CreateRestorePoint = true
            }
        };
    }

    /// <summary>
    /// Builds six shortcut actions that open Windows tools, settings pages or a firmware restart.
    /// None of them set ShowConsole or CreateRestorePoint.
    /// </summary>
    public ObservableCollection<UtilityAction> BuildShortcutActions()
    {
        // The scripts are ordinary C# strings rather than raw literals, so embedded quotes are
        // escaped as \" and statements are separated by "; " or "\n". PowerShell treats either
        // separator the same way.
        return new ObservableCollection<UtilityAction>
        {
            new()
            {
                // shutdown.exe /r /fw /t 0 asks for an immediate restart into firmware settings;
                // the trailing string is the script's output line.
                Id = "shortcut-bios",
                Name = "Go To BIOS",
                Description = "Restarts the PC into firmware settings on supported systems.",
                ButtonLabel = "Run",
                Script = "shutdown.exe /r /fw /t 0\n\"Firmware restart requested.\""
            },
            new()
            {
                Id = "shortcut-diskmgmt",
                Name = "Open Disk Manager",
                Description = "Opens Disk Management for partition, volume, and storage work.",
                ButtonLabel = "Run",
                Script = "Start-Process diskmgmt.msc; \"Disk Management launched.\" "
            },
            new()
            {
                Id = "shortcut-msinfo",
                Name = "Open System Information",
                Description = "Opens msinfo32 for BIOS, board, secure boot, and hardware inventory details.",
                ButtonLabel = "Run",
                Script = "Start-Process msinfo32.exe; \"System Information launched.\" "
            },
            new()
            {
                Id = "shortcut-msconfig",
                Name = "Open System Configuration",
                Description = "Opens msconfig for boot, service, and diagnostic startup controls.",
                ButtonLabel = "Run",
                Script = "Start-Process msconfig.exe; \"System Configuration launched.\" "
            },
            new()
            {
                Id = "shortcut-resetpc",
                Name = "Open Reset This PC",
                Description = "Opens the recovery reset page inside Windows settings.",
                ButtonLabel = "Run",
                Script = "Start-Process \"ms-settings:recovery\"; \"Recovery settings opened.\" "
            },
            new()
            {
                Id = "shortcut-bitlocker",
                Name = "Open BitLocker Settings",
                Description = "Opens BitLocker drive encryption management.",
                ButtonLabel = "Run",
                Script = "Start-Process \"control.exe\" -ArgumentList \"/name Microsoft.BitLockerDriveEncryption\"; \"BitLocker settings opened.\" "
            }
        };
    }

    /// <summary>
    /// Builds three automation actions. The bufferbloat probe averages eight pings, then starts a
    /// background download job, waits one second and averages ten more pings. Delta is loaded
    /// average minus baseline, graded A at 5 ms or less, B up to 15, C up to 30 and D above that.
    /// For example, a baseline of 18.2 ms and a loaded average of 31.0 ms give a delta of 12.8,
    /// which is grade B. Because Test-Connection uses -ErrorAction Stop, a failed ping ends the
    /// script with an error instead of a grade.
    /// </summary>
    public ObservableCollection<UtilityAction> BuildAutomationActions()
    {
        // Only the driver reinstall entry asks for a restore point; the runtime installer and the
        // probe run without one.
        return new ObservableCollection<UtilityAction>
        {
            new()
            {
                // The script resolves a batch file under the user's Documents folder and reports
                // that it is missing instead of failing when it is absent. The path is wrapped in
                // backtick-escaped quotes so cmd /c receives a path containing spaces as one
                // argument.
                Id = "automation-driver-reinstall",
                Name = "Automated Driver Reinstall",
                Description = "Opens the clean-driver workflow from your Vortex pack with DDU-oriented steps.",
                ButtonLabel = "Begin Automation",
                Script = """
$path = Join-Path ([Environment]::GetFolderPath('MyDocuments')) "Vortex Ultimate\NVIDIA PACK\NVIDIA PACK\Nvidia Debloat.bat"
if (Test-Path $path) {
  Start-Process -FilePath "cmd.exe" -ArgumentList "/c `"$path`""
  "Driver reinstall workflow launched."
} else {
  "Driver reinstall script not found in the Vortex pack."
}
""",
                CreateRestorePoint = true
            },
            new()
            {
                Id = "automation-runtime-installer",
                Name = "Runtime & DirectX Installer",
                Description = "Installs common runtimes through winget to cover Visual C++, .NET Desktop Runtime, and DirectX helpers.",
                ButtonLabel = "Begin Installation",
                Script = """
winget install Microsoft.VCRedist.2015+.x64 --accept-package-agreements --accept-source-agreements
winget install Microsoft.DotNet.DesktopRuntime.8 --accept-package-agreements --accept-source-agreements
winget install Microsoft.DirectX --accept-package-agreements --accept-source-agreements
"Runtime install sequence requested."
"""
            },
            new()
            {
                Id = "automation-bufferbloat",
                Name = "Bufferbloat Probe",
                Description = "Measures unloaded and loaded latency against Cloudflare by comparing baseline ping with ping under an active download burst.",
                ButtonLabel = "Run Check",
                Script = """
$baseline = Test-Connection 1.1.1.1 -Count 8 -ErrorAction Stop
$baseAvg = [math]::Round(($baseline | Measure-Object -Property ResponseTime -Average).Average, 1)
$job = Start-Job -ScriptBlock {
  try {
    Invoke-WebRequest -Uri "https://speed.hetzner.de/100MB.bin" -Method Head -UseBasicParsing | Out-Null
    Invoke-WebRequest -Uri "https://speed.cloudflare.com/__down?bytes=25000000" -OutFile $null -UseBasicParsing
  } catch {
  }
}
Start-Sleep -Seconds 1
$loaded = Test-Connection 1.1.1.1 -Count 10 -ErrorAction Stop
$loadedAvg = [math]::Round(($loaded | Measure-Object -Property ResponseTime -Average).Average, 1)
$loadedPeak = [math]::Round(($loaded | Measure-Object -Property ResponseTime -Maximum).Maximum, 1)
Stop-Job $job -ErrorAction SilentlyContinue | Out-Null
Remove-Job $job -Force -ErrorAction SilentlyContinue | Out-Null
$delta = [math]::Round(($loadedAvg - $baseAvg), 1)
$grade = if ($delta -le 5) { "A" } elseif ($delta -le 15) { "B" } elseif ($delta -le 30) { "C" } else { "D" }
"Bufferbloat check complete. Baseline: $baseAvg ms | Loaded: $loadedAvg ms | Peak: $loadedPeak ms | Delta: $delta ms | Grade: $grade"
"""
            }
        };
    }

    /// <summary>
    /// Builds the twelve download entries. Category is one of Runtime, Software or Network,
    /// FileType is EXE or ZIP, and the size is display text only, never checked against the
    /// downloaded file.
    /// </summary>
    public ObservableCollection<DownloadPackage> BuildDownloads()
    {
        // Each Download call passes name, description, category, file type, size label, URL and
        // file name in that order. The trailing comma after the last entry is allowed by the
        // collection initializer.
        return new ObservableCollection<DownloadPackage>
        {
            Download("Visual C++ Redistributable x64", "Official Microsoft runtime used by modern games and Windows utilities.", "Runtime", "EXE", "25 MB", "https://aka.ms/vs/17/release/vc_redist.x64.exe", "vc_redist.x64.exe"),
            Download("Visual C++ Redistributable x86", "Official Microsoft 32-bit runtime for older launchers and legacy games.", "Runtime", "EXE", "13 MB", "https://aka.ms/vs/17/release/vc_redist.x86.exe", "vc_redist.x86.exe"),
            Download("DirectX Web Runtime", "Official Microsoft DirectX runtime installer for legacy game DLLs.", "Runtime", "EXE", "300 KB", "https://download.microsoft.com/download/1/7/1/1718ccc4-6315-4d8e-9543-8e28a4e18c4c/dxwebsetup.exe", "dxwebsetup.exe"),
            Download("7-Zip", "Clean official 7-Zip installer for archive handling.", "Software", "EXE", "1.6 MB", "https://www.7-zip.org/a/7z2409-x64.exe", "7z2409-x64.exe"),
            Download("WinRAR", "Official WinRAR installer for RAR and recovery archive support.", "Software", "EXE", "3.8 MB", "https://www.rarlab.com/rar/winrar-x64-701.exe", "winrar-x64-701.exe"),
            Download("Autoruns", "Official Sysinternals startup inspection utility from Microsoft.", "Software", "ZIP", "2.8 MB", "https://download.sysinternals.com/files/Autoruns.zip", "Autoruns.zip"),
            Download("Sysinternals Suite", "Full Microsoft Sysinternals pack for advanced diagnostics and repair.", "Software", "ZIP", "15.3 MB", "https://download.sysinternals.com/files/SysinternalsSuite.zip", "SysinternalsSuite.zip"),
            Download("Process Explorer", "Microsoft Sysinternals process inspection utility.", "Software", "ZIP", "3.7 MB", "https://download.sysinternals.com/files/ProcessExplorer.zip", "ProcessExplorer.zip"),
            Download("TCPView", "Microsoft Sysinternals network connection viewer.", "Network", "ZIP", "1.5 MB", "https://download.sysinternals.com/files/TCPView.zip", "TCPView.zip"),
            Download("HWiNFO 64 Installer", "Official HWiNFO installer for deep hardware monitoring and reporting.", "Software", "EXE", "17.9 MB", "https://www.hwinfo.com/files/hwi64_846.exe", "hwi64_846.exe"),
            Download("Rufus", "Official USB imaging and boot media utility from the Rufus project.", "Software", "EXE", "1.86 MB", "https://github.com/pbatard/rufus/releases/download/v4.13/rufus-4.13.exe", "rufus-4.13.exe"),
            Download("PowerToys", "Microsoft power tools installer for window and keyboard workflows.", "Software", "EXE", "270 MB", "https://github.com/microsoft/PowerToys/releases/latest/download/PowerToysUserSetup-x64.exe", "PowerToysUserSetup-x64.exe"),
        };
    }

    /// <summary>
    /// Every parameter is a string, so swapping two arguments such as url and fileName still
    /// compiles and silently produces a wrong entry. The argument order is the only safeguard.
    /// </summary>
    private static DownloadPackage Download(string name, string description, string category, string fileType, string size, string url, string fileName)
    {
        // size is stored in SizeLabel; every other argument maps to the property of the same
        // meaning.
        return new DownloadPackage
        {
            Name = name,
            Description = description,
            Category = category,
            FileType = fileType,
            SizeLabel = size,
            Url = url,
            FileName = fileName
        };
    }
}
