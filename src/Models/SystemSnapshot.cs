namespace NorteBex.Models;

/// <summary>
/// The system state read by SystemInspectionService. Property names match the JSON its script
/// writes. A new instance is the default snapshot shown when the read fails.
/// </summary>
public sealed class SystemSnapshot
{
    public string PrimaryDisk { get; set; } = "Unknown";
    public string StorageType { get; set; } = "Unknown";
    public bool HasSsd { get; set; }
    public double CpuUsage { get; set; }
    public double MemoryUsage { get; set; }
    public string GpuSchedulingState { get; set; } = "Windows default";
}

/// <summary>
/// The hardware facts the advisor reads. Text members read "Unknown" and numbers 0 when there is no
/// reading.
/// </summary>
public sealed class HardwareProfile
{
    public string CpuName { get; init; } = "Unknown";
    public int CpuCores { get; init; }
    public int LogicalProcessors { get; init; }
    public string GpuName { get; init; } = "Unknown";
    public double MemoryTotalGb { get; init; }
    public double MemorySpeedMHz { get; init; }
    public string DiskType { get; init; } = "Unknown";
    public string PrimaryDisk { get; init; } = "Unknown";
    public bool HasSsd { get; init; }
    public string BiosVendor { get; init; } = "Unknown";
    public string BiosVersion { get; init; } = "Unknown";
    public string Motherboard { get; init; } = "Unknown";
}

/// <summary>
/// Live readings the advisor reads. A zero means no reading.
/// </summary>
public sealed class TelemetrySnapshot
{
    public double CpuUsage { get; init; }
    public double CpuTemperature { get; init; }
    public double GpuTemperature { get; init; }
    public double GpuUsage { get; init; }
    public double CpuClockMHz { get; init; }
    public double DpcLatencyUs { get; init; }
    public double MemoryUsedGb { get; init; }
    public double MemoryTotalGb { get; init; }
    public double MemoryUsagePercent { get; init; }
    public double NetworkDownloadMbps { get; init; }
    public double NetworkUploadMbps { get; init; }
    public double DiskBusyPercent { get; init; }
}
