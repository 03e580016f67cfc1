namespace SelvaTor.ViewModels;

/// <summary>A recorded replay the admin console can select.</summary>
public sealed record AdminReplayItem;
