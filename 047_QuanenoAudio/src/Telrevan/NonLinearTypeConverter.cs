using System;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Stores a non-linear curve type as the byte of its enum value.
    /// </summary>
    static class NonLinearTypeConverter
    {
        /// <summary>
        /// A byte that is no curve type reads back as the type with value 0.
        /// </summary>
        internal static NonLinearType Convert(byte value)
        {
            return Enum.GetValues(typeof(NonLinearType)).Cast<NonLinearType>().FirstOrDefault(type => System.Convert.ToInt32(type) == value);
        }

        internal static byte Convert(NonLinearType type)
        {
            return System.Convert.ToByte(type);
        }
    }
}
