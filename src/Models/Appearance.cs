namespace SelvaTor.Models;

/// <summary>A client's background gradient, appearance.json; Colors as "#RRGGBB".</summary>
public sealed class Appearance
{
    public List<string> Colors { get; set; } = new();
    public string Direction { get; set; } = string.Empty;
}
