/*
 * Drives StartupEntryService.ToggleAsync on Startup-folder items whose files sit in fresh
 * temporary folders. Disabling moves the file away and records its new path, under the item id, in
 * startup_backups.json in the app folder; enabling reads that record to move the file back. The
 * tests show that a backup that cannot be saved stops the disable, and that an enable with no
 * record is refused.
 */
using System.Text.Json;
using NorteBex.Models;
using NorteBex.Services;

namespace NorteBex.Tests;

public class StartupEntryServiceTests
{
    [Fact]
    public async Task Toggling_a_startup_folder_item_moves_it_out_and_back()
    {
        var folder = Directory.CreateTempSubdirectory("nortebex-startup-").FullName;
        var file = Path.Combine(folder, "Launcher.lnk");
        File.WriteAllText(file, "shortcut");
        var service = new StartupEntryService();
        // Each test uses its own item id, so records in the shared backup file do not collide.
        var item = FolderItem("folder-test-launcher.lnk", file, isEnabled: true);

        var disabled = await service.ToggleAsync(item);

        Assert.Equal((true, "Startup folder item disabled."), disabled);
        Assert.False(File.Exists(file));
        var backups = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(
            File.ReadAllText(Path.Combine(TestEnvironment.AppFolder, "startup_backups.json")))!;
        // DisabledPath, looked up by item id, shows where the file went; the file keeps its
        // contents there.
        var disabledPath = backups[item.Id].GetProperty("DisabledPath").GetString()!;
        Assert.Equal("shortcut", File.ReadAllText(disabledPath));

        // A new item with the same id and IsEnabled false takes the enable path, because the
        // toggle direction follows the item it is given.
        var enabled = await service.ToggleAsync(FolderItem(item.Id, file, isEnabled: false));

        Assert.Equal((true, "Startup folder item restored."), enabled);
        Assert.Equal("shortcut", File.ReadAllText(file));
        // The restore moves the file back rather than copying it.
        Assert.False(File.Exists(disabledPath));
    }

    [Fact]
    public async Task Disable_whose_backup_cannot_be_saved_leaves_the_item_in_place()
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory("nortebex-startup-").FullName, "Unsaved.lnk");
        File.WriteAllText(file, "shortcut");
        // A folder where the backup file goes makes the save fail.
        var backupFile = Path.Combine(TestEnvironment.AppFolder, "startup_backups.json");
        File.Delete(backupFile);
        // Delete clears any backup file left by the other test first, since the directory cannot
        // be made where a file stands.
        Directory.CreateDirectory(backupFile);
        try
        {
            var (success, _) = await new StartupEntryService().ToggleAsync(FolderItem("folder-test-unsaved.lnk", file, isEnabled: true));

            Assert.False(success);
            // The file is still in place with its contents, so nothing moved.
            Assert.Equal("shortcut", File.ReadAllText(file));
        }
        finally
        {
            // Removing the directory lets later tests write the backup file again.
            Directory.Delete(backupFile);
        }
    }

    [Fact]
    public async Task Enabling_an_item_without_a_backup_record_is_refused()
    {
        // The id has no backup record, so the refusal names the missing record.
        var item = FolderItem("folder-test-never-disabled", "/nonexistent/Never.lnk", isEnabled: false);

        var result = await new StartupEntryService().ToggleAsync(item);

        Assert.Equal((false, "No backup record was found for this startup item."), result);
    }

    private static AutoRunItem FolderItem(string id, string file, bool isEnabled) => new()
    {
        Id = id,
        Name = Path.GetFileNameWithoutExtension(file),
        Description = "Test startup folder item.",
        SourceKind = "Folder",
        Source = "Current user Startup folder",
        Location = Path.GetDirectoryName(file)!,
        Command = file,
        FilePath = file,
        IsEnabled = isEnabled
    };
}
