/*
 * One species a route lists, with its level range and a time string.
 */
namespace SelvaTor.Models;

public sealed class RouteEncounter
{
    public string Species { get; set; } = string.Empty;
    public int MinLevel { get; set; }
    public int MaxLevel { get; set; }
    public string Time { get; set; } = string.Empty;
}
