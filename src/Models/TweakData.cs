/*
 * Defines small data records for the activity log, chat messages and advisor insights; only
 * ChatMessage raises change notifications, and only for its Status.
 */
using System.Windows.Media;
using NorteBex.Infrastructure;

namespace NorteBex.Models;

public sealed class ActivityEntry
{
    /// <summary>
    /// Defaults to local time at the moment of construction unless the initializer gives a value.
    /// </summary>
    public DateTime Timestamp { get; init; } = DateTime.Now;
    public required string Message { get; init; }
}

public sealed class ChatMessage : ObservableObject
{
    public required string Author { get; init; }
    public required string Body { get; init; }
    public required string Role { get; init; }
    public required string Timestamp { get; init; }
    public required Brush AccentBrush { get; init; }

    private string _status = string.Empty;
    public string Status
    {
        get => _status;
        set => SetProperty(ref _status, value);
    }

    /// <summary>
    /// Role is matched to "User" ignoring case, so "user" counts as a user message, and any other
    /// value, including an empty string, makes IsAssistant true.
    /// </summary>
    public bool IsUser => string.Equals(Role, "User", StringComparison.OrdinalIgnoreCase);
    public bool IsAssistant => !IsUser;
}

public sealed class AdvisorInsight
{
    public required string Name { get; init; }
    public required string Role { get; init; }
    public required string Strength { get; init; }
    public required string Summary { get; init; }
    public required string Recommendation { get; init; }
    public required string Confidence { get; init; }
}
