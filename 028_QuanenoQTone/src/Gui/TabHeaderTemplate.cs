/*
 * Defines a tab header data template in code: a Grid with a minimum width of 80 holds one
 * ContentControl that shows the header content with fixed font, colour and margins. The
 * constructor assigns the factory tree built by the grid property as the template's visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// <see cref="TabItem.Header"/>的模板
    /// </summary>
    class TabHeaderTemplate : DataTemplate
    {
        /// <summary>
        /// 初始化类型<see cref="TabHeaderTemplate"/> 的新实例
        /// </summary>
        public TabHeaderTemplate()
        {
            VisualTree = GetGridFrameworkElementFactory;
        }
        FrameworkElementFactory GetGridFrameworkElementFactory
        {
            get
            {                
                var grid = new FrameworkElementFactory(typeof(Grid));
                // The 80-pixel minimum keeps short headers from shrinking below a common width.
                grid.SetValue(FrameworkElement.MinWidthProperty, 80.0);
                grid.AppendChild(GetImageTextStackPanelFrameworkElementFactory);
                return grid;
            }
        }

        FrameworkElementFactory GetImageTextStackPanelFrameworkElementFactory
        {
            get
            {
                // Creates a ContentControl centred horizontally, with 15-pixel side margins and
                // 3-pixel top and bottom margins.
                var contentPresenterFactory = new FrameworkElementFactory(typeof(ContentControl));
                contentPresenterFactory.SetValue(ContentControl.ContentProperty, new TemplateBindingExtension(ContentControl.ContentProperty));
                contentPresenterFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                // Size 12, bold and black are fixed here; only the font family comes from the
                // shared Settings.
                contentPresenterFactory.SetValue(Control.FontFamilyProperty, Settings.FontFamily);
                contentPresenterFactory.SetValue(Control.FontSizeProperty, 12.0);
                contentPresenterFactory.SetValue(Control.ForegroundProperty, Brushes.Black);
                contentPresenterFactory.SetValue(Control.FontWeightProperty, FontWeights.Bold);
                contentPresenterFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(15,3,15,3));
                return contentPresenterFactory;
            }
        }
    }
}
