/*
 * User control that pairs a group of radio buttons, built in code inside the FrontContent panel,
 * with combo box settings exposed as dependency properties. One static callback, PropertyChanged,
 * serves two paths. A change to RadioItemsSource, Texts, IsOkyRange or Vertical snapshots the
 * settings into a Config through GetConfig and hands it to OnAnyParameterChanged, which swaps in a
 * fresh grid of radios or a single Display text. A change to SelectedValue or IsEnabled checks
 * SelectedValue against the keys of ComboBoxItemsSource and sets ErrorIsEnabled. Arrow keys check
 * the radio they move to, and focus entering the group goes to the checked radio.
 */
using Quaneno.QTone.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// SentenceRange.xaml 的交互逻辑
    /// </summary>
    public partial class SentenceRange : UserControl
    {
        /// <summary>
        /// Spacing placed before every radio after the first. Its callback runs, but Keep is not
        /// one of the properties that rebuild the group, so a new value only shows at the next
        /// rebuild.
        /// </summary>
        public static DependencyProperty KeepProperty = DependencyProperty.Register("Keep", typeof(double), typeof(SentenceRange), new PropertyMetadata( 0.0, new PropertyChangedCallback(PropertyChanged)));

        /// <summary>
        /// Checked by PropertyChanged: when it is not a key of the dictionary in
        /// ComboBoxItemsSource, it is replaced by that dictionary's first key.
        /// </summary>
        public static DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue",
                typeof(object),
                typeof(SentenceRange),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(PropertyChanged)));
        /// <summary>
        /// ComboBox 的 ItemSource
        /// </summary>
        public static DependencyProperty ComboBoxItemsSourceProperty = DependencyProperty.Register("ComboBoxItemsSource", typeof(object), typeof(SentenceRange));

        /// <summary>
        /// ComboBox 的 SelectedValuePath
        /// </summary>
        public static DependencyProperty SelectedValuePathProperty = DependencyProperty.Register("SelectedValuePath", typeof(object), typeof(SentenceRange),
                                                                                             new PropertyMetadata("Key"));
        /// <summary>
        /// ComboBox 的 DisplayMemberPath
        /// </summary>
        public static DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(object), typeof(SentenceRange),
                                                                                              new PropertyMetadata("Value"));

        /// <summary>
        /// ComboBox 的 HorizontalAlignment
        /// </summary>
        public static DependencyProperty ComboBoxHorizontalAlignmentProperty = DependencyProperty.Register("ComboBoxHorizontalAlignment",
                                                                                                          typeof(HorizontalAlignment),
                                                                                                          typeof(SentenceRange),
                                                                                            new PropertyMetadata(HorizontalAlignment.Stretch));
        /// <summary>
        /// ComboBox 的 VerticalAlignment
        /// </summary>
        public static DependencyProperty ComboBoxVerticalAlignmentProperty = DependencyProperty.Register("ComboBoxVerticalAlignment",
                                                                                                          typeof(VerticalAlignment),
                                                                                                          typeof(SentenceRange),
                                                                                            new PropertyMetadata(VerticalAlignment.Center));
        /// <summary>
        /// ComboBox 的 HorizontalContentAlignment
        /// </summary>
        public static DependencyProperty ComboBoxHorizontalContentAlignmentProperty = DependencyProperty.Register("ComboBoxHorizontalContentAlignment",
                                                                                                          typeof(HorizontalAlignment),
                                                                                                          typeof(SentenceRange),
                                                                                            new PropertyMetadata(HorizontalAlignment.Left));
        /// <summary>
        /// ComboBox 的 Style
        /// </summary>
        public static DependencyProperty ComboBoxStyleProperty = DependencyProperty.Register("ComboBoxStyle", typeof(Style), typeof(SentenceRange),
                                                                                             new PropertyMetadata(new ComboBoxStyle()));

        /// <summary>
        /// RadioButton 的 ItemsSource
        /// </summary>
        public static DependencyProperty RadioItemsSourceProperty = DependencyProperty.Register("RadioItemsSource",
                                                                                                          typeof(object),
                                                                                                          typeof(SentenceRange),
                                                                                            new PropertyMetadata(new Dictionary<Enum, object>(), PropertyChanged));
        /// <summary>
        /// RadioButton 的 Texts
        /// </summary>
        public static DependencyProperty TextsProperty = DependencyProperty.Register("Texts",
                                                                                              typeof(IList<object>),
                                                                                              typeof(SentenceRange),
                                                                                              new PropertyMetadata(new List<object>(), PropertyChanged));

        /// <summary>
        /// RadioButton 的 Index
        /// </summary>
        public static DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(Enum), typeof(SentenceRange));

        /// <summary>
        /// Set only by PropertyChanged: true while the control is enabled and SelectedValue is null
        /// or the int -1, false otherwise.
        /// </summary>
        public static DependencyProperty ErrorIsEnabledProperty = DependencyProperty.Register("ErrorIsEnabled", typeof(bool),
                                                                                                typeof(SentenceRange), new PropertyMetadata(false));

        /// <summary>
        /// Registered under the name FrontContentIsEnabled, the name the CLR property and bindings
        /// use, not the field's name.
        /// </summary>
        public static DependencyProperty RadioIsEnabledProperty = DependencyProperty.Register("FrontContentIsEnabled", typeof(bool),
                                                                                                typeof(SentenceRange), new PropertyMetadata(true));

        /// <summary>
        /// When true, the radio group is replaced by a bold text bound to Display.
        /// </summary>
        public static DependencyProperty IsOkyRangeProperty = DependencyProperty.Register("IsOkyRange", typeof(bool),
                                                                                                typeof(SentenceRange), new PropertyMetadata(false, PropertyChanged));

        /// <summary>
        /// Text shown in place of the radios while IsOkyRange is true.
        /// </summary>
        public static DependencyProperty DisplayProperty = DependencyProperty.Register("Display", typeof(string),
                                                                                                typeof(SentenceRange), new PropertyMetadata(string.Empty));

        /// <summary>
        /// True stacks the radios in rows; false lays them out side by side in columns.
        /// </summary>
        public static DependencyProperty VerticalProperty = DependencyProperty.Register("Vertical", typeof(bool),typeof(SentenceRange), new PropertyMetadata(false,PropertyChanged));

        /// <summary>
        /// Static, so it holds the last key seen by OnKeyDown in any SentenceRange, not just this
        /// one.
        /// </summary>
        private static bool isKeyDown;

        public SentenceRange()
        {
            // Property callbacks do not run for default values, so no radio group is built here;
            // the group first appears when one of the four rebuilding properties changes.
            this.InitializeComponent();
            this.Foreground = Settings.TitleFontBrush;
            // Lets focus that enters the group be redirected to the checked radio.
            this.FrontContent.IsKeyboardFocusWithinChanged+= RadioGroupBoxIsKeyboardFocusWithinChanged;
            // Enabling or disabling goes through the same static callback, so SelectedValue is
            // checked again and the error flag is recomputed each time IsEnabled flips.
            this.IsEnabledChanged += this.OnIsEnabledChanged;
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The event args carry IsEnabledProperty, which selects the validation branch of
            // PropertyChanged.
            PropertyChanged(sender as DependencyObject,e);

        }

        #region property

        public double Keep
        {
            get { return (double)this.GetValue(KeepProperty); }
            set { this.SetValue(KeepProperty, value);}
        }
        /// <summary>
        /// Gets or sets a value that indicates the SelectedValue of the ComboBox.
        /// </summary>
        public object SelectedValue
        {
            get { return this.GetValue(SelectedValueProperty); }
            set { this.SetValue(SelectedValueProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the ItemSource of the ComboBox.
        /// </summary>
        public IEnumerable ComboBoxItemsSource
        {
            get { return (IEnumerable)this.GetValue(ComboBoxItemsSourceProperty); }
            set { this.SetValue(ComboBoxItemsSourceProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the SelectedValuePath of the ComboBox.
        /// </summary>
        public object SelectedValuePath
        {
            get { return this.GetValue(SelectedValuePathProperty); }
            set { this.SetValue(SelectedValuePathProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the DisplayMemberPath of the ComboBox.
        /// </summary>
        public object DisplayMemberPath
        {
            get { return this.GetValue(DisplayMemberPathProperty); }
            set { this.SetValue(DisplayMemberPathProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the HorizontalAlignment of the ComboBox.
        /// </summary>
        public HorizontalAlignment ComboBoxHorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(ComboBoxHorizontalAlignmentProperty); }
            set { this.SetValue(ComboBoxHorizontalAlignmentProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the VerticalAlignment of the ComboBox.
        /// </summary>
        public VerticalAlignment ComboBoxVerticalAlignment
        {
            get { return (VerticalAlignment)this.GetValue(ComboBoxVerticalAlignmentProperty); }
            set { this.SetValue(ComboBoxVerticalAlignmentProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the HorizontalContentAlignment of the ComboBox.
        /// </summary>
        public HorizontalAlignment ComboBoxHorizontalContentAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(ComboBoxHorizontalContentAlignmentProperty); }
            set { this.SetValue(ComboBoxHorizontalContentAlignmentProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the ComboBoxStyle of the ComboBox.
        /// </summary>
        public Style ComboBoxStyle
        {
            get { return (Style)this.GetValue(ComboBoxStyleProperty); }
            set { this.SetValue(ComboBoxStyleProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the ItemsSource of the radio button.
        /// </summary>
        public object RadioItemsSource
        {
            get { return this.GetValue(RadioItemsSourceProperty); }
            set { this.SetValue(RadioItemsSourceProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the Texts of the RadioButton.
        /// </summary>
        public IList<object> Texts
        {
            get { return (IList<object>)this.GetValue(TextsProperty); }
            set { this.SetValue(TextsProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the Index for the radio button.
        /// </summary>
        public Enum Index
        {
            // Radios bind their checked state to this value through a converter that receives each
            // radio's dictionary entry.
            get { return (Enum)this.GetValue(IndexProperty); }
            set { this.SetValue(IndexProperty, value); }

        }
        /// <summary>
        /// Gets or sets a value that indicates the ErrorIsEnabled.
        /// </summary>
        public bool ErrorIsEnabled
        {
            get { return (bool)this.GetValue(ErrorIsEnabledProperty); }
            set { this.SetValue(ErrorIsEnabledProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the RadioIsEnabled.
        /// </summary>
        public bool FrontContentIsEnabled
        {
            get { return (bool)this.GetValue(RadioIsEnabledProperty); }
            set { this.SetValue(RadioIsEnabledProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the IsOkyRange.
        /// </summary>
        public bool IsOkyRange
        {
            get { return (bool)this.GetValue(IsOkyRangeProperty); }
            set { this.SetValue(IsOkyRangeProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates the Display.
        /// </summary>
        public string Display
        {
            get { return (string)this.GetValue(DisplayProperty); }
            set { this.SetValue(DisplayProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value that indicates that vertically.
        /// </summary>
        public bool Vertical
        {
            get { return (bool)this.GetValue(VerticalProperty); }
            set { this.SetValue(VerticalProperty, value); }
        }

        #endregion

        #region property method

        /// <summary>
        /// 绑定属性发生变化的回调函数
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == null)
            {
                return;
            }
            // The rebuild needs an instance of this control. The validation branch below works on
            // any DependencyObject through GetValue and SetValue.
            if (d as SentenceRange != null)
            {
                // Only these four properties rebuild the radio group; Keep, Index and the combo
                // box properties do not.
                if (e.Property == RadioItemsSourceProperty || e.Property == TextsProperty || e.Property == IsOkyRangeProperty || e.Property == VerticalProperty)
                {
                    (d as SentenceRange).OnAnyParameterChanged((d as SentenceRange).GetConfig(d, e));

                }
            }
            if (e.Property == SelectedValueProperty || e.Property == IsEnabledProperty)
            {

                // A SelectedValue change supplies its new value; an IsEnabled change reads the
                // current SelectedValue instead.
                object value = e.Property == SelectedValueProperty ? e.NewValue : d.GetValue(SelectedValueProperty);

                try
                {
                    if ((bool)d.GetValue(IsEnabledProperty))
                    {
                        // Only a boxed int -1 counts as the empty marker; -1 of any other numeric
                        // type passes as a real value.
                        if (value == null || ((value is int) && (int)value == -1))
                        {
                            d.SetValue(ErrorIsEnabledProperty, true);
                            // The throw lands in the empty catch, so once the error flag is set
                            // the dictionary lookup below is skipped.
                            throw new NullReferenceException();
                        }
                        else
                        {
                            d.SetValue(ErrorIsEnabledProperty, false);
                        }

                        // The source must be an IDictionary. Any other type makes the cast throw,
                        // and the catch leaves SelectedValue as it was.
                        IDictionary items = (IDictionary)d.GetValue(ComboBoxItemsSourceProperty);
                        if (items == null || items.Count <= 0) return;
                        // IDictionary.Contains tests keys, so SelectedValue is matched against
                        // keys, not against displayed values.
                        if (!items.Contains(value))
                        {
                            foreach (object key in items.Keys)
                            {
                                // Takes the first key in the dictionary's enumeration order. This
                                // SetValue re-enters PropertyChanged with a value that is a key,
                                // so the second pass stops at the Contains test. Example: items
                                // {1:"A", 2:"B"} enumerated in that order turn SelectedValue 5
                                // into 1.
                                d.SetValue(SelectedValueProperty, key);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A disabled control never shows the error, and a null or -1 value is left
                        // untouched.
                        d.SetValue(ErrorIsEnabledProperty, false);
                        if (value != null)
                        {
                            if (!((value is int) && (int)value == -1))
                            {
                                // Same first-key fallback as the enabled branch, applied only to a
                                // value that is neither null nor -1.
                                IDictionary items = (IDictionary)d.GetValue(ComboBoxItemsSourceProperty);
                                if (items == null || items.Count <= 0) return;
                                if (!items.Contains(value))
                                {
                                    foreach (object key in items.Keys)
                                    {
                                        d.SetValue(SelectedValueProperty, key);
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// 创建Config类
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Builds the snapshot for one rebuild. The property that is changing is taken from
            // e.NewValue, and every other setting is read from the object.
            Config config = new Config(dependencyObject);
            // Items must be an IDictionary, and a null one counts as empty. Texts is copied into a
            // List<object>. Other types make these casts throw, and this rebuild path has no catch.
            config.Items = (e.Property != null && e.Property == RadioItemsSourceProperty ? (IDictionary)e.NewValue : (IDictionary)dependencyObject.GetValue(RadioItemsSourceProperty)) ?? new Hashtable();
            config.Texts = ToObjectList(e.Property != null && e.Property == TextsProperty ? (IList<object>)e.NewValue : (IList<object>)dependencyObject.GetValue(TextsProperty));
            config.Vertical= e.Property != null && e.Property == VerticalProperty ? (bool)e.NewValue : (bool)dependencyObject.GetValue(VerticalProperty);
            // Keep is read here even though a Keep change alone never reaches this method, so the
            // latest Keep is applied whenever another property triggers a rebuild.
            config.Keep= e.Property != null && e.Property == KeepProperty ? (double)e.NewValue : (double)dependencyObject.GetValue(KeepProperty);
            config.IsOkyRange = e.Property != null && e.Property == IsOkyRangeProperty ? (bool)e.NewValue : (bool)dependencyObject.GetValue(IsOkyRangeProperty);
            return config;
        }

        private static List<object> ToObjectList(IList<object> list)
        {
            // Null stays null, which OnAnyParameterChanged treats as having no texts.
            if (list == null) return null;
            // A List<object> is used as is; any other IList<object> is copied into a new list.
            return list as List<object> ?? new List<object>(list);
        }
        /// <summary>
        /// RadioButton改变时触发
        /// </summary>
        /// <param name="config"></param>
        protected virtual void OnAnyParameterChanged(Config config)
        {
            // A new grid is built on every call and swapped in at the end, so the radios from the
            // previous build are removed from the panel.
            var grid = new Grid();

            if (!config.IsOkyRange)
            {
                var radios = new List<RadioButton>();
                int i = 0;
                // Entries are visited in the dictionary's own enumeration order, and i ties each
                // entry to the Texts item at the same position.
                foreach (DictionaryEntry item in config.Items)
                {
                    var radio = new RadioButton() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, FontFamily = Settings.FontFamily, Style = (Style)this.Resources["RadioButtonType"] };

                    // A Texts list that is missing, too short, or null at this position falls back
                    // to binding Content to the Text property of the entry's value. Example: three
                    // items with Texts {"A", null} give "A", then the bound Text of the second and
                    // third values.
                    if (config.Texts != null && config.Texts.Count > i && config.Texts[i] != null)
                    {
                        radio.Content = config.Texts[i];
                    }
                    else
                    {
                        radio.SetBinding(ContentControl.ContentProperty,
                                 new Binding { Source = item.Value, Path = new PropertyPath("Text") });
                    }
                    i++;

                    // Binds to Index of the nearest SentenceRange ancestor and passes the whole
                    // DictionaryEntry to the converter. IsChecked binds two ways by default, so
                    // checking a radio sends a value back to Index through the converter.
                    radio.SetBinding(ToggleButton.IsCheckedProperty,
                        new Binding
                        {
                            RelativeSource = new RelativeSource() { AncestorType = typeof(SentenceRange) },
                            Path = new PropertyPath("Index"),
                            ConverterParameter = item,
                            Converter = new IDictionaryToBooleanConverter(),
                        });
                    // Each radio is enabled or disabled by the Enabled property of its entry's
                    // value.
                    radio.SetBinding(IsEnabledProperty,
                            new Binding { Source = item.Value, Path = new PropertyPath("Enabled") }
                        );

                    // These handlers tie focus and checking together: arrow-key focus checks a
                    // radio, and a checked radio takes focus.
                    radio.GotKeyboardFocus += RadioButtonGotKeyboardFocus;
                    radio.Checked += RadioButtonChecked;
                    // One star-sized row or column per entry, so the radios share the space
                    // equally.
                    if (config.Vertical)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    }
                    else
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    }
                    radios.Add(radio);
                }

                // Placement happens after all rows or columns exist, so every index passed to
                // SetRow or SetColumn has a matching definition.
                for (int index = 0; index < radios.Count; index++)
                {
                    var radio = radios[index];
                    grid.Children.Add(radio);
                    if (config.Vertical)
                    {
                        Grid.SetRow(radio, index);
                    }
                    else
                    {
                        Grid.SetColumn(radio, index);
                    }
                    // The first radio gets no margin, and each later one gets Keep as spacing: on
                    // its left in columns, on its right in rows. Example: Keep 10 with three
                    // columns gives left margins of 0, 10 and 10.
                    if (index > 0)
                    {
                        radio.SetValue(RadioButton.MarginProperty, config.Vertical ? new Thickness(0, 0, config.Keep, 0) : new Thickness(config.Keep, 0, 0, 0));
                    }

                }
            }
            else
            {
                // Display mode: a bold 12-point text bound to Display of the nearest SentenceRange
                // takes the place of the radios.
                var textBlock = new TextBlock();
                textBlock.SetBinding(TextBlock.TextProperty, new Binding() { RelativeSource = new RelativeSource() { AncestorType = typeof(SentenceRange) }, Path = new PropertyPath("Display") });
                textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                textBlock.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
                textBlock.SetValue(TextBlock.FontSizeProperty, 12.0);
                textBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                grid.Children.Add(textBlock);

            }

            // Replacing the panel's children is what makes a rebuild visible; whatever the panel
            // held before is discarded.
            FrontContent.Children.Clear();
            FrontContent.Children.Add(grid);
            // Arrow keys cycle, so moving past the last radio wraps around to the first.
            KeyboardNavigation.SetDirectionalNavigation(grid, KeyboardNavigationMode.Cycle);
            if (config.Items.Count != 0)
            {
                // With Once, Tab treats the whole group as a single stop instead of visiting each
                // radio. An empty dictionary leaves Tab navigation at its default.
                KeyboardNavigation.SetTabNavigation(grid, KeyboardNavigationMode.Once);
            }


        }

        protected static void RadioButtonGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Checks the radio only when it really holds keyboard focus and the last key was an
            // arrow. A radio reached by arrow keys becomes checked; focus that follows any other
            // last key leaves it unchecked.
            if (!e.NewFocus.IsKeyboardFocused || !isKeyDown) return;

            RadioButton radio = sender as RadioButton;
            if (radio == null) return;
            radio.IsChecked = true;
        }

        protected static void RadioButtonChecked(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null) return;
            // Any check moves keyboard focus to the checked radio, including a check that comes
            // through the Index binding.
            radio.Focus();
        }
        /// <summary>
        /// Raises the System.Windows.UIElement.KeyDown routed event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // The flag is recorded after the base handler has run, and any key other than an arrow
            // clears it.
            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    isKeyDown = true;
                    break;
                default:
                    isKeyDown = false;
                    break;
            }
        }
        private void RadioGroupBoxIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only entering the group matters; losing focus from it does nothing.
            if ((bool)e.NewValue)
            {
                foreach (Grid grid in this.FrontContent.Children.OfType<Grid>())
                {
                    // Focus moves to the first checked radio in each grid. With none checked,
                    // focus stays where navigation put it.
                    foreach (var obj2 in grid.Children.OfType<RadioButton>().Select(obj2 => new { obj2, isChecked = obj2.IsChecked }).Where(d => d.isChecked != null && d.isChecked.Value).Select(d => d.obj2))
                    {
                        obj2.Focus();
                        break;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Snapshot of the settings passed from GetConfig to OnAnyParameterChanged, so a subclass
        /// that overrides either method works from the same values.
        /// </summary>
        protected class Config
        {
            internal Config(DependencyObject dependencyObject)
            {
                DependencyObject = dependencyObject;
            }
            /// <summary>
            /// The control the settings were read from.
            /// </summary>
            internal DependencyObject DependencyObject { get; private set; }

            internal IDictionary Items { get;  set; }

            internal bool Vertical { get;  set; }

            internal List<object> Texts { get; set; }

            internal double Keep { get;  set; }

            internal int ColumnCount { get;  set; }

            internal bool IsOkyRange { get;  set; }
        }
    }
}
