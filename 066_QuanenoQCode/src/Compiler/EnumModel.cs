/*
 * Generic holder pairing a parsed value with its location, stored as given without substitution.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class EnumModel<T>
    {
        public EnumModel(T value, ITextLocation location)
        {
            Value = value;
            Location = location;
        }

        public T Value { get; private set; }

        public ITextLocation Location { get; private set; }

        /// <summary>
        /// A null Value prints as an empty string rather than throwing.
        /// </summary>
        public override string ToString()
        {
            if (Value != null)
                return Value.ToString();
            return String.Empty;
        }
    }
}
