/*
 * Sets up the Avalonia application. Once the framework is ready, it reads the active client's
 * appearance.json and, when that lists two or more colors, replaces the ThemeBackgroundBrush
 * resource with a gradient built from them. It then makes the window built by StartWindow the main
 * window.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using SelvaTor.Models;
using SelvaTor.Services;
using SelvaTor.ViewModels;

namespace SelvaTor;

public partial class App : Application
{
    /// <summary>The window the start asked for; the program closes when it closes.</summary>
    public static Func<Window>? StartWindow { get; set; }

    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        Appearance appearance = DataStore.Load<Appearance>(DataStore.ClientFile("appearance.json"));
        if (appearance.Colors.Count >= 2)
        {
            Resources["ThemeBackgroundBrush"] = CustomGradientViewModel.BuildBrush(appearance.Colors.Select(Color.Parse).ToList(), appearance.Direction);
        }
        // When StartWindow is null, or the lifetime is not the classic desktop one, no main window
        // is set here.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop && StartWindow is not null)
        {
            desktop.ShutdownMode = ShutdownMode.OnMainWindowClose;
            desktop.MainWindow = StartWindow();
        }
        base.OnFrameworkInitializationCompleted();
    }
}
