/*
 * The constructor loads every boss and its cooldown once into a private list. Bosses shows a
 * filtered view of that list, rebuilt whenever SearchText changes. Cooldown starts are read from
 * and written to the active client's boss-cooldowns.json. Opening a difficulty is left to whoever
 * subscribes to OpenRequested.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>Every boss file as a card, filtered by name or region, with its cooldown.</summary>
public sealed partial class BossListViewModel : ViewModelBase
{
    private readonly List<BossListItem> all = new();

    [ObservableProperty] private string searchText = string.Empty;
    [ObservableProperty] private string statusText = string.Empty;
    [ObservableProperty] private bool hasNoMatches;

    public BossListViewModel()
    {
        // Cooldown texts are worked out here, once, against the current time. A card's text
        // changes only when StartCooldown runs on it.
        var cooldowns = DataStore.Load<Dictionary<string, DateTime>>(BossFile.CooldownsPath);
        foreach (var (bossId, boss) in BossFile.LoadAll())
        {
            // The portrait sits next to the boss file as <bossId>.png; when it is absent, the card
            // has no portrait.
            var portrait = DataStore.LoadBitmap(Path.Combine(BossFile.Folder, bossId + ".png"));
            all.Add(new BossListItem(bossId, boss, portrait, boss.CooldownText(cooldowns.GetValueOrDefault(bossId), DateTime.UtcNow)));
        }
        ApplyFilter();
    }

    /// <summary>Raised with the boss id and difficulty to open its detail window.</summary>
    public event Action<string, BossDifficulty>? OpenRequested;

    public ObservableCollection<BossListItem> Bosses { get; } = new();

    partial void OnSearchTextChanged(string value) => ApplyFilter();

    private void ApplyFilter()
    {
        // A blank search matches every boss, because Contains with an empty string is true.
        string text = SearchText.Trim();
        Bosses.Clear();
        foreach (BossListItem boss in all.Where(b => b.DisplayName.Contains(text, StringComparison.OrdinalIgnoreCase)
                     || b.Region.Contains(text, StringComparison.OrdinalIgnoreCase)))
        {
            Bosses.Add(boss);
        }
        // Example: 12 bosses with 3 matching "fire" gives "3 of 12 bosses".
        StatusText = text.Length == 0 ? $"{all.Count} bosses" : $"{Bosses.Count} of {all.Count} bosses";
        HasNoMatches = Bosses.Count == 0;
    }

    /// <summary>Starts the boss's cooldown now, for a fight the tracker did not catch.</summary>
    [RelayCommand]
    private void StartCooldown(BossListItem item)
    {
        DateTime now = DateTime.UtcNow;
        // The file is reloaded just before saving, so other bosses' starts written in the meantime
        // are kept.
        var cooldowns = DataStore.Load<Dictionary<string, DateTime>>(BossFile.CooldownsPath);
        cooldowns[item.BossId] = now;
        DataStore.Save(BossFile.CooldownsPath, cooldowns);
        // Example: with CooldownDays 3 and a start just now, this gives "Ready in 2d 23h", since a
        // few ticks pass between the two UtcNow reads. CooldownDays 0 gives "Ready".
        item.CooldownText = item.Boss.CooldownText(now, DateTime.UtcNow);
        StatusText = $"Cooldown started for {item.DisplayName}: ready again {now.AddDays(item.Boss.CooldownDays).ToLocalTime():g}.";
    }

    [RelayCommand]
    private void OpenEasy(BossListItem item) => OpenRequested?.Invoke(item.BossId, BossDifficulty.Easy);

    [RelayCommand]
    private void OpenMedium(BossListItem item) => OpenRequested?.Invoke(item.BossId, BossDifficulty.Medium);

    [RelayCommand]
    private void OpenHard(BossListItem item) => OpenRequested?.Invoke(item.BossId, BossDifficulty.Hard);
}
