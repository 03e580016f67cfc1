/*
 * Exercises the simulator's sprite picker and storage view models. The picker test writes PNG
 * files into the shared sprites folder and deletes that folder afterward. The storage tests use a
 * fresh data folder seeded through Store, then drive commands and check the team list, paging,
 * hints and the saved storage file.
 */
using Avalonia.Headless.XUnit;
using SelvaTor.Models;
using SelvaTor.Services;
using SelvaTor.ViewModels;
using SkiaSharp;

namespace SelvaTor.Tests;

public class SimulatorTests
{
    [AvaloniaFact]
    public void SpritePickerSearchesByNameOrEventAndConfirmsAChoice()
    {
        string sprites = Path.Combine(DataStore.DataFilesFolder, "Sprites");
        // Checked before any file is written, so the sprites folder must be absent or empty when
        // the test starts.
        Assert.Equal("No sprites in DataFiles/Sprites.", new SimulatorSpritePickerViewModel().StatusText);
        using var bitmap = new SKBitmap(8, 8);
        byte[] png = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        Directory.CreateDirectory(Path.Combine(sprites, "Shadow"));
        File.WriteAllBytes(Path.Combine(sprites, "Pikachu.png"), png);
        File.WriteAllBytes(Path.Combine(sprites, "Shadow", "Gyarados.png"), png);
        try
        {
            var vm = new SimulatorSpritePickerViewModel();
            Assert.Equal("2 sprites", vm.StatusText);
            // The search ignores case and matches the subfolder name, which is why the tooltip
            // reads "Gyarados, Shadow" and Pikachu drops out.
            vm.SearchText = "SHADOW";
            SpriteChoiceItem gyarados = Assert.Single(vm.Choices);
            Assert.Equal("Gyarados, Shadow", gyarados.Tooltip);
            Assert.NotNull(gyarados.Image);
            vm.SearchText = "Mew";
            Assert.Equal("No sprite matches \"Mew\".", vm.StatusText);

            bool confirmed = false;
            vm.Confirmed += () => confirmed = true;
            vm.SelectCommand.Execute(gyarados);
            Assert.True(confirmed);
            Assert.Equal(Path.Combine("Shadow", "Gyarados.png"), vm.Selected!.RelativePath);
        }
        finally
        {
            // Recursive delete, so the next run sees the empty state again.
            Directory.Delete(sprites, true);
        }
    }

    /// <summary>
    /// Seeds Mon1..MonN, each with a level equal to its index, saves them at the storage path and
    /// returns the list.
    /// </summary>
    private static List<StoredPokemon> Store(int count)
    {
        var stored = Enumerable.Range(1, count)
            .Select(i => new StoredPokemon { Species = $"Mon{i}", Level = i, Nature = "Calm", Moves = ["Tackle", "Growl"] }).ToList();
        DataStore.Save(SimulatorStorageViewModel.StoragePath, stored);
        return stored;
    }

    [Fact]
    public void StorageAddsToTheTeamUntilItIsFull()
    {
        TestSetup.NewDataFolder();
        Store(8);
        var team = new List<StoredPokemon>();
        var vm = new SimulatorStorageViewModel(team);
        Assert.Equal(("Mon1 Lv. 1", "Calm: Tackle, Growl"), (vm.Cards[0].ButtonText, vm.Cards[0].Details));
        // Eight stored entries at six per page give two pages; Back is shown but disabled on page
        // one.
        Assert.Equal(("Page 1 of 2", true, false, true), (vm.PageIndicatorText, vm.ShowBack, vm.CanGoBack, vm.CanGoNext));
        int confirmed = 0;
        vm.Confirmed += () => confirmed++;

        vm.AddCommand.Execute(vm.Cards[0]);
        // The repeated add does not duplicate the entry, so the hint still says 1 of 6.
        vm.AddCommand.Execute(vm.Cards[0]);
        Assert.Equal("Click a Pokemon to add it to the team (1 of 6 slots filled).", vm.Hint);
        Assert.True(vm.Cards[0].IsInTeam);
        foreach (SimulatorStorageCard card in vm.Cards.Skip(1).Take(4))
        {
            vm.AddCommand.Execute(card);
        }
        vm.NextCommand.Execute(null);
        // Mon7 on page two becomes the sixth member, and Confirmed fires once.
        vm.AddCommand.Execute(vm.Cards[0]);
        Assert.Equal(1, confirmed);
        Assert.Equal(6, team.Count);
        vm.AddCommand.Execute(vm.Cards[1]);
        Assert.Equal("The team is full.", vm.Hint);
        Assert.False(vm.Cards[1].IsInTeam);
    }

    [Fact]
    public void DeletingTheLastCardOfTheLastPageGoesBackAPage()
    {
        TestSetup.NewDataFolder();
        List<StoredPokemon> stored = Store(7);
        var team = new List<StoredPokemon>();
        var vm = new SimulatorStorageViewModel(team);
        // Seven entries leave only Mon7 on page two.
        vm.NextCommand.Execute(null);
        vm.AddCommand.Execute(vm.Cards[0]);
        Assert.Equal("Page 2 of 2", vm.PageIndicatorText);

        // Deleting removes Mon7 from the team and storage and empties page two, so the view falls
        // back to the single remaining page.
        vm.DeleteCommand.Execute(vm.Cards[0]);
        Assert.Empty(team);
        Assert.Equal(("Page 1 of 1", false), (vm.PageIndicatorText, vm.ShowBack));
        Assert.Equal(6, vm.Cards.Count);
        Assert.Equal(6, DataStore.Load<List<StoredPokemon>>(SimulatorStorageViewModel.StoragePath).Count);
    }
}
