/*
 * Copies all bound values into a new array, so that a MultiBinding passes every source to its
 * target as one object, with no count or unset check.
 */
using System;
using System.Linq;

namespace Quaneno.QTone.Core
{
    internal class MultiObjectConverter : IMultiValueConverters
    {
        public MultiObjectConverter() : base(0, string.Empty) { }

        public override object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return values.ToArray();
        }
    }
}
