using System.Runtime.Versioning;
using SkiaSharp;

namespace SelvaTor.Tracking.Capture;

/// <summary>
/// Window capture entry points. This build has no Windows SDK projections, so
/// capture is always unavailable and <see cref="CapturePng"/> returns null.
/// </summary>
[SupportedOSPlatform("windows")]
public static class GraphicsCapture
{
    /// <summary>True when the Windows build includes the Windows.Graphics.Capture projections.</summary>
    public static bool IsSupported => false;

    /// <summary>Why the capture path is unavailable on this build.</summary>
    public static string UnavailableReason => "this build was made without the Windows SDK projections";

    /// <summary>
    /// Always empty, since no capture ever takes place.
    /// </summary>
    public static string BorderNote => string.Empty;

    /// <summary>
    /// Ignores the handle; always returns null, with failure set to UnavailableReason.
    /// </summary>
    public static byte[]? CapturePng(IntPtr handle, out string? failure)
    {
        failure = UnavailableReason;
        return null;
    }

    /// <summary>
    /// Nothing is ever acquired, so there is nothing to release.
    /// </summary>
    public static void Release()
    {
    }
}
