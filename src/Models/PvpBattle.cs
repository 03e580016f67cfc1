namespace SelvaTor.Models;

/// <summary>One PvP battle in a client's pvp.json; Result is "Won", "Lost" or null.</summary>
public sealed class PvpBattle
{
    public string Opponent { get; set; } = string.Empty;
    public DateTime At { get; set; }
    public string? Result { get; set; }
    public List<string> Log { get; set; } = new();
}
