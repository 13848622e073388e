/*
 * Shows one row of radio buttons, one per entry of the Items dictionary, above a bold header line
 * and a drop-down list, all in a three-row grid. GetConfig gathers Items, Texts, Vertical and Keep
 * into a Config, and OnAnyParameterChanged builds from it a new grid that replaces the content.
 * Radio buttons take their checked state from Index on the nearest RadioGroupBox ancestor. The
 * drop-down list takes its items, paths, style, layout, enabled state and two-way selected value
 * from this control's properties. When keyboard focus enters, an enabled drop-down list gets it
 * first, otherwise the checked radio button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using Quaneno.QTone.Core;
using System.Windows.Automation.Peers;

namespace Quaneno.QTone.Gui
{
    public class InternalFeedbackRadioGroupBox : RadioGroupBox
    {
        #region Variables
        /// <summary>
        /// KeyItems is registered as object, but the CLR getter casts to IEnumerable, so any value
        /// set must be enumerable or null; it becomes the drop-down list's ItemsSource.
        /// </summary>
        public static DependencyProperty KeyItemsProperty = DependencyProperty.Register("KeyItems", typeof(object), typeof(InternalFeedbackRadioGroupBox));
        /// <summary>
        /// KeyIndex holds the drop-down list's selected value through the two-way binding made in
        /// OnAnyParameterChanged; each change, including one made by picking an item in the list,
        /// is passed to RadioGroupBox.AnyChanged.
        /// </summary>
        public static DependencyProperty KeyIndexProperty = DependencyProperty.Register("KeyIndex", typeof(object), typeof(InternalFeedbackRadioGroupBox),  new FrameworkPropertyMetadata(new PropertyChangedCallback(RadioGroupBox.AnyChanged)));
        /// <summary>
        /// The defaults "Key" and "Value" suit items that expose Key and Value members, such as
        /// KeyValuePair entries: the list then displays Value and reports Key as its selected
        /// value.
        /// </summary>
        public static DependencyProperty SelectedValuePathProperty = DependencyProperty.Register("SelectedValuePath", typeof(object), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata("Key"));
        public static DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(object), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata("Value"));
        /// <summary>
        /// The default style instance is created once in the metadata and is shared by every
        /// instance that does not set ComboBoxStyle itself.
        /// </summary>
        public static DependencyProperty ComboBoxStyleProperty = DependencyProperty.Register("ComboBoxStyle", typeof(Style), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata(new ComboBoxStyle()));
        public static DependencyProperty ComboBoxHorizontalContentAlignmentProperty = DependencyProperty.Register("ComboBoxHorizontalContentAlignment", typeof(HorizontalAlignment), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata(HorizontalAlignment.Left));
        public static DependencyProperty ComboBoxVerticalAlignmentProperty = DependencyProperty.Register("ComboBoxVerticalAlignment", typeof(VerticalAlignment), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata(VerticalAlignment.Center));
        public static DependencyProperty ComboBoxHorizontalAlignmentProperty = DependencyProperty.Register("ComboBoxHorizontalAlignment", typeof(HorizontalAlignment), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata(HorizontalAlignment.Stretch));
        /// <summary>
        /// The field name drops an "x", but the property is registered as "ComboBoxHeader", and
        /// that registered name is what the header's binding path resolves against.
        /// </summary>
        public static DependencyProperty ComboBoHeaderProperty = DependencyProperty.Register("ComboBoxHeader", typeof(string), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata(string.Empty));
        public static DependencyProperty ComboBoxIsEnabledProperty = DependencyProperty.Register("ComboBoxIsEnabled", typeof(bool), typeof(InternalFeedbackRadioGroupBox), new PropertyMetadata(true));
        #endregion
        #region Properties
        public IEnumerable KeyItems
        {
            get { return (IEnumerable)GetValue(KeyItemsProperty); }
            set { SetValue(KeyItemsProperty, value); }
        }
        public object KeyIndex
        {
            get { return GetValue(KeyIndexProperty); }
            set { SetValue(KeyIndexProperty, value); }
        }
        public object SelectedValuePath
        {
            get { return GetValue(SelectedValuePathProperty); }
            set { SetValue(SelectedValuePathProperty, value); }
        }
        public object DisplayMemberPath
        {
            get { return GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }
        public Style ComboBoxStyle
        {
            get { return (Style)GetValue(ComboBoxStyleProperty); }
            set { SetValue(ComboBoxStyleProperty, value); }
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
        public string ComboBoxHeader
        {
            get { return (string)GetValue(ComboBoHeaderProperty); }
            set { SetValue(ComboBoHeaderProperty, value); }
        }
        public bool ComboBoxIsEnabled
        {
            get { return (bool)GetValue(ComboBoxIsEnabledProperty); }
            set { SetValue(ComboBoxIsEnabledProperty, value); }
        }
        #endregion
        /// <summary>
        /// Rebuilds the whole visual tree: a grid with one star-width column per item and three
        /// equal star rows holding, in order, the radio buttons, the header text and the drop-down
        /// list. For example, with three items and Keep 8 the buttons sit in columns 0 to 2 of row
        /// 0, the second and third with an 8-unit left margin, and the header and list each span
        /// all three columns.
        /// </summary>
        protected override void OnAnyParameterChanged(Config config)
        { 
            Grid grid = new Grid();
            List<RadioButton> radioButtonList = new List<RadioButton>();
            int index = 0;

            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Clear();

            for (int j = 0; j < config.Items.Count; j++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            // Fixed at three: row 0 for the radio buttons, row 1 for the header, row 2 for the
            // drop-down list.
            for (int j = 0; j < 3; j++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }

            // index counts entries in the dictionary's enumeration order, so Texts[i] labels the
            // i-th entry that the dictionary yields.
            foreach (DictionaryEntry entry in config.Items)
            {
                RadioButton radioButton = new RadioButton
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontFamily = Settings.FontFamily,
                    Style = (Style)Resources["RadioButtonType"]
                };

                // A Texts entry sets the label only when the list reaches this index and the entry
                // is non-null; with two Texts and three items, the third button falls back to
                // binding its content to the entry value's Text.
                if (config.Texts != null && config.Texts.Count > index && config.Texts[index] != null)
                {
                    radioButton.Content = config.Texts[index];
                }
                else
                {
                    radioButton.SetBinding(ContentControl.ContentProperty, new Binding { Source = entry.Value, Path = new PropertyPath("Text") });
                }

                index++;

                // create binding for IsChecked
                radioButton.SetBinding(RadioButton.IsCheckedProperty, new Binding
                {
                    RelativeSource = new RelativeSource { AncestorType = typeof(RadioGroupBox) },
                    Path = new PropertyPath("Index"),
                    ConverterParameter = entry,
                    Converter = new IDictionaryToBooleanConverter()
                });

                // create binding for IsEnabled
                radioButton.SetBinding(RadioButton.IsEnabledProperty, new Binding { Source = entry.Value, Path = new PropertyPath("Enabled") });

                // Handlers are attached per button because every rebuild creates new buttons; the
                // previous buttons leave with the old grid.
                radioButton.GotKeyboardFocus += RadioGroupBox.RadioButtonGotKeyboardFocus;
                radioButton.Checked += RadioGroupBox.RadioButtonChecked;

                radioButtonList.Add(radioButton);
            }

            // Layout pass after all buttons exist: each goes to row 0 in its own column, and all
            // but the first get Keep as a left margin, so the gap appears only between buttons;
            // Vertical plays no part here.
            for (int j = 0; j < radioButtonList.Count; j++)
            {
                RadioButton radioButton = radioButtonList[j];

                if (j > 0)
                {
                    radioButton.SetValue(RadioButton.MarginProperty, new Thickness(config.Keep, 0, 0, 0));
                }

                grid.Children.Add(radioButton);
                Grid.SetRow(radioButton, 0);
                Grid.SetColumn(radioButton, j);
            }
            
            // The list sits in row 2, below the header.
            MouseWheelComboBox comboBox = new MouseWheelComboBox() { };
            Grid.SetRow(comboBox, 2);
            Grid.SetColumn(comboBox, 0);
            // Spanning all item columns keeps the list full width; with no items the span is kept
            // at one.
            Grid.SetColumnSpan(comboBox, Math.Max(1, config.Items.Count));
            comboBox.SetValue(ComboBox.FontFamilyProperty, Settings.FontFamily);
            comboBox.SetValue(ComboBox.PaddingProperty, new Thickness(3));
            // Each list property is bound to the matching property of this control rather than
            // copied once, so later changes to those properties reach the list without a rebuild.
            comboBox.SetBinding(ComboBox.SelectedValuePathProperty, new Binding { Source = this, Path = new PropertyPath("SelectedValuePath") });
            comboBox.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding { Source = this, Path = new PropertyPath("DisplayMemberPath") });
            comboBox.SetBinding(ComboBox.StyleProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxStyle") });
            comboBox.SetBinding(ComboBox.HorizontalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxHorizontalAlignment") });
            comboBox.SetBinding(ComboBox.VerticalAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxVerticalAlignment") });
            comboBox.SetBinding(ComboBox.HorizontalContentAlignmentProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxHorizontalContentAlignment") });
            comboBox.SetBinding(ComboBox.ItemsSourceProperty, new Binding { Source = this, Path = new PropertyPath("KeyItems") });
            // Two-way, so picking an item writes its selected value into KeyIndex, and setting
            // KeyIndex from code selects the matching item.
            comboBox.SetBinding(ComboBox.SelectedValueProperty, new Binding { Source = this, Path = new PropertyPath("KeyIndex"), Mode = BindingMode.TwoWay });
            comboBox.SetBinding(ComboBox.IsEnabledProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxIsEnabled") });

            grid.Children.Add(comboBox);

            // The header sits in row 1 between the buttons and the list, bottom-aligned so it
            // stays close to the list, using the control's own background and foreground and a
            // fixed bold size of 12.
            TextBlock textBlock = new TextBlock();
            Grid.SetRow(textBlock, 1);
            Grid.SetColumn(textBlock, 0);
            Grid.SetColumnSpan(textBlock, Math.Max(1, config.Items.Count));
            textBlock.SetBinding(TextBlock.BackgroundProperty, new Binding { Source = this, Path = new PropertyPath("Background") });
            textBlock.SetBinding(TextBlock.ForegroundProperty, new Binding { Source = this, Path = new PropertyPath("Foreground") });
            textBlock.SetBinding(TextBlock.TextProperty, new Binding { Source = this, Path = new PropertyPath("ComboBoxHeader") });
            textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            textBlock.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
            textBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            textBlock.SetValue(TextBlock.FontSizeProperty, 12.0);

            grid.Children.Add(textBlock);
            // Setting the content replaces any grid from an earlier call, so the buttons, header
            // and list are created afresh on every change.
            config.DependencyObject.SetValue(ContentControl.ContentProperty, grid);

            // With items present, Tab enters the group once and leaves on the next Tab instead of
            // stepping through every button; with no items the navigation mode is left as it was.
            if (config.Items.Count != 0)
            {
                KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);
            }
            
        }
        /// <summary>
        /// Runs when keyboard focus moves into or out of the group, and acts only on entry. It
        /// expects Content to be the Grid set by OnAnyParameterChanged. Focus goes to the first
        /// enabled drop-down list; if none is enabled, it goes to the first checked radio button;
        /// if no button is checked, focus stays where it landed.
        /// </summary>
        protected override void RadioGroupBoxIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var comboBoxList = ((Grid)Content).Children.OfType<MouseWheelComboBox>();
                foreach (var comboBox in comboBoxList)
                {
                    if (comboBox.IsEnabled)
                    {
                        comboBox.Focus();
                        return;
                    }
                }

                // IsChecked is nullable, so only buttons whose value is exactly true count;
                // buttons in the null, indeterminate state are skipped.
                var radioButtonList = ((Grid)Content).Children.OfType<RadioButton>().Select(obj=>new { obj, isChecked= obj.IsChecked }).Where(d=>d.isChecked!=null&&d.isChecked.Value==true).Select(d=>d.obj);

                // The loop body runs at most once: it focuses the first checked button and
                // returns.
                foreach (var radioButton in radioButtonList)
                {
                    radioButton.Focus();
                    return;
                }
            }
        }
        /// <summary>
        /// For each field, the event's NewValue is used when that field's property is the one
        /// changing; otherwise the current value is read from the object. A default event args has
        /// a null Property, so every field is then read from the object. ColumnCount is not filled
        /// here.
        /// </summary>
        protected override Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            return new Config(dependencyObject)
            {
                Items = e.Property != null && e.Property == ItemsProperty ? (IDictionary)e.NewValue : (IDictionary)dependencyObject.GetValue(ItemsProperty),
                Vertical = e.Property != null && e.Property == VerticalProperty ? (bool)e.NewValue : (bool)dependencyObject.GetValue(VerticalProperty),
                Texts = e.Property != null && e.Property == TextsProperty ? (List<object>)e.NewValue : (List<object>)dependencyObject.GetValue(TextsProperty),
                Keep = e.Property != null && e.Property == KeepProperty ? (double)e.NewValue : (double)dependencyObject.GetValue(KeepProperty)
            };
        }
    }
}
