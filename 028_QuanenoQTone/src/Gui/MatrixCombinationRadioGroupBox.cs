/*
 * Lays out one radio button per entry of the Items dictionary as a matrix: the first entry fills
 * the top row across all columns, and the rest fill ColumnCount columns row by row beneath it.
 * GetConfig collects Items, Texts, Vertical, Keep and ColumnCount into a Config, and
 * OnAnyParameterChanged builds a new grid from it that replaces the content. Each button takes its
 * label from Texts or from the entry value's Text, and its checked state from Index on the nearest
 * RadioGroupBox ancestor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Gui
{
    public class MatrixCombinationRadioGroupBox : RadioGroupBox
    {
        #region Variables
        /// <summary>
        /// Defaults to 1 and must stay at least 1, because both the row count and the cell
        /// placement divide by it; changes are passed to RadioGroupBox.AnyChanged.
        /// </summary>
        public static DependencyProperty ColumnCountProperty = DependencyProperty.Register("ColumnCount", typeof(int), typeof(MatrixCombinationRadioGroupBox), new PropertyMetadata(1, new PropertyChangedCallback(RadioGroupBox.AnyChanged)));
        #endregion
        #region Properties
        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }
        #endregion
        protected override void OnAnyParameterChanged(Config config)
        {
            Grid grid = new Grid();
            List<RadioButton> radioButtonList = new List<RadioButton>();
            int index = 0;

            foreach (DictionaryEntry entry in config.Items)
            {
                RadioButton radioButton = new RadioButton
                {
                    HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, FontFamily = Settings.FontFamily,
                    Style = (Style)Resources["RadioButtonType"]
                };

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

                radioButton.GotKeyboardFocus += RadioGroupBox.RadioButtonGotKeyboardFocus;
                radioButton.Checked += RadioGroupBox.RadioButtonChecked;

                // This runs inside the item loop, so the definitions are cleared and rebuilt for
                // every item and only the last pass counts; with no items the grid gets no
                // definitions at all.
                grid.ColumnDefinitions.Clear();
                grid.RowDefinitions.Clear();

                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // Row 0 holds the first item, so only Count minus 1 items need rows: with 7 items
                // and 3 columns, rowCount is ceil(6 / 3) = 2, giving three rows in all, while a
                // single item adds no rows.
                var rowCount = Convert.ToInt16(Math.Ceiling((config.Items.Count-1) / (double)config.ColumnCount));

                for (int j = 0; j < config.ColumnCount; j++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }

                for (int j = 0; j < rowCount; j++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }
                
                radioButtonList.Add(radioButton);
            }

            for (int j = 0; j < radioButtonList.Count; j++)
            {
                RadioButton radioButton = radioButtonList[j];

                if (j > 0)
                {
                    // Vertical decides which side gets the Keep gap: a right margin when true, a
                    // left margin otherwise; the first button never gets one.
                    radioButton.SetValue(RadioButton.MarginProperty, config.Vertical ? new Thickness(0, 0, config.Keep, 0) : new Thickness(config.Keep, 0, 0, 0));
                }
                
                grid.Children.Add(radioButton);

                // The first button spans all ColumnCount columns of row 0.
                if (j == 0)
                {
                    Grid.SetRow(radioButton, 0);
                    Grid.SetColumn(radioButton, 0);
                    Grid.SetColumnSpan(radioButton, config.ColumnCount);
                }
                else
                {
                    // Later buttons fill the matrix row by row starting at row 1: with ColumnCount
                    // 3, j = 4 lands in row floor(3 / 3) + 1 = 2 and column 3 % 3 = 0.
                    Grid.SetRow(radioButton, Convert.ToInt16(Math.Floor((j - 1) / (double)ColumnCount) + 1));
                    Grid.SetColumn(radioButton, (j - 1) % ColumnCount);
                }
            }

            config.DependencyObject.SetValue(ContentProperty, grid);
            
            // Once there are buttons, Tab visits the group a single time rather than stepping
            // through each button.
            if (config.Items.Count != 0)
            {
                KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Once);
            }
            
        }
        /// <summary>
        /// Follows the same pattern as the other GetConfig, with ColumnCount added: a field takes
        /// NewValue when its property is the one changing, and otherwise reads the current value
        /// from the object.
        /// </summary>
        protected override Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            return new Config(dependencyObject)
            {
                Items = e.Property != null && e.Property == ItemsProperty ? (IDictionary)e.NewValue : (IDictionary)dependencyObject.GetValue(ItemsProperty),
                Vertical = e.Property != null && e.Property == VerticalProperty ? (bool)e.NewValue : (bool)dependencyObject.GetValue(VerticalProperty),
                Texts = e.Property != null && e.Property == TextsProperty ? (List<object>)e.NewValue : (List<object>)dependencyObject.GetValue(TextsProperty),
                Keep = e.Property != null && e.Property == KeepProperty ? (double)e.NewValue : (double)dependencyObject.GetValue(KeepProperty),
                ColumnCount = e.Property != null && e.Property == ColumnCountProperty ? (int)e.NewValue : (int)dependencyObject.GetValue(ColumnCountProperty)
            };
        }
    }
}
