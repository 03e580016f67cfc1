using System.Net;
using System.Net.Sockets;
using Avalonia;
using Avalonia.Headless;
using SelvaTor;
using SelvaTor.Services;

[assembly: AvaloniaTestApplication(typeof(SelvaTor.Tests.TestSetup))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaTor.Tests;

/// <summary>The headless application, a fresh data folder per test and a local file server.</summary>
public static class TestSetup
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    /// <summary>Points SELVATOR_DATA at a new empty folder and returns it.</summary>
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "selvator-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("SELVATOR_DATA", folder);
        return folder;
    }

    /// <summary>Writes a file under the data folder, e.g. "Client1/stats.json".</summary>
    public static void Write(string relativePath, string text)
    {
        string path = Path.Combine(DataStore.DataFolder, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, text);
    }

    /// <summary>A base URL on this machine where nothing listens.</summary>
    public static string UnusedUrl() => $"http://127.0.0.1:{FreePort()}/";

    /// <summary>Serves each path's text on 127.0.0.1 until disposed; the base URL is set in <paramref name="variable"/>.</summary>
    public static IDisposable Serve(string variable, Dictionary<string, string> pages)
    {
        string url = $"http://127.0.0.1:{FreePort()}/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Environment.SetEnvironmentVariable(variable, url);
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                string key = context.Request.Url!.PathAndQuery.TrimStart('/');
                context.Response.StatusCode = pages.TryGetValue(key, out string? body) ? 200 : 404;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body ?? string.Empty);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        });
        return listener;
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
