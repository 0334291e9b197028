// Stand-in for the AI relay server that AiChatService calls through VORTEX_AI_PROXY_URL. The real
// relay can't be had (the built-in address is a placeholder), so this one listens on
// 127.0.0.1:5080 and answers POST /api/ai with {"answer": ...} composed from the request it got:
// the prompt, the number of history messages and the start of the system context. It asks no model.
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();

app.MapPost("/api/ai", (RelayRequest request) =>
{
    var context = request.SystemContext ?? string.Empty;
    var answer = $"Relay stand-in received \"{request.Prompt}\" with {request.History?.Count ?? 0} earlier messages. " +
                 $"Context: {(context.Length > 80 ? context[..80] + "..." : context)}";
    return Results.Json(new { answer });
});

app.Run();

record RelayRequest(string? Prompt, string? SystemContext, List<RelayMessage>? History);

record RelayMessage(string Role, string Content);
