// Stand-in for the Extended WPF Toolkit's IntegerUpDown (Xceed.Wpf.Toolkit): a text box that holds an
// integer Value between Minimum and Maximum; the text is parsed and formatted through overridable
// methods, and the Up and Down keys step the value by Increment.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).SyncTextFromValue()));
        /// <summary>
        /// Minimum and Maximum default to null here, which means no bound, where the toolkit's
        /// IntegerUpDown defaults them to int.MinValue and int.MaxValue.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(null));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(null));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(nameof(Increment), typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(1));

        private bool _syncing;

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int? Minimum
        {
            get => (int?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int? Maximum
        {
            get => (int?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public int? Increment
        {
            get => (int?)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        /// <summary>
        /// The text shown for the value 0.
        /// </summary>
        protected virtual string ZeroText => "0";

        protected virtual int? ConvertTextToValue(string text)
        {
            return int.TryParse(text, out var value) ? value : (int?)null;
        }

        protected virtual string ConvertValueToText()
        {
            return Value?.ToString() ?? string.Empty;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_syncing)
                return;
            _syncing = true;
            Value = ConvertTextToValue(Text);
            _syncing = false;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            SyncTextFromValue();
        }

        /// <summary>
        /// Only the Up and Down keys step the value, since this stub has no spinner buttons and no
        /// mouse-wheel stepping like the toolkit's control.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key != Key.Up && e.Key != Key.Down)
                return;
            var value = (Value ?? 0) + (e.Key == Key.Up ? 1 : -1) * (Increment ?? 1);
            if (Maximum != null && value > Maximum) value = Maximum.Value;
            if (Minimum != null && value < Minimum) value = Minimum.Value;
            Value = value;
            e.Handled = true;
        }

        private void SyncTextFromValue()
        {
            if (_syncing)
                return;
            _syncing = true;
            Text = Value == 0 ? ZeroText : ConvertValueToText();
            _syncing = false;
        }
    }
}
