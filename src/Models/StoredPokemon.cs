namespace SelvaTor.Models;

/// <summary>One Pokemon in the simulator's storage, simulator-storage.json.</summary>
public sealed class StoredPokemon
{
    public string Species { get; set; } = string.Empty;
    public int Level { get; set; }
    public string Nature { get; set; } = string.Empty;
    public List<string> Moves { get; set; } = new();
}
