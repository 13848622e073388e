/*
 * Builds a group box that shows a bold caption beside a combo box and turns on the base class's
 * error flag when it is enabled and has no valid selection. The constructor lays out a two-column
 * grid and binds each child's settings to this control's own dependency properties. Those bindings
 * use the control itself as their source, so the outer properties act as the public face of the
 * inner controls. SelectedValue is bound two-way, so a pick in the list writes back here. Changes
 * to SelectedValue and to IsEnabled both go through the static PropertyChanged, which decides the
 * error flag.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Input;

namespace Quaneno.QTone.Gui
{
    internal class ComboBoxGroupBox : NormalGroupBox
    {
        /// <summary>
        /// The change callback re-runs the error check on every new value. WPF does not call it for
        /// the default null, so the flag stays unset until the first change or until IsEnabled
        /// changes.
        /// </summary>
        public static DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(ComboBoxGroupBox),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(PropertyChanged)));
        public static DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ComboBoxGroupBox));
        public static DependencyProperty VerticalProperty =
            DependencyProperty.Register("Vertical", typeof(bool), typeof(ComboBoxGroupBox),
            new PropertyMetadata(false));
        /// <summary>
        /// ComboBoxHorizontalAlignment and ComboBoxVerticalAlignment are bound to both the caption
        /// and the combo box, so they place both children in their columns. This property only
        /// aligns content inside the combo box.
        /// </summary>
        public static DependencyProperty ComboBoxHorizontalContentAlignmentProperty =
            DependencyProperty.Register("ComboBoxHorizontalContentAlignment", typeof(HorizontalAlignment), typeof(ComboBoxGroupBox),
            new PropertyMetadata(HorizontalAlignment.Left));
        public static DependencyProperty ComboBoxVerticalAlignmentProperty =
            DependencyProperty.Register("ComboBoxVerticalAlignment", typeof(VerticalAlignment), typeof(ComboBoxGroupBox),
            new PropertyMetadata(VerticalAlignment.Center));
        public static DependencyProperty ComboBoxHorizontalAlignmentProperty =
            DependencyProperty.Register("ComboBoxHorizontalAlignment", typeof(HorizontalAlignment), typeof(ComboBoxGroupBox),
            new PropertyMetadata(HorizontalAlignment.Stretch));
        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ComboBoxGroupBox));
        public static DependencyProperty TextBrushProperty =
            DependencyProperty.Register("TextBrush", typeof(SolidColorBrush), typeof(ComboBoxGroupBox),
            new PropertyMetadata(Settings.TitleFontBrush));
        /// <summary>
        /// With the defaults "Key" and "Value", items shaped like KeyValuePair entries show their
        /// Value in the list and report their Key as SelectedValue.
        /// </summary>
        public static DependencyProperty SelectedValuePathProperty =
            DependencyProperty.Register("SelectedValuePath", typeof(object), typeof(ComboBoxGroupBox),
            new PropertyMetadata("Key"));
        public static DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register("DisplayMemberPath", typeof(object), typeof(ComboBoxGroupBox),
            new PropertyMetadata("Value"));
        /// <summary>
        /// The style object is created once, when the property is registered, and becomes the
        /// default for every instance that does not set its own.
        /// </summary>
        public static DependencyProperty ComboBoxStyleProperty =
            DependencyProperty.Register("ComboBoxStyle", typeof(Style), typeof(ComboBoxGroupBox),
            new PropertyMetadata(new ComboBoxStyle()));
        private MouseWheelComboBox comboBox;
        public ComboBoxGroupBox()
        {
            // The Auto column takes the caption's width, and the Star column gives the combo box
            // the rest.
            var panel = new Grid();
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var textBlock = new TextBlock();
            textBlock.SetValue(Grid.ColumnProperty, 0);
            textBlock.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
            textBlock.SetValue(TextBlock.FontSizeProperty, 12d);
            textBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            // Each binding names this control as Source rather than relying on DataContext, so it
            // keeps working whatever DataContext the host assigns.
            textBlock.SetBinding(TextBlock.TextProperty, new Binding { Source = this, Path = new PropertyPath("Text") });
            textBlock.SetBinding(TextBlock.ForegroundProperty, new Binding { Source = this, Path = new PropertyPath("TextBrush") });
            textBlock.SetBinding(TextBlock.HorizontalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxHorizontalAlignment") });
            textBlock.SetBinding(TextBlock.VerticalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxVerticalAlignment") });
            panel.Children.Add(textBlock);
            comboBox = new MouseWheelComboBox();
            comboBox.SetValue(Grid.ColumnProperty, 1);
            comboBox.SetValue(ComboBox.FontFamilyProperty, Settings.FontFamily);
            comboBox.SetValue(ComboBox.PaddingProperty, new Thickness(3));
            comboBox.SetBinding(ComboBox.SelectedValuePathProperty, new Binding { Source = this, Path = new PropertyPath("SelectedValuePath") });
            comboBox.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding { Source = this, Path = new PropertyPath("DisplayMemberPath") });
            comboBox.SetBinding(ComboBox.StyleProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxStyle") });
            comboBox.SetBinding(ComboBox.HorizontalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxHorizontalAlignment") });
            comboBox.SetBinding(ComboBox.VerticalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxVerticalAlignment") });
            comboBox.SetBinding(ComboBox.HorizontalContentAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxHorizontalContentAlignment") });
            comboBox.SetBinding(ComboBox.ItemsSourceProperty, new Binding { Source = this, Path = new PropertyPath("ItemsSource") });
            // Two-way, so a selection made by the user updates SelectedValue here, which fires the
            // callback and refreshes the error flag.
            comboBox.SetBinding(ComboBox.SelectedValueProperty, new Binding { Source = this, Path = new PropertyPath("SelectedValue"), Mode = BindingMode.TwoWay });
            panel.Children.Add(comboBox);
            SetValue(ContentProperty, panel);
            // This runs after the content is set up, so padding, border and the IsEnabledChanged
            // hook apply to the finished control.
            Initialize();
        }
        private void Initialize()
        {
            Padding = BorderPadding;
            this.BorderThickness = Settings.BorderThickness;
            // Enabling or disabling does not change SelectedValue, so without this subscription
            // the error flag would not follow the enabled state.
            this.IsEnabledChanged += PropertyChanged;
        }
        /// <summary>
        /// Acts only on SelectedValue or IsEnabled changes. For a SelectedValue change it checks
        /// the incoming value. For an IsEnabled change it reads the stored SelectedValue. While
        /// enabled, null or the int -1 sets the error flag and any other value clears it. While
        /// disabled, the flag is always cleared. For example, with -1 selected, disabling gives
        /// false and enabling again gives true.
        /// </summary>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == null) return;
            if (e.Property != SelectedValueProperty && e.Property != IsEnabledProperty) return;
            object value = (e.Property == SelectedValueProperty) ? e.NewValue : d.GetValue(SelectedValueProperty);
            try
            {
                if ((bool)d.GetValue(IsEnabledProperty))
                {
                    if(value == null || (value is int && ((int)value) == -1))
                    {
                        d.SetValue(NormalGroupBox.ErrorIsEnabledProperty, true);
                        // The flag has already been set at this point. The throw only leaves the
                        // try block, and the empty catch swallows it, so the flag stays true.
                        throw new NullReferenceException();
                    }
                    d.SetValue(NormalGroupBox.ErrorIsEnabledProperty, false);
                }
                else d.SetValue(NormalGroupBox.ErrorIsEnabledProperty, false);
            }
            catch { }
        }
        /// <summary>
        /// Adapts the event signature for IsEnabledChanged. Here e.Property is IsEnabledProperty,
        /// so the static handler reads the stored SelectedValue.
        /// </summary>
        private void PropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PropertyChanged(sender as DependencyObject, e);
        }
        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }
        public System.Collections.IEnumerable ItemsSource
        {
            // The registration accepts any object, but this getter casts to IEnumerable, so values
            // set through code should be enumerable.
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public bool Vertical
        {
            get { return (bool)GetValue(VerticalProperty); }
            set { SetValue(VerticalProperty, value); }
        }
        public HorizontalAlignment ComboBoxHorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(ComboBoxHorizontalContentAlignmentProperty); }
            set { SetValue(ComboBoxHorizontalContentAlignmentProperty, value); }
        }
        public VerticalAlignment ComboBoxVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ComboBoxVerticalAlignmentProperty); }
            set { SetValue(ComboBoxVerticalAlignmentProperty, value); }
        }
        public HorizontalAlignment ComboBoxHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ComboBoxHorizontalAlignmentProperty); }
            set { SetValue(ComboBoxHorizontalAlignmentProperty, value); }
        }
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public SolidColorBrush TextBrush
        {
            get { return (SolidColorBrush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }
        public object SelectedValuePath
        {
            // This is typed as object, and the value travels through the binding to the combo
            // box's SelectedValuePath, which takes a string.
            get { return (object)GetValue(SelectedValuePathProperty); }
            set { SetValue(SelectedValuePathProperty, value); }
        }
        public object DisplayMemberPath
        {
            get { return (object)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }
        public Style ComboBoxStyle
        {
            // The inner combo box's Style is bound to this, so assigning a new Style here restyles
            // it at once.
            get { return (Style)GetValue(ComboBoxStyleProperty); }
            set { SetValue(ComboBoxStyleProperty, value); }
        }
    }
}
