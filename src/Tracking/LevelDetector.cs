using System.Text.RegularExpressions;
using Serilog;
using TesseractOCR;
using TesseractOCR.Enums;
using TesseractOCR.Pix;
using SkiaSharp;

namespace SelvaTor.Tracking;

/// <summary>
/// Reads a battle participant's level out of the screenshot with OCR.
///
/// Ink is isolated by brightness, with a retry that rejects blue-tinted pixels
/// when the first mask loses too much to solid blobs or holds too little text.
/// The ink is scaled up to a fixed glyph height and framed in white before
/// OCR. A level is digits after a "Lv" prefix, after a "v" or a full stop, or
/// a bare number when no prefix survives.
/// </summary>
public static class LevelDetector
{
    /// <summary>
    /// Fractions of the battle bounds that hold the level readout.
    /// </summary>
    private const float LevelRegionX = 0.15f;
    private const float LevelRegionY = 0.11f;
    private const float LevelRegionWidth = 0.17f;
    private const float LevelRegionHeight = 0.09f;

    /// <summary>Below this the crop holds no real glyph ink.</summary>
    private const int MinimumTextPixels = 25;

    /// <summary>
    /// Rescue fires when more than 300 pixels were erased as solid blobs and no surviving component
    /// reaches 40 pixels, a sign that glyph strokes went with them.
    /// </summary>
    private const int RescueRemovedPixels = 300;
    private const int RescueLargestComponent = 40;

    /// <summary>
    /// Upper bound on how much more blue than red a text pixel may be when
    /// <see cref="BuildTextMask"/> is asked to reject blue-tinted pixels. The
    /// level readout is plain white; anything with a decisive blue cast is not.
    /// </summary>
    private const int BlueTintLimit = 50;
    /// <summary>
    /// Glyph height in pixels that the cropped ink is scaled toward before OCR.
    /// </summary>
    private const int TargetGlyphHeight = 36;

    /// <summary>
    /// Shared by every caller, so a reading repeated across frames is logged only once.
    /// </summary>
    private static string? lastLoggedOcrText;

    /// <summary>
    /// Returns null when no text is isolated or no reading falls within 1 to 100.
    /// </summary>
    public static int? TryDetectLevel(SKBitmap screenshot, SKRectI battleBounds)
    {
        SKRectI region = GetLevelRegion(battleBounds);
        using SKBitmap crop = ImageOps.Crop(screenshot, region);
        using SKBitmap? ocrInput = PrepareForOcr(crop);
        if (ocrInput is null)
        {
            LogOcrAttemptIfChanged("(no level text isolated)", region);
            return null;
        }

        // Sparse-text mode finds the readout without assuming any page layout.
        string rawText = ReadText(ocrInput, PageSegMode.SparseText);
        if (TrackerDiagnostics.RecordingEnabled)
        {
            TrackerDiagnostics.RecordOcr("LevelCrop", rawText, ImageOps.EncodePng(ocrInput));
        }
        LogOcrAttemptIfChanged(rawText, region);
        int? level = ExtractLevel(rawText);
        // The block retry runs only when the battle bounds span at least 60% of the screenshot
        // height, e.g. 648 of 1080 rows.
        if (level is null && battleBounds.Height >= screenshot.Height * 0.6)
        {
            // Only on a full-size battle window: retry reading the crop as a single block.
            string blockText = ReadText(ocrInput, PageSegMode.SingleBlock);
            LogOcrAttemptIfChanged($"[block] {blockText}", region);
            level = ExtractLevel(blockText);
        }
        return level;
    }

    public static SKRectI GetLevelRegion(SKRectI battleBounds)
    {
        // Casts truncate: bounds of 1000x600 at the origin give a region at (150, 66) sized
        // 170x54.
        int left = battleBounds.Left + (int)(battleBounds.Width * LevelRegionX);
        int top = battleBounds.Top + (int)(battleBounds.Height * LevelRegionY);
        int width = (int)(battleBounds.Width * LevelRegionWidth);
        int height = (int)(battleBounds.Height * LevelRegionHeight);
        return ImageOps.MakeRect(left, top, width, height);
    }

