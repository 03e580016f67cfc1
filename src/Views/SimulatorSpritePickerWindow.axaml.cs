/*
 * Code-behind for a modal picker window that returns true when its view model raises Confirmed and
 * false on cancel.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

/// <summary>Modal picker for simulator sprite variants.</summary>
public partial class SimulatorSpritePickerWindow : Window
{
    private bool confirmWired;

    public SimulatorSpritePickerWindow()
    {
        InitializeComponent();
        DataContextChanged += (_, _) =>
        {
            // Hooks only the first matching view model; later DataContext changes add no handler.
            if (!confirmWired && DataContext is SimulatorSpritePickerViewModel vm)
            {
                confirmWired = true;
                vm.Confirmed += () => Close(true);
            }
        };
    }

    private void Cancel_Click(object? sender, RoutedEventArgs e) => Close(false);
}
