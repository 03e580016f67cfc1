/*
 * Checks the boss list, detail view, detail window and wiki scraper against the boss files and
 * per-client cooldown files. The window test runs on Avalonia's headless platform; scraper tests
 * fetch pages that TestSetup.Serve answers under the base address held in an environment variable.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using SelvaTor.Models;
using SelvaTor.Services;
using SelvaTor.ViewModels;
using SelvaTor.Views;

namespace SelvaTor.Tests;

public class BossTests
{
    [Fact]
    public void ListFiltersAndStartsACooldownByHand()
    {
        TestSetup.NewDataFolder();
        var vm = new BossListViewModel();
        Assert.Equal("2 bosses", vm.StatusText);

        // Lorelei's name does not contain this text, yet she matches, so the search ignores case
        // and looks beyond the name.
        vm.SearchText = "INDIGO";
        BossListItem lorelei = Assert.Single(vm.Bosses);
        Assert.Equal("1 of 2 bosses", vm.StatusText);
        Assert.True(lorelei.HasEasy && lorelei.HasHard && !lorelei.HasMedium);

        vm.StartCooldownCommand.Execute(lorelei);
        // A cooldown just started shows 6d 23h rather than 7d, since a moment has already passed
        // and the remainder is cut down to whole hours.
        Assert.Equal("Ready in 6d 23h", lorelei.CooldownText);
        Assert.StartsWith("Cooldown started for Lorelei: ready again ", vm.StatusText);
        Assert.Contains("lorelei", DataStore.Load<Dictionary<string, DateTime>>(BossFile.CooldownsPath).Keys);

        vm.SearchText = "nowhere";
        Assert.True(vm.HasNoMatches);
    }

    [Fact]
    public void DetailLoadsTheDifficultyAndTheClientsCooldown()
    {
        TestSetup.NewDataFolder();
        // Started two days ago, so about five days remain, shown as 4d and some hours; at eight
        // days ago the seven-day cooldown has run out.
        TestSetup.Write("Client1/boss-cooldowns.json", $"{{ \"lorelei\": \"{DateTime.UtcNow.AddDays(-2):O}\" }}");
        var vm = new BossDetailViewModel();
        vm.Load("lorelei", BossDifficulty.Hard);
        Assert.Equal("Lorelei - Hard", vm.Title);
        Assert.Equal(["Lapras", "Jynx", "Slowbro"], vm.Team.Select(t => t.Name));
        Assert.True(Assert.Single(vm.Rewards).HasType);
        Assert.StartsWith("Ready in 4d", vm.CooldownText);

        TestSetup.Write("Client1/boss-cooldowns.json", $"{{ \"lorelei\": \"{DateTime.UtcNow.AddDays(-8):O}\" }}");
        vm.RefreshCooldown();
        Assert.Equal("Ready", vm.CooldownText);

        var medium = new BossDetailViewModel();
        medium.Load("lorelei", BossDifficulty.Medium);
        Assert.Equal("Lorelei has no Medium difficulty.", medium.ErrorText);
        Assert.Empty(medium.Team);
    }

    [AvaloniaFact]
    public void DetailWindowWrapsTheTeamAndTemplatesTheRewards()
    {
        TestSetup.NewDataFolder();
        var detail = new BossDetailWindow();
        detail.LoadBoss("lorelei", BossDifficulty.Easy);
        detail.Show();
        // The team list must lay its items out in a wrap panel, and the Easy team names must
        // appear in order as text blocks.
        Assert.IsType<WrapPanel>(detail.FindControl<ItemsControl>("TeamList")!.ItemsPanelRoot);
        var texts = detail.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Equal(["Dewgong", "Cloyster"], texts.Where(t => t is "Dewgong" or "Cloyster"));
        Assert.Contains("Raises the power of Ice moves.", texts);
        detail.Close();
    }

    [Fact]
    public async Task ScraperFetchesPreviewsAndSaves()
    {
        TestSetup.NewDataFolder();
        string page = "== Easy ==\n* Onix (Rock/Ground)\n* Rhyhorn\n=== Rewards ===\n* Earth Badge (Ground) - Lets Strength be used\n* Nugget\n";
        // The save writes to this boss's file, so its text is kept here and restored in the
        // finally block whatever the test does.
        string path = BossFile.PathOf("giovanni");
        string original = File.ReadAllText(path);
        // The page is served under the title with spaces as underscores plus ?action=raw; types
        // follow the name in brackets split on a slash, and a reward's description follows " - ".
        using (TestSetup.Serve("SELVATOR_WIKI_URL", new() { ["Giovanni_(boss)?action=raw"] = page }))
        {
            try
            {
                var vm = new BossScraperViewModel();
                vm.SelectedBoss = vm.Bosses.Single(b => b.BossId == "giovanni");
                Assert.Equal("Giovanni (boss)", vm.WikiPageTitle);
                Assert.False(vm.SaveCommand.CanExecute(null));

                await vm.FetchCommand.ExecuteAsync(null);
                Assert.Equal("Fetched Giovanni (boss): 2 team members, 2 rewards.", vm.StatusMessage);
                Assert.Empty(vm.Warnings);
                BossFile preview = DataStore.FromJson<BossFile>(vm.PreviewJson)!;
                // The fetched page has no region, yet the preview has one, so the preview keeps
                // data the scraper did not fetch.
                Assert.Equal("Viridian City, Kanto", preview.Region);
                Assert.Equal(["Rock", "Ground"], preview.Difficulties["Easy"].Team[0].Types);
                Assert.Equal("Lets Strength be used", preview.Difficulties["Easy"].Rewards[0].Description);

                vm.SaveCommand.Execute(null);
                Assert.Equal("Saved giovanni.json.", vm.StatusMessage);
                Assert.True(vm.HasExistingData);
                Assert.Equal(vm.PreviewJson, File.ReadAllText(path));
            }
            finally
            {
                File.WriteAllText(path, original);
            }
        }
    }

    [Fact]
    public async Task ScraperSaysWhenThePageCannotBeFetched()
    {
        Environment.SetEnvironmentVariable("SELVATOR_WIKI_URL", TestSetup.UnusedUrl());
        var vm = new BossScraperViewModel();
        await vm.FetchCommand.ExecuteAsync(null);
        // An empty title gives a prompt; with a title, the request to the unused address fails and
        // the message names the title.
        Assert.Equal("Enter the wiki page title.", vm.StatusMessage);
        vm.WikiPageTitle = "Nobody";
        await vm.FetchCommand.ExecuteAsync(null);
        Assert.StartsWith("Could not fetch Nobody: ", vm.StatusMessage);
    }

    [Fact]
    public async Task ScraperAsksForATitleWithAColonUnderTheWikisBase()
    {
        // The colon in the title is kept as is, and only the space becomes an underscore.
        using (TestSetup.Serve("SELVATOR_WIKI_URL", new() { ["Boss:_Lorelei?action=raw"] = "== Easy ==\n* Dewgong (Water/Ice)\n" }))
        {
            var vm = new BossScraperViewModel { WikiPageTitle = "Boss: Lorelei" };
            await vm.FetchCommand.ExecuteAsync(null);
            Assert.Equal("Fetched Boss: Lorelei: 1 team members, 0 rewards.", vm.StatusMessage);
            vm.WikiPageTitle = "Boss: Nobody";
            await vm.FetchCommand.ExecuteAsync(null);
            Assert.StartsWith("Could not fetch Boss: Nobody: ", vm.StatusMessage);
        }
    }

    [Fact]
    public void WikitextWarnsAboutWhatItCannotRead()
    {
        var (difficulties, warnings) = BossScraperViewModel.ParseWikitext("== Easy ==\n* Onix (Rock\n== Hard ==\n* Golem (Rock/Ground)\n");
        Assert.Equal(["Line 2 not understood: * Onix (Rock", "Easy has no team members."], warnings);
        Assert.Single(difficulties["Hard"].Team);

        var (none, noHeading) = BossScraperViewModel.ParseWikitext("Giovanni leads Team Rocket.\n");
        Assert.Empty(none);
        Assert.Equal("The page has no Easy, Medium or Hard heading: nothing to save.", Assert.Single(noHeading));
    }

    [Fact]
    public void CooldownEndsAfterItsDays()
    {
        var boss = new BossFile { CooldownDays = 3 };
        DateTime start = new(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc);
        // Three days is 72 hours; 19 have passed, leaving 53 hours, shown as 2d 5h. At exactly
        // three days, and with no start at all, it is Ready.
        Assert.Equal("Ready in 2d 5h", boss.CooldownText(start, start.AddHours(19)));
        Assert.Equal("Ready", boss.CooldownText(start, start.AddDays(3)));
        Assert.Equal("Ready", boss.CooldownText(null, start));
    }
}
