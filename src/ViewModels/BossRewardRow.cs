namespace SelvaTor.ViewModels;

/// <summary>One boss reward as the detail window shows it.</summary>
public sealed record BossRewardRow(string Name, string? Type, string? Description)
{
    public bool HasType => !string.IsNullOrEmpty(Type);
    public bool HasDescription => !string.IsNullOrEmpty(Description);
}
