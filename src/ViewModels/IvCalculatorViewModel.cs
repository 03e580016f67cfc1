/*
 * Computes a Pokemon's real stats at a level from its base stats, IVs, EVs and nature, and the
 * Hidden Power type its IVs give. Species.json is read once into the species list. Typing in the
 * search box refills FilteredSpecies, and choosing a species fills in the name, sprite and base
 * stats. Calculate validates every text box before ShowResult writes the result lines; the inputs
 * are strings bound to text boxes, so parsing and range checks happen only there.
 */
using System.Collections.ObjectModel;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>The real stats an IV and EV spread reaches, and the Hidden Power type the IVs roll.</summary>
public sealed partial class IvCalculatorViewModel : ViewModelBase
{
    /// <summary>Nature n raises stat n / 5 and lowers stat n % 5 of Attack, Defense, Speed, Sp. Atk, Sp. Def.</summary>
    private static readonly string[] NatureNames =
    [
        "Hardy", "Lonely", "Brave", "Adamant", "Naughty", "Bold", "Docile", "Relaxed", "Impish", "Lax",
        "Timid", "Hasty", "Serious", "Jolly", "Naive", "Modest", "Mild", "Quiet", "Bashful", "Rash",
        "Calm", "Gentle", "Sassy", "Careful", "Quirky"
    ];

    private static readonly string[] NatureStats = ["Attack", "Defense", "Speed", "Sp. Atk", "Sp. Def"];

    private static readonly string[] HiddenPowerTypes =
    [
        "Fighting", "Flying", "Poison", "Ground", "Rock", "Bug", "Ghost", "Steel",
        "Fire", "Water", "Grass", "Electric", "Psychic", "Ice", "Dragon", "Dark"
    ];

    private readonly List<SpeciesStats> species;

    [ObservableProperty] private string searchText = string.Empty;
    [ObservableProperty] private string? selectedSpecies;
    [ObservableProperty] private string selectedSpeciesName = string.Empty;
    [ObservableProperty] private Bitmap? spriteImage;
    [ObservableProperty] private string baseStatsText = string.Empty;
    [ObservableProperty] private string levelText = "50";
    [ObservableProperty] private string selectedNature = "Hardy";
    [ObservableProperty] private string ivHp = "31";
    [ObservableProperty] private string ivAtk = "31";
    [ObservableProperty] private string ivDef = "31";
    [ObservableProperty] private string ivSpA = "31";
    [ObservableProperty] private string ivSpD = "31";
    [ObservableProperty] private string ivSpe = "31";
    [ObservableProperty] private string evHp = "0";
    [ObservableProperty] private string evAtk = "0";
    [ObservableProperty] private string evDef = "0";
    [ObservableProperty] private string evSpA = "0";
    [ObservableProperty] private string evSpD = "0";
    [ObservableProperty] private string evSpe = "0";
    [ObservableProperty] private string resultHeader = string.Empty;
    [ObservableProperty] private string resultLine1 = string.Empty;
    [ObservableProperty] private string resultLine2 = string.Empty;
    [ObservableProperty] private string resultLine3 = string.Empty;
    [ObservableProperty] private string resultLine4 = string.Empty;
    [ObservableProperty] private string resultLine5 = string.Empty;
    [ObservableProperty] private string hiddenPowerText = string.Empty;
    [ObservableProperty] private string errorText = string.Empty;

    public IvCalculatorViewModel()
    {
        species = DataStore.Load<List<SpeciesStats>>(Path.Combine(DataStore.DataFilesFolder, "Species.json"));
        // Running the search hook by hand with the empty text fills the list with every species
        // before the user types.
        OnSearchTextChanged(SearchText);
    }

    public ObservableCollection<string> FilteredSpecies { get; } = new();

    public IReadOnlyList<string> Natures => NatureNames;

    partial void OnSearchTextChanged(string value)
    {
        FilteredSpecies.Clear();
        // Matching is a case-insensitive substring test on the trimmed text.
        foreach (SpeciesStats s in species.Where(s => s.Name.Contains(value.Trim(), StringComparison.OrdinalIgnoreCase)))
        {
            FilteredSpecies.Add(s.Name);
        }
    }

    partial void OnSelectedSpeciesChanged(string? value)
    {
        // A value that matches no species, including null, changes nothing, so the last species
        // stays shown and stays the one Calculate uses.
        SpeciesStats? s = species.FirstOrDefault(s => s.Name == value);
        if (s is null)
        {
            return;
        }
        SelectedSpeciesName = s.Name;
        SpriteImage = DataStore.Sprite(s.Name);
        BaseStatsText = $"Base stats: {s.Hp} / {s.Atk} / {s.Def} / {s.SpA} / {s.SpD} / {s.Spe} (total {s.Hp + s.Atk + s.Def + s.SpA + s.SpD + s.Spe})";
    }

