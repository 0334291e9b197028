/*
 * Turns a hardware profile, a telemetry snapshot and a tweak list into canned advice text, with
 * numbers interpolated from those inputs. BuildInsights builds two insight cards from threshold
 * checks on load, temperature, SSD presence and tweak state. AnswerQuestion matches a trimmed
 * question against keyword groups in a fixed order and returns a title/detail pair from the first
 * group that matches. Questions that reach the last two branches are answered through
 * BuildGeneralAnswer, which runs a second keyword pass. The class has no fields, so its methods
 * share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class AdvisorService
{
    /// <summary>
    /// Returns a list of two cards, the quick one first and the deeper one second, and their
    /// confidence strings are fixed literals. The tweaks sequence is enumerated several times: once
    /// here and twice more inside BuildTitanRecommendation. A lazily evaluated query is therefore
    /// run once per pass.
    /// </summary>
    public IReadOnlyList<AdvisorInsight> BuildInsights(HardwareProfile profile, TelemetrySnapshot telemetry, IEnumerable<TweakDefinition> tweaks)
    {
        // Comparing with true means only a tweak whose flag is exactly true is counted.
        var enabledCount = tweaks.Count(x => x.IsEnabled == true);
        // Either condition is enough to switch the message. For example, CPU at 72% with memory at
        // 40% gives the elevated-load text. The comparisons are strict, so exactly 70% CPU and 80%
        // memory still read as healthy.
        var scoutSummary = telemetry.CpuUsage > 70 || telemetry.MemoryUsagePercent > 80
            ? "Live load is elevated, so focus on quick latency and cleanup wins first."
            : "Thermals and load look healthy enough for selective aggressive tuning.";
        // The temperature test outranks the SSD test. A CPU at 90 with an SSD still gets the
        // cooling warning. Only at 85 or below does HasSsd choose between the storage and the
        // power-first message.
        var scoutRec = telemetry.CpuTemperature > 85
            ? "Avoid stacking aggressive CPU-centric tweaks until cooling stabilizes."
            : profile.HasSsd ? "SSD detected: apply storage-safe maintenance and latency trims." : "Prioritize power, scheduling, and privacy tweaks before storage changes.";

        // The summary receives the count computed above, while the recommendation reads the tweak
        // list again itself.
        var titanSummary = BuildTitanSummary(profile, telemetry, enabledCount);
        var titanRec = BuildTitanRecommendation(profile, telemetry, tweaks);

        return new List<AdvisorInsight>
        {
            new()
            {
                Name = "Scout AI",
                Role = "Rapid onboard analyzer",
                Strength = "Fast",
                Summary = scoutSummary,
                Recommendation = scoutRec,
                Confidence = "88%"
            },
            new()
            {
                Name = "Titan AI",
                Role = "Deeper system strategist",
                Strength = "Stronger",
                Summary = titanSummary,
                Recommendation = titanRec,
                Confidence = "94%"
            }
        };
    }

    /// <summary>
    /// The if-blocks form a priority ladder, and the first match returns. For example, "Why is my
    /// GPU hot?" lands in the temperature branch because "hot" is tested before the GPU terms.
    /// Every non-empty answer's title starts with the persona string. The question must not be
    /// null, because Trim is called on it directly.
    /// </summary>
    public (string Title, string Detail) AnswerQuestion(
        string question,
        HardwareProfile profile,
        TelemetrySnapshot telemetry,
        IEnumerable<TweakDefinition> tweaks,
        string provider,
        string tone,
        string behavior,
        int aggression,
        int verbosity)
    {
        var query = question.Trim();
        // After trimming, this only catches an empty string. A question of spaces therefore gets
        // the hint pair, whose title lists suggested topics and has no persona prefix.
        if (string.IsNullOrWhiteSpace(query))
            return ("Ask about FPS, temperatures, latency, startup apps, malware scans, RAM pressure, or which tweak family to apply first.",
                    "Ask a concrete PC question and I will answer using the live hardware snapshot, current telemetry, and the enabled tweak set.");

        var enabledCount = tweaks.Count(x => x.IsEnabled == true);
        // With provider "Local", tone "Calm" and behavior "Direct", this yields "Local profile |
        // Calm | Direct".
        var persona = $"{provider} profile | {tone} | {behavior}";
        // Either sensor alone trips the caution, with CPU above 85 or GPU above 83. The result is
        // only used by the temperature branch.
        var thermalCaution = telemetry.CpuTemperature > 85 || telemetry.GpuTemperature > 83 ? "Cooling is the first limiter." : "Thermals are in a workable range.";

        // ContainsAny is a case-insensitive substring test, so "Temperature" matches through
        // "temp".
        if (ContainsAny(query, "temp", "thermal", "hot", "cooling"))
        {
            // FormatTemp prints "Unavailable" for a reading of 0 or below, so a missing sensor
            // shows as text rather than "0 C".
            return ($"{persona}. CPU is at {FormatTemp(telemetry.CpuTemperature)}, GPU is at {FormatTemp(telemetry.GpuTemperature)}, and DPC latency is {telemetry.DpcLatencyUs:0} us. {thermalCaution}",
                    $"On this rig, temperature strategy should follow the active load. CPU usage is {telemetry.CpuUsage:0.#}% at {telemetry.CpuClockMHz:0} MHz and GPU usage is {telemetry.GpuUsage:0.#}%. If either side stays above the low-80s under normal play, back off the most aggressive power or background-kill steps until airflow is verified.");
        }

        // "ram" is matched as a whole word, so "program" or "framerate" does not count.
        if (Regex.IsMatch(query, @"\bram\b", RegexOptions.IgnoreCase) || ContainsAny(query, "memory"))
        {
            // Current usage comes from telemetry, while installed size and speed come from the
            // profile. The detail calls memory tight only above 82%, which differs from the 80%
            // used in BuildInsights.
            return ($"{persona}. RAM usage is {telemetry.MemoryUsedGb:0.#}/{telemetry.MemoryTotalGb:0.#} GB, or {telemetry.MemoryUsagePercent:0.#}%. With {profile.MemoryTotalGb:0.#} GB installed at {profile.MemorySpeedMHz:0} MHz, the next wins come from startup trimming and keeping only high-value resident apps.",
                    $"Memory posture looks {(telemetry.MemoryUsagePercent > 82 ? "tight" : "healthy")}. If you want lower frametime spikes, prioritize startup cleanup, browser/process trimming, and the RAM/Maximum tweak pages before stacking more background utilities.");
        }

        // This branch sits ahead of the input branch. A question like "mouse latency" therefore
        // gets the network answer because "latency" matches here first.
        if (ContainsAny(query, "network", "ping", "latency", "bufferbloat", "internet"))
        {
            // The grade is computed from DPC latency and combined throughput, as
            // GetBufferbloatGrade below shows, not from a separate network probe.
            return ($"{persona}. Current throughput is {telemetry.NetworkDownloadMbps:0.0} down and {telemetry.NetworkUploadMbps:0.0} up, with a bufferbloat grade of {GetBufferbloatGrade(telemetry)}. The fastest low-risk moves are DNS flush, Nagle-off, and interrupt moderation testing.",
                    $"For competitive latency, focus on the Network, USB, and Strong tabs together. Your live DPC latency is {telemetry.DpcLatencyUs:0} us, so network tweaks should be paired with driver and device cleanup, not treated in isolation.");
        }

        // Because this branch precedes the start-here branch, "best tweaks for fps" is answered
        // here rather than by the generic sequencing advice.
        if (ContainsAny(query, "gpu", "stutter", "fps", "monitor", "display"))
        {
            return ($"{persona}. GPU usage is {telemetry.GpuUsage:0.#}% and GPU temperature is {FormatTemp(telemetry.GpuTemperature)} on {profile.GpuName}. Prioritize MPO, TDR, game task priority, shader cache, and monitor timing hygiene first.",
                    $"For frametime stability, look at the GPU, Monitor, and Maximum tabs together. If stutter is the complaint, apply the display-pipeline tweaks before touching the riskiest Extreme items, then validate in the actual game.");
        }

        // "secure boot" is left to the BIOS branch below.
        if (ContainsAny(query, "startup", "autorun", "boot") && !ContainsAny(query, "secure boot"))
        {
            // The enabled-tweak count is the only tweak-derived value in this answer. Questions
            // containing "secure boot" never reach this point.
            return ($"{persona}. Vortex is already reading live startup entries. There are {enabledCount} active tweaks overall, and the quickest boot gains still come from disabling low-value launchers, overlays, update agents, and chat clients from the Startup tab.",
                    "Use the Startup page first, then cross-check with Autoruns if something still respawns. A clean startup profile usually gives more reliable responsiveness than stacking another ten registry edits.");
        }

        if (ContainsAny(query, "virus", "malware", "scan", "defender"))
        {
            // Both texts are fixed apart from the persona prefix, so they do not vary with the
            // hardware or telemetry.
            return ($"{persona}. Use the built-in malware scan actions in Quick Ops. Quick Scan is best for rapid checks, while Full Malware Scan is the deeper pass before or after aggressive tuning.",
                    "If you are selling or deploying this on client systems, run the malware scan before optimization. Tuning a compromised machine gives unstable and misleading results.");
        }

        if (ContainsAny(query, "what should i do", "where do i start", "optimize", "best tweaks"))
        {
            return ($"{persona}. Start with Performance, Network, Startup, and malware scanning. Then move into GPU or RAM depending on whether the issue is FPS, frametime spikes, or memory pressure.",
                    $"This machine reports {profile.DiskType} storage, {profile.MemoryTotalGb:0.#} GB RAM, and {enabledCount} active tweaks. The best sequence is safety check, startup trim, core performance set, network pass, then only the strongest category that matches the actual bottleneck.");
        }

        if (ContainsAny(query, "cpu", "processor", "core", "thread"))
        {
            // The string held in detail becomes the Title element of the tuple, and the second
            // expression becomes the Detail.
            var detail = $"{persona}. CPU snapshot: {profile.CpuName}, {profile.CpuCores} cores / {profile.LogicalProcessors} threads, current load {telemetry.CpuUsage:0.#}%, clock {telemetry.CpuClockMHz:0} MHz. If you want lower input delay, start with foreground scheduling and power throttling before extreme timer changes.";
            // The advice turns on CPU load above 70%. For example, 65% load yields the
            // stronger-scheduling wording, and 75% yields the trim-first wording.
            return (detail, $"CPU plan: keep the power plan stable, reduce background services, then test latency. On this machine, {telemetry.CpuUsage:0.#}% CPU load and {FormatTemp(telemetry.CpuTemperature)} temperature suggest {(telemetry.CpuUsage > 70 ? "you should trim processes before adding more tweaks" : "there is room for stronger scheduling tweaks if thermals stay controlled")}.");
        }

        // "drive" is matched as a whole word, so "driver" does not count.
        if (ContainsAny(query, "ssd", "hdd", "disk", "storage", "trim") || Regex.IsMatch(query, @"\bdrives?\b", RegexOptions.IgnoreCase))
        {
            // PrimaryDisk and DiskType come from the profile, and busy percent comes from live
            // telemetry. The "trim" term also routes TRIM questions here.
            return ($"{persona}. Storage snapshot: {profile.PrimaryDisk} ({profile.DiskType}), disk busy {telemetry.DiskBusyPercent:0.#}%. Use TRIM/cleanup for SSDs, avoid old-school defrag behavior on SSDs, and clear shader/temp caches only when apps are closed.",
                    $"Storage strategy: for {profile.DiskType}, prioritize safe cleanup, Windows Update cache removal, shader cache refresh, and startup reduction. If disk busy stays high at idle, check indexing, launchers, cloud sync, and antivirus scans before blaming the drive.");
        }

        // "secure boot" reaches this branch because the startup branch excludes it. For example,
        // "secure boot settings" skips the boot answer and lands here.
        if (ContainsAny(query, "bios", "uefi", "xmp", "expo", "resizable bar", "secure boot"))
        {
            return ($"{persona}. BIOS snapshot: {profile.BiosVendor} {profile.BiosVersion} on {profile.Motherboard}. For gaming, the usual checks are EXPO/XMP enabled, Resizable BAR on, fTPM stable, secure boot only if the game requires it, and no unstable undervolt.",
                    "BIOS path: change one thing at a time. Enable memory profile first, confirm boot stability, then check ReBAR/SAM and fan curves. Avoid stacking CPU undervolt, RAM timing changes, and Windows extreme tweaks in the same session because troubleshooting becomes messy fast.");
        }

        // Only questions that matched none of the earlier groups get here. Latency wording has
        // already been taken by the network branch.
        if (ContainsAny(query, "keyboard", "mouse", "input", "delay", "polling", "usb"))
        {
            return ($"{persona}. Input tuning should focus on USB selective suspend, HID wake/power behavior, mouse acceleration, and background overlay reduction. Current DPC latency is {telemetry.DpcLatencyUs:0} us, which matters more than fake sensitivity tricks.",
                    "Input plan: disable pointer acceleration if you want consistent aim, keep mouse polling stable, avoid overloaded USB hubs, turn off USB selective suspend, and test one polling rate at a time. If latency spikes continue, inspect audio/network drivers next.");
        }

        if (ContainsAny(query, "audio", "sound", "mic", "crackle", "popping"))
        {
            // The title quotes live DPC latency, while the detail text is fixed.
            return ($"{persona}. Audio problems usually come from driver DPC spikes, enhancement layers, Bluetooth handsfree services, or too-low buffer settings. Current DPC is {telemetry.DpcLatencyUs:0} us, so test audio after network/GPU driver cleanup.",
                    "Audio plan: disable enhancements, use one active audio device, avoid Bluetooth handsfree mode for gaming, update the interface driver, then tune MMCSS/audio priority. If crackling only happens under GPU load, it is likely DPC or power-state related.");
        }

        // Named applications are tested before games. A question mentioning Steam therefore gets
        // the app answer even if it also names a game.
        if (ContainsAny(query, "app", "program", "browser", "chrome", "discord", "obs", "steam", "install"))
        {
            return ($"{persona}. App optimization means cutting auto-start, overlays, hardware acceleration where it hurts, updater services, and background helpers. Browsers, Discord, Steam WebHelper, RGB tools, and vendor suites are common RAM/CPU offenders.",
                    "App plan: keep the apps you need, but stop them from launching automatically. For OBS, tune encoder/GPU priority instead of killing quality blindly. For browsers and Discord, background mode and overlays are usually the first toggles to disable.");
        }

        if (ContainsAny(query, "game", "valorant", "fortnite", "cs2", "league", "tarkov", "roblox", "fps cap", "resolution"))
        {
            // This is reached only when no earlier group matched. For example, "valorant settings"
            // arrives here, and the title quotes GPU load and RAM percentage.
            return ($"{persona}. For games, use the Game Profiles page first: resolution, FPS cap, fullscreen mode, VSync, and quality preset should match the monitor and GPU headroom. Current GPU load is {telemetry.GpuUsage:0.#}% and RAM is {telemetry.MemoryUsagePercent:0.#}%.",
                    "Game plan: cap FPS slightly below unstable peaks, use fullscreen/exclusive where the game benefits, disable unnecessary overlays, clear shader cache after driver changes, and keep configs per-game instead of applying one extreme profile to every title.");
        }

        if (ContainsAny(query, "explain", "what is", "why", "how do", "how to", "should i", "can i"))
        {
            // BuildGeneralAnswer is called twice, once in short form for the title and once in
            // detailed form for the detail, and the detail then appends a live hardware line.
            return ($"{persona}. Short answer: {BuildGeneralAnswer(query, false)}",
                    $"{BuildGeneralAnswer(query, true)} Live context: this PC is {profile.CpuName}, {profile.MemoryTotalGb:0.#} GB RAM, {profile.GpuName}, with CPU {telemetry.CpuUsage:0.#}%, GPU {telemetry.GpuUsage:0.#}%, RAM {telemetry.MemoryUsagePercent:0.#}%, and DPC {telemetry.DpcLatencyUs:0} us.");
        }

        // This is the catch-all, so every path returns a filled pair.
        return ($"{persona}. I can answer that. My quick take: {BuildGeneralAnswer(query, false)} If it touches this PC, the live baseline is CPU {telemetry.CpuUsage:0.#}%, GPU {telemetry.GpuUsage:0.#}%, RAM {telemetry.MemoryUsagePercent:0.#}%, DPC {telemetry.DpcLatencyUs:0} us.",
                $"{BuildGeneralAnswer(query, true)} For this machine specifically, I would cross-check the answer against {profile.CpuName}, {profile.GpuName}, {profile.MemoryTotalGb:0.#} GB RAM, {profile.DiskType} storage, and the currently enabled tweak set before making a permanent change.");
    }

    /// <summary>
    /// Only the detailed results embed prefix. The short results are standalone phrases meant to
    /// follow "Short answer:" or "My quick take:" in the caller.
    /// </summary>
    private static string BuildGeneralAnswer(string question, bool detailed)
    {
        var query = question.Trim();
        var prefix = detailed ? "Here is the practical way to think about it:" : "treat it as a practical tradeoff, not a magic switch.";

        // The first keyword group wins. "which is safer" matches "which" here before the "safe"
        // group is checked.
        if (ContainsAny(query, "better", "best", "worth", "choose", "which"))
            return detailed
                ? $"{prefix} compare the options by stability, measurable gain, rollback difficulty, and whether the change matches the actual bottleneck. If you cannot measure the before/after, keep the safer option."
                : "choose the option that is measurable, reversible, and matched to the actual bottleneck.";

        // Phrases are matched as written, so each apostrophe variant must be listed to be caught.
        if (ContainsAny(query, "error", "crash", "not opening", "doesnt open", "won't open", "bug"))
            return detailed
                ? $"{prefix} reproduce once, capture the exact error, check Event Viewer or logs, undo the last change, then test dependencies and permissions. Fix the smallest confirmed cause first."
                : "reproduce it, check the exact error/log, undo the last change, then fix the smallest confirmed cause.";

        if (ContainsAny(query, "safe", "danger", "risky", "brick"))
            return detailed
                ? $"{prefix} create a restore point, back up the changed key/file, avoid stacking multiple risky changes at once, and verify the system after each step."
                : "make it reversible first, then change one thing at a time and test.";

        if (ContainsAny(query, "sell", "client", "professional", "trust"))
            return detailed
                ? $"{prefix} users trust tools that explain what changed, show status clearly, provide rollback, avoid fake claims, and never hide failures. Polish matters, but reliability is what makes it sellable."
                : "trust comes from clear status, real changes, rollback, and no fake claims.";

        // This is the default when no group matched, giving a generic goal-bottleneck-fix-verify
        // outline in either form.
        return detailed
            ? $"{prefix} break the question into goal, current state, likely bottleneck, safest change, and verification. Then apply only the change you can test and roll back."
            : "define the goal, identify the bottleneck, apply the smallest reversible fix, then verify.";
    }

    /// <summary>
    /// GPU temperature above 82 is checked first. The CPU message also requires a nonzero clock, so
    /// a clock reading of 0 skips it even at high usage. For example, GPU at 80 with CPU at 65% and
    /// 4500 MHz gives the boosting message.
    /// </summary>
    private static string BuildTitanSummary(HardwareProfile profile, TelemetrySnapshot telemetry, int enabledTweaks)
    {
        if (telemetry.GpuTemperature > 82)
            return $"GPU thermals are the main limiter right now, not raw tweak count. {enabledTweaks} tweaks are already active on {profile.GpuName}.";
        if (telemetry.CpuClockMHz > 0 && telemetry.CpuUsage > 60)
            return $"The CPU is boosting to {telemetry.CpuClockMHz:0} MHz under real load. Scheduling, power throttling, and background trimming are the best leverage points.";
        return $"System balance is good. With {profile.MemoryTotalGb:0.#} GB RAM and {profile.DiskType} storage, this rig can handle aggressive low-latency tuning if you keep rollback paths intact.";
    }

    /// <summary>
    /// The rules are tried top to bottom and the first match returns, so each later message assumes
    /// the earlier conditions did not hold.
    /// </summary>
    private static string BuildTitanRecommendation(HardwareProfile profile, TelemetrySnapshot telemetry, IEnumerable<TweakDefinition> tweaks)
    {
        // ToList fixes each filtered page list once, so the Any and Count below work on these
        // lists rather than re-filtering.
        var performanceTweaks = tweaks.Where(x => x.Page == "Performance").ToList();
        var privacyTweaks = tweaks.Where(x => x.Page == "Privacy").ToList();

        // This fires only when a Performance tweak with this Id exists and is not enabled. If no
        // such tweak is present, the step is skipped.
        if (performanceTweaks.Any(x => x.Id == "power-throttling-off" && x.IsEnabled != true))
            return "Start with Power Throttling Off, Network Throttling Disable, and FrameSync Ultra. Those give the cleanest responsiveness gains with straightforward rollback.";

        // Fewer than two enabled Privacy tweaks also covers a list with no Privacy tweaks at all.
        if (privacyTweaks.Count(x => x.IsEnabled == true) < 2)
            return "Telemetry and consumer-content policies are still fairly open. Lock those down next to reduce background chatter and task churn.";

        if (!profile.HasSsd)
            return "Skip SSD-only maintenance. Put effort into network, Game DVR, and service stripping instead of storage automation.";

        // Any download rate not above 25 Mbps, including exactly 25, takes this branch.
        if (!(telemetry.NetworkDownloadMbps > 25))
            return "The system is in a strong state. The next biggest wins come from maintenance passes and keeping only the aggressive tweaks that actually move your frametime.";

        return "Active network traffic is significant, so interrupt moderation and DNS cleanup are worth testing after the core performance set.";
    }

    /// <summary>
    /// The match is ordinal and case-insensitive, and any single matching term is enough. An empty
    /// terms array returns false.
    /// </summary>
    private static bool ContainsAny(string value, params string[] terms)
        => terms.Any(term => value.Contains(term, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Any value above zero is printed with at most one decimal, so 71.24 becomes "71.2 C". Zero
    /// and negative values show "Unavailable".
    /// </summary>
    private static string FormatTemp(double value)
        => value > 0 ? $"{value:0.#} C" : "Unavailable";

    /// <summary>
    /// Lower DPC latency earns the top two grades only while combined transfer also stays low. For
    /// example, 150 us with 60 + 30 = 90 Mbps fails A+ on transfer and gets "A". From "B" down,
    /// transfer is ignored, so 300 us at 500 Mbps is still "B".
    /// </summary>
    private static string GetBufferbloatGrade(TelemetrySnapshot telemetry)
    {
        var latency = telemetry.DpcLatencyUs;
        var transfer = telemetry.NetworkDownloadMbps + telemetry.NetworkUploadMbps;
        if (latency <= 120 && transfer <= 80) return "A+";
        if (latency <= 220 && transfer <= 180) return "A";
        if (latency <= 420) return "B";
        if (latency <= 850) return "C";
        return "D";
    }
}
