using Avalonia.Media.Imaging;

namespace SelvaTor.ViewModels;

/// <summary>One wild encounter of the selected route: sprite, species, levels and time.</summary>
public sealed record EncounterSlotItem(Bitmap? Sprite, string DisplayText);
