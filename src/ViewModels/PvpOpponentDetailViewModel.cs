/*
 * Lists the active client's battles against one opponent from pvp.json, matched case-insensitively
 * and newest first, with a win and loss summary; SelectBattle marks one row and shows its log.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>Every recorded battle against one opponent, newest first.</summary>
public sealed partial class PvpOpponentDetailViewModel : ViewModelBase
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasSelectedBattle))]
    private PvpBattleRow? selectedBattle;

    public PvpOpponentDetailViewModel(string opponentName)
    {
        var battles = DataStore.Load<List<PvpBattle>>(DataStore.ClientFile("pvp.json"))
            .Where(b => string.Equals(b.Opponent, opponentName, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(b => b.At)
            .ToList();
        // The title takes the spelling stored in the newest battle and falls back to the name
        // passed in when there are no battles.
        Title = battles.FirstOrDefault()?.Opponent ?? opponentName;
        Battles = battles.Select(b => new PvpBattleRow(b)).ToList();
        int won = Battles.Count(b => b.IsWin);
        int lost = Battles.Count(b => b.IsLoss);
        int unknown = Battles.Count - won - lost;
        Summary = $"{Battles.Count} battles: {won} won, {lost} lost" + (unknown > 0 ? $", {unknown} with no result" : string.Empty);
        // Since the list is newest first, battles[^1] is the first battle and battles[0] the last.
        Detail = battles.Count == 0
            ? $"No battles against {Title} are recorded."
            : $"First battled {battles[^1].At.ToLocalTime():d}, last {battles[0].At.ToLocalTime():d}.";
    }

    public string Title { get; }
    public string Summary { get; }
    public string Detail { get; }
    public List<PvpBattleRow> Battles { get; }
    public bool HasSelectedBattle => SelectedBattle is not null;

    [RelayCommand]
    private void SelectBattle(PvpBattleRow row)
    {
        // Every other row is cleared, so at most the clicked row stays marked.
        foreach (PvpBattleRow battle in Battles)
        {
            battle.IsSelected = battle == row;
        }
        SelectedBattle = row;
    }
}
