/*
 * Works out the width left for a list view column that has no fixed width. It starts from the list
 * view's actual width and subtracts every column width that is set, then 10 more.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
    class StarWidthConverter : IValueConverters<double>
    {
        public StarWidthConverter() : base(0)
        {
        }


        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            try
            {
                // Only an exact ListView is accepted, so a subclass also gets the default of 0.
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(ListView))
                {
                    return DefaultValue;
                }
                ListView listView = (ListView)value;

                double width = listView.ActualWidth;
                width =
                ((GridView)listView.View)
                    .Columns.Where(t => !double.IsNaN(t.Width))
                    .Aggregate(
                    width,
                    (current, t) => current - t.Width);
                // With width 500 and columns of 100, unset and 150, the result is 500 − 250 − 10 =
                // 240.
                return width - 10;
            }
            catch
            {
                // Any exception, such as a view that is not a GridView, falls back to the default.
                return DefaultValue;
            }

        }
    }
}
