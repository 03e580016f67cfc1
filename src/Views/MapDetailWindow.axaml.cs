/*
 * Avalonia window showing one map's details, bound to a view model built from the map name, with a
 * button that closes it.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class MapDetailWindow : Window
{
    public MapDetailWindow()
        {
            InitializeComponent();
        }

    /// <summary>
    /// Chaining to the parameterless constructor loads the XAML before the view model is attached.
    /// </summary>
    public MapDetailWindow(string mapName) : this()
    {
        DataContext = new MapDetailViewModel(mapName);
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e) => Close();
    }
