/*
 * Answers a chat prompt by trying remote and local language-model services in a fixed order,
 * falling back to canned tuning advice. AskAsync first calls the provider picked by name, then a
 * relay endpoint, then the OpenAI Responses API when a key can be found, and finally builds a
 * local answer from keywords in the prompt. Each provider method converts the shared chat history
 * into its own JSON message shape and posts it through one static HttpClient. It returns extracted
 * text, a prefixed error string, or null. IsUsableProviderAnswer uses those prefixes and
 * placeholders to decide whether the chain stops or moves on, so the error strings and that check
 * must stay in step.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using NorteBex.Models;

namespace NorteBex.Services;

/// <summary>
/// Stateless relay and provider calls; AskAsync tries the chosen Claude, Gemini or Ollama provider,
/// then the relay, then OpenAI, then built-in advice.
/// </summary>
public sealed class AiChatService
{
    /// <summary>
    /// One client is shared by every call so connections are reused. The 45-second timeout applies
    /// per request, so a chain that reaches Claude, the relay and OpenAI can wait about 135 seconds
    /// before the local answer.
    /// </summary>
    private static readonly HttpClient Client = new()
    {
        Timeout = TimeSpan.FromSeconds(45)
    };

    /// <summary>
    /// A provider of Claude, Gemini or Ollama (any case) is asked first; when it gives no usable
    /// answer, and for ChatGPT or any other value, the chain starts with the relay.
    /// </summary>
    public async Task<string> AskAsync(
        string provider,
        string agentName,
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        string? configuredApiKey = null,
        CancellationToken cancellationToken = default)
    {
        // Lower-casing makes the match case-insensitive, so "Claude" and "CLAUDE" both reach
        // AskAnthropicAsync, while "chatgpt" or any unknown name yields null and goes straight to
        // the relay. Each provider returns null when its key is missing, and Ollama returns null
        // on any failure; the check below treats null as unusable.
        var chosenProviderAnswer = provider.ToLowerInvariant() switch
        {
            "claude" => await AskAnthropicAsync(prompt, systemContext, history, cancellationToken),
            "gemini" => await AskGeminiAsync(prompt, systemContext, history, cancellationToken),
            "ollama" => await AskOllamaAsync(prompt, systemContext, history, cancellationToken),
            _ => null
        };
        // Error strings such as "Claude connection failed: ..." are non-null but are still
        // rejected here, so a provider failure falls through to the next step instead of being
        // shown to the user.
        if (IsUsableProviderAnswer(chosenProviderAnswer))
        {
            return chosenProviderAnswer;
        }

        // The relay gets no key from this code, and it is tried before OpenAI even when an OpenAI
        // key is configured.
        var vortexProxyAnswer = await AskVortexProxyAsync(prompt, systemContext, history, cancellationToken);
        if (IsUsableProviderAnswer(vortexProxyAnswer))
        {
            return vortexProxyAnswer;
        }

        // Keys are looked up in this order: the caller's key, then VORTEX_OPENAI_API_KEY, then
        // OPENAI_API_KEY. A whitespace-only value at any step counts as absent.
        var apiKey = configuredApiKey;
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            apiKey = Environment.GetEnvironmentVariable("VORTEX_OPENAI_API_KEY");
        }

        if (string.IsNullOrWhiteSpace(apiKey))
        {
            apiKey = Environment.GetEnvironmentVariable("OPENAI_API_KEY");
        }

        if (!string.IsNullOrWhiteSpace(apiKey))
        {
            var openAiAnswer = await AskOpenAiResponsesAsync(prompt, systemContext, history, apiKey, cancellationToken);
            if (IsUsableProviderAnswer(openAiAnswer))
            {
                return openAiAnswer;
            }

            // A failed or empty OpenAI answer is not returned. Its error text is dropped in favour
            // of the local advice, which is the same result as having no key at all.
            return BuildLocalFallbackAnswer(agentName, prompt, systemContext);
        }

        return BuildLocalFallbackAnswer(agentName, prompt, systemContext);
    }

    private static async Task<string?> AskVortexProxyAsync(
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        CancellationToken cancellationToken)
    {
        // Only network failures and timeouts are caught here, and they become a "ChatGPT
        // connection failed:" string that IsUsableProviderAnswer rejects, so AskAsync continues to
        // OpenAI. TaskCanceledException also covers cancellation through the token, so in this
        // method a cancellation is reported as a failure rather than thrown.
        try
        {
            var configuredUrl = Environment.GetEnvironmentVariable("VORTEX_AI_PROXY_URL");
            // VORTEX_AI_PROXY_URL replaces the default endpoint whenever it holds any non-blank
            // text.
            var url = string.IsNullOrWhiteSpace(configuredUrl)
                ? "https://ai-proxy.example/api/ai"
                : configuredUrl;

            // The relay receives the system context and the history as separate fields, not as one
            // combined message list. BuildHistoryArray has already mapped the history to
            // user/assistant roles.
            var payload = new JsonObject
            {
                ["prompt"] = prompt,
                ["systemContext"] = systemContext,
                ["history"] = BuildHistoryArray(history)
            };

            using var response = await Client.PostAsync(url, ToJsonContent(payload), cancellationToken);
            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            // The body is read before the status check so that a failure can report the server's
            // own error text through TrimError.
            if (!response.IsSuccessStatusCode)
            {
                return "ChatGPT connection failed: " + TrimError(body);
            }

            var json = JsonNode.Parse(body);
            // A success body without a string "answer" field yields the empty-response
            // placeholder, which AskAsync also rejects.
            return json?["answer"]?.GetValue<string>() ?? "ChatGPT returned an empty response.";
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            return "ChatGPT connection failed: " + ex.Message;
        }
    }

    private static async Task<string?> AskOpenAiResponsesAsync(
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        string apiKey,
        CancellationToken cancellationToken)
    {
        // The Responses API input starts with the system context as a system-role item, then the
        // history, then the new prompt as the last user item. This is the same order as
        // BuildChatMessages, but the list is built separately here.
        var input = new JsonArray
        {
            new JsonObject
            {
                ["role"] = "system",
                ["content"] = systemContext
            }
        };

        foreach (var message in BuildHistory(history))
        {
            // Any role other than "User" (compared case-insensitively) is sent as "assistant", so
            // the agent and any other sender all appear as model turns.
            input.Add(new JsonObject
            {
                ["role"] = message.Role.Equals("User", StringComparison.OrdinalIgnoreCase) ? "user" : "assistant",
                ["content"] = message.Body
            });
        }

        input.Add(new JsonObject
        {
            ["role"] = "user",
            ["content"] = prompt
        });

        // VORTEX_OPENAI_MODEL replaces the default model only when the variable is set. Setting
        // store to false asks the API not to keep the response, and output is capped at 900
        // tokens.
        var payload = new JsonObject
        {
            ["model"] = Environment.GetEnvironmentVariable("VORTEX_OPENAI_MODEL") ?? "gpt-4.1-mini",
            ["input"] = input,
            ["store"] = false,
            ["max_output_tokens"] = 900
        };

        using var request = new HttpRequestMessage(HttpMethod.Post, "https://api.openai.com/v1/responses");
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiKey);
        request.Content = ToJsonContent(payload);

        // Unlike the relay and Ollama calls, this call has no try/catch, so a network error or
        // timeout propagates out of AskAsync to its caller.
        using var response = await Client.SendAsync(request, cancellationToken);
        var body = await response.Content.ReadAsStringAsync(cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            return "OpenAI connection failed: " + TrimError(body);
        }

        var json = JsonNode.Parse(body);
        // The top-level output_text field is read first. When it is absent, ExtractResponseText
        // searches the output array, and the placeholder appears only if both come up empty.
        var outputText = json?["output_text"]?.GetValue<string>();
        return outputText ?? ExtractResponseText(json) ?? "OpenAI returned an empty response.";
    }

    private static async Task<string?> AskOpenAiCompatibleAsync(
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        string? apiKey,
        string endpoint,
        string model,
        CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            return null;
        }

        var messages = BuildChatMessages(systemContext, prompt, history);

        var payload = new JsonObject
        {
            ["model"] = model,
            ["messages"] = messages,
            ["temperature"] = 0.45,
            ["max_tokens"] = 900
        };

        using var request = new HttpRequestMessage(HttpMethod.Post, endpoint);
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", apiKey);
        request.Content = ToJsonContent(payload);

        using var response = await Client.SendAsync(request, cancellationToken);
        var body = await response.Content.ReadAsStringAsync(cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            return "AI provider connection failed: " + TrimError(body);
        }

        var json = JsonNode.Parse(body);
        return json?["choices"]?[0]?["message"]?["content"]?.GetValue<string>() ?? "AI provider returned an empty response.";
    }

    private static async Task<string?> AskAnthropicAsync(
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        CancellationToken cancellationToken)
    {
        // Claude is used only when ANTHROPIC_API_KEY holds non-blank text. Returning null lets
        // AskAsync move on to the relay without producing an error message.
        var apiKey = Environment.GetEnvironmentVariable("ANTHROPIC_API_KEY");
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            return null;
        }

        // The system context is not added as a message here because Anthropic takes it in the
        // top-level "system" field of the payload below.
        var messages = new JsonArray();
        foreach (var message in BuildHistory(history))
        {
            messages.Add(new JsonObject
            {
                ["role"] = message.Role.Equals("User", StringComparison.OrdinalIgnoreCase) ? "user" : "assistant",
                ["content"] = message.Body
            });
        }

        messages.Add(new JsonObject
        {
            ["role"] = "user",
            ["content"] = prompt
        });

        var payload = new JsonObject
        {
            ["model"] = Environment.GetEnvironmentVariable("VORTEX_ANTHROPIC_MODEL") ?? "claude-sonnet-4-5-20250929",
            ["max_tokens"] = 900,
            ["system"] = systemContext,
            ["messages"] = messages
        };

        using var request = new HttpRequestMessage(HttpMethod.Post, "https://api.anthropic.com/v1/messages");
        // Anthropic authenticates with the x-api-key header rather than a Bearer token, and it
        // requires the anthropic-version header on every request.
        request.Headers.Add("x-api-key", apiKey);
        request.Headers.Add("anthropic-version", "2023-06-01");
        request.Content = ToJsonContent(payload);

        // As with the OpenAI call, network errors and timeouts here are not caught and leave
        // AskAsync as exceptions.
        using var response = await Client.SendAsync(request, cancellationToken);
        var body = await response.Content.ReadAsStringAsync(cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            return "Claude connection failed: " + TrimError(body);
        }

        var json = JsonNode.Parse(body);
        // The reply text is taken only from the first content block. A response whose first block
        // has no text gets the empty-response placeholder.
        return json?["content"]?[0]?["text"]?.GetValue<string>() ?? "Claude returned an empty response.";
    }

    private static async Task<string?> AskGeminiAsync(
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        CancellationToken cancellationToken)
    {
        // Gemini is skipped with null when GEMINI_API_KEY is missing or blank.
        var apiKey = Environment.GetEnvironmentVariable("GEMINI_API_KEY");
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            return null;
        }

        var contents = new JsonArray();
        foreach (var message in BuildHistory(history))
        {
            // Gemini names the non-user side "model" instead of "assistant", and it wraps each
            // message body in a parts array holding one text element.
            contents.Add(new JsonObject
            {
                ["role"] = message.Role.Equals("User", StringComparison.OrdinalIgnoreCase) ? "user" : "model",
                ["parts"] = new JsonArray { new JsonObject { ["text"] = message.Body } }
            });
        }

        contents.Add(new JsonObject
        {
            ["role"] = "user",
            ["parts"] = new JsonArray { new JsonObject { ["text"] = prompt } }
        });

        var model = Environment.GetEnvironmentVariable("VORTEX_GEMINI_MODEL") ?? "gemini-2.5-flash";
        // The key travels as a query parameter rather than a header, and EscapeDataString keeps
        // characters like '+' or '/' intact. The model name is inserted into the path as given.
        var url = "https://generativelanguage.googleapis.com/v1beta/models/" + model + ":generateContent?key=" + Uri.EscapeDataString(apiKey);
        var payload = new JsonObject
        {
            ["systemInstruction"] = new JsonObject
            {
                ["parts"] = new JsonArray { new JsonObject { ["text"] = systemContext } }
            },
            ["contents"] = contents
        };

        using var response = await Client.PostAsync(url, ToJsonContent(payload), cancellationToken);
        var body = await response.Content.ReadAsStringAsync(cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            return "Gemini connection failed: " + TrimError(body);
        }

        var json = JsonNode.Parse(body);
        // Only the first part of the first candidate is read; anything else in the response is
        // ignored.
        return json?["candidates"]?[0]?["content"]?["parts"]?[0]?["text"]?.GetValue<string>() ?? "Gemini returned an empty response.";
    }

    private static async Task<string?> AskOllamaAsync(
        string prompt,
        string systemContext,
        ObservableCollection<ChatMessage> history,
        CancellationToken cancellationToken)
    {
        // The request targets localhost port 11434. Every failure, including an unreachable
        // server, a non-success status or unparsable JSON, returns null, so the chain moves on
        // quietly without an error string.
        try
        {
            var messages = BuildChatMessages(systemContext, prompt, history);

            // Setting stream to false makes the server answer with one JSON object instead of a
            // series of chunks, which the single parse below depends on.
            var payload = new JsonObject
            {
                ["model"] = Environment.GetEnvironmentVariable("VORTEX_OLLAMA_MODEL") ?? "llama3.1",
                ["stream"] = false,
                ["messages"] = messages
            };

            using var response = await Client.PostAsync("http://localhost:11434/api/chat", ToJsonContent(payload), cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var body = await response.Content.ReadAsStringAsync(cancellationToken);
            var json = JsonNode.Parse(body);
            // A missing message.content yields null rather than a placeholder, so AskAsync treats
            // it like any other Ollama failure.
            return json?["message"]?["content"]?.GetValue<string>();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Produces the OpenAI-style message list: one system message, the mapped history, then the
    /// prompt as the final user message. Ollama's chat endpoint accepts the same shape.
    /// </summary>
    private static JsonArray BuildChatMessages(string systemContext, string prompt, ObservableCollection<ChatMessage> history)
    {
        var messages = new JsonArray
        {
            new JsonObject
            {
                ["role"] = "system",
                ["content"] = systemContext
            }
        };

        foreach (var message in BuildHistory(history))
        {
            messages.Add(new JsonObject
            {
                ["role"] = message.Role.Equals("User", StringComparison.OrdinalIgnoreCase) ? "user" : "assistant",
                ["content"] = message.Body
            });
        }

        messages.Add(new JsonObject
        {
            ["role"] = "user",
            ["content"] = prompt
        });

        return messages;
    }

    /// <summary>
    /// Returns the history only, with no system message and no prompt, because the relay payload
    /// carries those in their own fields.
    /// </summary>
    private static JsonArray BuildHistoryArray(ObservableCollection<ChatMessage> history)
    {
        var messages = new JsonArray();
        foreach (var message in BuildHistory(history))
        {
            messages.Add(new JsonObject
            {
                ["role"] = message.Role.Equals("User", StringComparison.OrdinalIgnoreCase) ? "user" : "assistant",
                ["content"] = message.Body
            });
        }

        return messages;
    }

    private static IEnumerable<ChatMessage> BuildHistory(ObservableCollection<ChatMessage> history)
    {
        return history
            .Where(message => !string.IsNullOrWhiteSpace(message.Body))
            .Reverse()
            .TakeLast(12);
    }

    /// <summary>
    /// Serializes compactly and labels the body as UTF-8 JSON. Every provider call builds its
    /// request content through this method.
    /// </summary>
    private static StringContent ToJsonContent(JsonNode payload)
    {
        return new StringContent(
            payload.ToJsonString(new JsonSerializerOptions { WriteIndented = false }),
            Encoding.UTF8,
            "application/json");
    }

    /// <summary>
    /// Walks the output items, and each item's content parts, in order and returns the first
    /// non-blank text. Items without a content array are skipped, and null means no text was found
    /// anywhere.
    /// </summary>
    private static string? ExtractResponseText(JsonNode? json)
    {
        var output = json?["output"]?.AsArray();
        if (output == null)
        {
            return null;
        }

        foreach (var item in output)
        {
            var content = item?["content"]?.AsArray();
            if (content == null)
            {
                continue;
            }

            foreach (var part in content)
            {
                var text = part?["text"]?.GetValue<string>();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    return text;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Null, blank, any known failure prefix (case-insensitive) or an "... returned an empty
    /// response." placeholder counts as unusable. A new provider's failure prefix has to be added
    /// here too.
    /// </summary>
    private static bool IsUsableProviderAnswer(string? answer)
    {
        // For example, "Gemini connection failed: quota" is rejected by its prefix and "Claude
        // returned an empty response." by its ending, while a normal reply passes both checks.
        if (string.IsNullOrWhiteSpace(answer))
        {
            return false;
        }

        return !answer.StartsWith("ChatGPT connection failed:", StringComparison.OrdinalIgnoreCase)
            && !answer.StartsWith("OpenAI connection failed:", StringComparison.OrdinalIgnoreCase)
            && !answer.StartsWith("AI provider connection failed:", StringComparison.OrdinalIgnoreCase)
            && !answer.StartsWith("Claude connection failed:", StringComparison.OrdinalIgnoreCase)
            && !answer.StartsWith("Gemini connection failed:", StringComparison.OrdinalIgnoreCase)
            && !answer.EndsWith(" returned an empty response.", StringComparison.OrdinalIgnoreCase);
    }

    private static string TrimError(string body)
    {
        // An empty error body still produces readable text after the provider's failure prefix.
        if (string.IsNullOrWhiteSpace(body))
        {
            return "empty provider response";
        }

        // The quota check runs before JSON parsing and applies to every provider's body, so a
        // quota error from Claude or Gemini is also reported with the OpenAI wording.
        if (body.Contains("insufficient_quota", StringComparison.OrdinalIgnoreCase)
            || body.Contains("exceeded your current quota", StringComparison.OrdinalIgnoreCase))
        {
            return "ChatGPT needs a working OpenAI key with available quota.";
        }

        // A body that is not JSON throws inside Parse. The empty catch lets it fall through to the
        // raw-text truncation below.
        try
        {
            var json = JsonNode.Parse(body);
            var message = json?["error"]?["message"]?.GetValue<string>();
            if (!string.IsNullOrWhiteSpace(message))
            {
                // Messages over 220 characters are cut to 220 plus "...", so a 300-character
                // message becomes 223 characters.
                return message.Length > 220 ? message[..220] + "..." : message;
            }
        }
        catch
        {
        }

        // Without a usable error.message, the raw body is shortened the same way: a 220-character
        // body is kept whole and a 221-character one is cut.
        return body.Length <= 220 ? body : body[..220] + "...";
    }

    private static string BuildNotConnectedMessage(string agentName)
    {
        return $"{agentName} is ready. Ask a PC, latency, startup, network, RAM, malware, or tuning question and I will answer from Vortex guidance.";
    }

    private static string BuildLocalFallbackAnswer(string agentName, string prompt, string systemContext)
    {
        // Topics are matched by substring in the lower-cased prompt, and the arms are tested from
        // top to bottom, so the first match wins. "game ping spikes" gets network advice rather
        // than game advice, and "program" matches the RAM arm through "ram".
        var text = prompt.ToLowerInvariant();
        var focus = text switch
        {
            _ when text.Contains("network") || text.Contains("ping") || text.Contains("latency")
                => "Run Network Safety Check first, then Network Optimizer, then only apply the explicit DNS tweak if the active adapter and default route pass.",
            _ when text.Contains("startup") || text.Contains("boot")
                => "Open Startup Control, disable obvious launchers and overlays, then use Process Reducer before touching service-level tweaks.",
            _ when text.Contains("ram") || text.Contains("memory")
                => "Start with Process Reducer and RAM telemetry. Use memory compression changes only when the machine has enough free RAM under load.",
            _ when text.Contains("fps") || text.Contains("game") || text.Contains("gpu")
                => "Start with Vortex Power, Game Mode+, GPU game-task priority, then apply game profile settings for the actual title.",
            _ when text.Contains("malware") || text.Contains("virus") || text.Contains("scan")
                => "Run Quick Virus Scan first, then Full Malware Scan if symptoms remain. Keep Defender services enabled.",
            _ => "Start with Network Safety Check, Startup Control, Vortex Power, Process Reducer, then only use Strong or Maximum tweaks that match the real bottleneck."
        };

        // The reply is five lines joined with the platform newline. The blank fourth line sets the
        // closing warning apart from the advice.
        return string.Join(Environment.NewLine, new[]
        {
            $"{agentName} is ready.",
            focus,
            "Keep the safe order: restore point, safety check, one focused tweak, test, then continue.",
            "",
            "Avoid disabling WiFi, Defender, restore, update, or adapter services. Use Revert Tweak or Revert All after any change that does not improve the session."
        });
    }
}
