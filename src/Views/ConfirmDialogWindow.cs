using Avalonia.Controls;
using Avalonia.Layout;

namespace SelvaTor.Views;

/// <summary>A small modal question with Yes and No.</summary>
public sealed class ConfirmDialogWindow : Window
{
    private ConfirmDialogWindow(string message, string title)
    {
        Title = title;
        Width = 380;
        SizeToContent = SizeToContent.Height;
        CanResize = false;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        var yes = new Button { Content = "Yes", IsDefault = true };
        var no = new Button { Content = "No", IsCancel = true };
        yes.Click += (_, _) => Close(true);
        no.Click += (_, _) => Close(false);
        Content = new StackPanel
        {
            Margin = new Avalonia.Thickness(16),
            Spacing = 12,
            Children =
            {
                new TextBlock { Text = message, TextWrapping = Avalonia.Media.TextWrapping.Wrap },
                new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right, Children = { yes, no } }
            }
        };
    }

    /// <summary>True only when the user answers Yes.</summary>
    public static async Task<bool> ShowAsync(Window owner, string message, string title)
    {
        bool yes = await new ConfirmDialogWindow(message, title).ShowDialog<bool?>(owner) == true;
        // The dialog's task completes while it is still closing; let it finish before the owner acts.
        await Task.Yield();
        return yes;
    }
}
