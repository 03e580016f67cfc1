/*
 * Plain counters for one client. Any counter absent from stats.json reads as zero, and long keeps
 * large lifetime totals in range.
 */
namespace SelvaTor.Models;

/// <summary>A client's lifetime hunt counts, stats.json.</summary>
public sealed class HuntStats
{
    public long SecondsHunting { get; set; }
    public long Encountered { get; set; }
    public long Shiny { get; set; }
    public long EventForms { get; set; }
    public long Caught { get; set; }
    public long BrokenFree { get; set; }
    public long BossesFought { get; set; }
    public long BossLosses { get; set; }
}
