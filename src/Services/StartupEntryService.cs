/*
 * Lists Windows startup entries from the current-user and machine Run registry keys and the two
 * Startup folders, and switches them off or back on. Disabling a registry entry deletes its value,
 * and disabling a folder item moves its file into a private folder. In both cases a JSON record
 * keyed by the item's Id is saved first, so enabling can restore the entry from it.
 * LoadEntriesAsync merges live entries with those records, so disabled items still appear in the
 * list. ToggleAsync chooses disable or enable from the item's IsEnabled flag.
 */
using Microsoft.Win32;
using NorteBex.Models;
using System.IO;
using System.Text.Json;

namespace NorteBex.Services;

public sealed class StartupEntryService
{
    /// <summary>
    /// Per-user local application data folder that holds both the backup JSON file and the folder
    /// of moved startup files.
    /// </summary>
    private readonly string _storageRoot;
    private readonly string _backupFilePath;
    private readonly string _disabledFolderPath;

    public StartupEntryService()
    {
        _storageRoot = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Vortex");

        _backupFilePath = Path.Combine(_storageRoot, "startup_backups.json");
        _disabledFolderPath = Path.Combine(_storageRoot, "DisabledStartup");
    }

    /// <summary>
    /// Runs the registry and file scan on a thread-pool thread.
    /// </summary>
    public Task<IReadOnlyList<AutoRunItem>> LoadEntriesAsync()
    {
        return Task.Run(LoadEntries);
    }

    /// <summary>
    /// An item shown as enabled is disabled, and any other item is enabled from its backup record.
    /// </summary>
    public Task<(bool Success, string Message)> ToggleAsync(AutoRunItem item)
    {
        return item.IsEnabled ? DisableAsync(item) : EnableAsync(item);
    }

    private IReadOnlyList<AutoRunItem> LoadEntries()
    {
        Directory.CreateDirectory(_storageRoot);
        Directory.CreateDirectory(_disabledFolderPath);

        // Read leniently, so listing still works when the backup file cannot be parsed; that case
        // yields no records.
        var backups = LoadBackups();
        var items = new List<AutoRunItem>();

        // Sources are added in this order, but the final sort below decides the order that is
        // returned.
        AddRegistryEntries(items, backups, Registry.CurrentUser, "HKCU", @"Software\Microsoft\Windows\CurrentVersion\Run", "Current user");
        AddRegistryEntries(items, backups, Registry.LocalMachine, "HKLM", @"Software\Microsoft\Windows\CurrentVersion\Run", "Machine");
        AddStartupFolderEntries(items, backups, Environment.GetFolderPath(Environment.SpecialFolder.Startup), "Current user");
        AddStartupFolderEntries(items, backups, Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup), "Machine");

        // A record whose Id matches a live entry is not added again, and that entry shows as
        // tracked instead. The remaining records describe entries that are currently removed, and
        // they become disabled items.
        var knownIds = items.Select(x => x.Id).ToHashSet(StringComparer.OrdinalIgnoreCase);
        foreach (var disabled in backups.Values.Where(x => !knownIds.Contains(x.Id)))
        {
            items.Add(new AutoRunItem
            {
                Id = disabled.Id,
                Name = disabled.Name,
                Description = disabled.Description,
                SourceKind = disabled.SourceKind,
                Source = disabled.Source,
                Location = disabled.Location,
                Command = disabled.Command,
                RegistryHive = disabled.RegistryHive,
                RegistryPath = disabled.RegistryPath,
                RegistryName = disabled.RegistryName,
                FilePath = disabled.FilePath,
                IsEnabled = false,
                Status = "Disabled"
            });
        }

