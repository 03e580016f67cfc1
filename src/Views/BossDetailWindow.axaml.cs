/*
 * Builds the boss detail window and loads the view model behind it. The constructor gives TeamList
 * and RewardsList their panels and item templates, which the nested static helper class creates in
 * code. Each template builds plain controls whose bindings resolve against the item they display.
 * LoadBoss loads a view model, makes it the DataContext, then refreshes cooldowns each time the
 * window is activated.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using SelvaTor.Converters;
using SelvaTor.ViewModels;

namespace SelvaTor.Views;

public partial class BossDetailWindow : Window
{
    public BossDetailWindow()
    {
        InitializeComponent();
        // InitializeComponent must run first because it assigns the named TeamList and RewardsList
        // controls from the markup.
        TeamList.ItemsPanel = new FuncTemplate<Panel?>(TemplateBuilders.BuildWrapPanel);
        // Both lambdas ignore their arguments because the controls bind by path against whatever
        // row becomes their data context.
        TeamList.ItemTemplate = new FuncDataTemplate<BossTeamRow>((_, _) => TemplateBuilders.BuildTeamMember());
        RewardsList.ItemTemplate = new FuncDataTemplate<BossRewardRow>((_, _) => TemplateBuilders.BuildTypedEntry());
    }

    public void LoadBoss(string bossId, BossDifficulty difficulty)
    {
        var vm = new BossDetailViewModel();
        // Load runs before DataContext is set, so the first binding pass already sees the loaded
        // boss.
        vm.Load(bossId, difficulty);
        DataContext = vm;
        // Re-check cooldowns whenever the window comes back into focus
        Activated += (_, _) => vm.RefreshCooldown();
    }

    private static class TemplateBuilders
    {
        public static Control BuildTypedEntry()
        {
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("44,*")
            };

            var icon = new Image
            {
                Width = 36,
                Height = 36,
                Stretch = Stretch.Uniform,
                VerticalAlignment = VerticalAlignment.Top
            };
            Grid.SetColumn(icon, 0);
            icon.Bind(Image.SourceProperty, new Binding("Type") { Converter = TypeIconConverter.Instance });
            // When HasType is false the icon hides, but its 44-pixel column still keeps entries
            // aligned.
            icon.Bind(Visual.IsVisibleProperty, new Binding("HasType"));
            icon.Bind(ToolTip.TipProperty, new Binding("Type"));
            grid.Children.Add(icon);

            var details = new StackPanel { Spacing = 1 };
            Grid.SetColumn(details, 1);
            grid.Children.Add(details);

            var name = new TextBlock { FontWeight = FontWeight.Bold };
            name.Bind(TextBlock.TextProperty, new Binding("Name"));
            // A resource observable keeps the text brush in step with ThemeTextBrush if that
            // resource changes later, unlike a one-time lookup.
            name.Bind(TextBlock.ForegroundProperty, name.GetResourceObservable("ThemeTextBrush"));
            details.Children.Add(name);

            var description = new TextBlock
            {
                FontSize = 12,
                Opacity = 0.85,
                TextWrapping = TextWrapping.Wrap
            };
            description.Bind(TextBlock.TextProperty, new Binding("Description"));
            // Hidden descriptions take no room in the StackPanel, so an entry then shows only its
            // name.
            description.Bind(Visual.IsVisibleProperty, new Binding("HasDescription"));
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("ThemeTextBrush"));
            details.Children.Add(description);

            return grid;
        }

        public static Panel BuildWrapPanel()
        {
            return new WrapPanel();
        }

        public static Control BuildTeamMember()
        {
            var panel = new StackPanel
            {
                Margin = new Thickness(3),
                Width = 64
            };

            var sprite = new Image
            {
                Width = 48,
                Height = 48,
                Stretch = Stretch.Uniform
            };
            sprite.Bind(Image.SourceProperty, new Binding("Sprite"));
            panel.Children.Add(sprite);

            var name = new TextBlock
            {
                FontSize = 10,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            name.Bind(TextBlock.TextProperty, new Binding("Name"));
            name.Bind(TextBlock.ForegroundProperty, name.GetResourceObservable("ThemeTextBrush"));
            panel.Children.Add(name);

            // This nested list shows each row's Types as small icons in a centred horizontal
            // strip.
            var types = new ItemsControl
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                ItemsPanel = new FuncTemplate<Panel?>(BuildTypeIconPanel),
                ItemTemplate = new FuncDataTemplate<string>((_, _) => BuildTypeIcon())
            };
            types.Bind(ItemsControl.ItemsSourceProperty, new Binding("Types"));
            panel.Children.Add(types);

            return panel;
        }

        public static Panel BuildTypeIconPanel()
        {
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 2,
                HorizontalAlignment = HorizontalAlignment.Center
            };
        }

        public static Control BuildTypeIcon()
        {
            var icon = new Image
            {
                Width = 20,
                Height = 20,
                Stretch = Stretch.Uniform
            };
            // A binding with no path takes the whole item, here the type string itself, and passes
            // it to the converter.
            icon.Bind(Image.SourceProperty, new Binding { Converter = TypeIconConverter.Instance });
            return icon;
        }
    }
}
