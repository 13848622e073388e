/*
 * Names a special usage as a value object: equality and hash come from the name string alone,
 * ToString upper-cases it, and NONE carries an empty name.
 */
using System;

namespace Quaneno.QCode
{
    public class SpecialUsage
    {

        readonly String name = String.Empty;
        internal SpecialUsage(String name)
        {
            this.name = name;
        }

        public override bool Equals(object obj)
        {
            var lhs = this;
            var rhs = obj as SpecialUsage;
            if (rhs == null)
                return false;
            // The comparison is ordinal and case-sensitive, so "x" and "X" are unequal though both
            // print as "X".
            return (lhs.name == rhs.name);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(name);
        }

        public override string ToString()
        {
            return name.ToUpper();
        }

        public static SpecialUsage NONE = new SpecialUsage("");
    }
}
