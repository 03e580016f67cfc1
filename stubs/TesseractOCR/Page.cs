// Stand-in for the TesseractOCR package, which is not served here: the text of one recognised
// image; disposing it clears the engine's recognition results.
namespace TesseractOCR;

public sealed class Page : IDisposable
{
    private readonly IntPtr engine;

    internal Page(IntPtr engine, string? text)
    {
        this.engine = engine;
        Text = text;
    }

    public string? Text { get; }

    public void Dispose() => Native.TessBaseAPIClear(engine);
}
