/*
 * Collects every PNG under the sprites folder, including subfolders, into a full list loaded once,
 * and filters it into Choices as the search text changes. A choice's subtitle is its immediate
 * folder name, or "Standard" for files directly in the folder. Select stores the choice in
 * Selected before raising Confirmed, so the opener can read it.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>Every PNG under DataFiles/Sprites, searchable by name or event; the opener reads Selected.</summary>
public sealed partial class SimulatorSpritePickerViewModel : ViewModelBase
{
    private readonly List<SpriteChoiceItem> all = new();

    [ObservableProperty] private string searchText = string.Empty;
    [ObservableProperty] private string statusText = string.Empty;
    [ObservableProperty] private SpriteChoiceItem? selected;

    public SimulatorSpritePickerViewModel()
    {
        string folder = Path.Combine(DataStore.DataFilesFolder, "Sprites");
        if (Directory.Exists(folder))
        {
            foreach (string path in Directory.GetFiles(folder, "*.png", SearchOption.AllDirectories).Order(StringComparer.OrdinalIgnoreCase))
            {
                string relative = Path.GetRelativePath(folder, path);
                // For "Event/Name.png" the folder part is "Event"; for "Name.png" it is empty and
                // the subtitle becomes "Standard". For deeper paths only the last folder name is
                // kept.
                string? eventFolder = Path.GetDirectoryName(relative);
                all.Add(new SpriteChoiceItem(Path.GetFileNameWithoutExtension(path),
                    string.IsNullOrEmpty(eventFolder) ? "Standard" : Path.GetFileName(eventFolder),
                    DataStore.LoadBitmap(path), relative));
            }
        }
        OnSearchTextChanged(SearchText);
    }

    public ObservableCollection<SpriteChoiceItem> Choices { get; } = new();

    /// <summary>Raised once a sprite is chosen; the window closes with true.</summary>
    public event Action? Confirmed;

    partial void OnSearchTextChanged(string value)
    {
        string text = value.Trim();
        Choices.Clear();
        // An empty search matches every item, as any string contains the empty string.
        foreach (SpriteChoiceItem item in all.Where(i => i.Name.Contains(text, StringComparison.OrdinalIgnoreCase)
                     || i.Subtitle.Contains(text, StringComparison.OrdinalIgnoreCase)))
        {
            Choices.Add(item);
        }
        // The first case tells an empty folder apart from a search that found nothing.
        StatusText = all.Count == 0 ? "No sprites in DataFiles/Sprites."
            : Choices.Count == 0 ? $"No sprite matches \"{text}\"."
            : $"{Choices.Count} sprites";
    }

    [RelayCommand]
    private void Select(SpriteChoiceItem item)
    {
        Selected = item;
        Confirmed?.Invoke();
    }
}
