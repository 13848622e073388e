using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// A tab with an icon and a text, which bindings set; the Source binding's converter parameter
    /// names the menu item the tab stands for.
    /// </summary>
    public class SpecialTabItem : TabItem
    {
        public static DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(SpecialTabItem), new PropertyMetadata(null));

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SpecialTabItem), new PropertyMetadata(null));

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
