/*
 * One-way binding converter from a type name to its icon bitmap. The shared Instance serves every
 * binding, and ConvertBack throws.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using SelvaTor.Services;

namespace SelvaTor.Converters;

/// <summary>A type name to its icon, DataFiles/Types/&lt;Type&gt;.png; null when absent or not a string.</summary>
public sealed class TypeIconConverter : IValueConverter
{
    public static readonly TypeIconConverter Instance = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The name goes into the file name unchanged, so "Fire" looks for Fire.png. A missing file
        // gives null through LoadBitmap, and each call reads the file again.
        return value is string type && type.Length > 0
            ? DataStore.LoadBitmap(Path.Combine(DataStore.DataFilesFolder, "Types", type + ".png"))
            : null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
