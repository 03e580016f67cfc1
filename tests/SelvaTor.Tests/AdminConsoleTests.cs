/*
 * Drives the admin console view model only through its properties and commands, over data folders
 * written by the tests. The tests cover which section shows, what the battle lab reports, how the
 * matchup note follows the four toggles, where a total IV count would place, and where a species
 * spawns.
 */
using SelvaTor.ViewModels;

namespace SelvaTor.Tests;

public class AdminConsoleTests
{
    [Fact]
    public void OpeningTheLabRefreshesItsThreeTexts()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Lab/Battles/1.json", "{}");
        TestSetup.Write("Lab/Battles/2.json", "{}");
        TestSetup.Write("Lab/Archive/0.json", "{}");
        TestSetup.Write("Lab/model.bin", new string('x', 3000));
        // Two of the three opponent names differ only in case, so the expected count of 2 means
        // names are matched without regard to case.
        TestSetup.Write("Client1/pvp.json", """[ { "Opponent": "Ash" }, { "Opponent": "ASH" }, { "Opponent": "Gary" } ]""");
        var vm = new AdminConsoleViewModel();
        Assert.True(vm.IsStatusSection);

        vm.ShowSectionCommand.Execute("BattleLab");
        Assert.True(vm.IsBattleLabSection);
        Assert.False(vm.IsStatusSection);
        Assert.Equal("2 battles stored, 1 archived.", vm.LabStoredText);
        Assert.StartsWith("Taught model: saved ", vm.LabModelStatus);
        Assert.EndsWith(", 3 KB.", vm.LabModelStatus);
        Assert.Equal("2 opponents remembered.", vm.OpponentMemoryText);

        // The view model is kept while the folder is emptied; leaving and reopening the lab must
        // rebuild all three texts, so they are read when the section is shown.
        TestSetup.NewDataFolder();
        vm.ShowSectionCommand.Execute("Status");
        vm.ShowSectionCommand.Execute("BattleLab");
        Assert.Equal(("No battles stored.", "No taught model yet.", "No opponents remembered."), (vm.LabStoredText, vm.LabModelStatus, vm.OpponentMemoryText));
    }

    [Fact]
    public void AnUnknownSectionShowsTheInspector()
    {
        var vm = new AdminConsoleViewModel();
        vm.ShowSectionCommand.Execute("Nonsense");
        Assert.True(vm.IsInspectorSection);
    }

    /// <summary>
    /// The first row also has Monte Carlo and the taught model on, yet observe-only decides the
    /// note; without the taught model the baseline is the player, and with no opponent toggled the
    /// taught model plays itself.
    /// </summary>
    [Theory]
    [InlineData(true, true, false, true, "Observe only: battles are watched and stored; nobody plays.")]
    [InlineData(false, true, true, true, "The taught model plays Monte Carlo and the baseline in turn.")]
    [InlineData(false, false, true, false, "The baseline plays the baseline.")]
    [InlineData(false, true, false, false, "The baseline plays Monte Carlo.")]
    [InlineData(false, false, false, true, "The taught model plays itself.")]
    public void MatchupNoteFollowsTheToggles(bool observe, bool monteCarlo, bool baseline, bool taught, string note)
    {
        var vm = new AdminConsoleViewModel { LabObserveOnly = observe, LabVersusMonteCarlo = monteCarlo, LabVersusBaseline = baseline, LabTaught = taught };
        Assert.Equal(note, vm.LabMatchupNote);
        Assert.True(vm.LabMatchupNoteVisible);
        vm.LabObserveOnly = vm.LabVersusMonteCarlo = vm.LabVersusBaseline = vm.LabTaught = false;
        Assert.False(vm.LabMatchupNoteVisible);
    }

    [Fact]
    public void TestQuestPlacesATotalAmongTheCatches()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Client1/world-quest.json", """[ { "TotalIvs": 150 }, { "TotalIvs": 100 }, { "TotalIvs": 120 } ]""");
        var vm = new AdminConsoleViewModel { TestQuestTotalIvsText = "120" };
        // Ranked, the totals are 150, 120, 120 and 100, and the tested 120 is counted third,
        // behind the equal stored total.
        Assert.Equal("120 IVs would place 3 of 4 among this client's world quest catches.", vm.TestQuestTiers);
        vm.TestQuestTotalIvsText = "186";
        Assert.StartsWith("186 IVs would place 1 of 4", vm.TestQuestTiers);
        // 186 is six IVs of 31 each, so 187 is just over the top; each bad entry clears the
        // placement and sets the status instead.
        foreach (string bad in new[] { "187", "-1", "lots" })
        {
            vm.TestQuestTotalIvsText = bad;
            Assert.Equal("", vm.TestQuestTiers);
            Assert.Equal("Total IVs must be a whole number from 0 to 186.", vm.TestQuestStatus);
        }
    }

    [Fact]
    public void KnownSpawnsComeFromTheRegionMaps()
    {
        var vm = new AdminConsoleViewModel();
        vm.ShowSectionCommand.Execute("PokedexScraper");
        Assert.Equal("Type a Pokemon name to see where it spawns.", vm.AreaScanStatus);
        vm.ScrapePokemonName = "pidgey";
        Assert.Equal("pidgey spawns on: Route 1 (Kanto), Route 2 (Kanto)", vm.KnownSpawnsSummary);
        vm.ScrapePokemonName = "Mew";
        Assert.Equal("No known spawns for Mew.", vm.KnownSpawnsSummary);
        vm.ScrapePokemonName = " ";
        Assert.Equal("", vm.KnownSpawnsSummary);
    }
}
