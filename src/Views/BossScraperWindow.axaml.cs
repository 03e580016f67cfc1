/*
 * Loads the window's markup, binds it to a new BossScraperViewModel, and closes the window when
 * the button handler runs.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

// Developer tool window - see BossScraperViewModel
public partial class BossScraperWindow : Window
{
    public BossScraperWindow()
    {
        InitializeComponent();
        // Each window gets its own view model instance.
        DataContext = new BossScraperViewModel();
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
