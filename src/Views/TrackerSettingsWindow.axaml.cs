/*
 * Avalonia code-behind for the tracker settings window: it loads its markup, binds a new
 * TrackerSettingsViewModel, and closes itself through a click handler.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views
{
    public partial class TrackerSettingsWindow : Window
    {
        public TrackerSettingsWindow()
        {
            InitializeComponent();
            DataContext = new TrackerSettingsViewModel();
        }

        private void CloseButton_Click(object? sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
