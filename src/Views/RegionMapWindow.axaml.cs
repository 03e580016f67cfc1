using System.Linq;
using SelvaTor.Models;
using SelvaTor.Services;
using SelvaTor.ViewModels;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;

namespace SelvaTor.Views;

public partial class RegionMapWindow : Window
{
    public RegionMapWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Loads a region using its Maps folder name (e.g. "Hoenn" or "Hisui").
    /// </summary>
    public void LoadRegion(string regionFolder, string title)
    {
        Title = title;

        // Each call builds a fresh view model, replacing any earlier region's state.
        var vm = new RegionMapViewModel();
        vm.Load(regionFolder);
        DataContext = vm;
    }

    /// <summary>
    /// The route buttons are generated dynamically. Use Click + sender to pick up
    /// the current RouteButtonItem from the originating button.
    /// </summary>
    private void RouteButton_Click(object? sender, RoutedEventArgs e)
    {
        // Each generated button inherits its RouteButtonItem as DataContext, and clicks do nothing
        // until LoadRegion has set the window's view model.
        if (sender is Control c && c.DataContext is RouteButtonItem item &&
            DataContext is RegionMapViewModel vm)
        {
            vm.SelectRouteCommand.Execute(item);
        }
    }
}
