/*
 * Settings shared by all clients, read and written as a whole through DataStore.
 */
namespace SelvaTor.Models;

/// <summary>settings.json in the data folder.</summary>
public sealed class AppSettings
{
    public int ActiveClient { get; set; } = 1;
    public Dictionary<int, string> ClientNames { get; set; } = new();
    public bool PerMapTables { get; set; }
}
