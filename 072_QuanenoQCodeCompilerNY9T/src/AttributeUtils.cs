/*
 * Reads the custom attributes of type T, ignoring inherited ones, from the member of o's type
 * whose name equals o.ToString(); it throws if no such member exists.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    using System;
    using System.Linq;

    internal static class AttributeUtils
    {
        public static T[] GetAttributes<T>(object o) where T : Attribute
        {
            return o.GetType().GetMember(o.ToString())[0].GetCustomAttributes(typeof(T), false)
                .Cast<T>().ToArray();
        }
    }
}
