/*
 * Copies the data turning points of a TelrevanSync into a new list, passing each one through
 * Clone, so the result is a list separate from the sync's own collection. A null, any other type
 * or an exception returns the default list, which is created once in the constructor and shared by
 * every failed call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 同步化 TelrevanNode 轉換器
    /// </summary>
    internal class SyncToTelrevanNodesConverter : IValueConverters<List<TelrevanNode>>
    {
        public SyncToTelrevanNodesConverter() : base(new List<TelrevanNode>())
        {
        }

        #region override function
        public override Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValue(value) is false || value is null || value.GetType() != typeof(TelrevanSync))
                {
                    return DefaultValue;
                }
                return (value as TelrevanSync).DataTurningPoints.Select(point => point.Clone()).ToList();
            }
            catch
            {
                return DefaultValue;
            }
        }
        #endregion override function
    }
}
