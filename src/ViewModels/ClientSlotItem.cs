using CommunityToolkit.Mvvm.ComponentModel;

namespace SelvaTor.ViewModels;

/// <summary>One of the four clients in the selector; DisplayName is its optional saved name.</summary>
public sealed partial class ClientSlotItem : ObservableObject
{
    public ClientSlotItem(int number, string displayName, bool isSelected, string hint)
    {
        Number = number;
        this.displayName = displayName;
        this.isSelected = isSelected;
        Hint = hint;
    }

    public int Number { get; }
    public string Label => $"Client {Number}";
    public string Hint { get; }
    public bool HasHint => Hint.Length > 0;

    /// <summary>The saved name, else the label.</summary>
    public string Name => string.IsNullOrWhiteSpace(DisplayName) ? Label : DisplayName.Trim();

    [ObservableProperty] private string displayName;
    [ObservableProperty] private bool isSelected;
}