    /// <summary>
    /// Reads whatever OCR produced for a "Lv.&lt;n&gt;" readout. A "Lv" prefix
    /// match wins; otherwise each line with an 'L' is tried for digits after
    /// its last full stop, then after its last "v", then its last digit run.
    /// Having no prefix at all is still a readout as long as the digits are alone.
    /// </summary>
    private static int? ExtractLevel(string? rawText)
    {
        if (string.IsNullOrWhiteSpace(rawText))
        {
            return null;
        }

        // Matches "Lv45", "LV. 45" or "lv:45"; an out-of-range number falls through to the
        // per-line search.
        Match prefixed = Regex.Match(rawText, @"Lv\.?\s*[:\.]?\s*(\d+)", RegexOptions.IgnoreCase);
        if (prefixed.Success && TryParseLevel(prefixed.Groups[1].Value, out int fromPrefixRegex))
        {
            return fromPrefixRegex;
        }

        bool sawLetter = false;
        foreach (string line in rawText.Split('\n'))
        {
            // Case-sensitive: only an upper-case 'L' marks a line as holding the prefix.
            if (!line.Contains('L'))
            {
                continue;
            }

            sawLetter = true;
            // Digits after the last full stop win, so "L.57" reads 57 even when the 'v' was lost.
            int fullStop = line.LastIndexOf('.');
            if (fullStop >= 0 && TryFirstRunAfter(line, fullStop + 1, out int fromFullStop))
            {
                return fromFullStop;
            }

            // Only a lower-case 'v' counts here.
            int prefixEnd = line.LastIndexOf('v');
            if (prefixEnd >= 0 && TryFirstRunAfter(line, prefixEnd + 1, out int fromPrefix))
            {
                return fromPrefix;
            }

            // Prefix not recognised: the last run on the line is the number.
            MatchCollection runs = Regex.Matches(line, @"\d+");
            if (runs.Count > 0 && TryParseLevel(runs[runs.Count - 1].Value, out int fromLine))
            {
                return fromLine;
            }
        }

        // When a prefix letter is present, digits alone are never accepted.
        if (sawLetter)
        {
            return null;
        }

        // Exactly one digit run is required; "12 34" is rejected rather than guessing which run is
        // the level.
        MatchCollection digits = Regex.Matches(rawText, @"\d+");
        return digits.Count == 1 && TryParseLevel(digits[0].Value, out int alone) ? alone : null;
    }

    private static bool TryFirstRunAfter(string line, int start, out int level)
    {
        // A start equal to the line length slices to an empty string, which simply fails to match.
        Match run = Regex.Match(line[start..], @"(\d+)");
        if (run.Success)
        {
            return TryParseLevel(run.Groups[1].Value, out level);
        }
        level = 0;
        return false;
    }

    private static bool TryParseLevel(string digits, out int level)
    {
        // Inclusive 1 to 100; "0", "101" and runs too long for an int all fail.
        return int.TryParse(digits, out level) && level >= 1 && level <= 100;
    }

    private static string ReadText(SKBitmap bitmap, PageSegMode pageSegMode)
    {
        // The engine is shared, so the whitelist set, the processing and the reset must not
        // interleave with other callers.
        lock (SharedOcrEngine.Lock)
        {
            Engine engine = SharedOcrEngine.GetEngine();
            if (!engine.SetVariable("tessedit_char_whitelist", "0123456789Lv."))
            {
                // Without the whitelist Tesseract reads against its unrestricted default
                // character set again, which is enough to reintroduce the letter/digit
                // confusions this supplement exists to prevent - surface it rather than
                // letting a silent failure here degrade every level reading downstream.
                Log.Warning("LevelDetector could not set a digit whitelist on the Tesseract engine - OCR will use its unrestricted default character set instead.");
            }
            using Image tesseractImage = Image.LoadFromMemory(ImageOps.EncodePng(bitmap));
            using Page page = engine.Process(tesseractImage, pageSegMode);
            string text = page.Text ?? string.Empty;
            // Cleared before the lock is released so later users of the shared engine get the full
            // character set.
            engine.SetVariable("tessedit_char_whitelist", "");
            return text;
        }
    }

