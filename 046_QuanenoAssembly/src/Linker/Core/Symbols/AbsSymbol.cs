/*
 * Symbol with a fixed integer value that needs no section placement, so it is usable at any time.
 */
using System;

namespace Quaneno.Assembly.Linker.Core.Symbols
{
    class AbsSymbol : AbstractSymbol
    {
        private readonly int _value;
        public AbsSymbol(string name, SymbolType type, int value)
            :base(name, type,SymbolAttr.None)
        {
            _value = value;
        }

        public override bool CanUse()
        {
            return true;
        }

        /// <summary>
        /// Equal only to another AbsSymbol with the same value, name and type; Attr is not
        /// compared. The name-based hash stays consistent, since equal symbols share a name.
        /// </summary>
        public override bool Equals(object obj)
        {
            AbsSymbol sym = obj as AbsSymbol;
            if (sym == null)
                return false;
            if (_value != sym._value)
            {
                return false;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override int GetValue()
        {
            return _value;
        }
    }
}
