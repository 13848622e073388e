/*
 * Gives a boxed enum's first display string, or empty for null. Non-enum input throws
 * InvalidCastException.
 */
using Quaneno.BelnoRen.Core.Factory;
using System;

namespace Quaneno.BelnoRen.Core.Sinomcu
{
    internal class Constant : IConstant
    {
        internal static string GetValueString(Object data)
        {
            return data == null ? string.Empty : IConstant.ToFirstString((Enum)data);
        }
    }
}
