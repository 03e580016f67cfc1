using Avalonia.Media.Imaging;

namespace SelvaTor.ViewModels;

/// <summary>One member of a boss's team as the detail window shows it.</summary>
public sealed record BossTeamRow(Bitmap? Sprite, string Name, IReadOnlyList<string> Types);
