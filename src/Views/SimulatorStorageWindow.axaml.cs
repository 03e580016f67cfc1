using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class SimulatorStorageWindow : Window
{
    private bool confirmWired;

    public SimulatorStorageWindow()
    {
        InitializeComponent();
        // The VM is assigned by the opener after construction, so the Done close request
        // can only be subscribed once DataContext is available.
        DataContextChanged += (_, _) =>
        {
            if (!confirmWired && DataContext is SimulatorStorageViewModel vm)
            {
                // Only the first view model is ever wired, so later DataContext changes add no
                // second Confirmed handler.
                confirmWired = true;
                vm.Confirmed += () => Close(true);
            }
        };
    }

    /// <summary>
    /// Done and Confirmed both close with the result true.
    /// </summary>
    private void Done_Click(object? sender, RoutedEventArgs e) => Close(true);
}
