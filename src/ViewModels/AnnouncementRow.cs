using Avalonia.Media.Imaging;

namespace SelvaTor.ViewModels;

/// <summary>One announcement; Image is null when it has none or it could not be downloaded.</summary>
public sealed record AnnouncementRow(string Title, string Subtitle, string Body, Bitmap? Image);
