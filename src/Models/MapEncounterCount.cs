namespace SelvaTor.Models;

/// <summary>One species' counts in a client's Maps/&lt;map&gt;.json.</summary>
public sealed class MapEncounterCount
{
    public string Species { get; set; } = string.Empty;
    public int Encounters { get; set; }
    public int Caught { get; set; }
    public int Fled { get; set; }
}
