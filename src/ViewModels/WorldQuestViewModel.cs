/*
 * Loads the active client's World Quest catches once and keeps them as the source list. A ranked
 * row collection is rebuilt from that list after loading and after each removal, and the list is
 * saved before the rebuild.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>The active client's World Quest catches, ranked by total IVs.</summary>
public sealed partial class WorldQuestViewModel : ViewModelBase
{
    private readonly List<WorldQuestCatch> catches;

    [ObservableProperty] private bool hasCatches;
    [ObservableProperty] private string catchStatusMessage = string.Empty;

    public WorldQuestViewModel()
    {
        catches = DataStore.Load<List<WorldQuestCatch>>(CatchesPath);
        Refresh();
        // Refresh has already run, so the rows mirror the list, and index 0 is read only when
        // there is at least one catch.
        CatchStatusMessage = catches.Count == 0
            ? "No catches yet."
            : $"{catches.Count} catches, best {CatchedRows[0].SpeciesName} with {CatchedRows[0].Catch.TotalIvs} IVs.";
    }

    public static string CatchesPath => DataStore.ClientFile("world-quest.json");

    public ObservableCollection<WorldQuestCatchRow> CatchedRows { get; } = new();

    /// <summary>Highest total IVs first; equal totals keep the order they were caught in.</summary>
    public static IEnumerable<WorldQuestCatch> Rank(IEnumerable<WorldQuestCatch> catches) => catches.OrderByDescending(c => c.TotalIvs);

    [RelayCommand]
    private void RemoveCatch(WorldQuestCatchRow row)
    {
        catches.Remove(row.Catch);
        // The whole remaining list is written back before the rows are rebuilt and renumbered.
        DataStore.Save(CatchesPath, catches);
        Refresh();
        CatchStatusMessage = $"Removed {row.SpeciesName} ({row.Catch.TotalIvs} IVs).";
    }

    private void Refresh()
    {
        CatchedRows.Clear();
        foreach (WorldQuestCatch c in Rank(catches))
        {
            // Count is read before the add, so rows are numbered 1, 2, 3 in ranked order;
            // Ordinal(11) gives 11th and Ordinal(22) gives 22nd.
            CatchedRows.Add(new WorldQuestCatchRow(c, Ordinal(CatchedRows.Count + 1)));
        }
        HasCatches = CatchedRows.Count > 0;
    }

    private static string Ordinal(int n) => n + ((n % 100) is 11 or 12 or 13 ? "th" : (n % 10) switch
    {
        1 => "st",
        2 => "nd",
        3 => "rd",
        _ => "th"
    });
}
