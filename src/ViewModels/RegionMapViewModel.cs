/*
 * Lists a region's routes from its folder of JSON files and shows the wild encounters of the
 * chosen route. Load reads each file into a RouteButtonItem in ordinal file-name order and selects
 * the first. SelectRoute, run from a route button, rewrites the header texts and rebuilds the
 * Encounters list.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>A region's routes, DataFiles/Maps/&lt;region&gt;/*.json, and the wild encounters of the chosen one.</summary>
public sealed partial class RegionMapViewModel : ViewModelBase
{
    private string region = string.Empty;

    [ObservableProperty] private string selectedRouteName = string.Empty;
    [ObservableProperty] private string selectedRouteSubtitle = string.Empty;
    [ObservableProperty] private string selectedRouteDetails = string.Empty;
    [ObservableProperty] private string errorMessage = string.Empty;

    public ObservableCollection<RouteButtonItem> RouteButtons { get; } = new();
    public ObservableCollection<EncounterSlotItem> Encounters { get; } = new();

    public static string MapsFolder => Path.Combine(DataStore.DataFilesFolder, "Maps");

    public void Load(string regionFolder)
    {
        region = regionFolder;
        string folder = Path.Combine(MapsFolder, regionFolder);
        // A missing folder sets the error and leaves the lists empty.
        if (!Directory.Exists(folder))
        {
            ErrorMessage = $"No map data for {regionFolder}.";
            return;
        }
        foreach (string path in Directory.GetFiles(folder, "*.json").Order(StringComparer.Ordinal))
        {
            // A file that is not valid JSON is skipped and named in ErrorMessage, which keeps only
            // the last such failure; other exceptions are not caught here.
            try
            {
                RouteButtons.Add(new RouteButtonItem(DataStore.Load<RouteFile>(path)));
            }
            catch (System.Text.Json.JsonException e)
            {
                ErrorMessage = $"Could not read {Path.GetFileName(path)}: {e.Message}";
            }
        }
        if (RouteButtons.Count > 0)
        {
            SelectRoute(RouteButtons[0]);
        }
    }

    [RelayCommand]
    private void SelectRoute(RouteButtonItem item)
    {
        RouteFile route = item.Route;
        SelectedRouteName = route.Name;
        SelectedRouteDetails = route.Description;
        // Each species counts once, ignoring case, so a species with several entries counts one.
        int species = route.Encounters.Select(e => e.Species).Distinct(StringComparer.OrdinalIgnoreCase).Count();
        // The zero case keeps Min and Max off an empty list, which would throw.
        SelectedRouteSubtitle = species == 0
            ? $"{region}: 0 Pokemon"
            : $"{region}: {species} Pokemon, levels {route.Encounters.Min(e => e.MinLevel)}-{route.Encounters.Max(e => e.MaxLevel)}";
        Encounters.Clear();
        foreach (RouteEncounter e in route.Encounters)
        {
            Encounters.Add(new EncounterSlotItem(DataStore.Sprite(e.Species), $"{e.Species}\nLv. {e.MinLevel}-{e.MaxLevel}, {e.Time}"));
        }
    }
}
