using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class PvpOpponentDetailWindow : Window
{
    public PvpOpponentDetailWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Chains to this() so the XAML loads before the view model is attached.
    /// </summary>
    public PvpOpponentDetailWindow(string opponentName) : this()
    {
        DataContext = new PvpOpponentDetailViewModel(opponentName);
    }

    /// <summary>
    /// Clicking a battle row shows the result and printed log that were captured
    /// during that battle - including wins/losses recorded before the change that
    /// added battle-log capture, which simply carry none.
    /// </summary>
    private void BattleRow_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // The clicked Border's DataContext is its PvpBattleRow from the item template. Without a
        // view model, as after the parameterless constructor, the click does nothing.
        if (sender is Control { DataContext: PvpBattleRow row } &&
            DataContext is PvpOpponentDetailViewModel viewModel)
        {
            viewModel.SelectBattleCommand.Execute(row);
        }
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
