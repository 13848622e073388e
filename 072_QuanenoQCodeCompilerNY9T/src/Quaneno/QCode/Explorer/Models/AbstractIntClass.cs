/*
 * Gives derived classes value equality over one wrapped integer. Equals, == and != all compare the
 * stored int, and the hash code is that int.
 */
using System;

namespace Quaneno.QCode.Explorer.Models
{
    [System.Diagnostics.DebuggerDisplay("{_value}")]
    public abstract class AbstractIntClass
    {
        protected readonly int _value;

        protected AbstractIntClass(int value)
        {
            this._value = value;
        }

        public override bool Equals(object obj)
        {
            var other = obj as AbstractIntClass;
            // The cast makes this a reference null check rather than a call to the overloaded ==
            // operator.
            if ((object)other == null)
            {
                return false;
            }
            if (_value != other._value)
            {
                return false;
            }

            return true;
        }

        public bool Equals(AbstractIntClass p)
        {
            return (object)p != null && _value == p._value;
        }

        public static bool operator ==(AbstractIntClass lhs, AbstractIntClass rhs)
        {
            // This returns true for the same instance, and also when both sides are null.
            if ((object)lhs == (object)rhs)
            {
                return true;
            }

            if ((object)lhs == null || (object)rhs == null)
            {
                return false;
            }

            return lhs.Equals(rhs);

        }

        public override int GetHashCode()
        {
            // Equal values give equal hashes, as Equals requires.
            return this._value;
        }

        public static bool operator !=(AbstractIntClass lhs, AbstractIntClass rhs)
        {
            return !(lhs == rhs);
        }

    }
}
