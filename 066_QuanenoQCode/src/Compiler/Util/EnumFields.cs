using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quaneno.QCode.Compiler.Util
{
    /// <summary>
    /// The members of an enum that hold one value: a member and the other names given to the same
    /// value. The name a value prints as is only one of them, so attributes are looked up on all.
    /// </summary>
    internal static class EnumFields
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        /// <summary>
        /// The public members of the enum type, in declaration order.
        /// </summary>
        public static FieldInfo[] All(Type enumType)
        {
            return fields.GetOrAdd(enumType, t => t.GetFields(BindingFlags.Public | BindingFlags.Static));
        }

        /// <summary>
        /// The members holding the value: the one named by the value's text first, then the others
        /// in declaration order. None for a value that no member holds.
        /// </summary>
        public static IEnumerable<FieldInfo> Of(object value)
        {
            var type = value.GetType();
            var named = type.GetField(value.ToString());
            if (named != null)
            {
                yield return named;
            }
            foreach (var field in All(type))
            {
                if (field != named && Equals(field.GetValue(null), value))
                {
                    yield return field;
                }
            }
        }

        /// <summary>
        /// The attributes of type T of the first member holding the value that carries any; empty
        /// when none does.
        /// </summary>
        public static T[] Attributes<T>(object value) where T : Attribute
        {
            foreach (var field in Of(value))
            {
                var attrs = field.GetCustomAttributes(typeof(T), false).Cast<T>().ToArray();
                if (attrs.Length > 0)
                {
                    return attrs;
                }
            }
            return new T[0];
        }
    }
}
