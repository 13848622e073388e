using System;
using Quaneno.QCode.Compiler.NY45;

namespace Quaneno.QCode.Compiler.NY45
{
    /// <summary>
    /// represents a register instance, identified by its name (case-insensitive).
    /// </summary>
    class Register
    {
        /// <summary>
        /// The name of this register.
        /// </summary>
        public String Name { get; internal set; }

        /// <summary>
        /// The address of this register.
        /// </summary>
        public int Address { get; internal set; }

        /// <summary>
        /// The page number of this register.
        /// </summary>
        public int Page { get; internal set; }

        internal bool IsUserRegister { get; set; }

        /// <summary>
        /// Initialize a new instance of the Register class.
        /// </summary>
        public Register()
        {
            IsUserRegister = false;
            // Starts empty rather than null so Equals and GetHashCode can lower the name.
            Name = "";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Register))
                return false;
            var tgt = (Register)obj;

            // Compares names case-insensitively, so "ACC" and "acc" are equal even when address
            // and page differ.
            return Name.ToLower().Equals(tgt.Name.ToLower());
        }

        public override int GetHashCode()
        {
            // Hashes the lowered name so hash codes agree with Equals; Name must not be null, or
            // both methods throw.
            return Name.ToLower().GetHashCode();
        }
    }
}
