using System;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Checks written as a condition followed by the exception it raises.
    /// </summary>
    internal static class BooleanExtensions
    {
        /// <summary>
        /// Throws the exception when the value is true.
        /// </summary>
        internal static void ThrowIfTrue(this bool value, Exception exception)
        {
            if (value)
            {
                throw exception;
            }
        }
    }
}
