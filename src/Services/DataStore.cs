using System.Text.Json;
using Avalonia.Media.Imaging;
using SelvaTor.Models;

namespace SelvaTor.Services;

/// <summary>
/// Knows where the user's data and the shipped data files live, and reads and writes their JSON.
/// A missing file reads as a new object.
/// </summary>
public static class DataStore
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true, PropertyNameCaseInsensitive = true };

    public static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };

    /// <summary>SELVATOR_DATA when set, else LocalApplicationData/SelvaTor.</summary>
    public static string DataFolder => Environment.GetEnvironmentVariable("SELVATOR_DATA") is { Length: > 0 } folder
        ? folder
        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelvaTor");

    /// <summary>The data that ships with the program, next to the executable.</summary>
    public static string DataFilesFolder => Path.Combine(AppContext.BaseDirectory, "DataFiles");

    public static Uri EventsServer => ServerUri("SELVATOR_EVENTS_URL", "http://localhost:8780/");

    public static Uri Wiki => ServerUri("SELVATOR_WIKI_URL", "http://localhost:8781/");

    public static string SettingsPath => Path.Combine(DataFolder, "settings.json");

    public static string ClientFolder(int client) => Path.Combine(DataFolder, $"Client{client}");

    public static string ActiveClientFolder => ClientFolder(LoadSettings().ActiveClient);

    /// <summary>A file in the active client's folder, e.g. "stats.json".</summary>
    public static string ClientFile(string name) => Path.Combine(ActiveClientFolder, name);

    public static AppSettings LoadSettings() => Load<AppSettings>(SettingsPath);

    public static void SaveSettings(AppSettings settings) => Save(SettingsPath, settings);

    public static T Load<T>(string path) where T : new()
    {
        return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) ?? new T() : new T();
    }

    public static void Save<T>(string path, T value)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, ToJson(value));
    }

    public static string ToJson<T>(T value) => JsonSerializer.Serialize(value, Options);

    public static T? FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

    /// <summary>Null when the file is absent, so the views show nothing in its place.</summary>
    public static Bitmap? LoadBitmap(string path) => File.Exists(path) ? new Bitmap(path) : null;

    /// <summary>DataFiles/Sprites/&lt;species&gt;.png, or null.</summary>
    public static Bitmap? Sprite(string species) => LoadBitmap(Path.Combine(DataFilesFolder, "Sprites", species + ".png"));

    private static Uri ServerUri(string variable, string fallback)
    {
        string url = Environment.GetEnvironmentVariable(variable) is { Length: > 0 } set ? set : fallback;
        return new Uri(url.EndsWith('/') ? url : url + "/");
    }
}
