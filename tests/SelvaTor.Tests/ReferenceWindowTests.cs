/*
 * Checks the view models behind the reference windows: the IV calculator's stats, Hidden Power and
 * input errors, region map routes and broken files, announcements fetched from a served list, and
 * the custom gradient's brush, saving and colour limits. The gradient test that touches the
 * application's resources runs on Avalonia's headless platform.
 */
using Avalonia;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using SelvaTor.Services;
using SelvaTor.ViewModels;

namespace SelvaTor.Tests;

public class ReferenceWindowTests
{
    private static IvCalculatorViewModel Pikachu()
    {
        var vm = new IvCalculatorViewModel { SearchText = "pika" };
        // The search must narrow to exactly one species, or Assert.Single fails.
        vm.SelectedSpecies = Assert.Single(vm.FilteredSpecies);
        return vm;
    }

    [Fact]
    public void IvCalculatorGivesStatsAndHiddenPower()
    {
        IvCalculatorViewModel vm = Pikachu();
        Assert.Equal("Base stats: 35 / 55 / 40 / 50 / 50 / 90 (total 320)", vm.BaseStatsText);
        vm.SelectedNature = "Modest";
        vm.EvSpA = "252";
        vm.CalculateCommand.Execute(null);
        Assert.Equal("", vm.ErrorText);
        Assert.Equal("Pikachu, level 50, Modest", vm.ResultHeader);
        // The figures fit level 50, IVs of 31 and no EVs except Sp. Atk's 252, with fractions
        // dropped: HP = 101 * 50 / 100 + 60 = 110; Sp. Atk = 194 * 50 / 100 + 5 = 102, times 1.1 =
        // 112; Attack = 75 times 0.9 = 67.
        Assert.Equal("HP 110", vm.ResultLine1);
        Assert.Equal("Attack 67   Sp. Atk 112", vm.ResultLine2);
        Assert.Equal("Defense 60   Sp. Def 70", vm.ResultLine3);
        Assert.Equal("Speed 110", vm.ResultLine4);
        Assert.Equal("Nature: +Sp. Atk -Attack", vm.ResultLine5);
        // With all six IVs odd, every Hidden Power bit is set: 63 * 15 / 63 = 15, Dark.
        Assert.Equal("Hidden Power: Dark", vm.HiddenPowerText);

        vm.SelectedNature = "Docile";
        vm.IvHp = "30";
        vm.IvSpe = "30";
        vm.CalculateCommand.Execute(null);
        Assert.Equal("Nature: neutral", vm.ResultLine5);
        // Bits 1, 2, 4 and 5 set: 54 * 15 / 63 = 12, Psychic.
        Assert.Equal("Hidden Power: Psychic", vm.HiddenPowerText);
    }

    /// <summary>
    /// Errors come in the order species, level, IVs, EVs, EV total, and every other field is valid
    /// in each row; in the last row 255 + 255 + 10 = 520 exceeds the 510 cap. No result header is
    /// shown on any error.
    /// </summary>
    [Theory]
    [InlineData(null, "50", "31", "0", "0", "Pick a Pokemon first.")]
    [InlineData("Pikachu", "101", "31", "0", "0", "Level must be a whole number from 1 to 100.")]
    [InlineData("Pikachu", "50", "32", "0", "0", "Each IV must be a whole number from 0 to 31.")]
    [InlineData("Pikachu", "50", "31", "x", "0", "Each EV must be a whole number from 0 to 255.")]
    [InlineData("Pikachu", "50", "31", "255", "255", "The EVs add up to 520; 510 is the most.")]
    public void IvCalculatorNamesTheFirstInputFault(string? species, string level, string iv, string evHp, string evAtk, string error)
    {
        IvCalculatorViewModel vm = species is null ? new IvCalculatorViewModel() : Pikachu();
        (vm.LevelText, vm.IvDef, vm.EvHp, vm.EvAtk, vm.EvDef) = (level, iv, evHp, evAtk, "10");
        vm.CalculateCommand.Execute(null);
        Assert.Equal(error, vm.ErrorText);
        Assert.Equal("", vm.ResultHeader);
    }

    [Fact]
    public void RegionMapListsRoutesAndSelectsTheFirst()
    {
        var vm = new RegionMapViewModel();
        vm.Load("Kanto");
        // Routes are listed and the first is selected on load, so the subtitle already describes
        // Route 1.
        Assert.Equal(["Route 1", "Route 2", "Viridian Forest"], vm.RouteButtons.Select(r => r.DisplayName));
        Assert.Equal("Kanto: 2 Pokemon, levels 2-5", vm.SelectedRouteSubtitle);
        vm.SelectRouteCommand.Execute(vm.RouteButtons[2]);
        Assert.Equal("Viridian Forest", vm.SelectedRouteName);
        Assert.Equal("Kanto: 5 Pokemon, levels 3-6", vm.SelectedRouteSubtitle);
        Assert.Equal("Pikachu\nLv. 3-5, Night", vm.Encounters[4].DisplayText);
        Assert.Equal("", vm.ErrorMessage);
    }

