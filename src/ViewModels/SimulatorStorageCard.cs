/*
 * One stored Pokemon with its sprite and two display strings built from its species, level, nature
 * and moves; IsInTeam notifies, so the card updates when the storage view model adds it to the
 * team.
 */
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using SelvaTor.Models;

namespace SelvaTor.ViewModels;

/// <summary>One stored Pokemon as a card; IsInTeam once it joined the team.</summary>
public sealed partial class SimulatorStorageCard : ObservableObject
{
    public SimulatorStorageCard(StoredPokemon pokemon, Bitmap? sprite, bool isInTeam)
    {
        Pokemon = pokemon;
        Sprite = sprite;
        this.isInTeam = isInTeam;
    }

    public StoredPokemon Pokemon { get; }
    public Bitmap? Sprite { get; }
    public string ButtonText => $"{Pokemon.Species} Lv. {Pokemon.Level}";
    public string Details => $"{Pokemon.Nature}: {string.Join(", ", Pokemon.Moves)}";

    [ObservableProperty] private bool isInTeam;
}
