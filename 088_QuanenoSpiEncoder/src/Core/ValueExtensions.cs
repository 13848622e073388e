using System;
using System.Linq;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Small helpers that pass a value on to a call, so the value can be used inline.
    /// </summary>
    internal static class ValueExtensions
    {
        /// <summary>
        /// True when the value equals any of the given values.
        /// </summary>
        internal static bool OrIsEq<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }

        /// <summary>
        /// Calls the action with the value, which may be null.
        /// </summary>
        internal static void Pipe<T>(this T value, Action<T> action)
        {
            action(value);
        }

        /// <summary>
        /// Calls the action with the value, which may be null.
        /// </summary>
        internal static void Let<T>(this T value, Action<T> action)
        {
            action(value);
        }

        /// <summary>
        /// The result of the function for the value.
        /// </summary>
        internal static TResult Transform<T, TResult>(this T value, Func<T, TResult> function)
        {
            return function(value);
        }

        /// <summary>
        /// Calls the action with the value and returns the value.
        /// </summary>
        internal static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }

        /// <summary>
        /// Calls the function with the value and the argument, drops its result and returns the
        /// value.
        /// </summary>
        internal static T Also<T, TArgument, TResult>(this T value, Func<T, TArgument, TResult> function, TArgument argument)
        {
            function(value, argument);
            return value;
        }
    }
}
