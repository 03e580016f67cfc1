/*
 * Avalonia window that binds to its own announcements view model and closes itself from its
 * close-button handler.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class AnnouncementsWindow : Window
{
    public AnnouncementsWindow()
    {
        InitializeComponent();
        // Each window creates a separate view model instance.
        DataContext = new AnnouncementsViewModel();
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e) => Close();
}
