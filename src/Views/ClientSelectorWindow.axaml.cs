/*
 * Hooks a ClientSelectorViewModel data context up so that confirming closes this window with
 * result true, and confirmation prompts open as dialogs.
 */
using Avalonia.Controls;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class ClientSelectorWindow : Window
{
    public ClientSelectorWindow()
    {
        InitializeComponent();
        DataContextChanged += (_, _) =>
        {
            if (DataContext is ClientSelectorViewModel vm)
            {
                vm.Confirmed += () => Close(true);
                // Each prompt opens owned by this window, titled "Confirm".
                vm.ConfirmAsync = message => ConfirmDialogWindow.ShowAsync(this, message, "Confirm");
            }
        };
    }
}
