/*
 * Data for one route file. A file without an Encounters key reads as an empty list rather than
 * null.
 */
namespace SelvaTor.Models;

/// <summary>One route of a region, DataFiles/Maps/&lt;region&gt;/&lt;route&gt;.json.</summary>
public sealed class RouteFile
{
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public List<RouteEncounter> Encounters { get; set; } = new();
}
