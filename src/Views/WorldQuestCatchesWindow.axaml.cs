using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using SelvaTor.Services;

namespace SelvaTor.Views;

/// <summary>
/// The full list of the session's World Quest catches. Not its own model: it renders the catch rows of the
/// World Quest view model it is given, and closes when World Quest Mode ends.
/// </summary>
public partial class WorldQuestCatchesWindow : Window {
  public WorldQuestCatchesWindow() {
    InitializeComponent();
    WorldQuestMode.ActiveChanged += OnModeChanged;
  }

  /// <summary>
  /// Only the mode ending closes the window; activation changes nothing.
  /// </summary>
  private void OnModeChanged() {
    if (!WorldQuestMode.IsActive) Close();
  }

  protected override void OnClosed(EventArgs e) {
    // The event is static, so without unsubscribing the closed window stays referenced and keeps
    // receiving mode changes.
    WorldQuestMode.ActiveChanged -= OnModeChanged;
    base.OnClosed(e);
  }

  private void CloseButton_Click(object? sender, RoutedEventArgs e) => Close();
}
