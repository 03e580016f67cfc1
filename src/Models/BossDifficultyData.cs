namespace SelvaTor.Models;

/// <summary>One difficulty of a boss: the team it fields and what it gives.</summary>
public sealed class BossDifficultyData
{
    public List<BossTeamMember> Team { get; set; } = new();
    public List<BossReward> Rewards { get; set; } = new();
}
