// Stand-in for the TesseractOCR package, which is not served here: one Tesseract engine over
// Debian's libtesseract, with only the members SelvaTor calls.
using System.Runtime.InteropServices;
using TesseractOCR.Enums;

namespace TesseractOCR;

public sealed class Engine
{
    private readonly IntPtr handle;

    /// <summary>Loads <paramref name="language"/>'s traineddata from the folder <paramref name="dataPath"/>.</summary>
    public Engine(string dataPath, string language)
    {
        handle = Native.TessBaseAPICreate();
        if (Native.TessBaseAPIInit3(handle, dataPath, language) != 0)
        {
            throw new InvalidOperationException($"Tesseract could not load '{language}' from {dataPath}.");
        }
    }

    public bool SetVariable(string name, string value) => Native.TessBaseAPISetVariable(handle, name, value) != 0;

    /// <summary>Recognises <paramref name="image"/> with the given page layout; the page holds the text.</summary>
    public Page Process(Pix.Image image, PageSegMode pageSegMode)
    {
        Native.TessBaseAPISetPageSegMode(handle, (int)pageSegMode);
        Native.TessBaseAPISetImage2(handle, image.Handle);
        if (Native.TessBaseAPIRecognize(handle, IntPtr.Zero) != 0)
        {
            throw new InvalidOperationException("Tesseract could not recognise the image.");
        }
        IntPtr text = Native.TessBaseAPIGetUTF8Text(handle);
        string? result = Marshal.PtrToStringUTF8(text);
        Native.TessDeleteText(text);
        return new Page(handle, result);
    }
}
