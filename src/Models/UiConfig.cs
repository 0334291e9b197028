namespace NorteBex.Models;

/// <summary>
/// The user's settings, saved as JSON by AppConfigService and edited on the Settings tab.
/// </summary>
public sealed class UiConfig
{
    public string AiProvider { get; set; } = "ChatGPT";
    public string AiTone { get; set; } = "Direct";
    public string AiBehavior { get; set; } = "Balanced";
    public int AiAggression { get; set; } = 5;
    public int AiVerbosity { get; set; } = 5;
    public string OpenAiApiKey { get; set; } = string.Empty;
}
