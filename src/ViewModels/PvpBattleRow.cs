/*
 * Wraps one recorded battle for the list, with a local short date-and-time label, its log lines
 * and win, loss or unknown flags taken from the exact "Won" and "Lost" strings. IsSelected is set
 * by the detail view model to mark the clicked row.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SelvaTor.Models;

namespace SelvaTor.ViewModels;

/// <summary>One battle against the opponent, with what was printed during it.</summary>
public sealed partial class PvpBattleRow : ObservableObject
{
    public PvpBattleRow(PvpBattle battle)
    {
        Label = battle.At.ToLocalTime().ToString("g");
        IsWin = battle.Result == "Won";
        IsLoss = battle.Result == "Lost";
        LogLines = battle.Log;
    }

    public string Label { get; }
    public bool IsWin { get; }
    public bool IsLoss { get; }
    public bool IsUnknown => !IsWin && !IsLoss;
    public IReadOnlyList<string> LogLines { get; }
    public bool HasLog => LogLines.Count > 0;

    [ObservableProperty] private bool isSelected;
}
