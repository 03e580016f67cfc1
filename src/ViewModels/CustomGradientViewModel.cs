/*
 * Edits a background gradient of two to four colours for the active client, starting from its
 * saved appearance.json. A change to a slot's colour, to the slot count or to the direction runs
 * RebuildBrush. RebuildBrush redraws PreviewBrush through the static BuildBrush and refreshes
 * whether Add and Remove may run. Apply writes the colours and direction back and hands the same
 * preview brush to the application resources.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>
/// Builds a 2 to 4 colour background gradient; Apply saves it as the active client's appearance
/// and puts it into the application's ThemeBackgroundBrush.
/// </summary>
public sealed partial class CustomGradientViewModel : ViewModelBase
{
    private static readonly string[] DirectionNames = ["Top to bottom", "Left to right", "Top-left to bottom-right", "Bottom-left to top-right"];

    [ObservableProperty] private string selectedDirection;
    [ObservableProperty] private IBrush previewBrush = Brushes.Transparent;

    public CustomGradientViewModel()
    {
        Appearance appearance = DataStore.Load<Appearance>(DataStore.ClientFile("appearance.json"));
        // A saved list of fewer than two colours falls back to the two defaults, and Take caps a
        // longer list at four.
        List<string> colors = appearance.Colors.Count >= 2 ? appearance.Colors : ["#1E3C72", "#2A5298"];
        foreach (string color in colors.Take(4))
        {
            AddSlot(Color.Parse(color));
        }
        // The field is set directly, so the change hook stays silent and the brush is built once,
        // below, after all slots exist.
        selectedDirection = DirectionNames.Contains(appearance.Direction) ? appearance.Direction : DirectionNames[0];
        RebuildBrush();
    }

    public ObservableCollection<GradientColorSlot> Colors { get; } = new();

    public IReadOnlyList<string> Directions => DirectionNames;

    /// <summary>Raised once the gradient is applied; the window closes.</summary>
    public event Action? Applied;

    /// <summary>The colours evenly spaced along the direction.</summary>
    public static LinearGradientBrush BuildBrush(IReadOnlyList<Color> colors, string direction)
    {
        // An unknown direction gives index -1 and falls to the default, top to bottom.
        var (start, end) = Array.IndexOf(DirectionNames, direction) switch
        {
            1 => (new Point(0, 0.5), new Point(1, 0.5)),
            2 => (new Point(0, 0), new Point(1, 1)),
            3 => (new Point(0, 1), new Point(1, 0)),
            _ => (new Point(0.5, 0), new Point(0.5, 1))
        };
        var brush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(start, RelativeUnit.Relative),
            EndPoint = new RelativePoint(end, RelativeUnit.Relative)
        };
        for (int i = 0; i < colors.Count; i++)
        {
            // Stops are evenly spaced: with three colours the offsets are 0, 0.5 and 1.
            brush.GradientStops.Add(new GradientStop(colors[i], i / (double)(colors.Count - 1)));
        }
        return brush;
    }

    partial void OnSelectedDirectionChanged(string value) => RebuildBrush();

    [RelayCommand(CanExecute = nameof(CanAddColor))]
    private void AddColor()
    {
        // A new slot starts as a copy of the last colour, so the gradient looks unchanged until it
        // is edited.
        AddSlot(Colors[^1].Color);
        RebuildBrush();
    }

    private bool CanAddColor() => Colors.Count < 4;

    [RelayCommand(CanExecute = nameof(CanRemoveColor))]
    private void RemoveColor()
    {
        Colors.RemoveAt(Colors.Count - 1);
        RebuildBrush();
    }

    private bool CanRemoveColor() => Colors.Count > 2;

    [RelayCommand]
    private void Apply()
    {
        // Colours are stored as #RRGGBB hex, so any alpha in a slot's colour is not saved.
        DataStore.Save(DataStore.ClientFile("appearance.json"), new Appearance
        {
            Colors = Colors.Select(c => $"#{c.Color.R:X2}{c.Color.G:X2}{c.Color.B:X2}").ToList(),
            Direction = SelectedDirection
        });
        Application.Current!.Resources["ThemeBackgroundBrush"] = PreviewBrush;
        Applied?.Invoke();
    }

    private void AddSlot(Color color)
    {
        var slot = new GradientColorSlot($"Color {Colors.Count + 1}", color);
        // Changing a slot's Color raises PropertyChanged, so each colour edit redraws the preview.
        slot.PropertyChanged += (_, _) => RebuildBrush();
        Colors.Add(slot);
    }

    private void RebuildBrush()
    {
        PreviewBrush = BuildBrush(Colors.Select(c => c.Color).ToList(), SelectedDirection);
        AddColorCommand.NotifyCanExecuteChanged();
        RemoveColorCommand.NotifyCanExecuteChanged();
    }
}
