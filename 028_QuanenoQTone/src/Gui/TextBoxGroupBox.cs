/*
 * A group box whose only content is a TextBox built in code. Every binding on the box reaches back
 * to the nearest enclosing TextBoxGroupBox. Text is bound two-way to the box's text. Multi drives
 * AcceptsReturn and, through a converter, both scroll-bar visibilities. The padding comes from the
 * virtual BorderPadding.
 */
namespace Quaneno.QTone.Gui
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Quaneno.QTone.Core;
    
    internal class TextBoxGroupBox : NormalGroupBox
    {
        public override Thickness BorderPadding
        {
            // Each read returns a new Thickness of 24 on the left and right and 18 on the top and
            // bottom.
            get { return new Thickness(24, 18, 24, 18); }
        }
       
        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBoxGroupBox), new PropertyMetadata(string.Empty));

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
            Initialize();
        }

        private void Initialize()
        {
            var textBox = new TextBox
            {
                Foreground = Settings.ElementFontBrush,
                FontFamily = Settings.FontFamily,
                FontSize = 13,
            };

            // With AncestorType set, the RelativeSource searches upward for the nearest
            // TextBoxGroupBox. This resolves once the box becomes this control's content below.
            textBox.SetBinding(TextBox.AcceptsReturnProperty, new Binding
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(TextBoxGroupBox) },
                Path = new PropertyPath("Multi"),
                Mode = BindingMode.OneWay
            });

            // TwoWay, so edits in the box are written back to Text, and Text set from outside
            // shows in the box.
            textBox.SetBinding(TextBox.TextProperty, new Binding
            {
                RelativeSource = new RelativeSource { AncestorType = typeof(TextBoxGroupBox) },
                Path = new PropertyPath("Text"),
                Mode = BindingMode.TwoWay
            });

            // Both scroll bars take their visibility from the same Multi flag.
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
            // Padding is read through the virtual property, so an override in a subclass decides
            // the inset.
            SetValue(PaddingProperty, BorderPadding);
        }
    }
}
