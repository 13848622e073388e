/*
 * Turns an option value into display text, preferring a per-option override and otherwise falling
 * back to the enum's description or ToString.
 */
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Each option item maps to an inner table from a boxed value to its text.
    /// </summary>
    internal abstract class absOptionDescription : Dictionary<OptionItem, Dictionary<object, string>>
    {
        internal string GetText<T>(OptionItem optionItem, T value, string format = null)
        {
            // This is null when T is not an enum, which selects the ToString branch.
            var enumValue = value as System.Enum;
            // The boxed value only matches keys its Equals accepts, so an int 1 misses a stored
            // long 1.
            if (!ContainsKey(optionItem) || !this[optionItem].ContainsKey(value))
            {
                if (enumValue == null)
                {
                    if (string.IsNullOrEmpty(format))
                    {
                        return value.ToString();
                    }
                    else
                    {
                        // For example, format "[{0}]" with value 5 gives "[5]".
                        return string.Format(format, value);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(format))
                    {
                        return EnumEx.GetDescription(enumValue);
                    }
                    else
                    {
                        return string.Format(format, EnumEx.GetDescription(enumValue));
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(format))
                {
                    // A stored entry takes priority over any enum description.
                    return this[optionItem][value];
                }
                else
                {
                    return string.Format(format, this[optionItem][value]);
                }
            }
        }
    }
}
