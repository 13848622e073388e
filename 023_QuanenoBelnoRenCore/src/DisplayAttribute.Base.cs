/*
 * Attaches display strings and body values to a field, and the attribute can be applied several
 * times to the same field.
 */
using System;

namespace Quaneno.BelnoRen.Core;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal class DisplayAttribute : Attribute
{
    internal DisplayAttribute(string displayValue, object[] icBodys)
    {
        DisplayValues = new[] { displayValue };
        // An empty body list is replaced by one empty string, so an empty input still yields one
        // item.
        IcBodys = icBodys.Length == 0 ? [string.Empty] : icBodys;
    }

    internal DisplayAttribute(string[] displayValues, params object[] icBodys)
    {
        DisplayValues = displayValues;
        IcBodys = icBodys.Length == 0 ? [string.Empty] : icBodys;
    }

    internal string[] DisplayValues { get; private set; }
    internal object[] IcBodys { get; private set; }
}
