/*
 * Passes every value through, unchecked, as a new object array, so several inputs reach the target
 * as one object. The base receives zero and null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    internal class MultiObjectConverter : IMultiValueConverters<List<Object>>
    {
        public MultiObjectConverter() : base(0, null)
        {
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture) => values.ToArray();
        #endregion override function
    }
}
