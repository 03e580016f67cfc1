using TesseractOCR;

namespace SelvaTor.Tracking;

/// <summary>
/// The one Tesseract engine every reader shares; callers hold <see cref="Lock"/> while using it.
/// Language data comes from TESSDATA_PREFIX, else the tessdata folder next to the program.
/// </summary>
public static class SharedOcrEngine
{
    public static readonly object Lock = new();

    private static Engine? engine;

    public static Engine GetEngine()
    {
        lock (Lock)
        {
            string dataPath = Environment.GetEnvironmentVariable("TESSDATA_PREFIX") is { Length: > 0 } prefix
                ? prefix
                : Path.Combine(AppContext.BaseDirectory, "tessdata");
            return engine ??= new Engine(dataPath, "eng");
        }
    }
}
