/*
 * Fetches announcements.json from the events server and sorts it by Posted time. It downloads each
 * image, then swaps the whole list into Announcements at once, so the view never shows a
 * half-filled list. A failed fetch or parse only sets StatusText and leaves the previous rows in
 * place. A failed image leaves just that row without a picture.
 */
using System.Collections.ObjectModel;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using SelvaTor.Models;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

/// <summary>The events server's announcements.json, newest first; loads as the window opens.</summary>
public sealed partial class AnnouncementsViewModel : ViewModelBase
{
    [ObservableProperty] private string statusText = string.Empty;

    public AnnouncementsViewModel()
    {
        // The command starts from the constructor. Control returns at the first await, so the
        // window opens before the data arrives.
        RefreshCommand.Execute(null);
    }

    public ObservableCollection<AnnouncementRow> Announcements { get; } = new();

    [RelayCommand]
    private async Task RefreshAsync()
    {
        List<Announcement> announcements;
        try
        {
            string json = await DataStore.Http.GetStringAsync(new Uri(DataStore.EventsServer, "announcements.json"));
            // A JSON null reads as an empty list, which leads to "No announcements yet.".
            announcements = DataStore.FromJson<List<Announcement>>(json) ?? new();
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or System.Text.Json.JsonException)
        {
            StatusText = $"Could not reach the events server: {e.Message}";
            return;
        }
        var rows = new List<AnnouncementRow>();
        foreach (Announcement a in announcements.OrderByDescending(a => a.Posted))
        {
            // Images are awaited one after another, so announcements with images cost one download
            // each, in sequence, before any row appears.
            rows.Add(new AnnouncementRow(a.Title, $"{a.Author}, {a.Posted.ToLocalTime():g}", a.Body, await DownloadImageAsync(a.Image)));
        }
        Announcements.Clear();
        rows.ForEach(Announcements.Add);
        StatusText = rows.Count == 0 ? "No announcements yet." : $"{rows.Count} announcements, updated {DateTime.Now:HH:mm}.";
    }

    private static async Task<Bitmap?> DownloadImageAsync(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return null;
        }
        try
        {
            // A relative path such as "img/a.png" resolves under the server root, while an
            // absolute URL is used as given. Any failure, including bytes that are not an image,
            // ends up in the catch.
            byte[] bytes = await DataStore.Http.GetByteArrayAsync(new Uri(DataStore.EventsServer, url));
            return new Bitmap(new MemoryStream(bytes));
        }
        catch (Exception e)
        {
            Log.Warning("Announcement image {Url} not shown: {Reason}", url, e.Message);
            return null;
        }
    }
}
