/*
 * Backs an admin console whose visible section is chosen by the ActiveSection string. Helper
 * methods rebuild display text from files under the data folder: lab battle counts, a saved model
 * file, remembered PvP opponents, route files that name a species, and World Quest catches used to
 * rank a typed IV total. The active events section fetches a JSON list from the events server
 * asynchronously and spreads its first six entries over six slot properties. The scraped sprite
 * bitmap is owned here and is disposed before it is cleared, both when the scraper section is
 * prepared and in Dispose.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;
using System;

namespace SelvaTor.ViewModels;

public sealed partial class AdminConsoleViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// Indexed by the contender and opponent indexes in RefreshEvaluationModel, where index 2 gets
    /// its own model-file description and any index past the end reads as nothing chosen.
    /// </summary>
    private static readonly string[] EvalPlayers = ["Baseline", "Monte Carlo", "Model file"];

    /// <summary>
    /// Starts on "Status", so IsStatusSection is the only section flag true at first; a string
    /// matching no section name leaves every flag false.
    /// </summary>
    [ObservableProperty]
    private string _activeSection = "Status";

    [ObservableProperty]
    private Bitmap? _scrapedSprite;

    [ObservableProperty]
    private bool _hasScrapedSprite;

    [ObservableProperty]
    private string _scrapePokemonName;

    [ObservableProperty]
    private string _areaScanStatus;

    [ObservableProperty]
    private string _knownSpawnsSummary;

    [ObservableProperty]
    private string? _activeEventSlot1;

    [ObservableProperty]
    private string? _activeEventSlot2;

    [ObservableProperty]
    private string? _activeEventSlot3;

    [ObservableProperty]
    private string? _activeEventSlot4;

    [ObservableProperty]
    private string? _activeEventSlot5;

    [ObservableProperty]
    private string? _activeEventSlot6;

    [ObservableProperty]
    private string _activeEventsPublished;

    [ObservableProperty]
    private string _activeEventsStatus;

    [ObservableProperty]
    private string _forceClientNumberText;

    [ObservableProperty]
    private string _forceClientStatus;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private string _recoveryStatus;

    [ObservableProperty]
    private bool _showRegionOverlay;

    [ObservableProperty]
    private AdminReplayItem? _selectedReplay;

    [ObservableProperty]
    private bool _recordingEnabled;

    [ObservableProperty]
    private string _recordingStatus;

    [ObservableProperty]
    private string _dataHealthReport;

    [ObservableProperty]
    private bool _bundleEnvironment;

    [ObservableProperty]
    private bool _bundleLogs = true;

    [ObservableProperty]
    private bool _bundleDiagnostics;

    [ObservableProperty]
    private bool _bundleDataHealth = true;

    [ObservableProperty]
    private bool _bundleSettings;

    [ObservableProperty]
    private bool _bundleHuntingData;

    [ObservableProperty]
    private string _bundleStatus;

    [ObservableProperty]
    private string _testQuestPokemon;

    [ObservableProperty]
    private string _testQuestTotalIvsText;

    [ObservableProperty]
    private string _testQuestTiers;

    [ObservableProperty]
    private string _testQuestStatus;

    [ObservableProperty]
    private string _announcedQuestText;

    [ObservableProperty]
    private string _announcedQuestStatus;

    [ObservableProperty]
    private bool _canEndAnnouncedQuest;

    [ObservableProperty]
    private bool _canReopenAnnouncedQuest;

    /// <summary>
    /// Each flag is an exact, case-sensitive comparison, so a section name must match these
    /// literals character for character.
    /// </summary>
    public bool IsStatusSection => ActiveSection == "Status";
    public bool IsRecoverySection => ActiveSection == "Recovery";
    public bool IsInspectorSection => ActiveSection == "Inspector";
    public bool IsDiagnosticsSection => ActiveSection == "Diagnostics";
    public bool IsDataHealthSection => ActiveSection == "DataHealth";
    public bool IsSupportBundleSection => ActiveSection == "SupportBundle";
    public bool IsAdminLoginsSection => ActiveSection == "AdminLogins";
    public bool IsActiveEventsSection => ActiveSection == "ActiveEvents";
    public bool IsWorldQuestSection => ActiveSection == "WorldQuest";
    public bool IsPokedexScraperSection => ActiveSection == "PokedexScraper";
    public bool IsBattleLabSection => ActiveSection == "BattleLab";
    public bool IsEvaluationSection => ActiveSection == "Evaluation";

    private static string LabFolder => Path.Combine(DataStore.DataFolder, "Lab");

    private void RefreshLabStored()
    {
        // Counts only the files directly in the folder, not subfolders, and treats a missing
        // folder as zero.
        int Count(string folder) => Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;
        int stored = Count(Path.Combine(LabFolder, "Battles"));
        int archived = Count(Path.Combine(LabFolder, "Archive"));
        // The empty message appears only when both counts are zero; 3 stored and none archived
        // gives "3 battles stored, 0 archived."
        LabStoredText = stored + archived == 0 ? "No battles stored." : $"{stored} battles stored, {archived} archived.";
    }

    private void RefreshModelStatus()
    {
        var model = new FileInfo(Path.Combine(LabFolder, "model.bin"));
        // Size is rounded up to whole kilobytes: 1 byte gives 1 KB, 1024 gives 1 KB, 1025 gives 2
        // KB, and an empty file gives 0 KB.
        LabModelStatus = model.Exists
            ? $"Taught model: saved {model.LastWriteTime:d}, {(model.Length + 1023) / 1024} KB."
            : "No taught model yet.";
    }

    private void RefreshOpponentMemory()
    {
        // Opponent names are compared ignoring case, so "Ash" and "ash" count as one opponent.
        int opponents = DataStore.Load<List<PvpBattle>>(DataStore.ClientFile("pvp.json"))
            .Select(b => b.Opponent).Distinct(StringComparer.OrdinalIgnoreCase).Count();
        OpponentMemoryText = opponents == 0 ? "No opponents remembered." : $"{opponents} opponents remembered.";
    }

    private void RefreshMatchupNote()
    {
        // The note is shown only when at least one of the four lab options is set.
        LabMatchupNoteVisible = LabObserveOnly || LabVersusMonteCarlo || LabVersusBaseline || LabTaught;
        string player = LabTaught ? "The taught model" : "The baseline";
        // With neither Monte Carlo nor the baseline chosen, the player is described as playing
        // itself.
        string opponent = (LabVersusMonteCarlo, LabVersusBaseline) switch
        {
            (true, true) => "Monte Carlo and the baseline in turn",
            (true, false) => "Monte Carlo",
            (false, true) => "the baseline",
            _ => "itself"
        };
        // Observe-only overrides the player and opponent text entirely.
        LabMatchupNote = LabObserveOnly
            ? "Observe only: battles are watched and stored; nobody plays."
            : $"{player} plays {opponent}.";
    }

    private void RefreshEvaluationModel()
    {
        // Index 2 shows the model path and whether the file exists, and a null path counts as not
        // found; any other index is looked up in EvalPlayers.
        string Describe(int index, string? path) => index == 2
            ? $"Model file {path} ({(File.Exists(path) ? "found" : "not found")})"
            : EvalPlayers.ElementAtOrDefault(index) ?? "nothing chosen";
        EvalModelStatus = $"Contender: {Describe(EvalContenderIndex, EvalContenderModelPath)}; opponent: {Describe(EvalOpponentIndex, EvalOpponentModelPath)}.";
    }

    /// <summary>
    /// Only network, cancellation and JSON errors are caught; on those the six slots and the
    /// published text keep their previous values and only the status shows the error.
    /// </summary>
    private async void PrepareActiveEventsSection()
    {
        try
        {
            string json = await DataStore.Http.GetStringAsync(new Uri(DataStore.EventsServer, "active-events.json"));
            // A JSON null becomes an empty list, which leaves all six slots null.
            List<string> events = DataStore.FromJson<List<string>>(json) ?? new();
            ActiveEventSlot1 = events.ElementAtOrDefault(0);
            ActiveEventSlot2 = events.ElementAtOrDefault(1);
            ActiveEventSlot3 = events.ElementAtOrDefault(2);
            ActiveEventSlot4 = events.ElementAtOrDefault(3);
            ActiveEventSlot5 = events.ElementAtOrDefault(4);
            ActiveEventSlot6 = events.ElementAtOrDefault(5);
            // Only the first six entries are published, and blank ones are skipped: ["A", "", "B"]
            // gives "Published: A, B".
            List<string> published = events.Take(6).Where(e => !string.IsNullOrWhiteSpace(e)).ToList();
            ActiveEventsPublished = published.Count == 0 ? "Nothing published." : $"Published: {string.Join(", ", published)}";
            // Clears any error left by an earlier failed fetch.
            ActiveEventsStatus = string.Empty;
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or System.Text.Json.JsonException)
        {
            ActiveEventsStatus = $"Could not reach the events server: {e.Message}";
        }
    }

    private void PrepareSpriteScraperSection()
    {
        // The old bitmap is disposed before the reference is dropped so its resources are
        // released.
        ScrapedSprite?.Dispose();
        ScrapedSprite = null;
        AreaScanStatus = "Type a Pokemon name to see where it spawns.";
        RefreshKnownSpawns();
    }

    /// <summary>Every route of the region maps whose encounters name ScrapePokemonName.</summary>
    private void RefreshKnownSpawns()
    {
        // A null name is treated as empty, and surrounding spaces are ignored.
        string name = ScrapePokemonName?.Trim() ?? string.Empty;
        if (name.Length == 0)
        {
            KnownSpawnsSummary = string.Empty;
            return;
        }
        var routes = new List<string>();
        string maps = RegionMapViewModel.MapsFolder;
        // Searches subfolders too and sorts the paths, so matching routes are listed in the same
        // order on each refresh.
        foreach (string path in Directory.Exists(maps) ? Directory.GetFiles(maps, "*.json", SearchOption.AllDirectories).Order() : Enumerable.Empty<string>())
        {
            try
            {
                RouteFile route = DataStore.Load<RouteFile>(path);
                // The species comparison ignores case, so "pikachu" matches "Pikachu".
                if (route.Encounters.Any(e => string.Equals(e.Species, name, StringComparison.OrdinalIgnoreCase)))
                {
                    routes.Add($"{route.Name} ({Path.GetFileName(Path.GetDirectoryName(path))})");
                }
            }
            catch (System.Text.Json.JsonException)
            {
                // A broken route file is the region map's to report.
            }
        }
        KnownSpawnsSummary = routes.Count == 0 ? $"No known spawns for {name}." : $"{name} spawns on: {string.Join(", ", routes)}";
    }

    /// <summary>Where a catch of the typed total would rank among the active client's World Quest catches.</summary>
    private void RefreshTestQuestTiers()
    {
        // Rejects text that is null, not a whole number, or outside 0 to 186, and clears the tiers
        // so no stale ranking stays visible.
        if (!int.TryParse(TestQuestTotalIvsText?.Trim(), out int total) || total < 0 || total > 186)
        {
            TestQuestTiers = string.Empty;
            TestQuestStatus = "Total IVs must be a whole number from 0 to 186.";
            return;
        }
        var catches = DataStore.Load<List<WorldQuestCatch>>(WorldQuestViewModel.CatchesPath);
        // Ranked as the catches window ranks them: a new catch goes after those it ties with.
        int place = WorldQuestViewModel.Rank(catches).Count(c => c.TotalIvs >= total) + 1;
        // With stored totals 150, 120 and 120, typing 120 counts three catches at or above it,
        // giving place 4 of 4.
        TestQuestTiers = $"{total} IVs would place {place} of {catches.Count + 1} among this client's world quest catches.";
        TestQuestStatus = string.Empty;
    }

    /// <summary>
    /// Setting the sprite to null after disposing it means a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        ScrapedSprite?.Dispose();
        ScrapedSprite = null;
    }
}
