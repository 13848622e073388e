/*
 * Builds a Grid of RadioButtons, one per entry of the Items dictionary in enumeration order, in
 * equal star-sized rows when Vertical and columns otherwise. Each button's IsChecked is bound to
 * this control's Index through IDictionaryToBooleanConverter with its entry as parameter. Its
 * label comes from Texts at the same position, or else from the entry value's Text, and its
 * IsEnabled from the value's Enabled. For the keyboard, OnKeyDown records in a static flag whether
 * the last key was an arrow. When a button gains focus while that flag is set, it becomes checked,
 * so arrows select as they move. Focus entering the control jumps to the checked button, and a
 * mouse check moves focus to the clicked button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System;

namespace Quaneno.Quick_IO.Gui
{
    public class RadioUserControl : UserControl
    {
        public static DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(System.Enum), typeof(RadioUserControl));
        public static DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(object), typeof(RadioUserControl), new PropertyMetadata(new Dictionary<System.Enum, object>(), AnyChanged));
        public static DependencyProperty VerticalProperty = DependencyProperty.Register("Vertical", typeof(bool), typeof(RadioUserControl), new PropertyMetadata(false, AnyChanged));
        public static DependencyProperty TextsProperty = DependencyProperty.Register("Texts", typeof(object[]), typeof(RadioUserControl), new PropertyMetadata(new object[0], AnyChanged));
        public static DependencyProperty KeepProperty = DependencyProperty.Register("Keep", typeof(double), typeof(RadioUserControl), new PropertyMetadata(0.0, AnyChanged));
        /// <summary>
        /// Static, so it is shared by every instance and reflects the last key that reached
        /// OnKeyDown of any RadioUserControl.
        /// </summary>
        private static bool isKeyDown;

        public RadioUserControl()
        {
            // Loaded before any property can change, because OnAnyParameterChanged looks up the
            // "RadioButtonType" style in these resources.
            Resources = new ResourceDictionary
            {
                Source = new Uri("/Quaneno.Quick-IO;component/Gui/Style/RadioButtonStyle.xaml", UriKind.Relative)
            };
            IsKeyboardFocusWithinChanged += RadioUserControlIsKeyboardFocusWithinChanged;
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Cycle);
        }

        private void RadioUserControlIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // When keyboard focus enters the control, it moves to whichever button is
                // currently checked. This assumes Content is the Grid built by
                // OnAnyParameterChanged.
                foreach (var checkedButton in from button in ((Grid)Content).Children.OfType<RadioButton>()
                                              select new { obj = button, isChecked = button.IsChecked } into entry
                                              where entry.isChecked.HasValue && entry.isChecked.Value
                                              select entry.obj)
                    checkedButton.Focus();
            }
        }

        protected static void AnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioUserControl = (RadioUserControl)d;
            // Every property with this callback funnels here, and each change discards the old
            // grid and builds a new one.
            radioUserControl.OnAnyParameterChanged(radioUserControl.GetConfig(d, e));
        }

        protected virtual Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The property that just changed is read from e.NewValue and all the others from the
            // object.
            return new Config(dependencyObject)
            {
                Items = e.Property != null && e.Property == ItemsProperty ? (System.Collections.IDictionary)e.NewValue : (System.Collections.IDictionary)dependencyObject.GetValue(ItemsProperty),
                Vertical = e.Property != null && e.Property == VerticalProperty ? (bool)e.NewValue : (bool)dependencyObject.GetValue(VerticalProperty),
                Texts = e.Property != null && e.Property == TextsProperty ? (object[])e.NewValue : (object[])dependencyObject.GetValue(TextsProperty),
                Keep = e.Property != null && e.Property == KeepProperty ? (double)e.NewValue : (double)dependencyObject.GetValue(KeepProperty)
            };
        }

        protected virtual void OnAnyParameterChanged(Config config)
        {
            var grid = new Grid();
            // The top margin is half the font size, so FontSize 12 gives 6.
            grid.SetValue(MarginProperty, new Thickness(0, FontSize / 2, 0, 0));
            var radioButtons = new List<RadioButton>();
            var i = 0;
            // Dictionary enumeration order sets each button's row or column and which Texts
            // element it gets.
            foreach (System.Collections.DictionaryEntry item in config.Items)
            {
                var radioButton = new RadioButton
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontFamily = Settings.FontFamily,
                    Style = (Style)Resources["RadioButtonType"]
                };
                // Example: with Texts = {"A", null} and three items, the first button shows "A",
                // while the second and third bind to the Text of their values.
                if (config.Texts != null && config.Texts.Length > i && config.Texts[i] != null)
                    radioButton.Content = config.Texts[i];
                else
                    radioButton.SetBinding(ContentProperty, new Binding { Source = item.Value, Path = new PropertyPath("Text") });
                i++;
                // FindAncestor walks up to this RadioUserControl. IsChecked binds two-way by
                // default, so checking a button also writes back to Index through the converter.
                radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding
                {
                    RelativeSource = new RelativeSource { AncestorType = typeof(RadioUserControl) },
                    Path = new PropertyPath("Index"),
                    ConverterParameter = item,
                    Converter = new Core.IDictionaryToBooleanConverter()
                });
                radioButton.SetBinding(IsEnabledProperty, new Binding { Source = item.Value, Path = new PropertyPath("Enabled") });
                radioButton.GotKeyboardFocus += RadioButtonGotKeyboardFocus;
                radioButton.Checked += RadioButtonChecked;
                // Star sizing gives every row or column an equal share of the space.
                if (config.Vertical)
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                else
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                radioButtons.Add(radioButton);
            }
            // Margins and positions are set in a second pass, once every button exists, with
            // button j placed in row or column j.
            for (var j = 0; j < radioButtons.Count; j++)
            {
                var radioButton = radioButtons[j];
                if (j > 0)
                    radioButton.SetValue(MarginProperty, config.Vertical ? new Thickness(0, 0, config.Keep, 0) : new Thickness(config.Keep, 0, 0, 0));
                grid.Children.Add(radioButton);
                if (config.Vertical)
                    Grid.SetRow(radioButton, j);
                else
                    Grid.SetColumn(radioButton, j);
            }
            // Replacing Content drops the previous grid together with its buttons and handlers.
            config.DependencyObject.SetValue(ContentProperty, grid);
            // Once items exist, Tab enters the group a single time and arrows move within it.
            if (config.Items.Count > 0)
                KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);
        }

        protected static void RadioButtonChecked(object sender, RoutedEventArgs e)
        {
            // This only acts for a mouse-driven check on the button under the pointer, so keyboard
            // checks do not move focus a second time.
            if (sender is RadioButton radioButton && radioButton.IsMouseOver && InputManager.Current.MostRecentInputDevice is MouseDevice)
                radioButton.Focus();
        }

        protected static void RadioButtonGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The button is checked only if it really holds keyboard focus and the last key was an
            // arrow. Tabbing in leaves the flag false and therefore does not change the selection.
            if (e.NewFocus.IsKeyboardFocused && isKeyDown)
                ((RadioButton)sender).IsChecked = true;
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

        public object[] Texts
        {
            get => (object[])GetValue(TextsProperty);
            set => SetValue(TextsProperty, value);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Any key other than the four arrows clears the flag, so a later Tab into a button
            // does not check it.
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                    isKeyDown = true;
                    break;
                default:
                    isKeyDown = false;
                    break;
            }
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

            internal System.Collections.IDictionary Items { get; set; }

            internal bool Vertical { get; set; }

            internal object[] Texts { get; set; }

            internal double Keep { get; set; }

            internal int ColumnCount { get; set; }
        }
    }
}
