namespace NorteBex.Models;

/// <summary>
/// The licence level a verified key grants. None is the state of every rejected key.
/// </summary>
public enum LicenseTier
{
    None,
    Lite,
    Ultimate
}
