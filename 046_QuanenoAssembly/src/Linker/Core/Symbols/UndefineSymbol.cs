/*
 * Placeholder for a name that is referenced but not defined; it is never usable, and asking for
 * its value throws E13010 with the name.
 */
using System;

namespace Quaneno.Assembly.Linker.Core.Symbols
{
    class UndefineSymbol : AbstractSymbol
    {
        public UndefineSymbol(string name)
            : base(name, SymbolType.Undefine,SymbolAttr.None)
        {
        }

        public override bool CanUse()
        {
            return false;
        }

        /// <summary>
        /// Only another UndefineSymbol with the same name is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ( ! (obj is UndefineSymbol) )
                return false;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override int GetValue()
        {
            throw new LinkerException(MessageCode.E13010, Name);
        }
    }
}
