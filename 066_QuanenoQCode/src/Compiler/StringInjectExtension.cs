using System.Linq;

namespace Quaneno.QCode.Compiler
{
    internal static class StringInjectExtension
    {
        /// <summary>
        /// Replaces each "{name}" in the text with the value of the property of that name of the
        /// given object; other braces are left for string.Format.
        /// </summary>
        public static string Inject(this string text, object values)
        {
            if (text == null || values == null)
            {
                return text;
            }
            return values.GetType().GetProperties().Aggregate(text, (current, property) =>
                current.Replace("{" + property.Name + "}", (property.GetValue(values, null) ?? string.Empty).ToString()));
        }
    }
}
