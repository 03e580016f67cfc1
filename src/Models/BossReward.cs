/*
 * Reward as stored in a boss file. A null Type or Description is left out when written, so saved
 * JSON carries only the parts a reward has.
 */
using System.Text.Json.Serialization;

namespace SelvaTor.Models;

/// <summary>A boss reward; Type and Description are optional.</summary>
public sealed class BossReward
{
    public string Name { get; set; } = string.Empty;

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Type { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Description { get; set; }
}
