using Avalonia.Controls;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class BossListWindow : Window
{
    /// <summary>
    /// filter is optional - when given, the window opens already narrowed to it.
    /// </summary>
    public BossListWindow() : this(string.Empty)
    {
    }

    public BossListWindow(string filter)
    {
        InitializeComponent();
        var vm = new BossListViewModel();
        DataContext = vm;
        // A whitespace-only filter counts as none, so the window opens with the full list.
        if (!string.IsNullOrWhiteSpace(filter))
        {
            vm.SearchText = filter;
        }

        // Every request opens a fresh detail window; none is reused.
        vm.OpenRequested += (bossId, difficulty) =>
        {
            var detail = new BossDetailWindow();
            detail.LoadBoss(bossId, difficulty);
            detail.Show();
        };
    }
}
