/*
 * Gives the window a new admin console view model and disposes it once the window closes.
 */
using Avalonia.Controls;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class AdminConsoleWindow : Window
{
    public AdminConsoleWindow()
    {
        InitializeComponent();
        var vm = new AdminConsoleViewModel();
        DataContext = vm;
        Closed += (_, _) => vm.Dispose();
    }
}
