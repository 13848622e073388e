/*
 * A group box whose content is a RadioUserControl, rebuilt from scratch whenever Items, Vertical,
 * Texts or Keep changes. The new inner control gets Items, Vertical, Texts and Keep bound one-way
 * from this box, and Index bound two-way, so a selection made inside flows back out. Every change
 * callback runs through GetConfig, which snapshots the current values into a Config before
 * OnAnyParameterChanged builds the replacement.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class RadioGroupBox : NormalGroupBox
    {
        /// <summary>
        /// Index has no change callback, so changing the selection never triggers a rebuild.
        /// </summary>
        public static DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(System.Enum), typeof(RadioGroupBox));
        /// <summary>
        /// Although typed as object, Items must be an IDictionary, because GetConfig casts it. The
        /// default empty dictionary is a single instance shared by every box that never sets Items.
        /// </summary>
        public static DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(object), typeof(RadioGroupBox), new PropertyMetadata(new Dictionary<System.Enum, object>(), AnyChanged));
        public static DependencyProperty VerticalProperty = DependencyProperty.Register("Vertical", typeof(bool), typeof(RadioGroupBox), new PropertyMetadata(false, AnyChanged));
        /// <summary>
        /// Texts optionally overrides item labels by position; the inner control decides how a
        /// missing or null element falls back.
        /// </summary>
        public static DependencyProperty TextsProperty = DependencyProperty.Register("Texts", typeof(object[]), typeof(RadioGroupBox), new PropertyMetadata(new object[0], AnyChanged));
        /// <summary>
        /// Keep is the spacing the inner control puts before every button after the first.
        /// </summary>
        public static DependencyProperty KeepProperty = DependencyProperty.Register("Keep", typeof(double), typeof(RadioGroupBox), new PropertyMetadata(0.0, AnyChanged));

        public RadioGroupBox()
        {
            // Arrow keys wrap from the last child back to the first.
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Cycle);
        }

        protected static void AnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioGroupBox = (RadioGroupBox)d;
            // Every registered property with this callback funnels here, and each change rebuilds
            // the content completely.
            radioGroupBox.OnAnyParameterChanged(radioGroupBox.GetConfig(d, e));
        }

        protected virtual Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The property that just changed is read from e.NewValue and all the others from the
            // object, giving one consistent snapshot of the values that drive the rebuild.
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
            // A new control is built on every change and replaces the previous Content, so no
            // state carries over from the old one.
            var radioUserControl = new RadioUserControl();
            // The inner control sits half a font size below the top. Example: FontSize 12 gives a
            // top margin of 6.
            radioUserControl.SetValue(MarginProperty, new Thickness(0, FontSize / 2, 0, 0));
            // TwoWay is what lets a radio button checked inside the inner control update this
            // box's Index.
            radioUserControl.SetBinding(RadioUserControl.IndexProperty, new System.Windows.Data.Binding
            {
                Path = new PropertyPath("Index"),
                Mode = System.Windows.Data.BindingMode.TwoWay,
                Source = this
            });
            radioUserControl.SetBinding(RadioUserControl.ItemsProperty, new System.Windows.Data.Binding
            {
                Path = new PropertyPath("Items"),
                Mode = System.Windows.Data.BindingMode.OneWay,
                Source = this
            });
            radioUserControl.SetBinding(RadioUserControl.VerticalProperty, new System.Windows.Data.Binding
            {
                Path = new PropertyPath("Vertical"),
                Mode = System.Windows.Data.BindingMode.OneWay,
                Source = this
            });
            radioUserControl.SetBinding(RadioUserControl.TextsProperty, new System.Windows.Data.Binding
            {
                Path = new PropertyPath("Texts"),
                Mode = System.Windows.Data.BindingMode.OneWay,
                Source = this
            });
            radioUserControl.SetBinding(RadioUserControl.KeepProperty, new System.Windows.Data.Binding
            {
                Path = new PropertyPath("Keep"),
                Mode = System.Windows.Data.BindingMode.OneWay,
                Source = this
            });
            // config.DependencyObject is this box, as AnyChanged passes d as both the target and
            // the source of the config.
            config.DependencyObject.SetValue(ContentProperty, radioUserControl);
            // Once items exist, Tab enters the group a single time and arrows move within it. This
            // mode is never set back if Items later becomes empty.
            if (config.Items.Count > 0)
                KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);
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

        public double Keep
        {
            get => (double)GetValue(KeepProperty);
            set => SetValue(KeepProperty, value);
        }

        /// <summary>
        /// Config is a plain snapshot of the property values taken for a single rebuild.
        /// </summary>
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
