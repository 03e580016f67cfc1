using Avalonia.Controls;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class BossDetailWindow : Window
{
    public BossDetailWindow()
    {
        InitializeComponent();
    }

    public void LoadBoss(string bossId, BossDifficulty difficulty)
    {
        var vm = new BossDetailViewModel();
        // Load runs before DataContext is set, so bindings first attach to an already-loaded view
        // model.
        vm.Load(bossId, difficulty);
        DataContext = vm;
        // Re-check cooldowns whenever the window comes back into focus
        Activated += (_, _) => vm.RefreshCooldown();
    }
}
