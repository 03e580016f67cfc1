/*
 * Lets the user name each of the four clients and pick which one the tracker follows, writing both
 * into the shared settings. The constructor builds one slot per client from the saved settings and
 * from each client's stats.json. Confirm reads the slots back and saves the names at once. Only
 * after that, and after the optional ConfirmAsync prompt, does it change ActiveClient and raise
 * Confirmed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>Chooses which of the four clients the tracker follows, and names them.</summary>
public sealed partial class ClientSelectorViewModel : ViewModelBase
{
    [ObservableProperty] private string statusText = string.Empty;

    public ClientSelectorViewModel()
    {
        AppSettings settings = DataStore.LoadSettings();
        for (int number = 1; number <= 4; number++)
        {
            // The hint is empty for a client with no encounters, so HasHint is false; a client
            // with 42 encounters shows "42 encounters tracked".
            long encounters = DataStore.Load<HuntStats>(Path.Combine(DataStore.ClientFolder(number), "stats.json")).Encountered;
            Slots.Add(new ClientSlotItem(number, settings.ClientNames.GetValueOrDefault(number, string.Empty),
                number == settings.ActiveClient, encounters > 0 ? $"{encounters} encounters tracked" : string.Empty));
        }
    }

    public List<ClientSlotItem> Slots { get; } = new();

    /// <summary>Raised once the choice is saved; the window closes.</summary>
    public event Action? Confirmed;

    /// <summary>Asks the user to confirm switching clients; the window sets it.</summary>
    public Func<string, Task<bool>>? ConfirmAsync { get; set; }

    [RelayCommand]
    private async Task Confirm()
    {
        ClientSlotItem? chosen = Slots.FirstOrDefault(s => s.IsSelected);
        if (chosen is null)
        {
            StatusText = "Choose a client first.";
            return;
        }
        AppSettings settings = DataStore.LoadSettings();
        // Blank names are dropped and the rest trimmed, so clearing a box returns that client to
        // its "Client n" label; names are saved even if the switch is declined below.
        settings.ClientNames = Slots.Where(s => !string.IsNullOrWhiteSpace(s.DisplayName))
            .ToDictionary(s => s.Number, s => s.DisplayName.Trim());
        DataStore.SaveSettings(settings);
        if (chosen.Number != settings.ActiveClient)
        {
            string current = Slots.FirstOrDefault(s => s.Number == settings.ActiveClient)?.Name ?? $"Client {settings.ActiveClient}";
            // With no ConfirmAsync set, the switch goes ahead without asking.
            if (ConfirmAsync is not null && !await ConfirmAsync($"Follow {chosen.Name} from now on? {current}'s hunt data stays where it is."))
            {
                StatusText = $"Still following {current}.";
                return;
            }
            settings.ActiveClient = chosen.Number;
            DataStore.SaveSettings(settings);
        }
        Confirmed?.Invoke();
    }
}
