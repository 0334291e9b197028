/*
 * Guards system changes in three ways. It creates Windows restore points through a generated
 * PowerShell script and records each confirmed point in a JSON catalog capped at 25 entries. It
 * exports the registry keys a tweak touches to .reg files before the tweak runs, and it appends
 * each logged action to a JSON log. All scripts run through the injected
 * PowerShellExecutionService. The constructor fixes the three storage paths under local
 * application data and creates the folders, which later methods rely on. The catalog is written
 * only after the restore-point script succeeds, and any catalog failure is swallowed so it cannot
 * turn a created point into an error.
 */
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class SafetyNetService
{
    /// <summary>
    /// Runs every generated script, both the restore-point script and each reg export.
    /// </summary>
    private readonly PowerShellExecutionService _powerShell;
    /// <summary>
    /// The log is one JSON array that is read in full and rewritten in full on every append.
    /// </summary>
    private readonly string _logPath;
    /// <summary>
    /// Holds one subfolder per tweak, named by the tweak's Id, with one .reg file per exported key.
    /// </summary>
    private readonly string _backupRoot;
    /// <summary>
    /// Holds restore points newest first, capped at 25 records.
    /// </summary>
    private readonly string _restorePointCatalogPath;

    public SafetyNetService(PowerShellExecutionService powerShell)
    {
        _powerShell = powerShell;
        var appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vortex");
        _logPath = Path.Combine(appFolder, "tweak-log.json");
        _backupRoot = Path.Combine(appFolder, ".vortex_backup");
        _restorePointCatalogPath = Path.Combine(appFolder, "restore-point-catalog.json");
        // CreateDirectory does nothing when the folder already exists, so constructing the service
        // repeatedly is harmless.
        Directory.CreateDirectory(appFolder);
        Directory.CreateDirectory(_backupRoot);
        // Sets the attributes outright rather than adding to them, so on each construction the
        // backup folder ends up with exactly Hidden and Directory.
        File.SetAttributes(_backupRoot, FileAttributes.Hidden | FileAttributes.Directory);
    }

    /// <summary>
    /// Discards the script result, but an InvalidOperationException from a failed creation still
    /// propagates to the caller.
    /// </summary>
    public async Task EnsureRestorePointAsync()
    {
        await CreateRestorePointAsync("Vortex safeguard");
    }

    public async Task<PowerShellResult> CreateRestorePointAsync(string description)
    {
        // The description is placed inside a single-quoted PowerShell literal, where a quote is
        // written twice. For example, don't becomes 'don''t', and the value cannot end the literal
        // early.
        var escapedDescription = description.Replace("'", "''");
        // The $$ prefix makes single braces literal PowerShell braces and leaves {{ }} as the only
        // C# holes. The script requires elevation and sets SystemRestorePointCreationFrequency to
        // 0 so Windows does not refuse points made close together. It starts VSS and swprv when
        // they are stopped and records the highest existing sequence number. It then tries
        // Checkpoint-Computer, falling back to the SystemRestore WMI class, where 12 and 100 are
        // the modify-settings and begin-change codes. After three seconds it picks the newest
        // point with this description and a sequence above the old maximum, or else any point with
        // that description, and prints it as compact JSON.
        var script = $$"""
$ErrorActionPreference = 'Stop'
$description = '{{escapedDescription}}'

function Test-VortexAdmin {
    $identity = [Security.Principal.WindowsIdentity]::GetCurrent()
    $principal = [Security.Principal.WindowsPrincipal]::new($identity)
    return $principal.IsInRole([Security.Principal.WindowsBuiltInRole]::Administrator)
}

if (-not (Test-VortexAdmin)) {
    throw 'Vortex must be running as Administrator to create Windows restore points.'
}

$restoreKey = 'HKLM:\SOFTWARE\Microsoft\Windows NT\CurrentVersion\SystemRestore'
New-Item $restoreKey -Force | Out-Null
Set-ItemProperty $restoreKey -Name SystemRestorePointCreationFrequency -Type DWord -Value 0 -Force

foreach ($serviceName in @('VSS', 'swprv')) {
    $service = Get-Service -Name $serviceName -ErrorAction SilentlyContinue
    if ($service -and $service.Status -ne 'Running') {
        Start-Service -Name $serviceName -ErrorAction Stop
    }
}

Enable-ComputerRestore -Drive "$env:SystemDrive\" -ErrorAction SilentlyContinue | Out-Null

$before = @()
try {
    $before = @(Get-ComputerRestorePoint -ErrorAction SilentlyContinue)
} catch {}
$beforeSeq = -1
if ($before.Count -gt 0) {
    $beforeSeq = [int](($before | Measure-Object -Property SequenceNumber -Maximum).Maximum)
}

$errors = [System.Collections.Generic.List[string]]::new()
$created = $false

try {
    Checkpoint-Computer -Description $description -RestorePointType 'MODIFY_SETTINGS' -ErrorAction Stop
    $created = $true
}
catch {
    $errors.Add("Checkpoint-Computer: $($_.Exception.Message)")
}

if (-not $created) {
    try {
        $systemRestore = [wmiclass]'\\.\root\default:SystemRestore'
        $wmiResult = $systemRestore.CreateRestorePoint($description, 12, 100)
        if ($wmiResult.ReturnValue -eq 0) {
            $created = $true
        } else {
            throw "SystemRestore returned code $($wmiResult.ReturnValue)"
        }
    }
    catch {
        $errors.Add("SystemRestore WMI: $($_.Exception.Message)")
    }
}

if (-not $created) {
    throw "Restore point creation failed. $($errors -join ' | ')"
}

Start-Sleep -Seconds 3
$after = @(Get-ComputerRestorePoint -ErrorAction Stop | Sort-Object SequenceNumber -Descending)
$match = $after |
    Where-Object { $_.Description -eq $description -and [int]$_.SequenceNumber -gt $beforeSeq } |
    Select-Object -First 1

if (-not $match) {
    $match = $after |
        Where-Object { $_.Description -eq $description } |
        Select-Object -First 1
}

if (-not $match) {
    throw "Windows accepted the request, but the restore point was not found in the restore catalog."
}

[pscustomobject]@{
    Status = 'Created'
    SequenceNumber = "$($match.SequenceNumber)"
    Description = $match.Description
    CreatedAt = $match.CreationTime
    Type = "$($match.RestorePointType)"
} | ConvertTo-Json -Compress
""";

        // If the script fails, the thrown message is the error text, or the output when the error
        // text is blank.
        var result = await _powerShell.ExecuteAsync(script, showWindow: false);
        if (!result.Success)
        {
            throw new InvalidOperationException(string.IsNullOrWhiteSpace(result.Error) ? result.Output : result.Error);
        }

        // The catalog is updated only after success, and the script result is returned unchanged
        // whether or not the catalog write works.
        await SaveRestorePointToCatalogAsync(result.Output);
        return result;
    }

    /// <summary>
    /// Parses the script's JSON and merges it into the catalog file. Blank output, unparseable text
    /// or a non-object payload ends the method without changes.
    /// </summary>
    private async Task SaveRestorePointToCatalogAsync(string output)
    {
        if (string.IsNullOrWhiteSpace(output))
        {
            return;
        }

        try
        {
            // Any text around the JSON is stripped first, because the script output is not
            // guaranteed to be JSON alone.
            var payload = ExtractJsonPayload(output);
            if (string.IsNullOrWhiteSpace(payload))
            {
                return;
            }

            using var document = JsonDocument.Parse(payload);
            if (document.RootElement.ValueKind != JsonValueKind.Object)
            {
                return;
            }

            // The lookups use the record's own property names, so the keys printed by the script
            // must match them exactly.
            var incoming = new RestorePointRecord
            {
                SequenceNumber = ReadJsonString(document.RootElement, nameof(RestorePointRecord.SequenceNumber)),
                Description = ReadJsonString(document.RootElement, nameof(RestorePointRecord.Description)),
                CreatedAt = NormalizeRestorePointDate(ReadJsonString(document.RootElement, nameof(RestorePointRecord.CreatedAt))),
                Type = ReadJsonString(document.RootElement, nameof(RestorePointRecord.Type))
            };

            // A record without a description is never stored, because the description is part of
            // the fallback key.
            if (string.IsNullOrWhiteSpace(incoming.Description))
            {
                return;
            }

            var records = new List<RestorePointRecord>();
            if (File.Exists(_restorePointCatalogPath))
            {
                records = JsonSerializer.Deserialize<List<RestorePointRecord>>(await File.ReadAllTextAsync(_restorePointCatalogPath)) ?? new List<RestorePointRecord>();
            }

            // Any existing entry with the same key is dropped and the new one goes first, so the
            // list stays newest first. Grouping by key then keeps the first, newest, record per
            // key and removes older blank-description records. Take(25) caps the result.
            records.RemoveAll(x => RestorePointKey(x).Equals(RestorePointKey(incoming), StringComparison.OrdinalIgnoreCase));
            records.Insert(0, incoming);
            records = records
                .Where(x => !string.IsNullOrWhiteSpace(x.Description))
                .GroupBy(RestorePointKey, StringComparer.OrdinalIgnoreCase)
                .Select(x => x.First())
                .Take(25)
                .ToList();

            // Recreates the folder in case it was removed after construction, since
            // WriteAllTextAsync does not create directories.
            Directory.CreateDirectory(Path.GetDirectoryName(_restorePointCatalogPath)!);
            await File.WriteAllTextAsync(_restorePointCatalogPath, JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true }));
        }
        catch
        {
            // The restore point itself succeeded. Catalog cleanup must never override that outcome.
        }
    }

    /// <summary>
    /// Returns the trimmed output when it already starts with { or [. Otherwise it returns the span
    /// from the first { to the last }, falling back to the same for brackets, or an empty string.
    /// For example, WARNING: slow {"Status":"Created"} yields {"Status":"Created"}.
    /// </summary>
    private static string ExtractJsonPayload(string output)
    {
        var trimmed = output.Trim();
        if (trimmed.StartsWith("{", StringComparison.Ordinal) || trimmed.StartsWith("[", StringComparison.Ordinal))
        {
            return trimmed;
        }

        var objectStart = trimmed.IndexOf('{');
        var objectEnd = trimmed.LastIndexOf('}');
        if (objectStart >= 0 && objectEnd > objectStart)
        {
            return trimmed[objectStart..(objectEnd + 1)];
        }

        var arrayStart = trimmed.IndexOf('[');
        var arrayEnd = trimmed.LastIndexOf(']');
        return arrayStart >= 0 && arrayEnd > arrayStart
            ? trimmed[arrayStart..(arrayEnd + 1)]
            : string.Empty;
    }

    /// <summary>
    /// A missing property gives an empty string. Numbers keep their raw JSON text, so 42 becomes
    /// "42", and other kinds fall back to JsonElement.ToString.
    /// </summary>
    private static string ReadJsonString(JsonElement item, string propertyName)
    {
        return item.TryGetProperty(propertyName, out var value)
            ? value.ValueKind switch
            {
                JsonValueKind.String => value.GetString() ?? string.Empty,
                JsonValueKind.Number => value.GetRawText(),
                _ => value.ToString()
            }
            : string.Empty;
    }

    /// <summary>
    /// Records with a sequence number are keyed as seq:&lt;number&gt;. Records without one fall
    /// back to description plus creation time, so two points with the same description but
    /// different times stay separate.
    /// </summary>
    private static string RestorePointKey(RestorePointRecord record)
    {
        return string.IsNullOrWhiteSpace(record.SequenceNumber) ? $"desc:{record.Description}|time:{record.CreatedAt}" : $"seq:{record.SequenceNumber}";
    }

    /// <summary>
    /// Converts the creation time to yyyy-MM-dd HH:mm:ss. A blank value becomes the current local
    /// time. A value starting with 14 digits in yyyyMMddHHmmss form, as WMI datetime strings do, is
    /// cut to those digits and reformatted. Anything else goes through culture-dependent
    /// DateTime.TryParse and is kept unchanged when that fails.
    /// </summary>
    private static string NormalizeRestorePointDate(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        if (value.Length >= 14 && DateTime.TryParseExact(value[..14], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.AssumeLocal, out var raw))
        {
            return raw.ToString("yyyy-MM-dd HH:mm:ss");
        }

        return DateTime.TryParse(value, out var parsed) ? parsed.ToString("yyyy-MM-dd HH:mm:ss") : value;
    }

    /// <summary>
    /// The targets are the tweak's declared paths plus every quoted HKLM: or HKCU: path found in
    /// its apply script, deduplicated without regard to case. When there are none, no backup folder
    /// is created.
    /// </summary>
    public async Task BackupRegistryTargetsAsync(TweakDefinition tweak)
    {
        var targets = tweak.BackupRegistryPaths
            .Concat(ExtractRegistryTargets(tweak.ApplyScript))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        if (targets.Count == 0)
        {
            return;
        }

        var tweakFolder = Path.Combine(_backupRoot, tweak.Id);
        Directory.CreateDirectory(tweakFolder);

        foreach (var target in targets)
        {
            // Only the HKLM:\ and HKCU:\ prefixes are rewritten, so the blank check skips just
            // empty or whitespace targets.
            var nativePath = ToNativeRegistryPath(target);
            if (string.IsNullOrWhiteSpace(nativePath))
            {
                continue;
            }

            // Each run of path separators, reserved characters or spaces becomes one underscore.
            // For example, HKEY_CURRENT_USER\Software\My App becomes
            // HKEY_CURRENT_USER_Software_My_App.reg. Because reg export uses /y, a later backup of
            // the same key overwrites the earlier file.
            var fileName = Regex.Replace(nativePath, @"[\\/:*?""<>| ]+", "_");
            var filePath = Path.Combine(tweakFolder, fileName + ".reg");
            var escapedNativePath = nativePath.Replace("'", "''");
            var escapedFilePath = filePath.Replace("'", "''");
            var script = $"reg export '{escapedNativePath}' '{escapedFilePath}' /y | Out-Null\n'Backed up {escapedNativePath}'";
            // The result is not inspected, so a failed export, such as for a key that does not
            // exist, does not stop the remaining targets.
            await _powerShell.ExecuteAsync(script, showWindow: false);
        }
    }

    /// <summary>
    /// Reads the whole log, appends one entry and rewrites the file. File.Create truncates the old
    /// content, so the new file holds the full list.
    /// </summary>
    public async Task LogActionAsync(TweakDefinition tweak, string action, PowerShellResult result)
    {
        var entries = await ReadEntriesAsync();
        entries.Add(new TweakLogEntry
        {
            Timestamp = DateTimeOffset.Now,
            TweakId = tweak.Id,
            TweakName = tweak.Name,
            Action = action,
            Output = result.Output,
            Error = result.Error
        });

        await using var stream = File.Create(_logPath);
        await JsonSerializer.SerializeAsync(stream, entries, new JsonSerializerOptions { WriteIndented = true });
    }

    /// <summary>
    /// A missing file, or a file holding JSON null, gives an empty list; malformed JSON throws from
    /// the deserializer.
    /// </summary>
    private async Task<List<TweakLogEntry>> ReadEntriesAsync()
    {
        if (!File.Exists(_logPath))
        {
            return new List<TweakLogEntry>();
        }

        await using var stream = File.OpenRead(_logPath);
        var entries = await JsonSerializer.DeserializeAsync<List<TweakLogEntry>>(stream);
        return entries ?? new List<TweakLogEntry>();
    }

    /// <summary>
    /// Matches only double-quoted paths that begin with HKLM:\ or HKCU:\ and yields them without
    /// the quotes. For example, "HKCU:\Software\X" yields HKCU:\Software\X, while single-quoted
    /// paths and other hives are not found.
    /// </summary>
    private static IEnumerable<string> ExtractRegistryTargets(string script)
    {
        foreach (Match match in Regex.Matches(script, @"""(HKLM:\\[^""]+|HKCU:\\[^""]+)""", RegexOptions.IgnoreCase))
        {
            if (match.Groups.Count > 1)
            {
                yield return match.Groups[1].Value;
            }
        }
    }

    /// <summary>
    /// Replaces the short hive prefixes with the full hive names that reg.exe expects; the match
    /// ignores case and is applied wherever the prefix occurs.
    /// </summary>
    private static string ToNativeRegistryPath(string path)
    {
        return path
            .Replace("HKLM:\\", "HKEY_LOCAL_MACHINE\\", StringComparison.OrdinalIgnoreCase)
            .Replace("HKCU:\\", "HKEY_CURRENT_USER\\", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// One log record; its property names become the JSON keys in the log file.
    /// </summary>
    private sealed class TweakLogEntry
    {
        public DateTimeOffset Timestamp { get; init; }
        public string TweakId { get; init; } = string.Empty;
        public string TweakName { get; init; } = string.Empty;
        public string Action { get; init; } = string.Empty;
        public string Output { get; init; } = string.Empty;
        public string Error { get; init; } = string.Empty;
    }
}
