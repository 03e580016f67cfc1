using Avalonia.Media.Imaging;

namespace SelvaTor.ViewModels;

/// <summary>One species on a map; Rate is its share of the map's encounters in percent.</summary>
public sealed record EncounterCountRow(Bitmap? Sprite, string Name, int Encounters, int Caught, int Fled, double Rate);