        // Enabled items come first because true sorts after false in a descending order. Ties are
        // broken by source and then by name, ignoring case.
        return items
            .OrderByDescending(x => x.IsEnabled)
            .ThenBy(x => x.Source, StringComparer.OrdinalIgnoreCase)
            .ThenBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
            .ToArray();
    }

    private async Task<(bool Success, string Message)> DisableAsync(AutoRunItem item)
    {
        try
        {
            // Throws on an unreadable file, and the catch below reports that as a failure.
            var backups = LoadBackups(throwIfUnreadable: true);

            if (item.SourceKind.Equals("Registry", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(item.RegistryHive) ||
                    string.IsNullOrWhiteSpace(item.RegistryPath) ||
                    string.IsNullOrWhiteSpace(item.RegistryName))
                {
                    return (false, "Registry metadata is incomplete.");
                }

                // Any hive name other than HKLM opens the current-user hive. The Run key is opened
                // writable so the value can be deleted.
                using var baseKey = OpenHive(item.RegistryHive);
                using var runKey = baseKey.OpenSubKey(item.RegistryPath, writable: true);

                if (runKey is null)
                {
                    return (false, "Startup registry path was not found.");
                }

                // The command kept in the backup is read from the registry now, not taken from the
                // item, so it reflects the value as it currently stands.
                var command = runKey.GetValue(item.RegistryName)?.ToString();
                if (string.IsNullOrWhiteSpace(command))
                {
                    return (false, "Startup value was not found.");
                }

                // The backup is written to disk before the value is deleted, so a failed save
                // leaves the value in place.
                backups[item.Id] = CreateBackup(item, command);
                SaveBackups(backups);
                runKey.DeleteValue(item.RegistryName, throwOnMissingValue: false);

                // The awaited task is already complete, so the whole method runs synchronously on
                // the caller's thread.
                await Task.CompletedTask;
                return (true, "Startup registry entry disabled.");
            }

            // Anything that is not a registry item is handled as a startup folder file.
            if (string.IsNullOrWhiteSpace(item.FilePath) || !File.Exists(item.FilePath))
            {
                return (false, "Startup file was not found.");
            }

            Directory.CreateDirectory(_disabledFolderPath);
            // Prefixing the Id keeps same-named files from different scopes apart. For example, Id
            // folder-Machine-app.lnk and file App.lnk give folder-Machine-app.lnk_App.lnk.
            var disabledPath = Path.Combine(_disabledFolderPath, $"{item.Id}_{Path.GetFileName(item.FilePath)}");
            // A leftover file at that path is removed, because File.Move without overwrite fails
            // when the destination exists.
            if (File.Exists(disabledPath))
            {
                File.Delete(disabledPath);
            }

            // The folder record saves item.Command (the original file path) plus where the file
            // is moved, and the enable step needs both. It is written before the move.
            backups[item.Id] = CreateBackup(item, item.Command, disabledPath);
            SaveBackups(backups);
            File.Move(item.FilePath, disabledPath);
            return (true, "Startup folder item disabled.");
        }
        catch (Exception ex)
        {
            // Any exception, such as denied access to the machine hive or to a folder, becomes a
            // failed result carrying its message.
            return (false, ex.Message);
        }
    }

    private async Task<(bool Success, string Message)> EnableAsync(AutoRunItem item)
    {
        try
        {
            var backups = LoadBackups(throwIfUnreadable: true);
            // Enabling relies entirely on the saved record; the item's own fields are used only
            // for its Id.
            if (!backups.TryGetValue(item.Id, out var backup))
            {
                return (false, "No backup record was found for this startup item.");
            }

            if (backup.SourceKind.Equals("Registry", StringComparison.OrdinalIgnoreCase))
            {
                using var baseKey = OpenHive(backup.RegistryHive!);
                // CreateSubKey opens the key writable and creates it if it has been removed since.
                using var runKey = baseKey.CreateSubKey(backup.RegistryPath!);
                runKey.SetValue(backup.RegistryName, backup.Command);
                // The record is dropped only after the value is written, so a failed write keeps
                // it for another attempt.
                backups.Remove(item.Id);
                SaveBackups(backups);

                await Task.CompletedTask;
                return (true, "Startup registry entry restored.");
            }

            if (string.IsNullOrWhiteSpace(backup.FilePath) || string.IsNullOrWhiteSpace(backup.DisabledPath))
            {
                return (false, "Startup file metadata is incomplete.");
            }

            // Recreates the original Startup folder if it no longer exists.
            var directory = Path.GetDirectoryName(backup.FilePath);
            Directory.CreateDirectory(directory!);

            if (!File.Exists(backup.DisabledPath))
            {
                return (false, "The disabled startup file could not be found.");
            }

            // A file that has reappeared at the original path is replaced by the disabled copy.
            if (File.Exists(backup.FilePath))
            {
                File.Delete(backup.FilePath);
            }

            File.Move(backup.DisabledPath, backup.FilePath);
            // The record is removed only once the file is back in place.
            backups.Remove(item.Id);
            SaveBackups(backups);
            return (true, "Startup folder item restored.");
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
    }

    private void AddRegistryEntries(
        ICollection<AutoRunItem> items,
        IReadOnlyDictionary<string, StartupBackupRecord> backups,
        RegistryKey hive,
        string hiveName,
        string subKeyPath,
        string scope)
    {
        // Opened read-only; a missing Run key adds nothing.
        using var key = hive.OpenSubKey(subKeyPath);
        if (key is null)
        {
            return;
        }

        foreach (var valueName in key.GetValueNames())
        {
            // Values that are null, empty or whitespace are skipped and never listed.
            var rawValue = key.GetValue(valueName)?.ToString();
            if (string.IsNullOrWhiteSpace(rawValue))
            {
                continue;
            }

            // For a value named My App under HKCU, the Id is reg-HKCU-my app. An empty value name
            // is the key's default value and is shown as (Default).
            var id = $"reg-{hiveName}-{Slug(valueName)}";
            var displayName = string.IsNullOrWhiteSpace(valueName) ? "(Default)" : valueName;
            items.Add(new AutoRunItem
            {
                Id = id,
                Name = displayName,
                Description = $"{scope} startup registry entry loaded during sign-in.",
                SourceKind = "Registry",
                Source = $"{scope} Run key",
                Location = $"{hiveName}\\{subKeyPath}",
                Command = rawValue,
                RegistryHive = hiveName,
                RegistryPath = subKeyPath,
                RegistryName = valueName,
                IsEnabled = true,
                Status = backups.ContainsKey(id) ? "Enabled / tracked" : "Enabled"
            });
        }
    }

    private void AddStartupFolderEntries(
        ICollection<AutoRunItem> items,
        IReadOnlyDictionary<string, StartupBackupRecord> backups,
        string folderPath,
        string scope)
    {
        if (string.IsNullOrWhiteSpace(folderPath) || !Directory.Exists(folderPath))
        {
            return;
        }

        // Only files directly in the folder are listed, not those in subfolders. The file path
        // serves both as the command and as the path that a disable later moves.
        foreach (var file in Directory.GetFiles(folderPath))
        {
            var fileName = Path.GetFileName(file);
            // For App.lnk in the user folder, the Id is folder-Current user-app.lnk.
            var id = $"folder-{scope}-{Slug(fileName)}";
            items.Add(new AutoRunItem
            {
                Id = id,
                Name = Path.GetFileNameWithoutExtension(fileName),
                Description = $"{scope} startup folder item launched by Explorer on sign-in.",
                SourceKind = "Folder",
                Source = $"{scope} Startup folder",
                Location = folderPath,
                Command = file,
                FilePath = file,
                IsEnabled = true,
                Status = backups.ContainsKey(id) ? "Enabled / tracked" : "Enabled"
            });
        }
    }

    /// <summary>
    /// Copies the item's descriptive and location fields. The command is passed in separately so
    /// registry records keep the value read from the key, and DisabledPath stays null for registry
    /// records.
    /// </summary>
    private StartupBackupRecord CreateBackup(AutoRunItem item, string command, string? disabledPath = null)
    {
        return new StartupBackupRecord
        {
            Id = item.Id,
            Name = item.Name,
            Description = item.Description,
            SourceKind = item.SourceKind,
            Source = item.Source,
            Location = item.Location,
            Command = command,
            RegistryHive = item.RegistryHive,
            RegistryPath = item.RegistryPath,
            RegistryName = item.RegistryName,
            FilePath = item.FilePath,
            DisabledPath = disabledPath
        };
    }

    private Dictionary<string, StartupBackupRecord> LoadBackups(bool throwIfUnreadable = false)
    {
        if (!File.Exists(_backupFilePath))
        {
            // A missing or unreadable backup file counts as having no backups. Only a disable or
            // enable, whose save would overwrite it, treats an unreadable file as an error.
            return new Dictionary<string, StartupBackupRecord>(StringComparer.OrdinalIgnoreCase);
        }

        try
        {
            var json = File.ReadAllText(_backupFilePath);
            return JsonSerializer.Deserialize<Dictionary<string, StartupBackupRecord>>(json)
                   ?? new Dictionary<string, StartupBackupRecord>(StringComparer.OrdinalIgnoreCase);
        }
        catch when (!throwIfUnreadable)
        {
            return new Dictionary<string, StartupBackupRecord>(StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Rewrites the whole file with every record, creating the storage folder first if needed.
    /// </summary>
    private void SaveBackups(Dictionary<string, StartupBackupRecord> backups)
    {
        Directory.CreateDirectory(_storageRoot);
        var json = JsonSerializer.Serialize(backups, new JsonSerializerOptions { WriteIndented = true });
        File.WriteAllText(_backupFilePath, json);
    }

    private static RegistryKey OpenHive(string hiveName)
    {
        // Only HKLM, in any letter case, maps to the machine hive; every other name, including
        // HKCU, maps to the current user.
        return hiveName.Equals("HKLM", StringComparison.OrdinalIgnoreCase)
            ? Registry.LocalMachine
            : Registry.CurrentUser;
    }

    private static string Slug(string value)
    {
        // Characters invalid in file names, plus backslash, slash and colon, become underscores,
        // and every other character is lowercased. So My:App becomes my_app.
        var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':' }).ToHashSet();
        return new string(value.Select(ch => invalid.Contains(ch) ? '_' : char.ToLowerInvariant(ch)).ToArray());
    }

    /// <summary>
    /// JSON shape of one backup record, stored in the file under its Id. Registry records use the
    /// three registry fields, and folder records use FilePath and DisabledPath.
    /// </summary>
    private sealed class StartupBackupRecord
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string SourceKind { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Command { get; set; } = string.Empty;
        public string? RegistryHive { get; set; }
        public string? RegistryPath { get; set; }
        public string? RegistryName { get; set; }
        public string? FilePath { get; set; }
        public string? DisabledPath { get; set; }
    }
}
