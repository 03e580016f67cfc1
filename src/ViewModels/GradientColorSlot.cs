/*
 * One editable colour of the custom gradient with a fixed label; changing Color notifies, and
 * CustomGradientViewModel listens for that to redraw.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SelvaTor.ViewModels;

/// <summary>One colour of the custom gradient.</summary>
public sealed partial class GradientColorSlot : ObservableObject
{
    public GradientColorSlot(string label, Color color)
    {
        Label = label;
        this.color = color;
    }

    public string Label { get; }

    [ObservableProperty] private Color color;
}
