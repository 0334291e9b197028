/*
 * Captures a system snapshot by running one PowerShell script that reports, as a single compressed
 * JSON object, the largest physical disk's name and media type, the average CPU load, the memory
 * in use and the hardware GPU scheduling setting. That JSON is deserialized into a SystemSnapshot.
 * A failed run, empty output or malformed JSON yields a default snapshot instead.
 */
using System.Text.Json;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class SystemInspectionService
{
    private readonly PowerShellExecutionService _powerShell;

    public SystemInspectionService(PowerShellExecutionService powerShell)
    {
        _powerShell = powerShell;
    }

    public async Task<SystemSnapshot> CaptureAsync()
    {
        // Memory use is (total - free) / total as a percentage, so 16,000,000 KB total with
        // 4,000,000 free gives 75. HwSchMode 2 maps to Enabled, 1 to Disabled, and any other or
        // missing value to Windows default.
        const string script = """
$disk = Get-PhysicalDisk | Sort-Object Size -Descending | Select-Object -First 1 FriendlyName, MediaType
$cpu = (Get-CimInstance Win32_Processor | Measure-Object -Property LoadPercentage -Average).Average
$os = Get-CimInstance Win32_OperatingSystem
$total = [double]$os.TotalVisibleMemorySize
$free = [double]$os.FreePhysicalMemory
$memory = [math]::Round((($total - $free) / $total) * 100, 1)
$hags = Get-ItemProperty -Path "HKLM:\SYSTEM\CurrentControlSet\Control\GraphicsDrivers" -Name HwSchMode -ErrorAction SilentlyContinue
[pscustomobject]@{
  PrimaryDisk = $disk.FriendlyName
  StorageType = if ($disk.MediaType) { $disk.MediaType.ToString() } else { "Unknown" }
  HasSsd = ($disk.MediaType -eq "SSD" -or $disk.MediaType -eq "NVMe")
  CpuUsage = [math]::Round($cpu, 1)
  MemoryUsage = $memory
  GpuSchedulingState = switch ($hags.HwSchMode) {
    2 { "Enabled" }
    1 { "Disabled" }
    default { "Windows default" }
  }
} | ConvertTo-Json -Compress
""";

        var result = await _powerShell.ExecuteAsync(script);
        if (!result.Success || string.IsNullOrWhiteSpace(result.Output))
        {
            return new SystemSnapshot();
        }

        try
        {
            return JsonSerializer.Deserialize<SystemSnapshot>(result.Output) ?? new SystemSnapshot();
        }
        catch (JsonException)
        {
            return new SystemSnapshot();
        }
    }
}
