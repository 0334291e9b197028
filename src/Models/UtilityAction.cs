namespace NorteBex.Models;

/// <summary>
/// A one-click action: a utility, game profile, app optimizer, fix, shortcut or automation. Script
/// runs as PowerShell, in a visible window when ShowConsole is set.
/// </summary>
public sealed class UtilityAction
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public string Subtitle { get; init; } = string.Empty;
    public string Category { get; init; } = string.Empty;
    public string ImageUrl { get; init; } = string.Empty;
    public required string Description { get; init; }
    public required string ButtonLabel { get; init; }
    public required string Script { get; init; }
    public bool ShowConsole { get; init; }
    public bool CreateRestorePoint { get; init; }
}

/// <summary>
/// A file offered for download, saved under FileName.
/// </summary>
public sealed class DownloadPackage
{
    public required string Name { get; init; }
    public required string Description { get; init; }
    public required string Category { get; init; }
    public required string FileType { get; init; }
    public required string SizeLabel { get; init; }
    public required string Url { get; init; }
    public required string FileName { get; init; }
}