    [RelayCommand]
    private void Calculate()
    {
        // Calculate works from SelectedSpeciesName, the last species that matched, not from the
        // list's current selection.
        SpeciesStats? s = species.FirstOrDefault(s => s.Name == SelectedSpeciesName);
        // Order: HP, Attack, Defense, Sp. Atk, Sp. Def, Speed.
        int[]? ivs = Parse([IvHp, IvAtk, IvDef, IvSpA, IvSpD, IvSpe], 31);
        // Both arrays are parsed before the checks, and the first failing check below sets
        // ErrorText; the result lines keep their old values until every check passes.
        int[]? evs = Parse([EvHp, EvAtk, EvDef, EvSpA, EvSpD, EvSpe], 255);
        if (s is null)
        {
            ErrorText = "Pick a Pokemon first.";
        }
        else if (!int.TryParse(LevelText.Trim(), out int level) || level < 1 || level > 100)
        {
            ErrorText = "Level must be a whole number from 1 to 100.";
        }
        else if (ivs is null)
        {
            ErrorText = "Each IV must be a whole number from 0 to 31.";
        }
        else if (evs is null)
        {
            ErrorText = "Each EV must be a whole number from 0 to 255.";
        }
        else if (evs.Sum() > 510)
        {
            ErrorText = $"The EVs add up to {evs.Sum()}; 510 is the most.";
        }
        else
        {
            ErrorText = string.Empty;
            ShowResult(s, level, ivs, evs);
        }
    }

    private void ShowResult(SpeciesStats s, int level, int[] ivs, int[] evs)
    {
        // The nature's index splits into raised = n / 5 and lowered = n % 5. Adamant, index 3,
        // raises Attack (0) and lowers Sp. Atk (3); the five natures where both match are neutral.
        int nature = Array.IndexOf(NatureNames, SelectedNature);
        int raised = nature / 5, lowered = nature % 5;
        int[] bases = [s.Hp, s.Atk, s.Def, s.SpA, s.SpD, s.Spe];
        // Index in NatureStats of the stat at each position after HP.
        int[] natureIndex = [0, 1, 3, 4, 2];
        // Core is the shared part of the stat formula in integer arithmetic, with EVs counting per
        // four points: base 100, IV 31, EV 0 at level 50 gives (200 + 31 + 0) * 50 / 100 = 115.
        int Core(int i) => (2 * bases[i] + ivs[i] + evs[i] / 4) * level / 100;
        int Stat(int i)
        {
            // Tenths, so the nature's 1.1 and 0.9 floor exactly.
            int tenths = raised == lowered ? 10 : natureIndex[i - 1] == raised ? 11 : natureIndex[i - 1] == lowered ? 9 : 10;
            // With that core of 115, the stat is 120 neutral, 132 when raised (120 * 11 / 10) and
            // 108 when lowered; natureIndex maps positions 1 to 5 to the nature's stat order,
            // where Speed comes third.
            return (Core(i) + 5) * tenths / 10;
        }

        ResultHeader = $"{s.Name}, level {level}, {SelectedNature}";
        // HP takes no nature and adds level + 10 instead of 5: the same core of 115 gives 175.
        ResultLine1 = $"HP {Core(0) + level + 10}";
        ResultLine2 = $"Attack {Stat(1)}   Sp. Atk {Stat(3)}";
        ResultLine3 = $"Defense {Stat(2)}   Sp. Def {Stat(4)}";
        ResultLine4 = $"Speed {Stat(5)}";
        ResultLine5 = raised == lowered ? "Nature: neutral" : $"Nature: +{NatureStats[raised]} -{NatureStats[lowered]}";
        // Lowest IV bits in the order HP, Attack, Defense, Speed, Sp. Atk, Sp. Def.
        int bits = (ivs[0] & 1) | (ivs[1] & 1) << 1 | (ivs[2] & 1) << 2 | (ivs[5] & 1) << 3 | (ivs[3] & 1) << 4 | (ivs[4] & 1) << 5;
        // The six parity bits form 0 to 63, scaled onto the 16 types: all-odd IVs give 63 * 15 /
        // 63 = 15, Dark, and all-even IVs give 0, Fighting.
        HiddenPowerText = $"Hidden Power: {HiddenPowerTypes[bits * 15 / 63]}";
    }

    private static int[]? Parse(string[] texts, int max)
    {
        int[] values = new int[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            // The first empty, non-numeric or out-of-range entry makes the whole array null, so
            // the caller reports one message for all six boxes.
            if (!int.TryParse(texts[i].Trim(), out values[i]) || values[i] < 0 || values[i] > max)
            {
                return null;
            }
        }
        return values;
    }
}
