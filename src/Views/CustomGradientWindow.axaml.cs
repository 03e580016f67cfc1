/*
 * Dialog window that closes with result true when its view model raises Applied, and with false
 * when cancel is clicked.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class CustomGradientWindow : Window
{
    public CustomGradientWindow()
    {
        InitializeComponent();

        // Hooks Applied whenever a CustomGradientViewModel is assigned as DataContext.
        DataContextChanged += (_, _) =>
        {
            if (DataContext is CustomGradientViewModel vm)
                vm.Applied += () => Close(true);
        };
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e) => Close(false);
}
