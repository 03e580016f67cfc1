/*
 * Bitmap helpers that return new objects. Crops and resizes give fresh SKBitmaps for the caller to
 * dispose, and encoding gives plain PNG bytes.
 */
using SkiaSharp;

namespace SelvaTor.Tracking;

/// <summary>The bitmap steps the detectors share.</summary>
public static class ImageOps
{
    public static SKRectI MakeRect(int left, int top, int width, int height) => SKRectI.Create(left, top, width, height);

    /// <summary>Copies <paramref name="region"/> clamped to the image; an empty overlap gives a 1x1 black bitmap.</summary>
    public static SKBitmap Crop(SKBitmap source, SKRectI region)
    {
        // Example: a 100x50 region at (-20, 10) on a 60x40 image clamps to left 0, top 10, right
        // 60, bottom 40, giving a 60x30 crop.
        SKRectI clamped = SKRectI.Intersect(region, SKRectI.Create(0, 0, source.Width, source.Height));
        // Math.Max keeps the bitmap at least 1x1, so an empty overlap still yields a drawable
        // bitmap.
        var crop = new SKBitmap(Math.Max(1, clamped.Width), Math.Max(1, clamped.Height));
        using var canvas = new SKCanvas(crop);
        // Clearing to black first gives the fill that the empty-overlap case returns.
        canvas.Clear(SKColors.Black);
        if (!clamped.IsEmpty)
        {
            canvas.DrawBitmap(source, clamped, SKRect.Create(0, 0, clamped.Width, clamped.Height));
        }
        return crop;
    }

    public static byte[] EncodePng(SKBitmap bitmap)
    {
        using SKData data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        return data.ToArray();
    }

    public static SKBitmap ResizeBilinear(SKBitmap source, int width, int height)
    {
        // The given width and height are used as they are; the aspect ratio is not kept.
        return source.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
    }
}
