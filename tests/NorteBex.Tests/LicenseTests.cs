/*
 * Checks how LicenseService turns down keys and saved records, and how MainViewModel keeps its
 * commands locked until a key verifies. Each test starts from a deleted license.json, so Load sees
 * either no record or one that WriteRecord wrote by hand. The two record tests pair one of the
 * service's own values (HardwareId or InstallBuildId) with a foreign one, so only one mismatch
 * rule can fire. A hardware mismatch keeps the file, while an install mismatch deletes it.
 */
using System.Text.Json;
using NorteBex.Models;
using NorteBex.Services;
using NorteBex.ViewModels;

namespace NorteBex.Tests;

/// <summary>
/// The licence rules and the gate. Every test here shares license.json, so they stay in one class
/// and run one after another. No valid key is made: every key here fails verification.
/// </summary>
public class LicenseTests
{
    private static string LicensePath => Path.Combine(TestEnvironment.AppFolder, "license.json");

    public LicenseTests()
    {
        // File.Delete does nothing when the file is missing, and the folder always exists, so each
        // test starts with no saved licence whatever the test before it left.
        File.Delete(LicensePath);
    }

    /// <summary>
    /// Each row is caught by a different check, named by its message. The lowercase row and the row
    /// with an extra segment both get past format, tier and date, and fail only at the signature.
    /// </summary>
    [Theory]
    [InlineData("VTX-LITE-20260101", "Invalid key format. Use a VTX-LITE/ULT key.")]
    [InlineData("ABC-LITE-20260101-0A1B2C3D-0123456789ABCD", "Invalid key format. Use a VTX-LITE/ULT key.")]
    [InlineData("VTX-GOLD-20260101-0A1B2C3D-0123456789ABCD", "Unknown license tier.")]
    [InlineData("VTX-ULT-2026AB01-0A1B2C3D-0123456789ABCD", "Invalid issue date.")]
    [InlineData("vtx-lite-20260101-0a1b2c3d-0123456789abcd", "Key signature failed verification.")]
    [InlineData("VTX-ULT-20260101-0A1B2C3D-1A2B3C4D5E6F7A8B-0123456789ABCD", "Key signature failed verification.")]
    public void Validate_refuses_malformed_and_unsigned_keys(string key, string message)
    {
        var state = new LicenseService().Validate(key);

        Assert.False(state.IsValid);
        // Whichever check fails, a refused key reports tier None, never the tier written in the
        // key.
        Assert.Equal(LicenseTier.None, state.Tier);
        Assert.Equal(message, state.Message);
    }

    [Fact]
    public void Load_without_a_saved_licence_says_no_key_is_verified()
    {
        var state = new LicenseService().Load();

        Assert.False(state.IsValid);
        Assert.Equal("No key verified yet.", state.Message);
    }

    [Fact]
    public void Load_refuses_a_record_saved_on_another_pc_and_keeps_it()
    {
        var service = new LicenseService();
        // The install id is the service's own, so only the hardware id differs.
        WriteRecord("VTX-HW-0000-0000-0000-0000", service.InstallBuildId);

        var state = service.Load();

        Assert.False(state.IsValid);
        Assert.Equal("Saved license belongs to another PC. Verify your Vortex key again.", state.Message);
        // A record from another PC stays on disk.
        Assert.True(File.Exists(LicensePath));
    }

    [Fact]
    public void Load_refuses_a_record_from_another_install_and_deletes_it()
    {
        var service = new LicenseService();
        // The hardware id matches and only the install id is foreign, so the reinstall rule fires.
        WriteRecord(service.HardwareId, "another-install");

        var state = service.Load();

        Assert.False(state.IsValid);
        Assert.Equal("Vortex was reinstalled. Verify your Vortex key again.", state.Message);
        Assert.False(File.Exists(LicensePath));
    }

    [Fact]
    public async Task Main_window_stays_locked_until_a_key_verifies()
    {
        var viewModel = new MainViewModel();
        Assert.False(viewModel.IsLicensed);

        viewModel.LicenseKey = "VTX-LITE-20260101-0A1B2C3D-0123456789ABCD";
        await viewModel.VerifyCommand.ExecuteAsync(null);

        Assert.False(viewModel.IsLicensed);
        Assert.Equal("Key signature failed verification.", viewModel.LicenseMessage);
        // A failed verification writes no licence file.
        Assert.False(File.Exists(LicensePath));

        // A locked command refuses even when called directly.
        Assert.False(viewModel.AskAdvisorCommand.CanExecute(null));
        // The command is run directly despite CanExecute being false. The empty AdvisorTitle and
        // Activity show its body did nothing.
        await viewModel.AskAdvisorCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, viewModel.AdvisorTitle);
        Assert.Empty(viewModel.Activity);
    }

    /// <summary>
    /// Writes a saved-licence record by hand, with a key that does not verify.
    /// </summary>
    private static void WriteRecord(string hardwareId, string installBuildId)
    {
        // The anonymous object's property names stand in for the saved record's fields. The key is
        // one that fails signature verification.
        File.WriteAllText(LicensePath, JsonSerializer.Serialize(new
        {
            Key = "VTX-LITE-20260101-0A1B2C3D-0123456789ABCD",
            Tier = "Lite",
            KeyId = "0A1B2C3D",
            HardwareId = hardwareId,
            InstallBuildId = installBuildId,
            VerifiedAtUtc = DateTimeOffset.UtcNow
        }));
    }
}
