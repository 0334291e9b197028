/*
 * Checks license keys shaped VTX-tier-date-serial-signature, with an optional hardware ID before
 * the signature, by recomputing a truncated HMAC-SHA256 over the other segments, and issues keys
 * using the same signature routine. ValidateAndSave stores a key that passes as indented JSON
 * under local application data, together with this machine's hardware ID and install build ID.
 * Load re-checks that saved file against the current executable's timestamp, the install build ID
 * and the hardware ID, then validates the key again. Both IDs are read once when an instance is
 * created, from the registry, WMI and the executable file.
 */
using System.Management;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Win32;
using NorteBex.Models;

namespace NorteBex.Services;

public sealed class LicenseService
{
    /// <summary>
    /// HMAC key used by both generation and validation, so changing it invalidates every key
    /// already issued.
    /// </summary>
    private const string Secret = "LICENSE-SIGNING-SECRET-PLACEHOLDER";
    /// <summary>
    /// Length of the hex hardware ID: NormalizeHardwareId truncates to it and GenerateKey requires
    /// it exactly.
    /// </summary>
    private const int HardwareIdLength = 16;

    /// <summary>
    /// Evaluated once per instance, so Load and ValidateAndSave compare against the same values for
    /// the object's lifetime.
    /// </summary>
    public string HardwareId { get; } = BuildHardwareId();
    public string InstallBuildId { get; } = ReadInstallBuildId();
    private readonly string _licensePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "Vortex", "license.json");

    /// <summary>
    /// The checks run in a fixed order, and the timestamp check comes before parsing, so a stale
    /// file is deleted even if its JSON is broken; any exception, including a deserialization
    /// error, becomes an Invalid state carrying the exception message.
    /// </summary>
    public LicenseState Load()
    {
        try
        {
            if (!File.Exists(_licensePath)) return LicenseState.Invalid("No key verified yet.");

            // True when the saved file is more than two seconds older than the executable; the
            // file is then treated as belonging to a previous install and removed.
            if (IsSavedLicenseOlderThanCurrentInstall())
            {
                TryDeleteSavedLicense();
                return LicenseState.Invalid("Vortex was reinstalled. Verify your Vortex key again.");
            }

            var stored = JsonSerializer.Deserialize<StoredLicense>(File.ReadAllText(_licensePath));
            // stored is null when the file holds the JSON literal null, which the null-conditional
            // turns into the empty-key message.
            if (string.IsNullOrWhiteSpace(stored?.Key)) return LicenseState.Invalid("Saved license is empty.");
            // Applies only when the current install reports a build ID; a saved file without one
            // compares unequal and is deleted.
            if (!string.IsNullOrWhiteSpace(InstallBuildId) &&
                !string.Equals(stored.InstallBuildId, InstallBuildId, StringComparison.OrdinalIgnoreCase))
            {
                TryDeleteSavedLicense();
                return LicenseState.Invalid("Vortex was reinstalled. Verify your Vortex key again.");
            }
            // Skipped when no hardware ID was saved; unlike the reinstall cases, a mismatch keeps
            // the file.
            if (!string.IsNullOrWhiteSpace(stored.HardwareId) &&
                !NormalizeHardwareId(stored.HardwareId).Equals(NormalizeHardwareId(HardwareId), StringComparison.OrdinalIgnoreCase))
            {
                return LicenseState.Invalid("Saved license belongs to another PC. Verify your Vortex key again.");
            }

            // Re-validating catches a key edited inside the JSON, because its signature no longer
            // matches.
            return Validate(stored.Key);
        }
        catch (Exception ex)
        {
            return LicenseState.Invalid("Saved license could not be read: " + ex.Message);
        }
    }

    /// <summary>
    /// Writes nothing unless the key validates; write failures are not caught and reach the caller.
    /// The current machine's hardware ID is stored even for a portable five-part key.
    /// </summary>
    public LicenseState ValidateAndSave(string key)
    {
        var state = Validate(key);
        if (!state.IsValid) return state;

        Directory.CreateDirectory(Path.GetDirectoryName(_licensePath)!);
        var stored = new StoredLicense
        {
            Key = Normalize(key),
            Tier = state.Tier.ToString(),
            KeyId = state.KeyId,
            HardwareId = HardwareId,
            InstallBuildId = InstallBuildId,
            VerifiedAtUtc = DateTimeOffset.UtcNow
        };
        File.WriteAllText(_licensePath,
            JsonSerializer.Serialize(stored, JsonOptions));

        return state with { Message = $"{state.Tier} verified. Vortex is unlocked." };
    }

    public LicenseState Validate(string key)
    {
        // Upper-casing and removing spaces lets input such as " vtx-lite-... " validate; a null
        // key throws here.
        key = Normalize(key);
        // RemoveEmptyEntries collapses doubled dashes, so "VTX--LITE-..." still yields the same
        // parts.
        var parts = key.Split('-', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // Five parts are VTX, tier, date, serial and signature; six parts insert a hardware ID
        // before the signature.
        if ((parts.Length != 5 && parts.Length != 6) || parts[0] != "VTX") return LicenseState.Invalid("Invalid key format. Use a VTX-LITE/ULT key.");

        var tier = parts[1] switch
        {
            "LITE" => LicenseTier.Lite,
            "ULT" or "ULTIMATE" => LicenseTier.Ultimate,
            _ => LicenseTier.None
        };
        if (tier == LicenseTier.None) return LicenseState.Invalid("Unknown license tier.");

        // Only the yyyyMMdd shape is checked; the parsed date is discarded and never compared with
        // today.
        if (!DateTime.TryParseExact(parts[2], "yyyyMMdd", null, System.Globalization.DateTimeStyles.AssumeUniversal, out _))
            return LicenseState.Invalid("Invalid issue date.");

        if (parts.Length == 5)
        {
            // The payload uses the tier text exactly as written, so a key spelled ULTIMATE needs a
            // signature over "ULTIMATE", while generated keys sign "ULT".
            var payload = $"{parts[1]}|{parts[2]}|{parts[3]}";
            var expected = Signature(payload);
            // FixedTimeEquals returns false when the lengths differ, so any signature that is not
            // exactly 14 characters fails.
            if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(parts[4])))
                return LicenseState.Invalid("Key signature failed verification.");

            // The serial segment becomes the KeyId stored by ValidateAndSave.
            return new LicenseState(true, tier, parts[3], $"{tier} license active.");
        }

        // Because the key was split on dashes, the hardware segment must be written without
        // dashes; it is normalized before signing, matching GenerateKey.
        var hardwareId = NormalizeHardwareId(parts[4]);
        var hardwarePayload = $"{parts[1]}|{parts[2]}|{parts[3]}|{hardwareId}";
        var hardwareExpected = Signature(hardwarePayload);
        if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(hardwareExpected), Encoding.UTF8.GetBytes(parts[5])))
            return LicenseState.Invalid("Key signature failed verification.");

        return new LicenseState(true, tier, parts[3], $"{tier} license active.");
    }

    public string GenerateKey(LicenseTier tier)
    {
        return GeneratePortableKey(tier);
    }

    /// <summary>
    /// Produces for example VTX-LITE-yyyyMMdd-1A2B3C4D-&lt;14 hex&gt;, where the serial is 4 random
    /// bytes rendered as 8 upper-case hex characters.
    /// </summary>
    public static string GeneratePortableKey(LicenseTier tier)
    {
        if (tier != LicenseTier.Lite && tier != LicenseTier.Ultimate)
            throw new ArgumentOutOfRangeException(nameof(tier), "Only Lite or Ultimate keys can be generated.");

        var code = tier == LicenseTier.Ultimate ? "ULT" : "LITE";
        var date = DateTime.UtcNow.ToString("yyyyMMdd");
        var serial = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
        var payloadToSign = $"{code}|{date}|{serial}";
        return $"VTX-{code}-{date}-{serial}-{Signature(payloadToSign)}";
    }

    /// <summary>
    /// An ID that normalizes to fewer than 16 characters throws, while a longer one is truncated
    /// first and accepted; "VTX-HW-1A2B-3C4D-5E6F-7081" is embedded as 1A2B3C4D5E6F7081.
    /// </summary>
    public static string GenerateKey(LicenseTier tier, string hardwareId)
    {
        if (tier != LicenseTier.Lite && tier != LicenseTier.Ultimate)
            throw new ArgumentOutOfRangeException(nameof(tier), "Only Lite or Ultimate keys can be generated.");

        var code = tier == LicenseTier.Ultimate ? "ULT" : "LITE";
        var date = DateTime.UtcNow.ToString("yyyyMMdd");
        var serial = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
        var normalizedHardwareId = NormalizeHardwareId(hardwareId);
        if (normalizedHardwareId.Length != HardwareIdLength)
            throw new ArgumentException("Hardware ID must be the 16-character Vortex hardware ID.", nameof(hardwareId));

        var payloadToSign = $"{code}|{date}|{serial}|{normalizedHardwareId}";
        return $"VTX-{code}-{date}-{serial}-{normalizedHardwareId}-{Signature(payloadToSign)}";
    }

    private static string Signature(string payload)
    {
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Secret));
        // The 32-byte hash gives 64 upper-case hex characters, of which only the first 14 are
        // kept.
        return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload))).Substring(0, 14);
    }

    /// <summary>
    /// Only space characters are removed from inside the key; Trim handles other outer whitespace.
    /// </summary>
    private static string Normalize(string key) => key.Trim().Replace(" ", string.Empty).ToUpperInvariant();

    private static string NormalizeHardwareId(string hardwareId)
    {
        // "VTX-HW-" is removed before dashes are stripped, and "VTXHW" covers the same prefix once
        // dashes are already gone, so both display forms reduce to the bare hex.
        var normalized = hardwareId.Trim().ToUpperInvariant()
            .Replace("VTX-HW-", string.Empty)
            .Replace("VTXHW", string.Empty)
            .Replace("-", string.Empty)
            .Replace(" ", string.Empty);

        return normalized.Length <= HardwareIdLength
            ? normalized
            : normalized.Substring(0, HardwareIdLength);
    }

    private static string BuildHardwareId()
    {
        // Blank readings are dropped before joining, so a source that cannot be read adds no empty
        // segment.
        var source = string.Join('|', new[]
        {
            ReadMachineGuid(),
            ReadWmiValue("Win32_Processor", "ProcessorId"),
            ReadWmiValue("Win32_BaseBoard", "SerialNumber"),
            ReadWmiValue("Win32_BIOS", "SerialNumber"),
            Environment.ProcessorCount.ToString(System.Globalization.CultureInfo.InvariantCulture)
        }.Where(value => !string.IsNullOrWhiteSpace(value)));

        if (string.IsNullOrWhiteSpace(source))
            source = $"{Environment.MachineName}|{Environment.UserDomainName}|{Environment.ProcessorCount}";

        // The first 16 of 64 hex characters are grouped 4-4-4-4 behind a prefix that
        // NormalizeHardwareId strips again.
        var digest = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source)));
        var compact = digest[..HardwareIdLength];
        return $"VTX-HW-{compact[..4]}-{compact[4..8]}-{compact[8..12]}-{compact[12..16]}";
    }

    private static string ReadMachineGuid()
    {
        try
        {
            // With a null default, both a missing key and a missing value yield null, which
            // becomes empty; access errors are caught and also give empty.
            return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null)?.ToString()
                   ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static string ReadWmiValue(string className, string propertyName)
    {
        try
        {
            // The first non-blank value among the returned objects is used, for example the first
            // processor's ID.
            using var searcher = new ManagementObjectSearcher($"SELECT {propertyName} FROM {className}");
            foreach (ManagementObject item in searcher.Get())
            {
                var value = item[propertyName]?.ToString();
                if (!string.IsNullOrWhiteSpace(value))
                    return value.Trim();
            }
        }
        catch
        {
            // WMI is optional. The fallback hardware source keeps the binding deterministic on restricted systems.
        }

        return string.Empty;
    }

    private static string ReadInstallBuildId()
    {
        // Any absence or registry error yields an empty string, so the caller moves on to the next
        // source.
        static string Read(RegistryHive hive, RegistryView view)
        {
            try
            {
                using var baseKey = RegistryKey.OpenBaseKey(hive, view);
                using var key = baseKey.OpenSubKey(@"Software\Vortex");
                return key?.GetValue("InstallBuildId")?.ToString() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        // The 64-bit machine-wide view is tried first, then the current user, and finally the
        // executable's last-write time in ticks, so replacing the executable changes the ID when
        // neither registry value exists.
        var buildId = Read(RegistryHive.LocalMachine, RegistryView.Registry64);
        if (!string.IsNullOrWhiteSpace(buildId)) return buildId;

        buildId = Read(RegistryHive.CurrentUser, RegistryView.Default);
        if (!string.IsNullOrWhiteSpace(buildId)) return buildId;

        try
        {
            var exePath = Environment.ProcessPath ?? System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
            return !string.IsNullOrWhiteSpace(exePath) && File.Exists(exePath)
                ? File.GetLastWriteTimeUtc(exePath).Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// With the executable written at time T, a license written at T-1s counts as current and one
    /// written at T-3s counts as older; any error returns false, so an unreadable timestamp never
    /// deletes the license.
    /// </summary>
    private bool IsSavedLicenseOlderThanCurrentInstall()
    {
        try
        {
            var savedWriteUtc = File.GetLastWriteTimeUtc(_licensePath);
            var exePath = Environment.ProcessPath ?? System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
            if (string.IsNullOrWhiteSpace(exePath) || !File.Exists(exePath)) return false;

            var exeWriteUtc = File.GetLastWriteTimeUtc(exePath);
            return savedWriteUtc < exeWriteUtc.AddSeconds(-2);
        }
        catch
        {
            return false;
        }
    }

    private void TryDeleteSavedLicense()
    {
        // Delete errors are ignored; a file that could not be removed is simply examined again on
        // the next Load.
        try { File.Delete(_licensePath); } catch { }
    }

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

    /// <summary>
    /// Shape of the saved JSON; Load reads only Key, InstallBuildId and HardwareId, while the other
    /// fields are written for reference.
    /// </summary>
    private sealed class StoredLicense
    {
        public string Key { get; init; } = string.Empty;
        public string Tier { get; init; } = string.Empty;
        public string KeyId { get; init; } = string.Empty;
        public string HardwareId { get; init; } = string.Empty;
        public string InstallBuildId { get; init; } = string.Empty;
        public DateTimeOffset VerifiedAtUtc { get; init; }
    }
}
