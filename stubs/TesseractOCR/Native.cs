// Stand-in for the TesseractOCR package, which is not served here: the calls into Debian's
// libtesseract (libtesseract.so.5) and leptonica (liblept.so.5) that Engine, Page and Image make.
using System.Runtime.InteropServices;

namespace TesseractOCR;

internal static class Native
{
    private const string Tesseract = "libtesseract.so.5";
    private const string Leptonica = "liblept.so.5";

    [DllImport(Tesseract)] public static extern IntPtr TessBaseAPICreate();
    [DllImport(Tesseract)] public static extern int TessBaseAPIInit3(IntPtr api, string dataPath, string language);
    [DllImport(Tesseract)] public static extern int TessBaseAPISetVariable(IntPtr api, string name, string value);
    [DllImport(Tesseract)] public static extern void TessBaseAPISetPageSegMode(IntPtr api, int mode);
    [DllImport(Tesseract)] public static extern void TessBaseAPISetImage2(IntPtr api, IntPtr pix);
    [DllImport(Tesseract)] public static extern int TessBaseAPIRecognize(IntPtr api, IntPtr monitor);
    [DllImport(Tesseract)] public static extern IntPtr TessBaseAPIGetUTF8Text(IntPtr api);
    [DllImport(Tesseract)] public static extern void TessDeleteText(IntPtr text);
    [DllImport(Tesseract)] public static extern void TessBaseAPIClear(IntPtr api);

    [DllImport(Leptonica)] public static extern IntPtr pixReadMem(byte[] data, UIntPtr size);
    [DllImport(Leptonica)] public static extern void pixDestroy(ref IntPtr pix);
}
