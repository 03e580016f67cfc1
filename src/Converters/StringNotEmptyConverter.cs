/*
 * One-way binding converter that gives true only for a string with at least one character. Null
 * and non-string values give false, and converting back throws.
 */
using System.Globalization;
using Avalonia.Data.Converters;

namespace SelvaTor.Converters;

/// <summary>True for a non-empty string.</summary>
public sealed class StringNotEmptyConverter : IValueConverter
{
    public static readonly StringNotEmptyConverter Instance = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is string { Length: > 0 };

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
