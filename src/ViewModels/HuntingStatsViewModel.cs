/*
 * Turns the active client's stats.json counters and pvp.json battle list into ready-to-show
 * strings. All of them are computed once in the constructor, so the window shows a snapshot that
 * does not refresh. Counts use the N0 format, which groups thousands by the current culture.
 */
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>The active client's lifetime stats, from stats.json and pvp.json.</summary>
public sealed class HuntingStatsViewModel : ViewModelBase
{
    public HuntingStatsViewModel()
    {
        HuntStats stats = DataStore.Load<HuntStats>(DataStore.ClientFile("stats.json"));
        List<PvpBattle> battles = DataStore.Load<List<PvpBattle>>(DataStore.ClientFile("pvp.json"));
        TimeSpan hunting = TimeSpan.FromSeconds(stats.SecondsHunting);
        // TotalHours is cut to whole hours, which can exceed 24: 90061 seconds gives "25h 01m".
        TotalTimeHunting = $"{(long)hunting.TotalHours}h {hunting.Minutes:00}m";
        TotalEncountered = stats.Encountered.ToString("N0");
        ShinyCount = stats.Shiny.ToString("N0");
        EventFormCount = stats.EventForms.ToString("N0");
        CaughtCount = stats.Caught.ToString("N0");
        BrokenFreeCount = stats.BrokenFree.ToString("N0");
        // 8192 encounters and 2 shinies give "1 in 4,096"; with no shinies the rate shows "-".
        ShinyRate = Rate(stats.Encountered, stats.Shiny);
        FormRate = Rate(stats.Encountered, stats.EventForms);
        BossesFought = stats.BossesFought.ToString("N0");
        BossLosses = stats.BossLosses.ToString("N0");
        // Victories are not stored; they are fights minus losses.
        BossVictories = (stats.BossesFought - stats.BossLosses).ToString("N0");
        PvpMatches = battles.Count.ToString("N0");
        // Results match "Won" and "Lost" exactly; battles with any other result count only in
        // PvpMatches.
        PvpVictories = battles.Count(b => b.Result == "Won").ToString("N0");
        PvpLosses = battles.Count(b => b.Result == "Lost").ToString("N0");
    }

    public string TotalTimeHunting { get; }
    public string TotalEncountered { get; }
    public string ShinyCount { get; }
    public string EventFormCount { get; }
    public string CaughtCount { get; }
    public string BrokenFreeCount { get; }
    public string FormRate { get; }
    public string ShinyRate { get; }
    public string BossesFought { get; }
    public string BossLosses { get; }
    public string BossVictories { get; }
    public string PvpMatches { get; }
    public string PvpLosses { get; }
    public string PvpVictories { get; }

    /// <summary>"1 in &lt;encountered / count&gt;", or "-" before the first one.</summary>
    private static string Rate(long encountered, long count) => count == 0 ? "-" : $"1 in {Math.Round(encountered / (double)count):N0}";
}
