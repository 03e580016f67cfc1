using Avalonia.Media.Imaging;

namespace SelvaTor.ViewModels;

/// <summary>One sprite skin; Subtitle is its event folder, or "Standard" for a plain sprite.</summary>
public sealed record SpriteChoiceItem(string Name, string Subtitle, Bitmap? Image, string RelativePath)
{
    public string Tooltip => $"{Name}, {Subtitle}";
}
