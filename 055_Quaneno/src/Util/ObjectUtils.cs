using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Util
{
    /// <summary>
    /// A switch on the run-time type of an object, and hash codes that stay the same from one run
    /// to the next.
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// One case of Switch: for an object of type T it gives the action to run on it, for any
        /// other object null.
        /// </summary>
        public static Func<object, System.Action> Case<T>(Action<T> action)
        {
            return obj => obj is T value ? (System.Action)(() => action(value)) : null;
        }

        /// <summary>
        /// Runs the first case that matches the object; nothing when none matches.
        /// </summary>
        public static Action<object> Switch(params Func<object, System.Action>[] cases)
        {
            return obj =>
            {
                foreach (var @case in cases)
                {
                    System.Action action = @case(obj);
                    if (action != null)
                    {
                        action();
                        return;
                    }
                }
            };
        }

        /// <summary>
        /// Combines the hash codes of the values; strings are hashed from their characters, so the
        /// result does not change between runs.
        /// </summary>
        public static int GetDeterministicHashCode(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                foreach (object value in values ?? new object[0])
                {
                    hash = hash * 31 + HashOf(value);
                }
                return hash;
            }
        }

        public static int GetDeterministicHashCode<T>(params T[] values)
        {
            return GetDeterministicHashCode((values ?? new T[0]).Cast<object>().ToArray());
        }

        private static int HashOf(object value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value is string text)
            {
                unchecked
                {
                    int hash = 23;
                    foreach (char c in text)
                    {
                        hash = hash * 31 + c;
                    }
                    return hash;
                }
            }
            if (value is System.Collections.IEnumerable items)
            {
                return GetDeterministicHashCode(items.Cast<object>().ToArray());
            }
            return value.GetHashCode();
        }
    }
}
