/*
 * Holds the observable state for the battle lab and evaluation panels and wires property-change
 * hooks to their refresh logic. ShowSection sets ActiveSection, which triggers
 * OnActiveSectionChanged; that method raises change notifications for every Is...Section flag and
 * then runs the setup for the panel now shown. Lab mode toggles feed RefreshMatchupNote, and
 * evaluation picker changes feed RefreshEvaluationModel.
 */
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using SelvaTor.Tracking;

namespace SelvaTor.ViewModels;

public sealed partial class AdminConsoleViewModel : ViewModelBase
{
    /// <summary>
    /// Bound as text rather than a number, so the default can show a thousands separator.
    /// </summary>
    [ObservableProperty] private string labBattleCountText = "1,000";
    [ObservableProperty] private bool labRunning;
    [ObservableProperty] private string labProgress;
    [ObservableProperty] private string labStatus;
    [ObservableProperty] private string labStoredText;
    [ObservableProperty] private string labArchiveStatus;
    [ObservableProperty] private bool labObserveOnly;
    [ObservableProperty] private bool labVersusMonteCarlo;
    [ObservableProperty] private bool labVersusBaseline;
    [ObservableProperty] private bool labTaught;
    [ObservableProperty] private string labModelStatus;
    [ObservableProperty] private string labRiskText;
    [ObservableProperty] private int labTierIndex;
    [ObservableProperty] private string labMatchupNote;
    [ObservableProperty] private bool labMatchupNoteVisible;
    [ObservableProperty] private string clearLabDataLabel = "Clear battle data (whole table + archive)...";
    [ObservableProperty] private string opponentMemoryText;
    [ObservableProperty] private string clearMemoryLabel = "Clear opponent memory...";
    [ObservableProperty] private int evalTierIndex;
    [ObservableProperty] private int evalContenderIndex;
    [ObservableProperty] private int evalOpponentIndex;
    [ObservableProperty] private string evalContenderModelPath;
    [ObservableProperty] private string evalBattlesText;
    [ObservableProperty] private string evalSeedText;
    [ObservableProperty] private string evalOpponentModelPath;
    [ObservableProperty] private string evalModelStatus;
    [ObservableProperty] private string evalProgress;
    [ObservableProperty] private string evalStatus;
    [ObservableProperty] private string evalSavedTo;
    [ObservableProperty] private bool evalRunning;

    partial void OnActiveSectionChanged(string value)
    {
        // Each section flag is raised here so bindings re-read all of them after ActiveSection
        // changes, both the panel being hidden and the one being shown.
        OnPropertyChanged(nameof(IsStatusSection));
        OnPropertyChanged(nameof(IsRecoverySection));
        OnPropertyChanged(nameof(IsInspectorSection));
        OnPropertyChanged(nameof(IsDiagnosticsSection));
        OnPropertyChanged(nameof(IsDataHealthSection));
        OnPropertyChanged(nameof(IsSupportBundleSection));
        OnPropertyChanged(nameof(IsAdminLoginsSection));
        OnPropertyChanged(nameof(IsActiveEventsSection));
        OnPropertyChanged(nameof(IsWorldQuestSection));
        OnPropertyChanged(nameof(IsPokedexScraperSection));
        OnPropertyChanged(nameof(IsBattleLabSection));
        OnPropertyChanged(nameof(IsEvaluationSection));
        // Setup runs only after the flags are raised and only for the panel now active; the battle
        // lab refreshes three things: stored data, model status and opponent memory.
        if (IsEvaluationSection) RefreshEvaluationModel();
        if (IsActiveEventsSection) PrepareActiveEventsSection();
        if (IsPokedexScraperSection) PrepareSpriteScraperSection();
        if (IsBattleLabSection) { RefreshLabStored(); RefreshModelStatus(); RefreshOpponentMemory(); }
    }

    partial void OnScrapedSpriteChanged(Bitmap? value)
    {
        // Keeps HasScrapedSprite in step with the bitmap, so it is false whenever the sprite is
        // cleared to null.
        HasScrapedSprite = value is not null;
    }

    partial void OnScrapePokemonNameChanged(string? value) => RefreshKnownSpawns();

    /// <summary>
    /// Copies the toggle into the static TrackerDiagnostics.RecordingEnabled, so the setting
    /// reaches code outside this view model.
    /// </summary>
    partial void OnRecordingEnabledChanged(bool value) => TrackerDiagnostics.RecordingEnabled = value;

    partial void OnTestQuestTotalIvsTextChanged(string value) => RefreshTestQuestTiers();

    [RelayCommand]
    private void ShowSection(string? section)
    {
        // Null or unrecognized names fall back to Inspector; for example, "Foo" gives "Inspector".
        // "Inspector" itself also reaches the panel through this fallback.
        ActiveSection = section is "Status" or "Recovery" or "Diagnostics" or "DataHealth" or "SupportBundle" or "AdminLogins" or "ActiveEvents" or "WorldQuest" or "PokedexScraper" or "BattleLab" or "Evaluation"
            ? section
            : "Inspector";
    }

    /// <summary>
    /// All four lab mode toggles rebuild the matchup note, so it always reflects the current
    /// combination.
    /// </summary>
    partial void OnLabObserveOnlyChanged(bool value) => RefreshMatchupNote();

    partial void OnLabVersusMonteCarloChanged(bool value) => RefreshMatchupNote();

    partial void OnLabVersusBaselineChanged(bool value) => RefreshMatchupNote();

    partial void OnLabTaughtChanged(bool value) => RefreshMatchupNote();

    /// <summary>
    /// Changing either the contender or the opponent reloads the evaluation model status.
    /// </summary>
    partial void OnEvalContenderIndexChanged(int value) => RefreshEvaluationModel();

    partial void OnEvalOpponentIndexChanged(int value) => RefreshEvaluationModel();
}
