/*
 * Draws synthetic battle frames with SkiaSharp and checks that LevelDetector reads a level by OCR,
 * and that it rejects a number above 100 or an empty frame.
 */
using SelvaTor.Tracking;
using SkiaSharp;

namespace SelvaTor.Tests;

public class LevelDetectorTests
{
    /// <summary>A 1000x600 battle with light text where the level readout sits, on a dark background.</summary>
    private static SKBitmap Battle(string? text)
    {
        var bitmap = new SKBitmap(1000, 600);
        using var canvas = new SKCanvas(bitmap);
        canvas.Clear(new SKColor(32, 40, 48));
        // With null text only the background is painted, leaving nothing for OCR to isolate.
        if (text is not null)
        {
            using var font = new SKFont(SKTypeface.FromFamilyName("DejaVu Sans"), 28);
            using var paint = new SKPaint { Color = SKColors.White, IsAntialias = true };
            canvas.DrawText(text, 170, 105, SKTextAlign.Left, font, paint);
        }
        return bitmap;
    }

    private static int? Read(string? text)
    {
        using SKBitmap battle = Battle(text);
        return LevelDetector.TryDetectLevel(battle, ImageOps.MakeRect(0, 0, 1000, 600));
    }

    [Fact]
    public void ReadsTheLevelThroughOcr() => Assert.Equal(45, Read("Lv.45"));

    /// <summary>
    /// Lv.150 gives null, since levels run from 1 to 100.
    /// </summary>
    [Fact]
    public void ANumberOutsideOneToHundredIsNoLevel() => Assert.Null(Read("Lv.150"));

    [Fact]
    public void NoTextIsolatedGivesNull() => Assert.Null(Read(null));
}
