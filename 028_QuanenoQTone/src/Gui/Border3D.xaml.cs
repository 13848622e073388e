/*
 * Code-behind for a user control that registers three dependency properties for callers and markup
 * to set: a horizontal text alignment that defaults to Center, a Windows Forms border style that
 * defaults to None, and a string value that defaults to empty. The constructor loads the XAML,
 * then sets the foreground from the title font brush in Settings and stretches the content
 * horizontally.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QTone.Gui
{
    public partial class Border3D
    {
        public static DependencyProperty HorizontalTextAlignmentProperty = DependencyProperty.Register(
            nameof(HorizontalTextAlignment),
            typeof(HorizontalAlignment), typeof(Border3D),
            new PropertyMetadata(HorizontalAlignment.Center));

        /// <summary>
        /// The type is the Windows Forms BorderStyle enum, not a WPF type, so this WPF control
        /// depends on System.Windows.Forms.
        /// </summary>
        public static DependencyProperty BorderStyleProperty =
            DependencyProperty.Register(nameof(BorderStyle), typeof(System.Windows.Forms.BorderStyle),
                typeof(Border3D), new PropertyMetadata(System.Windows.Forms.BorderStyle.None));

        public static DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value),
            typeof(string), typeof(Border3D), new PropertyMetadata(string.Empty));

        public Border3D()
        {
            InitializeComponent();
            // These are set after InitializeComponent as local values, so they take precedence
            // over values a style supplies for Foreground and HorizontalContentAlignment.
            Foreground = (Brush)Settings.TitleFontBrush;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }

        public HorizontalAlignment HorizontalTextAlignment
        {
            get => (HorizontalAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }
        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get => (System.Windows.Forms.BorderStyle)GetValue(BorderStyleProperty);
            set => SetValue(BorderStyleProperty, value);
        }
        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
