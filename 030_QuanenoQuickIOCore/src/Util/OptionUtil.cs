/*
 * Turns any value into display text: empty for null, the Description text for enums, and ToString
 * otherwise.
 */
using Quaneno.Util;
using System;

namespace Quaneno.Quick_IO.Core.Util
{
    static class OptionUtil
    {
        public static string GetOptionText<T>(this T value)
        {
            if (value is null)
            {
                return string.Empty;
            }

            // Tests the static type T, so an enum passed as object falls through to ToString.
            if (typeof(T).IsEnum)
            {
                // GetDescription comes from Quaneno.Util; enum members here carry Description
                // attributes.
                return (value as Enum).GetDescription();
            }

            return value.ToString();
        }
    }
}
