/*
 * Immutable result of a license check, compared by value as a record.
 */
using NorteBex.Models;

namespace NorteBex.Services;

public sealed record LicenseState(
    bool IsValid,
    LicenseTier Tier,
    string KeyId,
    string Message)
{
    /// <summary>
    /// Failures get tier None and an empty key id, keeping only the message.
    /// </summary>
    public static LicenseState Invalid(string message) =>
        new(false, LicenseTier.None, string.Empty, message);
}
