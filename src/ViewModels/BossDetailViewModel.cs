/*
 * A single Load call fills the detail view for a boss id and difficulty. Load first sets the title
 * and name from the id, so an error still shows something. It then reads the boss file, fills the
 * cooldown, and copies the difficulty's team and rewards into row collections. Load keeps the id
 * and the loaded file, so RefreshCooldown can run again later.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>One difficulty of one boss: its team, rewards and the active client's cooldown.</summary>
public sealed partial class BossDetailViewModel : ViewModelBase
{
    private string bossId = string.Empty;
    private BossFile? boss;

    [ObservableProperty] private string title = string.Empty;
    [ObservableProperty] private string bossName = string.Empty;
    [ObservableProperty] private string region = string.Empty;
    [ObservableProperty] private string difficultyText = string.Empty;
    [ObservableProperty] private string cooldownText = string.Empty;
    [ObservableProperty] private string errorText = string.Empty;

    public ObservableCollection<BossTeamRow> Team { get; } = new();
    public ObservableCollection<BossRewardRow> Rewards { get; } = new();

    public void Load(string bossId, BossDifficulty difficulty)
    {
        this.bossId = bossId;
        DifficultyText = difficulty.ToString();
        BossName = bossId;
        Title = $"{bossId} - {difficulty}";
        // A missing file ends Load here. Region and CooldownText stay empty and boss stays null,
        // so RefreshCooldown does nothing.
        if (!File.Exists(BossFile.PathOf(bossId)))
        {
            ErrorText = $"There is no boss file for {bossId}.";
            return;
        }
        boss = DataStore.Load<BossFile>(BossFile.PathOf(bossId));
        BossName = boss.DisplayName(bossId);
        Region = boss.Region;
        Title = $"{BossName} - {difficulty}";
        // The cooldown belongs to the boss, not to a difficulty, so it is shown even when the
        // requested difficulty is absent.
        RefreshCooldown();
        // Keys are the enum names, so the boss file must use "Easy", "Medium" or "Hard" exactly;
        // the lookup is case-sensitive.
        if (!boss.Difficulties.TryGetValue(difficulty.ToString(), out BossDifficultyData? data))
        {
            ErrorText = $"{BossName} has no {difficulty} difficulty.";
            return;
        }
        // Rows are added to the collections without clearing them first.
        foreach (BossTeamMember member in data.Team)
        {
            Team.Add(new BossTeamRow(DataStore.Sprite(member.Name), member.Name, member.Types));
        }
        foreach (BossReward reward in data.Rewards)
        {
            Rewards.Add(new BossRewardRow(reward.Name, reward.Type, reward.Description));
        }
    }

    /// <summary>Re-reads the active client's cooldowns, which the list may have changed.</summary>
    public void RefreshCooldown()
    {
        if (boss is null)
        {
            return;
        }
        var cooldowns = DataStore.Load<Dictionary<string, DateTime>>(BossFile.CooldownsPath);
        // A boss absent from the cooldowns file gets default(DateTime), not null. Its cooldown
        // then counts from year 1 and reads "Ready".
        CooldownText = boss.CooldownText(cooldowns.GetValueOrDefault(bossId), DateTime.UtcNow);
    }
}
