/*
 * A Button whose content is an ImageTextStackPanel. The button's own Source and Text dependency
 * properties are bound into the panel's matching properties, so setting them on the button changes
 * the image and text the panel shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// A button that shows an image followed by a text, laid out by an ImageTextStackPanel.
    /// </summary>
    public class ImageTextButton : Button
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(ImageSource), typeof(ImageTextButton));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(ImageTextButton));

        public ImageTextButton()
        {
            var panel = new ImageTextStackPanel();
            // Setting Source = this makes the binding read the button's own property, whatever the
            // DataContext is.
            panel.SetBinding(ImageTextStackPanel.SourceProperty, new Binding(nameof(Source)) { Source = this });
            panel.SetBinding(ImageTextStackPanel.TextProperty, new Binding(nameof(Text)) { Source = this });
            Content = panel;
        }

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
