using System;

namespace Quaneno.Util
{
    /// <summary>
    /// Determines whether the class can create an exact copy of itself.
    /// </summary>
    /// <typeparam name="T">The type of class that allows cloning.</typeparam>
    public interface ICloneable<out T> : ICloneable where T : ICloneable<T>
    {
        /// <summary>
        /// Creates a new object that is a copy of this instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        new T Clone();
    }
}
