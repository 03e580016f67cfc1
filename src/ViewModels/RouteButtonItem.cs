using SelvaTor.Models;

namespace SelvaTor.ViewModels;

/// <summary>One route of the region, as a button in the route list.</summary>
public sealed record RouteButtonItem(RouteFile Route)
{
    public string DisplayName => Route.Name;
}
