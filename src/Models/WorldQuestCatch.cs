namespace SelvaTor.Models;

/// <summary>One catch in a client's world-quest.json.</summary>
public sealed class WorldQuestCatch
{
    public string Species { get; set; } = string.Empty;
    public int Slot { get; set; }
    public int TotalIvs { get; set; }
}
