/*
 * Turns a section list string into a Grid table for a tooltip. Row 0 holds four localized captions
 * taken from the main window's ViewModel, and each section then gets a row with its 1-based number
 * and three fields. Sections are separated by '|' and fields by ',', so "A,0,9|B,10,19" yields the
 * header and two data rows. Any failure while building, including a malformed section, returns
 * null instead of a partial table.
 */
using Quaneno.CALVAVO.Gui;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 設置值轉提示轉換器    
    /// </summary>
    internal class SetpToToolTipConverter : IValueConverters<Grid>
    {
        /// <summary>
        /// 設置值轉提示轉換器
        /// </summary>
        public SetpToToolTipConverter() : base(null)
        {
            
        }

        /// <summary>
        /// 設置值轉提示轉換
        /// </summary>
        /// <param name="value">區段清單</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">語系</param>
        /// <returns>區段明細</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try 
            {
                // Only a string value is accepted; anything else returns the null default.
                if (!VerifyValue(value) || value.GetType() != typeof(string)) { return DefaultValue; }
                // The captions come from the ViewModel bound to the main form. Until that form
                // exists with a ViewModel as its DataContext, no table is produced.
                ViewModel viewModel = FormSingleton.MainForm?.DataContext as ViewModel;
                if (viewModel == null) { return DefaultValue; }
                string sections = (string)value;
                // An empty string returns null, the same as the default, so the element gets no
                // tooltip content.
                if (string.IsNullOrEmpty(sections)) { return null; }
                
                // Four Auto-width columns hold the section number, type, start index and end
                // index. Rows are added as needed, all with Auto height.
                Grid grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                TextBlock textBlock = new TextBlock();
                // Each caption is formatted to text through {0}. In the header row, the number
                // caption is centred, the type caption is left-aligned and the two index captions
                // are right-aligned.
                textBlock.SetValue(TextBlock.TextProperty, string.Format("{0}", viewModel.ResourceDictionary["DownloadStepSec"]));                
                textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                textBlock.SetValue(Grid.RowProperty, 0);
                textBlock.SetValue(Grid.ColumnProperty, 0);
                grid.Children.Add(textBlock);
                textBlock = new TextBlock();
                textBlock.SetValue(TextBlock.TextProperty, string.Format("{0}", viewModel.ResourceDictionary["DownloadStepSectionType"]));
                textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                textBlock.SetValue(Grid.RowProperty, 0);
                textBlock.SetValue(Grid.ColumnProperty, 1);
                grid.Children.Add(textBlock);
                textBlock = new TextBlock();
                textBlock.SetValue(TextBlock.TextProperty, string.Format("{0}", viewModel.ResourceDictionary["DownloadStepStartIndex"]));
                textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                textBlock.SetValue(Grid.RowProperty, 0);
                textBlock.SetValue(Grid.ColumnProperty, 2);
                grid.Children.Add(textBlock);
                textBlock = new TextBlock();
                textBlock.SetValue(TextBlock.TextProperty, string.Format("{0}", viewModel.ResourceDictionary["DownloadStepEndIndex"]));
                textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                textBlock.SetValue(Grid.RowProperty, 0);
                textBlock.SetValue(Grid.ColumnProperty, 3);
                grid.Children.Add(textBlock);
                // A trailing '|', or an empty part between two separators, produces a section with
                // a single empty field. That section fails at split[1] and makes the whole result
                // null.
                string[] sectionValues = sections.Split('|');
                for (int i = 0; i < sectionValues.Length; i++)
                {
                    string sectionValue = sectionValues[i];
                    grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    // Each section must have at least three comma fields; fields beyond the third
                    // are ignored.
                    string[] split = sectionValue.Split(',');
                    textBlock = new TextBlock();
                    // Data rows start at grid row 1 because row 0 holds the header. The displayed
                    // number is i + 1, so the first section shows as 1.
                    textBlock.SetValue(TextBlock.TextProperty, string.Format("{0}", i + 1));                    
                    textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                    textBlock.SetValue(Grid.RowProperty, i + 1);
                    textBlock.SetValue(Grid.ColumnProperty, 0);
                    grid.Children.Add(textBlock);
                    textBlock = new TextBlock();
                    // Field 0 goes in the type column, left-aligned. Fields 1 and 2 fill the start
                    // and end index columns, right-aligned like their captions.
                    textBlock.SetValue(TextBlock.TextProperty, split[0]);
                    textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                    textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                    textBlock.SetValue(Grid.RowProperty, i + 1);
                    textBlock.SetValue(Grid.ColumnProperty, 1);
                    grid.Children.Add(textBlock);
                    textBlock = new TextBlock();
                    textBlock.SetValue(TextBlock.TextProperty, split[1]);
                    textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                    textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                    textBlock.SetValue(Grid.RowProperty, i + 1);
                    textBlock.SetValue(Grid.ColumnProperty, 2);
                    grid.Children.Add(textBlock);
                    textBlock = new TextBlock();                    
                    textBlock.SetValue(TextBlock.TextProperty, split[2]);
                    textBlock.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                    textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                    textBlock.SetValue(Grid.RowProperty, i + 1);
                    textBlock.SetValue(Grid.ColumnProperty, 3);
                    grid.Children.Add(textBlock);
                }
                // A new Grid is built on every conversion.
                return grid;
            } 
            catch { return DefaultValue; }
        }
    }
}
