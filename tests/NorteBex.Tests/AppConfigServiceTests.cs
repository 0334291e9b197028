using NorteBex.Models;
using NorteBex.Services;

namespace NorteBex.Tests;

/// <summary>
/// Both tests use the one config.json, so they live in one class and run one after another.
/// </summary>
public class AppConfigServiceTests
{
    public AppConfigServiceTests()
    {
        File.Delete(Path.Combine(TestEnvironment.AppFolder, "config.json"));
    }

    [Fact]
    public async Task Missing_file_gives_the_defaults()
    {
        var config = await new AppConfigService().LoadAsync();

        Assert.Equivalent(new UiConfig(), config);
    }

    [Fact]
    public async Task Saved_settings_load_back()
    {
        var saved = new UiConfig { AiProvider = "Relay", AiTone = "Calm", AiBehavior = "Careful", AiAggression = 2, AiVerbosity = 9, OpenAiApiKey = "sk-test" };

        await new AppConfigService().SaveAsync(saved);
        var loaded = await new AppConfigService().LoadAsync();

        Assert.Equivalent(saved, loaded);
    }
}
