using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ProTrackerDatabase;
using System;

namespace SelvaTor.ViewModels;

public sealed partial class AdminConsoleViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// The toolkit turns each field into a public property (ScrapePokemonName here) that raises
    /// change notifications. Bind to and assign that property, because writing the field directly
    /// notifies nothing.
    /// </summary>
    [ObservableProperty]
    private string _scrapePokemonName;

    [ObservableProperty]
    private string _areaScanStatus;

    [ObservableProperty]
    private string _knownSpawnsSummary;

    /// <summary>
    /// Each of the six event slots may hold null.
    /// </summary>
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

    /// <summary>
    /// Logs and data health start included in a support bundle. Every other bundle option starts
    /// excluded until switched on.
    /// </summary>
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
}
