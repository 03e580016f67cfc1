using SelvaTor.Models;

namespace SelvaTor.ViewModels;

/// <summary>One World Quest catch at its place in the ranking.</summary>
public sealed record WorldQuestCatchRow(WorldQuestCatch Catch, string Placement)
{
    public string Slot => $"Slot {Catch.Slot}";
    public string SpeciesName => Catch.Species;
    public string PowerText => $"{Catch.TotalIvs} IVs";
}
