using SelvaTor.Services;

namespace SelvaTor.Tracking;

/// <summary>
/// While recording is on, OCR readings go to Diagnostics/ocr.log in the data folder, with the
/// image read beside it when one is given.
/// </summary>
public static class TrackerDiagnostics
{
    public static bool RecordingEnabled { get; set; }

    public static void RecordOcr(string kind, string text, byte[]? png = null)
    {
        if (!RecordingEnabled)
        {
            return;
        }
        string folder = Path.Combine(DataStore.DataFolder, "Diagnostics");
        Directory.CreateDirectory(folder);
        DateTime now = DateTime.Now;
        File.AppendAllText(Path.Combine(folder, "ocr.log"), $"{now:yyyy-MM-dd HH:mm:ss.fff} {kind}: {text}{Environment.NewLine}");
        if (png is not null)
        {
            File.WriteAllBytes(Path.Combine(folder, $"{kind}-{now:yyyyMMdd-HHmmss-fff}.png"), png);
        }
    }
}
