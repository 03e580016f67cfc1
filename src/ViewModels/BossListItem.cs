/*
 * Data for one card in the boss list. Fixed facts are taken from the boss file at construction.
 * The cooldown text can change and notifies the view. The difficulty flags test the boss file's
 * keys by enum name, so each card's buttons follow what its file contains.
 */
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using SelvaTor.Models;

namespace SelvaTor.ViewModels;

/// <summary>One boss card; CooldownText is the cooldown state shown on its small button.</summary>
public sealed partial class BossListItem : ObservableObject
{
    public BossListItem(string bossId, BossFile boss, Bitmap? portrait, string cooldownText)
    {
        BossId = bossId;
        Boss = boss;
        DisplayName = boss.DisplayName(bossId);
        PortraitBitmap = portrait;
        // Sets the generated field directly, so no change notification is raised during
        // construction.
        this.cooldownText = cooldownText;
    }

    public string BossId { get; }
    public BossFile Boss { get; }
    public string DisplayName { get; }
    public string Region => Boss.Region;
    public Bitmap? PortraitBitmap { get; }
    public bool HasPortrait => PortraitBitmap is not null;
    public bool HasEasy => Boss.Difficulties.ContainsKey(nameof(BossDifficulty.Easy));
    public bool HasMedium => Boss.Difficulties.ContainsKey(nameof(BossDifficulty.Medium));
    public bool HasHard => Boss.Difficulties.ContainsKey(nameof(BossDifficulty.Hard));
    public bool HasNoDifficulty => !HasEasy && !HasMedium && !HasHard;

    [ObservableProperty] private string cooldownText;
}
