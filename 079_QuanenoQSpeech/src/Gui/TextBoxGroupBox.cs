/*
 * Builds a GroupBox whose content is a TextBox created in the constructor and tied to the box's
 * Text and Multi dependency properties through ancestor bindings. Setting Text or Multi on the box
 * updates the inner TextBox, and typing in the TextBox flows back to Text. The bindings find the
 * box by walking up from the TextBox, so they resolve once the TextBox sits inside the box's tree.
 */
namespace Quaneno.QSpeech.Gui
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Quaneno.QSpeech.Core;

    /// <summary>
    /// Group box whose content is one TextBox, built in code and bound back to this box's Text and
    /// Multi properties.
    /// </summary>
    internal class TextBoxGroupBox : GroupBox
    {
        /// <summary>
        /// Text defaults to an empty string, so a new box never reports null until something
        /// assigns null.
        /// </summary>
        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBoxGroupBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Multi defaults to false, so a new box is a single-line editor in which Enter adds no
        /// newline.
        /// </summary>
        public static DependencyProperty MultiProperty =
            DependencyProperty.Register("Multi", typeof(bool), typeof(TextBoxGroupBox), new PropertyMetadata(false));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool Multi
        {
            get { return (bool)GetValue(MultiProperty); }
            set { SetValue(MultiProperty, value); }
        }

        public TextBoxGroupBox()
        {
            BorderBrush = Settings.BorderBrushBrush;
            FontFamily = Settings.FontFamily;

            var textBox = new TextBox
            {
                Foreground = Settings.ElementFontBrush,
                FontFamily = Settings.FontFamily,
                FontSize = Settings.InformationFontSize,
            };
            // Multi drives Enter-key newlines and both scroll bars; TwoWay on Text so typing in
            // the TextBox writes back to Text (the client name check of the build reads that
            // binding).
            textBox.SetBinding(TextBox.AcceptsReturnProperty, new Binding
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(TextBoxGroupBox) },
                Path = new PropertyPath("Multi"),
                Mode = BindingMode.OneWay
            });
            // By default a TextBox.Text binding updates its source on lost focus, so Text changes
            // when the TextBox loses focus, not on each keystroke.
            textBox.SetBinding(TextBox.TextProperty, new Binding
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(TextBoxGroupBox) },
                Path = new PropertyPath("Text"),
                Mode = BindingMode.TwoWay
            });
            textBox.SetBinding(TextBox.VerticalScrollBarVisibilityProperty, new Binding
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(TextBoxGroupBox) },
                Path = new PropertyPath("Multi"),
                Mode = BindingMode.OneWay,
                Converter = new BooleanToScrollBarVisibilityConverter()
            });
            textBox.SetBinding(TextBox.HorizontalScrollBarVisibilityProperty, new Binding
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(TextBoxGroupBox) },
                Path = new PropertyPath("Multi"),
                Mode = BindingMode.OneWay,
                Converter = new BooleanToScrollBarVisibilityConverter()
            });

            SetValue(ContentProperty, textBox);
            // Padding is 24 on the left and right and 18 at the top and bottom, in
            // device-independent units.
            SetValue(PaddingProperty, new Thickness(24, 18, 24, 18));
        }
    }
}
