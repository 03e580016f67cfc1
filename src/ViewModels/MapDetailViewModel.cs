/*
 * Loads the active client's per-map encounter counts for one map and turns them into rows sorted
 * by encounter count, each with its share of the map's total. When nothing is recorded,
 * EmptyMessage says whether per-map tables are switched off in settings.
 */
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>The active client's encounter table for one map, Maps/&lt;map&gt;.json.</summary>
public sealed class MapDetailViewModel : ViewModelBase
{
    public MapDetailViewModel(string mapName)
    {
        MapName = mapName;
        var counts = DataStore.Load<List<MapEncounterCount>>(Path.Combine(DataStore.ActiveClientFolder, "Maps", mapName + ".json"));
        int total = counts.Sum(c => c.Encounters);
        // Rate is a percentage of the map total: 30 of 120 encounters gives 25; a zero total gives
        // 0 instead of dividing by zero.
        Rows = counts.OrderByDescending(c => c.Encounters)
            .Select(c => new EncounterCountRow(DataStore.Sprite(c.Species), c.Species, c.Encounters, c.Caught, c.Fled,
                total == 0 ? 0 : c.Encounters * 100.0 / total))
            .ToList();
        Subtitle = Rows.Count == 0 ? string.Empty : $"{total} encounters of {Rows.Count} species";
        EmptyMessage = DataStore.LoadSettings().PerMapTables
            ? $"Nothing recorded on {mapName} yet."
            : $"Per-map tables are off: choose \"A table per map\" in Tracker Settings to keep one for {mapName}.";
    }

    public string MapName { get; }
    public string Subtitle { get; }
    public List<EncounterCountRow> Rows { get; }
    public bool HasEncounters => Rows.Count > 0;
    public string EmptyMessage { get; }
}
