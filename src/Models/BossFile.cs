using System.Text.Json.Serialization;
using Serilog;
using SelvaTor.Services;

namespace SelvaTor.Models;

/// <summary>
/// DataFiles/Bosses/&lt;bossId&gt;.json. A difficulty absent from Difficulties is one the boss
/// doesn't have.
/// </summary>
public sealed class BossFile
{
    public string Name { get; set; } = string.Empty;
    public string Region { get; set; } = string.Empty;
    public int CooldownDays { get; set; }
    public Dictionary<string, BossDifficultyData> Difficulties { get; set; } = new();

    public static string Folder => Path.Combine(DataStore.DataFilesFolder, "Bosses");

    public static string PathOf(string bossId) => Path.Combine(Folder, bossId + ".json");

    /// <summary>The active client's cooldown starts, boss id to UTC time.</summary>
    public static string CooldownsPath => DataStore.ClientFile("boss-cooldowns.json");

    /// <summary>True when some difficulty has a team member.</summary>
    [JsonIgnore]
    public bool HasTeamData => Difficulties.Values.Any(d => d.Team.Count > 0);

    /// <summary>Every boss file that parses, ordered by name; one that doesn't is logged and skipped.</summary>
    public static List<(string BossId, BossFile File)> LoadAll()
    {
        var bosses = new List<(string BossId, BossFile File)>();
        if (!Directory.Exists(Folder))
        {
            return bosses;
        }
        foreach (string path in Directory.GetFiles(Folder, "*.json"))
        {
            try
            {
                bosses.Add((Path.GetFileNameWithoutExtension(path), DataStore.Load<BossFile>(path)));
            }
            catch (Exception e) when (e is System.Text.Json.JsonException or IOException)
            {
                Log.Warning("Skipped boss file {Path}: {Reason}", path, e.Message);
            }
        }
        return bosses.OrderBy(b => b.File.DisplayName(b.BossId), StringComparer.OrdinalIgnoreCase).ToList();
    }

    public string DisplayName(string bossId) => string.IsNullOrWhiteSpace(Name) ? bossId : Name;

    /// <summary>"Ready", or "Ready in 2d 5h" while the cooldown that began at <paramref name="startUtc"/> runs.</summary>
    public string CooldownText(DateTime? startUtc, DateTime nowUtc)
    {
        TimeSpan left = startUtc is { } start ? start.AddDays(CooldownDays) - nowUtc : TimeSpan.Zero;
        return left <= TimeSpan.Zero ? "Ready" : $"Ready in {(int)left.TotalDays}d {left.Hours}h";
    }
}
