// Stand-in for the TesseractOCR package, which is not served here: a leptonica image read from
// encoded bytes (PNG) by Debian's liblept.
namespace TesseractOCR.Pix;

public sealed class Image : IDisposable
{
    private IntPtr handle;

    private Image(IntPtr handle) => this.handle = handle;

    internal IntPtr Handle => handle;

    public static Image LoadFromMemory(byte[] bytes)
    {
        IntPtr pix = Native.pixReadMem(bytes, (UIntPtr)bytes.Length);
        return pix == IntPtr.Zero ? throw new ArgumentException("Leptonica could not read the image bytes.") : new Image(pix);
    }

    public void Dispose()
    {
        if (handle != IntPtr.Zero)
        {
            Native.pixDestroy(ref handle);
        }
    }
}
