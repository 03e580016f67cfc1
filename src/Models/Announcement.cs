namespace SelvaTor.Models;

/// <summary>One entry of the events server's announcements.json; Image is absolute or relative to the server.</summary>
public sealed class Announcement
{
    public string Title { get; set; } = string.Empty;
    public string Author { get; set; } = string.Empty;
    public DateTimeOffset Posted { get; set; }
    public string Body { get; set; } = string.Empty;
    public string? Image { get; set; }
}
