/*
 * Avalonia window that gives itself a new IvCalculatorViewModel as data context and closes from a
 * click handler.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class IvCalculatorWindow : Window
{
    public IvCalculatorWindow()
    {
        InitializeComponent();
        // Each window instance gets its own view model, so state isn't shared between open
        // windows.
        DataContext = new IvCalculatorViewModel();
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
