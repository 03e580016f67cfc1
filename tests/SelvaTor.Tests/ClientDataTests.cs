/*
 * Checks the client selector, lifetime stats, table-mode settings, map tables, PvP opponent detail
 * and World Quest list against files written into a fresh data folder for client 1 or 2. The
 * shared PvP text holds four battles, three of them against Ash spelled in two cases and listed
 * out of time order, so counting, matching and sorting are all tested.
 */
using SelvaTor.Services;
using SelvaTor.ViewModels;

namespace SelvaTor.Tests;

public class ClientDataTests
{
    private const string Pvp = """
        [ { "Opponent": "Ash", "At": "2026-12-01T18:00:00Z", "Result": "Won", "Log": ["Ash sent out Pikachu!"] },
          { "Opponent": "ash", "At": "2026-12-05T18:00:00Z", "Result": "Lost", "Log": [] },
          { "Opponent": "Ash", "At": "2026-12-03T18:00:00Z", "Result": null, "Log": [] },
          { "Opponent": "Gary", "At": "2026-12-06T18:00:00Z", "Result": "Won", "Log": [] } ]
        """;

    [Fact]
    public async Task SelectorSwitchesToANamedClientOnceConfirmed()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Client2/stats.json", """{ "Encountered": 42 }""");
        var vm = new ClientSelectorViewModel();
        Assert.True(vm.Slots[0].IsSelected);
        Assert.Equal("42 encounters tracked", vm.Slots[1].Hint);
        string? asked = null;
        bool confirmed = false;
        // ConfirmAsync is replaced so the test answers the question itself and can check its
        // wording.
        vm.ConfirmAsync = message => { asked = message; return Task.FromResult(true); };
        vm.Confirmed += () => confirmed = true;

        vm.Slots[0].IsSelected = false;
        vm.Slots[1].IsSelected = true;
        vm.Slots[1].DisplayName = "Alt";
        await vm.ConfirmCommand.ExecuteAsync(null);

        Assert.Equal("Follow Alt from now on? Client 1's hunt data stays where it is.", asked);
        Assert.True(confirmed);
        // Slots are zero-based but client numbers start at 1, so the second slot becomes client 2,
        // and its new name is saved under that number.
        Assert.Equal(2, DataStore.LoadSettings().ActiveClient);
        Assert.Equal("Alt", DataStore.LoadSettings().ClientNames[2]);
    }

    [Fact]
    public async Task SelectorRefusalsKeepTheCurrentClient()
    {
        TestSetup.NewDataFolder();
        var vm = new ClientSelectorViewModel();
        int confirmed = 0;
        vm.Confirmed += () => confirmed++;
        vm.ConfirmAsync = _ => Task.FromResult(false);

        vm.Slots[0].IsSelected = false;
        await vm.ConfirmCommand.ExecuteAsync(null);
        // With no slot chosen the command only reports; choosing client 4 and refusing keeps
        // client 1 and raises nothing.
        Assert.Equal("Choose a client first.", vm.StatusText);

        vm.Slots[3].IsSelected = true;
        await vm.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal("Still following Client 1.", vm.StatusText);
        Assert.Equal(0, confirmed);

        vm.Slots[3].IsSelected = false;
        vm.Slots[0].IsSelected = true;
        // Choosing the client already followed raises Confirmed even though ConfirmAsync would
        // answer no.
        await vm.ConfirmCommand.ExecuteAsync(null);
        Assert.Equal(1, confirmed);
        Assert.Equal(1, DataStore.LoadSettings().ActiveClient);
    }

    [Fact]
    public void StatsShowTheClientsLifetimeCounts()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Client1/stats.json", """{ "SecondsHunting": 43500, "Encountered": 12345, "Shiny": 3, "EventForms": 0, "BossesFought": 20, "BossLosses": 4 }""");
        TestSetup.Write("Client1/pvp.json", Pvp);
        var vm = new HuntingStatsViewModel();
        // 43500 seconds is 12 hours and 300 seconds, so 12h 05m, with the minutes padded to two
        // digits.
        Assert.Equal("12h 05m", vm.TotalTimeHunting);
        Assert.Equal(12345.ToString("N0"), vm.TotalEncountered);
        // 12345 encounters over 3 shinies is 4115 per shiny; with no event forms, the form rate is
        // shown as a dash.
        Assert.Equal($"1 in {4115:N0}", vm.ShinyRate);
        Assert.Equal("-", vm.FormRate);
        // 20 fought minus 4 lost gives 16; of the four PvP battles two were won and one lost, and
        // the one with no result counts only as a match.
        Assert.Equal("16", vm.BossVictories);
        Assert.Equal(("4", "2", "1"), (vm.PvpMatches, vm.PvpVictories, vm.PvpLosses));
    }

    [Fact]
    public void SettingsSaveTheTableModeAtOnce()
    {
        TestSetup.NewDataFolder();
        var vm = new TrackerSettingsViewModel();
        Assert.True(vm.IsSingleTableMode);
        // Setting one flag clears the other and saves at once.
        vm.IsPerMapMode = true;
        Assert.False(vm.IsSingleTableMode);
        Assert.True(DataStore.LoadSettings().PerMapTables);
        Assert.Equal($"Saved: a table per map, kept in {DataStore.ClientFolder(1)}/Maps.", vm.StatusText);
        vm.IsSingleTableMode = true;
        Assert.False(DataStore.LoadSettings().PerMapTables);
        Assert.Equal("Saved: one table for the whole hunt.", vm.StatusText);
    }

    [Fact]
    public void MapTableRanksSpeciesByEncounters()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Client1/Maps/Route 1.json", """[ { "Species": "Pidgey", "Encounters": 30 }, { "Species": "Rattata", "Encounters": 90, "Caught": 2 } ]""");
        var vm = new MapDetailViewModel("Route 1");
        Assert.Equal("120 encounters of 2 species", vm.Subtitle);
        Assert.Equal(["Rattata", "Pidgey"], vm.Rows.Select(r => r.Name));
        // Rattata's 90 of the 120 encounters is 75 percent, and the higher count comes first.
        Assert.Equal(75, vm.Rows[0].Rate);
    }

    [Fact]
    public void EmptyMapTableSaysWhyItIsEmpty()
    {
        TestSetup.NewDataFolder();
        var off = new MapDetailViewModel("Route 2");
        Assert.False(off.HasEncounters);
        Assert.Equal("", off.Subtitle);
        Assert.Equal("Per-map tables are off: choose \"A table per map\" in Tracker Settings to keep one for Route 2.", off.EmptyMessage);
        // Turning per-map tables on in the settings file changes the reason a new view model gives
        // for the empty table.
        TestSetup.Write("settings.json", """{ "PerMapTables": true }""");
        Assert.Equal("Nothing recorded on Route 2 yet.", new MapDetailViewModel("Route 2").EmptyMessage);
    }

    [Fact]
    public void OpponentDetailListsBattlesNewestFirst()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Client1/pvp.json", Pvp);
        var vm = new PvpOpponentDetailViewModel("ASH");
        // Looking up ASH gathers all three Ash battles regardless of case, and the title does not
        // follow the query's spelling.
        Assert.Equal("ash", vm.Title);
        Assert.Equal("3 battles: 1 won, 1 lost, 1 with no result", vm.Summary);
        // Newest first puts the loss, then the battle with no result, then the win.
        Assert.Equal([true, false, false], vm.Battles.Select(b => b.IsLoss));

        PvpBattleRow won = vm.Battles[2];
        vm.SelectBattleCommand.Execute(vm.Battles[0]);
        vm.SelectBattleCommand.Execute(won);
        // Selecting a second battle clears the first, so only one row is marked.
        Assert.Equal([false, false, true], vm.Battles.Select(b => b.IsSelected));
        Assert.True(vm.HasSelectedBattle);
        Assert.Equal(["Ash sent out Pikachu!"], vm.SelectedBattle!.LogLines);

        Assert.Equal("No battles against Misty are recorded.", new PvpOpponentDetailViewModel("Misty").Detail);
    }

    [Fact]
    public void WorldQuestRanksCatchesAndRemovesOne()
    {
        TestSetup.NewDataFolder();
        TestSetup.Write("Client1/world-quest.json", """
            [ { "Species": "Pidgey", "Slot": 2, "TotalIvs": 120 }, { "Species": "Pikachu", "Slot": 1, "TotalIvs": 160 },
              { "Species": "Rattata", "Slot": 3, "TotalIvs": 90 }, { "Species": "Weedle", "Slot": 4, "TotalIvs": 10 } ]
            """);
        var vm = new WorldQuestViewModel();
        Assert.Equal("4 catches, best Pikachu with 160 IVs.", vm.CatchStatusMessage);
        Assert.Equal(["1st", "2nd", "3rd", "4th"], vm.CatchedRows.Select(r => r.Placement));
        Assert.Equal(("Slot 1", "160 IVs"), (vm.CatchedRows[0].Slot, vm.CatchedRows[0].PowerText));

        vm.RemoveCatchCommand.Execute(vm.CatchedRows[0]);
        Assert.Equal("Removed Pikachu (160 IVs).", vm.CatchStatusMessage);
        Assert.Equal(["Pidgey", "Rattata", "Weedle"], vm.CatchedRows.Select(r => r.SpeciesName));
        // A new view model sees three catches, so the removal was saved to the file.
        Assert.Equal(3, new WorldQuestViewModel().CatchedRows.Count);
    }
}
