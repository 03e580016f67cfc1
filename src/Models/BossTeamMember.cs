/*
 * One member of a boss team, with zero or more type names.
 */
namespace SelvaTor.Models;

public sealed class BossTeamMember
{
    public string Name { get; set; } = string.Empty;
    public List<string> Types { get; set; } = new();
}
