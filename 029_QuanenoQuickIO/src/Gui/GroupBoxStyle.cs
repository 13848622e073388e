/*
 * Builds a WPF style that gives every GroupBox it is applied to a custom look in place of its
 * default template, with a 5-unit negative margin. The template is a grid with three rows: the
 * content in the top row, then two 1-pixel lines in gray and light gray along the bottom. The row
 * definitions are added only when the grid has loaded, by AddRows. The header template shows a
 * blue TextBlock whose text is bound to the templated parent's Content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
///     The style of the group box controls in the Quick IO.
/// </summary>
public class GroupBoxStyle : Style
{
    /// <summary>
    ///     Creates a new <see cref="GroupBoxStyle" /> object.
    /// </summary>
    public GroupBoxStyle()
    {
        TargetType = typeof(GroupBox);

        // A negative margin lets the box extend 5 units past the space it is given on each side.
        Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(-5)));

        var template = new ControlTemplate(typeof(GroupBox))
        {
            VisualTree = ExternalGridFrameworkElementFactory
        };

        Setters.Add(new Setter(Control.TemplateProperty, template));

        var header = new DataTemplate
        {
            VisualTree = ExternalTextBlockFrameworkElementFactory
        };

        Setters.Add(new Setter(HeaderedContentControl.HeaderTemplateProperty, header));
    }

    /// <summary>
    /// Each read of this property builds a new factory tree: the outer grid, two line grids and the
    /// content presenter.
    /// </summary>
    private FrameworkElementFactory ExternalGridFrameworkElementFactory
    {
        get
        {
            var factory = new FrameworkElementFactory(typeof(Grid));

            // The rows are added to the Grid when it is loaded.
            factory.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(AddRows));

            // Rows 1 and 2 are the two 1-pixel lines that AddRows creates.
            factory.AppendChild(GetInternalGridFrameworkElementFactory("#FF777777", 1));
            factory.AppendChild(GetInternalGridFrameworkElementFactory("#FFF3F3F3", 2));
            factory.AppendChild(GetContentPresenterFrameworkElementFactory);

            return factory;
        }
    }

    /// <summary>
    /// Runs on every Loaded event. Loaded can fire again when the grid re-enters the visual tree,
    /// so the Count check stops it adding rows twice. Without that check, a second load would leave
    /// six rows instead of three. The star row takes all the height the two 1-pixel rows leave, for
    /// example 98 of 100.
    /// </summary>
    private static void AddRows(object sender, RoutedEventArgs e)
    {
        var grid = sender as Grid;
        if (grid == null || grid.RowDefinitions.Count > 0) { return; }
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Pixel) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Pixel) });
    }

    private FrameworkElementFactory GetInternalGridFrameworkElementFactory(string color, int row)
    {
        var fef = new FrameworkElementFactory(typeof(Grid));

        fef.SetValue(Grid.RowProperty, row);
        // The color string is turned into a brush through GuiFactory.StringToColor.
        fef.SetValue(Panel.BackgroundProperty,
            new SolidColorBrush(GuiFactory.StringToColor(color)));

        return fef;
    }

    private FrameworkElementFactory GetContentPresenterFrameworkElementFactory
    {
        get
        {
            var factory = new FrameworkElementFactory(typeof(ContentPresenter));

            // Shows the GroupBox's Content in row 0, with a margin of 10 around it.
            factory.SetBinding(ContentPresenter.ContentProperty, new Binding
            {
                Path = new PropertyPath("Content"),
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
            });

            factory.SetValue(Grid.RowProperty, 0);
            factory.SetValue(FrameworkElement.MarginProperty, new Thickness(10));

            return factory;
        }
    }

    private FrameworkElementFactory ExternalTextBlockFrameworkElementFactory
    {
        get
        {
            var factory = new FrameworkElementFactory(typeof(TextBlock));
            factory.SetValue(TextBlock.ForegroundProperty, Brushes.Blue);
            factory.SetBinding(TextBlock.TextProperty, new Binding
            {
                Path = new PropertyPath("Content"),
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
            });
            return factory;
        }
    }
}
