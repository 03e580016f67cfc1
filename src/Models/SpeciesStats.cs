namespace SelvaTor.Models;

/// <summary>A species' base stats, one entry of DataFiles/Species.json.</summary>
public sealed class SpeciesStats
{
    public string Name { get; set; } = string.Empty;
    public int Hp { get; set; }
    public int Atk { get; set; }
    public int Def { get; set; }
    public int SpA { get; set; }
    public int SpD { get; set; }
    public int Spe { get; set; }
}
