/*
 * Pages through the simulator's stored Pokemon from simulator-storage.json, six cards per page,
 * and adds clicked ones to a team list that the caller passes in and that is changed in place.
 * ShowPage rebuilds the cards and the navigation flags from the current page. Add refuses a
 * seventh member and raises Confirmed once the team reaches six. Delete removes a Pokemon from
 * storage, saves the file and takes it out of the team as well.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>
/// The simulator's stored Pokemon, six cards a page; a click adds one to the opener's team of at
/// most six.
/// </summary>
public sealed partial class SimulatorStorageViewModel : ViewModelBase
{
    private const int PageSize = 6;
    private const int TeamSize = 6;

    private readonly List<StoredPokemon> team;
    private readonly List<StoredPokemon> storage;
    private int page;

    [ObservableProperty] private string hint = string.Empty;
    [ObservableProperty] private bool showBack;
    [ObservableProperty] private bool canGoBack;
    [ObservableProperty] private bool canGoNext;
    [ObservableProperty] private string pageIndicatorText = string.Empty;

    public SimulatorStorageViewModel(List<StoredPokemon> team)
    {
        this.team = team;
        storage = DataStore.Load<List<StoredPokemon>>(StoragePath);
        ShowPage();
    }

    public static string StoragePath => Path.Combine(DataStore.DataFolder, "simulator-storage.json");

    public ObservableCollection<SimulatorStorageCard> Cards { get; } = new();

    /// <summary>Raised when the team is full; the window closes with true.</summary>
    public event Action? Confirmed;

    [RelayCommand]
    private void Add(SimulatorStorageCard card)
    {
        // A card already in the team is ignored, so one click cannot add the same Pokemon twice.
        if (card.IsInTeam)
        {
            return;
        }
        if (team.Count >= TeamSize)
        {
            Hint = "The team is full.";
            return;
        }
        team.Add(card.Pokemon);
        card.IsInTeam = true;
        UpdateHint();
        if (team.Count == TeamSize)
        {
            Confirmed?.Invoke();
        }
    }

    [RelayCommand]
    private void Delete(SimulatorStorageCard card)
    {
        // Storage is saved right away; the team is only changed in memory.
        storage.Remove(card.Pokemon);
        DataStore.Save(StoragePath, storage);
        team.Remove(card.Pokemon);
        ShowPage();
    }

    [RelayCommand]
    private void Back()
    {
        page--;
        ShowPage();
    }

    [RelayCommand]
    private void Next()
    {
        page++;
        ShowPage();
    }

    private void ShowPage()
    {
        // The page count rounds up and never drops below one: 13 stored give (13 + 5) / 6 = 3
        // pages, and none give 1.
        int pages = Math.Max(1, (storage.Count + PageSize - 1) / PageSize);
        // Clamping lets Back, Next and Delete move the page freely; after the only card of the
        // last page is deleted, the view falls back one page.
        page = Math.Clamp(page, 0, pages - 1);
        Cards.Clear();
        foreach (StoredPokemon pokemon in storage.Skip(page * PageSize).Take(PageSize))
        {
            Cards.Add(new SimulatorStorageCard(pokemon, DataStore.Sprite(pokemon.Species), team.Contains(pokemon)));
        }
        ShowBack = pages > 1;
        CanGoBack = page > 0;
        CanGoNext = page < pages - 1;
        PageIndicatorText = $"Page {page + 1} of {pages}";
        UpdateHint();
    }

    private void UpdateHint() => Hint = $"Click a Pokemon to add it to the team ({team.Count} of {TeamSize} slots filled).";
}
