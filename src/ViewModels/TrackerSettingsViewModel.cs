/*
 * Keeps the one-table or per-map choice as two mirrored flags: the constructor reads it from the
 * settings, and a change to either flag goes through Choose, which sets both flags, saves and
 * reports what was saved.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>One encounter table for the whole hunt, or one per map; saved as soon as it is chosen.</summary>
public sealed partial class TrackerSettingsViewModel : ViewModelBase
{
    [ObservableProperty] private bool isSingleTableMode;
    [ObservableProperty] private bool isPerMapMode;
    [ObservableProperty] private string statusText = string.Empty;

    public TrackerSettingsViewModel()
    {
        // Assigns the backing fields rather than the properties, so opening the view raises no
        // change hooks and saves nothing.
        bool perMap = DataStore.LoadSettings().PerMapTables;
        isPerMapMode = perMap;
        isSingleTableMode = !perMap;
    }

    partial void OnIsSingleTableModeChanged(bool value) => Choose(!value);

    partial void OnIsPerMapModeChanged(bool value) => Choose(value);

    private void Choose(bool perMap)
    {
        IsSingleTableMode = !perMap;
        IsPerMapMode = perMap;
        AppSettings settings = DataStore.LoadSettings();
        settings.PerMapTables = perMap;
        DataStore.SaveSettings(settings);
        StatusText = perMap
            ? $"Saved: a table per map, kept in {DataStore.ActiveClientFolder}/Maps."
            : "Saved: one table for the whole hunt.";
    }
}
