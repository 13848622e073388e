using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Util
{
    /// <summary>
    /// Reads the attributes set on enum members: Description, FileExtension and any other.
    /// </summary>
    public static class EnumEx
    {
        /// <summary>
        /// Returns the first attribute of type T on the member, or null when the value names no
        /// member or the member has none.
        /// </summary>
        public static T GetAttributeOfType<T>(this Enum value) where T : Attribute
        {
            if (value == null)
            {
                return null;
            }
            // Members that share a value (other names for one member) are all looked at, since
            // ToString returns only one of their names.
            Type type = value.GetType();
            return type.GetFields(BindingFlags.Public | BindingFlags.Static)
                       .Where(field => Equals(field.GetValue(null), value))
                       .SelectMany(field => field.GetCustomAttributes(typeof(T), false).OfType<T>())
                       .FirstOrDefault();
        }

        /// <summary>
        /// The Description text of the member; for a file type, the four-character type id of
        /// its FileExtension attribute; otherwise the member name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var attribute = value.GetAttributeOfType<DescriptionAttribute>();
            if (attribute != null)
            {
                return attribute.Description;
            }
            var fileExtension = value.GetAttributeOfType<FileExtensionAttribute>();
            return fileExtension != null ? fileExtension.TypeId4 : FirstName(value);
        }

        /// <summary>
        /// The name of the first declared member of the value: ToString returns any one of the
        /// names that share a value, so another name for a member could stand in for it.
        /// </summary>
        private static string FirstName(Enum value)
        {
            var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                             .FirstOrDefault(f => Equals(f.GetValue(null), value));
            return field != null ? field.Name : value.ToString();
        }

        /// <summary>
        /// The file extension (without the dot) given by the member's FileExtension attribute, or
        /// the member name in lower case when it has none.
        /// </summary>
        public static string GetFileTypeExtension(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var attribute = value.GetAttributeOfType<FileExtensionAttribute>();
            return attribute != null ? attribute.Extension : value.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// The member of enumType whose Description (or, lacking one, whose name) equals the text.
        /// </summary>
        public static object GetValueFromDescription(this string description, Type enumType)
        {
            if (enumType == null || !enumType.IsEnum)
            {
                throw new InvalidOperationException();
            }
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                    {
                        return field.GetValue(null);
                    }
                }
                else if (field.Name == description)
                {
                    return field.GetValue(null);
                }
            }
            throw new ArgumentException("Not found.", nameof(description));
        }

        /// <summary>
        /// Typed form of GetValueFromDescription.
        /// </summary>
        public static T GetValueFromDescription<T>(this string description) where T : struct
        {
            return (T)GetValueFromDescription(description, typeof(T));
        }
    }
}