    [Fact]
    public void RegionMapReportsMissingAndBrokenFiles()
    {
        var missing = new RegionMapViewModel();
        missing.Load("Atlantis");
        Assert.Equal("No map data for Atlantis.", missing.ErrorMessage);

        // The region folder is made under the maps folder that RegionMapViewModel reads and is
        // deleted in the finally block.
        string folder = Path.Combine(RegionMapViewModel.MapsFolder, "TestRegion");
        Directory.CreateDirectory(folder);
        try
        {
            File.WriteAllText(Path.Combine(folder, "a.json"), """{ "Name": "Good Route", "Encounters": [] }""");
            File.WriteAllText(Path.Combine(folder, "b.json"), "{ broken");
            var vm = new RegionMapViewModel();
            vm.Load("TestRegion");
            // The readable file still gives a route, while the broken one is named in the error.
            Assert.Equal("Good Route", Assert.Single(vm.RouteButtons).DisplayName);
            Assert.StartsWith("Could not read b.json: ", vm.ErrorMessage);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task AnnouncementsLoadNewestFirst()
    {
        string json = """
            [ { "Title": "Maintenance", "Author": "Staff", "Posted": "2026-12-01T10:00:00Z", "Body": "Down for an hour." },
              { "Title": "World Quest", "Author": "Staff", "Posted": "2026-12-10T10:00:00Z", "Body": "Starts Friday.", "Image": "missing.png" } ]
            """;
        using (TestSetup.Serve("SELVATOR_EVENTS_URL", new() { ["announcements.json"] = json }))
        {
            var vm = new AnnouncementsViewModel();
            // ExecutionTask is already set, so constructing the view model starts the refresh; the
            // test waits for it.
            await vm.RefreshCommand.ExecutionTask!;
            // The list arrives oldest first and is shown newest first; the missing image file
            // gives a null image while loading still succeeds.
            Assert.Equal(["World Quest", "Maintenance"], vm.Announcements.Select(a => a.Title));
            Assert.StartsWith("Staff, ", vm.Announcements[0].Subtitle);
            Assert.Null(vm.Announcements[0].Image);
            Assert.StartsWith("2 announcements, updated ", vm.StatusText);
        }
    }

    [Fact]
    public async Task AnnouncementsSayWhenTheServerIsUnreachable()
    {
        Environment.SetEnvironmentVariable("SELVATOR_EVENTS_URL", TestSetup.UnusedUrl());
        var vm = new AnnouncementsViewModel();
        await vm.RefreshCommand.ExecutionTask!;
        Assert.StartsWith("Could not reach the events server: ", vm.StatusText);
        Assert.Empty(vm.Announcements);
    }

    [AvaloniaFact]
    public void GradientAppliesToTheThemeAndTheClient()
    {
        TestSetup.NewDataFolder();
        var vm = new CustomGradientViewModel();
        bool applied = false;
        vm.Applied += () => applied = true;
        vm.Colors[0].Color = Color.Parse("#FF0000");
        vm.SelectedDirection = "Left to right";
        var brush = (LinearGradientBrush)vm.PreviewBrush;
        Assert.Equal(Color.Parse("#FF0000"), brush.GradientStops[0].Color);
        // Left to right ends the gradient at the middle of the right edge, in relative units.
        Assert.Equal(new RelativePoint(1, 0.5, RelativeUnit.Relative), brush.EndPoint);

        vm.ApplyCommand.Execute(null);
        Assert.True(applied);
        // Applying puts the same brush object into the theme resource and writes the colour to the
        // client's appearance file; a new view model reads the direction back.
        Assert.Same(brush, Application.Current!.Resources["ThemeBackgroundBrush"]);
        Assert.Contains("#FF0000", File.ReadAllText(DataStore.ClientFile("appearance.json")));
        Assert.Equal("Left to right", new CustomGradientViewModel().SelectedDirection);
    }

    [Fact]
    public void GradientKeepsTwoToFourColours()
    {
        TestSetup.NewDataFolder();
        var vm = new CustomGradientViewModel();
        // It starts with two colours, so removal is disabled; two additions reach four, where
        // adding is disabled.
        Assert.False(vm.RemoveColorCommand.CanExecute(null));
        vm.AddColorCommand.Execute(null);
        vm.AddColorCommand.Execute(null);
        Assert.Equal(["Color 1", "Color 2", "Color 3", "Color 4"], vm.Colors.Select(c => c.Label));
        // The fourth colour starts as a copy of the second.
        Assert.Equal(vm.Colors[1].Color, vm.Colors[3].Color);
        Assert.False(vm.AddColorCommand.CanExecute(null));
        vm.RemoveColorCommand.Execute(null);
        Assert.True(vm.AddColorCommand.CanExecute(null));
        Assert.Equal(3, ((LinearGradientBrush)vm.PreviewBrush).GradientStops.Count);
    }
}
