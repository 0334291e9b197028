/*
 * Checks AdvisorService's text output word for word: the order and wording of insights for a
 * loaded SSD system, and which answer a question gets from its keywords. The tweaks come from the
 * real catalogue, so the expected texts follow that catalogue.
 */
using NorteBex.Models;
using NorteBex.Services;

namespace NorteBex.Tests;

public class AdvisorServiceTests
{
    private readonly AdvisorService _advisor = new();
    private readonly List<TweakDefinition> _tweaks = new TweakCatalogService().BuildCategories().SelectMany(page => page.Tweaks).ToList();

    [Fact]
    public void Insights_are_scout_then_titan()
    {
        // Only SSD and a CPU load of 90 are set; the expected summary is the one for elevated
        // load.
        var insights = _advisor.BuildInsights(new HardwareProfile { HasSsd = true }, new TelemetrySnapshot { CpuUsage = 90 }, _tweaks);

        Assert.Equal(["Scout AI", "Titan AI"], insights.Select(insight => insight.Name));
        Assert.Equal("Live load is elevated, so focus on quick latency and cleanup wins first.", insights[0].Summary);
        Assert.Equal("SSD detected: apply storage-safe maintenance and latency trims.", insights[0].Recommendation);
        // The first recommendation opens with a tweak name from the catalogue.
        Assert.StartsWith("Start with Power Throttling Off", insights[1].Recommendation);
    }

    [Theory]
    [InlineData("   ", "Ask about FPS")]
    [InlineData("Why is my PC so hot?", "ChatGPT profile | Direct | Balanced. CPU is at Unavailable, GPU is at Unavailable")]
    [InlineData("How do I lower my ping?", "ChatGPT profile | Direct | Balanced. Current throughput is 0.0 down")]
    [InlineData("How do I enable secure boot?", "ChatGPT profile | Direct | Balanced. BIOS snapshot")]
    [InlineData("Which program slows my framerate?", "ChatGPT profile | Direct | Balanced. App optimization")]
    [InlineData("My audio crackles since the driver update", "ChatGPT profile | Direct | Balanced. Audio problems")]
    public void Questions_are_routed_by_keyword(string question, string titleStart)
    {
        // The default settings supply "ChatGPT", "Direct" and "Balanced", which form the title
        // prefix below.
        var settings = new UiConfig();

        // An empty profile and telemetry make readings show as "Unavailable" and throughput as
        // 0.0; a blank question gets a prompt title without the prefix.
        var (title, _) = _advisor.AnswerQuestion(question, new HardwareProfile(), new TelemetrySnapshot(), _tweaks,
            settings.AiProvider, settings.AiTone, settings.AiBehavior, settings.AiAggression, settings.AiVerbosity);

        Assert.StartsWith(titleStart, title);
    }
}
