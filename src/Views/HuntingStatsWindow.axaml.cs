/*
 * Builds the hunting stats window and binds it to a new view model.
 */
using Avalonia.Controls;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class HuntingStatsWindow : Window
{
    public HuntingStatsWindow()
    {
        InitializeComponent();
        // Each window gets its own view model instance, set after the markup loads.
        DataContext = new HuntingStatsViewModel();
    }
}
