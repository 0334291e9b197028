/*
 * Persists a UiConfig as indented JSON in a Vortex folder under local application data, and falls
 * back to a default UiConfig when the file is missing or deserializes to null.
 */
using System.IO;
using System.Text.Json;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class AppConfigService
{
    private readonly string _configPath;

    public AppConfigService()
    {
        var baseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vortex");
        Directory.CreateDirectory(baseDirectory);
        _configPath = Path.Combine(baseDirectory, "config.json");
    }

    public async Task<UiConfig> LoadAsync()
    {
        if (!File.Exists(_configPath))
        {
            return new UiConfig();
        }

        await using var stream = File.OpenRead(_configPath);
        var config = await JsonSerializer.DeserializeAsync<UiConfig>(stream);
        return config ?? new UiConfig();
    }

    public async Task SaveAsync(UiConfig config)
    {
        // File.Create truncates any existing file, so each save replaces the previous settings
        // entirely rather than merging with them.
        await using var stream = File.Create(_configPath);
        await JsonSerializer.SerializeAsync(stream, config, new JsonSerializerOptions { WriteIndented = true });
    }
}
