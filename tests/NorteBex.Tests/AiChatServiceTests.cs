using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using NorteBex.Services;

namespace NorteBex.Tests;

/// <summary>
/// Every test that sets the relay and OpenAI variables lives here, so they never run side by side.
/// The relay is a listener on 127.0.0.1 that the test starts; no key is set, so nothing leaves the
/// machine. The history stays empty: a ChatMessage needs a WPF brush, which these tests do not load.
/// </summary>
public sealed class AiChatServiceTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _url;

    public AiChatServiceTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        _url = $"http://127.0.0.1:{port}/api/ai/";
        _listener.Prefixes.Add(_url);
        _listener.Start();
        Environment.SetEnvironmentVariable("VORTEX_AI_PROXY_URL", _url);
        Environment.SetEnvironmentVariable("VORTEX_OPENAI_API_KEY", null);
        Environment.SetEnvironmentVariable("OPENAI_API_KEY", null);
        Environment.SetEnvironmentVariable("ANTHROPIC_API_KEY", null);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("VORTEX_AI_PROXY_URL", null);
        _listener.Close();
    }

    [Fact]
    public async Task Relay_answer_is_returned()
    {
        var relay = AnswerOnce(200, """{"answer":"Relay says hi"}""");

        var answer = await new AiChatService().AskAsync("ChatGPT", "NorteBex AI", "How do I lower my ping?", "PC context", []);

        Assert.Equal("Relay says hi", answer);
        var request = JsonNode.Parse(await relay)!;
        Assert.Equal("How do I lower my ping?", request["prompt"]!.GetValue<string>());
        Assert.Equal("PC context", request["systemContext"]!.GetValue<string>());
        Assert.Empty(request["history"]!.AsArray());
    }

    [Fact]
    public async Task Relay_error_without_a_key_gives_local_advice_for_the_question()
    {
        var relay = AnswerOnce(502, """{"error":{"message":"relay down"}}""");

        var answer = await new AiChatService().AskAsync("ChatGPT", "NorteBex AI", "My ping spikes in games", "PC context", []);
        await relay;

        Assert.StartsWith("NorteBex AI is ready.", answer);
        Assert.Contains("Run Network Safety Check first, then Network Optimizer", answer);
    }

    [Fact]
    public async Task Ollama_provider_answers_before_the_relay()
    {
        using var ollama = new HttpListener();
        ollama.Prefixes.Add("http://localhost:11434/");
        ollama.Start();
        var ollamaRequest = AnswerOnce(200, """{"message":{"content":"Ollama says hi"}}""", ollama);
        var relayRequest = _listener.GetContextAsync();

        var answer = await new AiChatService().AskAsync("ollama", "NorteBex AI", "How do I lower my ping?", "PC context", []);

        Assert.Equal("Ollama says hi", answer);
        Assert.Equal("How do I lower my ping?", JsonNode.Parse(await ollamaRequest)!["messages"]![1]!["content"]!.GetValue<string>());
        Assert.False(relayRequest.IsCompleted);
    }

    [Fact]
    public async Task Claude_provider_without_a_key_goes_on_to_the_relay()
    {
        var relay = AnswerOnce(200, """{"answer":"Relay says hi"}""");

        var answer = await new AiChatService().AskAsync("Claude", "NorteBex AI", "How do I lower my ping?", "PC context", []);
        await relay;

        Assert.Equal("Relay says hi", answer);
    }

    /// <summary>
    /// Answers the next request to the relay, or to the given listener, with the given status and
    /// body, and returns the request body.
    /// </summary>
    private async Task<string> AnswerOnce(int status, string body, HttpListener? listener = null)
    {
        var context = await (listener ?? _listener).GetContextAsync();
        using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
        var request = await reader.ReadToEndAsync();
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        var bytes = Encoding.UTF8.GetBytes(body);
        await context.Response.OutputStream.WriteAsync(bytes);
        context.Response.Close();
        return request;
    }
}
