/*
 * Reflection helpers that translate between enum members and their Description text. GetValues and
 * GetString go from members to display text, and GetValueFromDescription goes the other way.
 * GetDefaultValue supplies the fallback from a DefaultValue attribute on the enum type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Quaneno.Mp3Like.Core.Utils
{
    public static class EnumUtils
    {
        /// <summary>
        /// Replacement for <see cref="System.Enum.GetValues"/>, which takes the <see cref="BrowsableAttribute"/>
        /// (<see cref="Attribute"/>) and <see cref="DescriptionAttribute"/> into account.
        /// </summary>
        /// <param name="enumeration">
        /// The enum for which to get the values.
        /// </param>
        /// <returns>
        /// An array of values for the enum type, taking the attributes into account.
        /// </returns>
        public static Array GetValues(Type enumeration)
        {
            var values = Enum.GetValues(enumeration);

            var values2 = new ArrayList();
            // Enum.GetValues yields the values in numeric order; each one is mapped back to its
            // field by name to read its attributes.
            foreach (Enum value in values)
            {
                var fieldInfo = enumeration.GetField(value.ToString());
                if (fieldInfo == null)
                {
                    continue;
                }
                var attribs1 = fieldInfo.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                // Only the first Browsable attribute counts, and a member marked Browsable(false)
                // is left out of the result.
                if (attribs1 != null && attribs1.Length > 0 && !attribs1.First().Browsable)
                {
                    continue;
                }

                var attribs2 = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                if (attribs2 != null && attribs2.Length > 0)
                {
                    values2.Add(attribs2.First().Description);
                }
                else
                {
                    values2.Add(value);
                }
            }

            // The result is an object array that mixes description strings and boxed enum values;
            // for AudioTypes it holds the strings "Unknow", "Wave", "Mp3".
            return values2.ToArray();
        }


        /// <summary>
        /// Scans the type's public fields. A member with a Description matches only on that text,
        /// and a member without one matches on its name, so IxbeZo is found by "NY5+" but not by
        /// "IxbeZo". The comparison is exact and case-sensitive.
        /// </summary>
        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }

            foreach (var fieldInfo in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(fieldInfo,
                    typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T)fieldInfo.GetValue(null);
                }
                else
                {
                    if (fieldInfo.Name == description)
                        return (T)fieldInfo.GetValue(null);
                }
            }
            // With no match, the result falls back to the enum type's DefaultValue attribute.
            return GetDefaultValue<T>(type);
        }

        public static T GetDefaultValue<T>(Type type)
        {
            // If the type has no DefaultValue attribute, the null-conditional gives null, and
            // casting null to an enum T throws NullReferenceException.
            return (T)(Attribute.GetCustomAttribute(type,
                typeof(DefaultValueAttribute)) as DefaultValueAttribute)?.Value;
        }

        /// <summary>
        /// Finds the member's field by name and returns its first Description, or the member name
        /// if it has none. A value that matches no member, such as (LvrTypes)99, has ToString "99",
        /// so GetField returns null and the call throws.
        /// </summary>
        public static string GetString(Enum type)
        {
            var customAttributes =
                (DescriptionAttribute[])type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            return customAttributes.Length == 0 ? type.ToString() : customAttributes[0].Description;
        }
    }
}
