/*
 * Attached TabItemBrush property that defaults to Brushes.Gray. The typed accessors restrict code
 * and XAML use to TabItem, although the registration itself accepts any DependencyObject.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Gui.UpdateableResource.Dependencies;

public class TabItemDependency
{
    public static readonly DependencyProperty TabItemBrushProperty =
        DependencyProperty.RegisterAttached("TabItemBrush", typeof(Brush), typeof(TabItemDependency),
        new PropertyMetadata(Brushes.Gray));

    public static void SetTabItemBrush(TabItem element, Brush value) => element.SetValue(TabItemBrushProperty, value);
    public static Brush GetTabItemBrush(TabItem element) => (Brush)element.GetValue(TabItemBrushProperty);
}
