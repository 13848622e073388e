using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// A group box of radio buttons, one per entry of Items, built again by the derived box
    /// whenever a property changes; Index holds the chosen entry's key.
    /// </summary>
    public abstract class RadioGroupBox : NormalGroupBox
    {
        public static DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(System.Enum), typeof(RadioGroupBox));
        public static DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(object), typeof(RadioGroupBox), new PropertyMetadata(new Dictionary<System.Enum, object>(), AnyChanged));
        public static DependencyProperty VerticalProperty = DependencyProperty.Register("Vertical", typeof(bool), typeof(RadioGroupBox), new PropertyMetadata(false, AnyChanged));
        public static DependencyProperty TextsProperty = DependencyProperty.Register("Texts", typeof(List<object>), typeof(RadioGroupBox), new PropertyMetadata(new List<object>(), AnyChanged));
        public static DependencyProperty KeepProperty = DependencyProperty.Register("Keep", typeof(double), typeof(RadioGroupBox), new PropertyMetadata(0.0, AnyChanged));

        /// <summary>
        /// Set while an arrow key is down: focus moved by an arrow key checks the button it lands
        /// on, focus moved by Tab or the mouse does not.
        /// </summary>
        private static bool isKeyDown;

        protected RadioGroupBox()
        {
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Cycle);
            IsKeyboardFocusWithinChanged += RadioGroupBoxIsKeyboardFocusWithinChanged;
        }

        /// <summary>
        /// On entering the group, focus goes to the checked button, so the keyboard lands on the
        /// current choice.
        /// </summary>
        protected virtual void RadioGroupBoxIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue || !(Content is Grid grid))
                return;
            grid.Children.OfType<RadioButton>().FirstOrDefault(radioButton => radioButton.IsChecked == true)?.Focus();
        }

        protected static void AnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioGroupBox = (RadioGroupBox)d;
            radioGroupBox.OnAnyParameterChanged(radioGroupBox.GetConfig(d, e));
        }

        /// <summary>
        /// The property that changed takes its value from the event arguments, the others from the
        /// object.
        /// </summary>
        protected virtual Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            return new Config(dependencyObject)
            {
                Items = e.Property != null && e.Property == ItemsProperty ? (IDictionary)e.NewValue : (IDictionary)dependencyObject.GetValue(ItemsProperty),
                Vertical = e.Property != null && e.Property == VerticalProperty ? (bool)e.NewValue : (bool)dependencyObject.GetValue(VerticalProperty),
                Texts = e.Property != null && e.Property == TextsProperty ? (List<object>)e.NewValue : (List<object>)dependencyObject.GetValue(TextsProperty),
                Keep = e.Property != null && e.Property == KeepProperty ? (double)e.NewValue : (double)dependencyObject.GetValue(KeepProperty)
            };
        }

        /// <summary>
        /// Lays the buttons out for the new configuration.
        /// </summary>
        protected abstract void OnAnyParameterChanged(Config config);

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            isKeyDown = e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right;
        }

        internal static void RadioButtonChecked(object sender, RoutedEventArgs e)
        {
            (sender as RadioButton)?.Focus();
        }

        internal static void RadioButtonGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus.IsKeyboardFocused && isKeyDown && sender is RadioButton radioButton)
                radioButton.IsChecked = true;
        }

        public System.Enum Index
        {
            get => (System.Enum)GetValue(IndexProperty);
            set => SetValue(IndexProperty, value);
        }

        public object Items
        {
            get => GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public bool Vertical
        {
            get => (bool)GetValue(VerticalProperty);
            set => SetValue(VerticalProperty, value);
        }

        public List<object> Texts
        {
            get => (List<object>)GetValue(TextsProperty);
            set => SetValue(TextsProperty, value);
        }

        public double Keep
        {
            get => (double)GetValue(KeepProperty);
            set => SetValue(KeepProperty, value);
        }

        protected class Config
        {
            internal Config(DependencyObject dependencyObject)
            {
                DependencyObject = dependencyObject;
            }

            internal DependencyObject DependencyObject { get; }

            internal IDictionary Items { get; set; }

            internal bool Vertical { get; set; }

            internal List<object> Texts { get; set; }

            internal double Keep { get; set; }

            internal int ColumnCount { get; set; }
        }
    }
}
