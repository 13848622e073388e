/*
 * Normal symbol whose value is a settable offset and is not tied to any section; equality is the
 * base name-and-type check.
 */
namespace Quaneno.Assembly.Linker.Core.Symbols
{
	class VirtualSymbol : AbstractSymbol, IRelocSymbol
	{
        public int Offset { get; set; }

		public VirtualSymbol(string name, int offset)
			: base(name, SymbolType.Normal,SymbolAttr.None )
		{
            Offset = offset;
		}

        public override bool CanUse()
        {
            return true;
        }

        public override int GetValue()
        {
            return Offset;
        }
    }
}