    /// <summary>
    /// Isolates <paramref name="source"/>'s light text from its darker
    /// background, enlarges it to a fixed glyph height and frames it in white.
    /// Returns null when too little text is present.
    /// </summary>
    private static SKBitmap? PrepareForOcr(SKBitmap source)
    {
        SKColor[] original = source.Pixels;
        int width = source.Width;
        int height = source.Height;

        bool[] isText = BuildTextMask(original, false, out int textCount);
        int removed = RemoveSolidBlobs(isText, width, height);
        // Keeps textCount equal to the pixels still set in isText.
        textCount -= removed;

        // Retry with blue-tinted pixels rejected when solid blobs swallowed the
        // glyphs or too little text remained.
        if ((removed > RescueRemovedPixels && LargestComponentSize(isText, width, height) < RescueLargestComponent)
            || textCount < MinimumTextPixels)
        {
            bool[] rescue = BuildTextMask(original, true, out int rescueCount);
            rescueCount -= RemoveSolidBlobs(rescue, width, height);
            // The rescue mask replaces the first one only when it keeps enough ink; otherwise the
            // first mask stands.
            if (rescueCount >= MinimumTextPixels)
            {
                isText = rescue;
                textCount = rescueCount;
            }
        }

        if (textCount < MinimumTextPixels)
        {
            return null;
        }

        // At least 25 set pixels remain here, so the bounds always end up valid.
        int minX = width, minY = height, maxX = -1, maxY = -1;
        for (int i = 0; i < isText.Length; i++)
        {
            if (!isText[i])
            {
                continue;
            }
            int x = i % width;
            int y = i / width;
            if (x < minX) minX = x;
            if (x > maxX) maxX = x;
            if (y < minY) minY = y;
            if (y > maxY) maxY = y;
        }
        // Pads 4 pixels on each side, clamped to the crop, leaving room for the one-pixel
        // dilation.
        minX = Math.Max(0, minX - 4);
        minY = Math.Max(0, minY - 4);
        maxX = Math.Min(width - 1, maxX + 4);
        maxY = Math.Min(height - 1, maxY + 4);

        int croppedWidth = maxX - minX + 1;
        int croppedHeight = maxY - minY + 1;
        bool[] thickened = DilateMask(isText, width, height);

        SKColor[] cropped = new SKColor[croppedWidth * croppedHeight];
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                int inputIndex = y * width + x;
                // Non-ink stays white; ink is inverted so light text turns dark, e.g. intensity
                // 230 becomes 25.
                byte outputValue = 255;
                if (thickened[inputIndex])
                {
                    SKColor sourcePixel = original[inputIndex];
                    int intensity = (sourcePixel.Red + sourcePixel.Green + sourcePixel.Blue) / 3;
                    outputValue = (byte)(255 - intensity);
                }
                cropped[(y - minY) * croppedWidth + (x - minX)] = new SKColor(outputValue, outputValue, outputValue);
            }
        }

        SKBitmap mini = new(croppedWidth, croppedHeight, false) { Pixels = cropped };
        // Subtracts the 8 pixels of padding so the scale follows the ink height: cropped height 20
        // gives 12, scale 3, resized height 60.
        int sampleHeight = Math.Max(1, croppedHeight - 8);
        // The clamp means the image is never shrunk and is enlarged at most sixfold.
        float scale = Math.Clamp((float)TargetGlyphHeight / sampleHeight, 1f, 6f);
        int resizedWidth = Math.Max(1, (int)Math.Round(croppedWidth * scale));
        int resizedHeight = Math.Max(1, (int)Math.Round(croppedHeight * scale));
        using SKBitmap resized = ImageOps.ResizeBilinear(mini, resizedWidth, resizedHeight);
        mini.Dispose();

        // A white border keeps glyphs off the image edge.
        const int margin = 12;
        int frameWidth = resized.Width + margin * 2;
        int frameHeight = resized.Height + margin * 2;

        SKColor[] framed = new SKColor[frameWidth * frameHeight];
        Array.Fill(framed, new SKColor(255, 255, 255));
        SKColor[] resizedPixels = resized.Pixels;
        for (int y = 0; y < resized.Height; y++)
        {
            Array.Copy(resizedPixels, y * resized.Width, framed, (y + margin) * frameWidth + margin, resized.Width);
        }

        return new SKBitmap(frameWidth, frameHeight, false) { Pixels = framed };
    }

    /// <summary>
    /// Erases 4-connected blobs of the mask that fill almost all of their own
    /// bounding box (solidity above 0.55) and contain more than 100 pixels.
    /// Returns the number of pixels erased.
    /// </summary>
    private static int RemoveSolidBlobs(bool[] isText, int width, int height)
    {
        // Iterative 4-connected flood fill; a pixel is labelled when pushed, so it is never queued
        // twice.
        int[] label = new int[isText.Length];
        Stack<int> stack = new();
        int removed = 0;
        int nextLabel = 0;
        for (int start = 0; start < isText.Length; start++)
        {
            if (!isText[start] || label[start] != 0)
            {
                continue;
            }
            nextLabel++;
            stack.Push(start);
            label[start] = nextLabel;
            int count = 0;
            int minX = width, minY = height, maxX = -1, maxY = -1;
            List<int> members = new();
            while (stack.Count > 0)
            {
                int i = stack.Pop();
                members.Add(i);
                count++;
                int x = i % width;
                int y = i / width;
                if (x < minX) minX = x;
                if (x > maxX) maxX = x;
                if (y < minY) minY = y;
                if (y > maxY) maxY = y;
                if (x > 0 && isText[i - 1] && label[i - 1] == 0) { label[i - 1] = nextLabel; stack.Push(i - 1); }
                if (x < width - 1 && isText[i + 1] && label[i + 1] == 0) { label[i + 1] = nextLabel; stack.Push(i + 1); }
                if (y > 0 && isText[i - width] && label[i - width] == 0) { label[i - width] = nextLabel; stack.Push(i - width); }
                if (y < height - 1 && isText[i + width] && label[i + width] == 0) { label[i + width] = nextLabel; stack.Push(i + width); }
            }
            int boxWidth = maxX - minX + 1;
            int boxHeight = maxY - minY + 1;
            // Solidity is the fill of the bounding box: 150 pixels in a 20x10 box gives 0.75, so
            // it is erased, while thin digit strokes stay far lower.
            double solidity = count / (double)(boxWidth * boxHeight);
            if (count > 100 && solidity > 0.55)
            {
                foreach (int i in members)
                {
                    isText[i] = false;
                }
                removed += count;
            }
        }
        return removed;
    }

    /// <summary>
    /// Marks every pixel whose min(RGB) channel is at least 150 and whose
    /// max - min spread is at most 80, i.e. plain light text rather than
    /// hue-shifted bright pixels.
    ///
    /// <paramref name="rejectBlueTint"/> additionally drops pixels whose blue
    /// channel clears red by more than <see cref="BlueTintLimit"/>, which is
    /// what the level readout never is.
    /// </summary>
    private static bool[] BuildTextMask(SKColor[] pixels, bool rejectBlueTint, out int count)
    {
        bool[] isText = new bool[pixels.Length];
        count = 0;
        for (int i = 0; i < pixels.Length; i++)
        {
            SKColor p = pixels[i];
            int minChannel = Math.Min(p.Red, Math.Min(p.Green, p.Blue));
            int maxChannel = Math.Max(p.Red, Math.Max(p.Green, p.Blue));
            // (200, 210, 230) passes with minimum 200 and spread 30; (150, 150, 255) fails with
            // spread 105.
            if (minChannel >= 150 && maxChannel - minChannel <= 80)
            {
                // (160, 200, 215) passes the brightness test but is dropped here, as blue exceeds
                // red by 55.
                if (!rejectBlueTint || p.Blue - p.Red <= BlueTintLimit)
                {
                    isText[i] = true;
                    count++;
                }
            }
        }
        return isText;
    }

    /// <summary>
    /// Same 4-connected labelling as RemoveSolidBlobs; returns 0 when the mask is empty.
    /// </summary>
    private static int LargestComponentSize(bool[] isText, int width, int height)
    {
        int[] label = new int[isText.Length];
        Stack<int> stack = new();
        int nextLabel = 0;
        int best = 0;
        for (int start = 0; start < isText.Length; start++)
        {
            if (!isText[start] || label[start] != 0)
            {
                continue;
            }
            nextLabel++;
            stack.Push(start);
            label[start] = nextLabel;
            int count = 0;
            while (stack.Count > 0)
            {
                int i = stack.Pop();
                count++;
                int x = i % width;
                int y = i / width;
                if (x > 0 && isText[i - 1] && label[i - 1] == 0) { label[i - 1] = nextLabel; stack.Push(i - 1); }
                if (x < width - 1 && isText[i + 1] && label[i + 1] == 0) { label[i + 1] = nextLabel; stack.Push(i + 1); }
                if (y > 0 && isText[i - width] && label[i - width] == 0) { label[i - width] = nextLabel; stack.Push(i - width); }
                if (y < height - 1 && isText[i + width] && label[i + width] == 0) { label[i + width] = nextLabel; stack.Push(i + width); }
            }
            if (count > best)
            {
                best = count;
            }
        }
        return best;
    }

    /// <summary>
    /// Sets each ink pixel and its four direct neighbours, thickening strokes by one pixel.
    /// </summary>
    private static bool[] DilateMask(bool[] isText, int width, int height)
    {
        bool[] thickened = new bool[isText.Length];
        for (int i = 0; i < isText.Length; i++)
        {
            if (!isText[i])
            {
                continue;
            }
            thickened[i] = true;
            int x = i % width;
            int y = i / width;
            if (x > 0) thickened[i - 1] = true;
            if (x < width - 1) thickened[i + 1] = true;
            if (y > 0) thickened[i - width] = true;
            if (y < height - 1) thickened[i + width] = true;
        }
        return thickened;
    }

    private static void LogOcrAttemptIfChanged(string rawText, SKRectI region)
    {
        // Only carriage returns become spaces; line breaks remain, so multi-line readings compare
        // line for line.
        string text = rawText.Replace("\r", " ").Trim();
        if (text == lastLoggedOcrText)
        {
            return;
        }
        lastLoggedOcrText = text;

        Log.Information("LevelDetector OCR (region {Region}): {OcrText}",
            region, string.IsNullOrWhiteSpace(text) ? "(empty)" : text);
        TrackerDiagnostics.RecordOcr("Level", text);
    }
}
