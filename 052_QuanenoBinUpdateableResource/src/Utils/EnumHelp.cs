/*
 * Reflection helpers that turn enum members into display text and back. They use a member's
 * DescriptionAttribute text when it has one and its name otherwise. GetValues builds a display
 * list for a whole enum type, and GetString gives the text for one value. GetValueFromDescription
 * parses such text back into a value, so for a named member the text from GetString is accepted
 * again by GetValueFromDescription on the same enum.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Quaneno.Bin.UpdateableResource.Utils
{
    /// <summary>
    /// 列舉輔助類別
    /// </summary>
    public class EnumHelp
    {
        /// <summary>
        /// 傳入列舉類型
        /// </summary>
        /// <param name="enumeration"></param>
        /// <returns></returns>
        public static Array GetValues(Type enumeration)
        {
            Array enumValueList = System.Enum.GetValues(enumeration);
            ArrayList arrayList = new ArrayList();

            foreach (System.Enum enumValue in enumValueList)
            {
                // Looks up the public field whose name equals the value's string form. A value
                // with no such field is skipped.
                FieldInfo fi = enumeration.GetField(enumValue.ToString());
                if (fi == null) continue;

                BrowsableAttribute[] browsableAttribeds = fi.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                // A member is listed unless its first BrowsableAttribute says false. So
                // [Browsable(false)] hides a member, while members without the attribute stay in
                // the list.
                if (browsableAttribeds == null || browsableAttribeds.Length == 0 || browsableAttribeds[0].Browsable)
                {
                    DescriptionAttribute[] attributes = (fi.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[]);
                    // The returned array mixes element types: a string for members with a
                    // DescriptionAttribute and the boxed enum value for members without one.
                    if (attributes != null && attributes.Length > 0)
                        arrayList.Add(attributes[0].Description);
                    else
                        arrayList.Add(enumValue);
                }
            }

            return arrayList.ToArray();
        }

        /// <summary>
        /// 傳入列舉類型
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            // Casts the boxed field value to T. T has to be the enum type itself, because the
            // non-generic overload throws for any type that is not an enum.
            return (T)GetValueFromDescription(description, type);
        }

        /// <summary>
        /// 傳入列舉類型
        /// </summary>
        /// <param name="description"></param>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static object GetValueFromDescription(string description, Type enumType)
        {
            var type = enumType;
            // Rejects a non-enum type with InvalidOperationException before any matching is tried.
            if (!enumType.IsEnum) throw new InvalidOperationException();
            foreach (var field in type.GetFields())
            {
                // A member that has a DescriptionAttribute matches only on that text, never on its
                // name, while members without one match on their name. Comparison is exact and
                // case-sensitive, and the first match in field order wins. Example: for a member X
                // with Description "Hi", passing "Hi" returns X, but passing "X" does not.
                if (Attribute.GetCustomAttribute(field,
                typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return field.GetValue(null);
                }
            }
            // When nothing matches, the ArgumentException carries "Not found." as its message and
            // the unmatched text itself as its parameter name.
            throw new ArgumentException("Not found.", description);
        }

        /// <summary>
        /// 獲取列舉描述值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetString(System.Enum type)
        {
            // Finds the member's field by the value's name and returns the first
            // DescriptionAttribute text, or the name when there is none. Attributes are read
            // without inheritance.
            var member = type.GetType().GetField(type.ToString());
            DescriptionAttribute[] p = (DescriptionAttribute[])member.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (p.Length == 0)
                return type.ToString();
            else
                return p[0].Description;
        }
    }
}
