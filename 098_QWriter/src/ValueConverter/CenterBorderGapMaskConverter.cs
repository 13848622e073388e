/*
 * Builds a VisualBrush mask for a control of the given size that is black everywhere except a
 * transparent slot in the middle. The slot is gapWidth wide and covers only the top half of the
 * height. The brush is drawn from a Grid with three columns (star, fixed gap, star) and two rows
 * (fixed half height, star). Black rectangles fill both side columns and only the lower cell of
 * the gap column. For example, gap 40, width 200 and height 30 give columns of 80/40/80 and rows
 * of 15/15, so x 80–120 and y 0–15 stay transparent.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Q_Writer.ValueConverter
{
    public class CenterBorderGapMaskConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Type doubleType = typeof(double);
            // All three inputs must be boxed doubles in the order gap width, control width,
            // control height. Anything else returns UnsetValue, so the binding falls back to its
            // FallbackValue.
            if (values == null || values.Length != 3
                || values[0] == null || !doubleType.IsAssignableFrom(values[0].GetType())
                || values[1] == null || !doubleType.IsAssignableFrom(values[1].GetType())
                || values[2] == null || !doubleType.IsAssignableFrom(values[2].GetType()))
            {
                return DependencyProperty.UnsetValue;
            }

            double gapWidth = (double)values[0];
            double controlWidth = (double)values[1];
            double controlHeight = (double)values[2];

            // A zero width or height yields no brush at all rather than an empty grid.
            if (controlWidth == 0 || controlHeight == 0)
            {
                return null;
            }

            Grid containerGrid = new Grid()
            {
                Width = controlWidth,
                Height = controlHeight
            };

            ColumnDefinition colLeftStar = new ColumnDefinition();  // *
            ColumnDefinition colCenterGap = new ColumnDefinition(); // Gap
            ColumnDefinition colRightStar = new ColumnDefinition(); // *
            colLeftStar.Width = new GridLength(1, GridUnitType.Star);
            colCenterGap.Width = new GridLength(gapWidth);
            colRightStar.Width = new GridLength(1, GridUnitType.Star);
            containerGrid.ColumnDefinitions.Add(colLeftStar);
            containerGrid.ColumnDefinitions.Add(colCenterGap);
            containerGrid.ColumnDefinitions.Add(colRightStar);

            RowDefinition rowTopStar = new RowDefinition();
            RowDefinition rowBottomHalf = new RowDefinition();
            // Fixing the top row to half the height places the open part of the gap exactly above
            // the vertical midpoint.
            rowTopStar.Height = new GridLength(controlHeight / 2);
            rowBottomHalf.Height = new GridLength(1, GridUnitType.Star);
            containerGrid.RowDefinitions.Add(rowTopStar);
            containerGrid.RowDefinitions.Add(rowBottomHalf);

            Rectangle brushLeftStar = new Rectangle();
            Rectangle brushCenterGap = new Rectangle();
            Rectangle brushRightStar = new Rectangle();

            brushLeftStar.Fill = Brushes.Black;
            brushCenterGap.Fill = Brushes.Black;
            brushRightStar.Fill = Brushes.Black;

            // The side rectangles span both rows, while the center one sits only in row 1, which
            // leaves row 0 of the gap column unpainted.
            Grid.SetRowSpan(brushLeftStar, 2);
            Grid.SetRow(brushLeftStar, 0);
            Grid.SetColumn(brushLeftStar, 0);
            Grid.SetRow(brushCenterGap, 1);
            Grid.SetColumn(brushCenterGap, 1);
            Grid.SetRowSpan(brushRightStar, 2);
            Grid.SetRow(brushRightStar, 0);
            Grid.SetColumn(brushRightStar, 2);

            containerGrid.Children.Add(brushLeftStar);
            containerGrid.Children.Add(brushCenterGap);
            containerGrid.Children.Add(brushRightStar);

            return new VisualBrush(containerGrid);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one DoNothing is returned, and no source values are updated.
            return new object[] { Binding.DoNothing };
        }
    }
}
