namespace SelvaTor.ViewModels;

/// <summary>
/// List row for the boss scraper (id, display name, and whether data already exists).
/// </summary>
public sealed record BossScraperListItem(string BossId, string DisplayName, bool HasExistingData);
