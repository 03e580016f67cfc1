/*
 * Fetch downloads a page's raw text from the wiki, and ParseWikitext turns it into difficulty data
 * plus warnings. The result replaces only Difficulties in the selected boss's existing file, so
 * its name, region and cooldown days are kept. PreviewJson shows the merged file, and Save writes
 * exactly that text. fetchedBossId ties Save to the boss selected when the fetch ran.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>
/// Developer tool: fetches a boss page's raw wikitext from the wiki, previews the boss file it
/// gives and saves it over DataFiles/Bosses/&lt;bossId&gt;.json.
/// </summary>
public sealed partial class BossScraperViewModel : ViewModelBase
{
    /// <summary>
    /// Matches the whole trimmed line, so "==Easy==" and "== Easy ==" both count. The match is
    /// case-sensitive, so "== easy ==" does not.
    /// </summary>
    private static readonly Regex DifficultyHeading = new(@"^==\s*(Easy|Medium|Hard)\s*==$");
    private static readonly Regex RewardsHeading = new(@"^===\s*Rewards\s*===$");
    /// <summary>
    /// The name is everything before an optional parenthesis, and the types are slash-separated
    /// word runs. For example, "* Stone Giant (Rock/Ground)" gives Stone Giant with Rock and
    /// Ground. A parenthesis anywhere else makes the line fail.
    /// </summary>
    private static readonly Regex TeamLine = new(@"^\*\s*(?<name>[^()]+?)(?:\s*\((?<types>\w+(?:/\w+)*)\))?$");
    /// <summary>
    /// Like TeamLine but with a single type, plus an optional " - " description. For example, "*
    /// Gold Coin (Item) - Rare" gives name Gold Coin, type Item and description Rare.
    /// </summary>
    private static readonly Regex RewardLine = new(@"^\*\s*(?<name>[^()]+?)(?:\s*\((?<type>\w+)\))?(?:\s+-\s+(?<desc>.+))?$");

    /// <summary>
    /// The boss id taken at fetch time. Save writes to this id, not to whatever is selected by
    /// then.
    /// </summary>
    private string? fetchedBossId;

    [ObservableProperty] private BossScraperListItem? selectedBoss;
    [ObservableProperty] private string wikiPageTitle = string.Empty;
    [ObservableProperty] private string statusMessage = string.Empty;
    [ObservableProperty] private string previewJson = string.Empty;
    [ObservableProperty] private bool hasExistingData;

    /// <summary>
    /// Changing CanSave re-queries SaveCommand, so the save button follows it.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private bool canSave;

    public BossScraperViewModel()
    {
        foreach (var (bossId, boss) in BossFile.LoadAll())
        {
            Bosses.Add(new BossScraperListItem(bossId, boss.DisplayName(bossId), boss.HasTeamData));
        }
    }

    public ObservableCollection<BossScraperListItem> Bosses { get; } = new();
    public ObservableCollection<string> Warnings { get; } = new();

    /// <summary>
    /// Suggests a page title of the form "&lt;name&gt; (boss)". A null selection leaves the title
    /// and flag as they were.
    /// </summary>
    partial void OnSelectedBossChanged(BossScraperListItem? value)
    {
        if (value is not null)
        {
            WikiPageTitle = $"{value.DisplayName} (boss)";
            HasExistingData = value.HasExistingData;
        }
    }

    [RelayCommand]
    private async Task FetchAsync()
    {
        string title = WikiPageTitle.Trim();
        if (title.Length == 0)
        {
            StatusMessage = "Enter the wiki page title.";
            return;
        }
        // State is reset before the request, so a failed fetch leaves nothing saveable from an
        // earlier one.
        CanSave = false;
        Warnings.Clear();
        PreviewJson = string.Empty;
        string text;
        try
        {
            // Spaces become underscores, and the leading "./" makes the title resolve as a path
            // under the wiki root even if it contains a colon. For example, "Rock King (boss)"
            // asks for Rock_King_(boss)?action=raw.
            text = await DataStore.Http.GetStringAsync(new Uri(DataStore.Wiki, "./" + title.Replace(' ', '_') + "?action=raw"));
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
        {
            StatusMessage = $"Could not fetch {title}: {e.Message}.";
            return;
        }

        var (difficulties, warnings) = ParseWikitext(text);
        warnings.ForEach(Warnings.Add);
        fetchedBossId = SelectedBoss?.BossId;
        // With no boss selected, the preview starts from a new BossFile. With one, its current
        // file is loaded so that only Difficulties is replaced; a missing file also reads as new.
        BossFile boss = fetchedBossId is null ? new BossFile() : DataStore.Load<BossFile>(BossFile.PathOf(fetchedBossId));
        boss.Difficulties = difficulties;
        PreviewJson = DataStore.ToJson(boss);
        // Saving needs a selected boss and at least one difficulty heading; warnings alone do not
        // block it.
        CanSave = fetchedBossId is not null && difficulties.Count > 0;
        StatusMessage = $"Fetched {title}: {difficulties.Values.Sum(d => d.Team.Count)} team members, {difficulties.Values.Sum(d => d.Rewards.Count)} rewards.";
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private void Save()
    {
        // Non-null here, because CanSave is only true when fetchedBossId was set.
        string bossId = fetchedBossId!;
        File.WriteAllText(BossFile.PathOf(bossId), PreviewJson);
        StatusMessage = $"Saved {bossId}.json.";
        // Re-reads the written file so the list's data flag reflects what was actually saved.
        bool hasData = DataStore.Load<BossFile>(BossFile.PathOf(bossId)).HasTeamData;
        int index = Bosses.ToList().FindIndex(b => b.BossId == bossId);
        if (index >= 0)
        {
            // The entry is replaced by a copy made with the with expression. SelectedBoss is then
            // pointed at that copy, the entry now in the list.
            Bosses[index] = Bosses[index] with { HasExistingData = hasData };
            SelectedBoss = Bosses[index];
        }
    }

    /// <summary>
    /// Reads "== Easy ==" style headings, "=== Rewards ===" under one, and "* Name (Type/Type)"
    /// or "* Name (Type) - Description" bullets; whatever fits nothing is warned about.
    /// </summary>
    public static (Dictionary<string, BossDifficultyData> Difficulties, List<string> Warnings) ParseWikitext(string text)
    {
        var difficulties = new Dictionary<string, BossDifficultyData>();
        var warnings = new List<string>();
        BossDifficultyData? current = null;
        bool inRewards = false;
        // Each line is trimmed after splitting on \n, which also strips a trailing \r, so CRLF
        // text parses the same.
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            Match heading = DifficultyHeading.Match(line);
            if (heading.Success)
            {
                // A repeated heading replaces the earlier data for that difficulty, so two "==
                // Hard ==" sections keep only the second. A heading also ends any rewards section.
                current = difficulties[heading.Groups[1].Value] = new BossDifficultyData();
                inRewards = false;
                continue;
            }
            if (RewardsHeading.IsMatch(line))
            {
                // A Rewards heading before any difficulty heading leaves inRewards false. Its
                // bullets are then tried as team lines and warned about, because current is null.
                inRewards = current is not null;
                continue;
            }
            // Non-bullet lines, including other headings and prose, are skipped silently, and a
            // heading such as "=== Team ===" does not end a rewards section.
            if (!line.StartsWith('*'))
            {
                continue;
            }
            // Team and reward bullets are told apart only by whether a Rewards heading came before
            // them in the current difficulty.
            Match bullet = inRewards ? RewardLine.Match(line) : TeamLine.Match(line);
            if (current is null || !bullet.Success)
            {
                // i + 1 gives a 1-based line number counted over the whole fetched text.
                warnings.Add($"Line {i + 1} not understood: {line}");
            }
            else if (inRewards)
            {
                // Optional groups that did not match become null, which BossReward leaves out when
                // written.
                current.Rewards.Add(new BossReward
                {
                    Name = bullet.Groups["name"].Value,
                    Type = bullet.Groups["type"].Success ? bullet.Groups["type"].Value : null,
                    Description = bullet.Groups["desc"].Success ? bullet.Groups["desc"].Value.Trim() : null
                });
            }
            else
            {
                // A member with no parenthesis gets an empty type list; for example, "* Rock King"
                // has no types.
                current.Team.Add(new BossTeamMember
                {
                    Name = bullet.Groups["name"].Value,
                    Types = bullet.Groups["types"].Success ? bullet.Groups["types"].Value.Split('/').ToList() : new List<string>()
                });
            }
        }
        // A difficulty with rewards but no team is still kept and saved; it only adds a warning.
        foreach (var (difficulty, data) in difficulties.Where(d => d.Value.Team.Count == 0))
        {
            warnings.Add($"{difficulty} has no team members.");
        }
        // An empty result also keeps Save off in FetchAsync, which needs at least one difficulty.
        if (difficulties.Count == 0)
        {
            warnings.Add("The page has no Easy, Medium or Hard heading: nothing to save.");
        }
        return (difficulties, warnings);
    }
}
