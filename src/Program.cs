/*
 * Main first checks for the two-argument "level" form. Otherwise it looks up the first argument in
 * the Windows table and passes the second argument to the matching factory. The chosen factory is
 * stored in App.StartWindow and is only called after Avalonia has started. Some factories attach
 * Closed handlers that write the window's result to standard output, for a caller that reads it.
 */
using Avalonia;
using Avalonia.Controls;
using SelvaTor.Models;
using SelvaTor.Services;
using SelvaTor.Tracking;
using SelvaTor.ViewModels;
using SelvaTor.Views;
using SkiaSharp;

namespace SelvaTor;

/// <summary>
/// Opens one window by name, as the rest of the tracker would open it, or reads a level from a
/// screenshot: <c>level &lt;screenshot.png&gt;</c>.
/// </summary>
internal static class Program
{
    /// <summary>
    /// These factories dereference their argument with !, so Main must refuse them when no second
    /// argument is given.
    /// </summary>
    private static readonly string[] NeedArgument = ["MapDetail", "PvpOpponentDetail", "RegionMap"];

    /// <summary>
    /// Maps a window name to a factory. The string passed in is the second command-line argument,
    /// or null; BossList treats null as an empty filter.
    /// </summary>
    private static readonly Dictionary<string, Func<string?, Window>> Windows = new()
    {
        ["AdminConsole"] = _ => new AdminConsoleWindow(),
        ["Announcements"] = _ => new AnnouncementsWindow(),
        ["BossList"] = filter => new BossListWindow(filter ?? string.Empty),
        ["BossScraper"] = _ => new BossScraperWindow(),
        ["ClientSelector"] = _ => new ClientSelectorWindow { DataContext = new ClientSelectorViewModel() },
        ["CustomGradient"] = _ => new CustomGradientWindow { DataContext = new CustomGradientViewModel() },
        ["HuntingStats"] = _ => new HuntingStatsWindow(),
        ["IvCalculator"] = _ => new IvCalculatorWindow(),
        ["MapDetail"] = map => new MapDetailWindow(map!),
        ["PvpOpponentDetail"] = opponent => new PvpOpponentDetailWindow(opponent!),
        ["RegionMap"] = region => OpenRegion(region!),
        ["SimulatorSpritePicker"] = _ => OpenSpritePicker(),
        ["SimulatorStorage"] = _ => OpenStorage(),
        ["TrackerSettings"] = _ => new TrackerSettingsWindow(),
        ["WorldQuestCatches"] = _ => OpenWorldQuestCatches(),
    };

    [STAThread]
    public static int Main(string[] args)
    {
        // List pattern for exactly two arguments with "level" first. Any other shape goes on to
        // the window lookup, so "level" alone is rejected as an unknown window.
        if (args is ["level", string screenshot])
        {
            return PrintLevel(screenshot);
        }
        // Null when there are fewer than two arguments; arguments after the second play no part in
        // the lookup.
        string? argument = args.ElementAtOrDefault(1);
        // Exit code 2 covers no arguments, an unknown window name (matched case-sensitively), or a
        // NeedArgument window without its argument.
        if (args.Length == 0 || !Windows.TryGetValue(args[0], out var open) || (argument is null && NeedArgument.Contains(args[0])))
        {
            Console.Error.WriteLine("Usage: SelvaTor <window> [argument] | level <screenshot.png>");
            Console.Error.WriteLine("Windows: " + string.Join(", ", Windows.Keys) + " (BossList [filter], MapDetail <map>, PvpOpponentDetail <opponent>, RegionMap <region folder>)");
            return 2;
        }
        // The factory call is deferred: App runs it in OnFrameworkInitializationCompleted, once
        // Avalonia is set up.
        App.StartWindow = () => open(argument);
        // Returns the lifetime's exit code after the main window closes.
        return BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace();

    /// <summary>
    /// Decodes the file with SkiaSharp and runs LevelDetector over the whole image. It returns 1
    /// only when the file is not an image, and 0 even when no level is read.
    /// </summary>
    private static int PrintLevel(string path)
    {
        using SKBitmap? screenshot = SKBitmap.Decode(path);
        if (screenshot is null)
        {
            Console.Error.WriteLine($"Could not read {path} as an image.");
            return 1;
        }
        int? level = LevelDetector.TryDetectLevel(screenshot, ImageOps.MakeRect(0, 0, screenshot.Width, screenshot.Height));
        Console.WriteLine(level is null ? "no level read" : level.ToString());
        return 0;
    }

    private static Window OpenRegion(string region)
    {
        var window = new RegionMapWindow();
        // The second argument is the window title; for example, region "Forest" gives "Forest
        // Map".
        window.LoadRegion(region, $"{region} Map");
        return window;
    }

    /// <summary>As the simulator would: a chosen sprite is printed as its path under DataFiles/Sprites.</summary>
    private static Window OpenSpritePicker()
    {
        var picker = new SimulatorSpritePickerViewModel();
        var window = new SimulatorSpritePickerWindow { DataContext = picker };
        // The selection is read when the window closes, so closing with nothing selected prints
        // nothing.
        window.Closed += (_, _) => { if (picker.Selected is not null) Console.WriteLine(picker.Selected.RelativePath); };
        return window;
    }

    /// <summary>As the simulator would: the team built in the window is printed when it closes.</summary>
    private static Window OpenStorage()
    {
        // The Closed handler prints from this list as it stands at close. An empty list prints
        // "Team: " with nothing after it.
        var team = new List<StoredPokemon>();
        var window = new SimulatorStorageWindow { DataContext = new SimulatorStorageViewModel(team) };
        window.Closed += (_, _) => Console.WriteLine("Team: " + string.Join(", ", team.Select(p => p.Species)));
        return window;
    }

    private static Window OpenWorldQuestCatches()
    {
        // Turns World Quest Mode on and raises ActiveChanged before the window exists, so the
        // window starts with the mode already active.
        WorldQuestMode.Start();
        return new WorldQuestCatchesWindow { DataContext = new WorldQuestViewModel() };
    }
}
