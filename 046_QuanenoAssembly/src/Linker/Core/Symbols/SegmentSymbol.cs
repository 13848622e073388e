/*
 * Symbol that names a property of a segment and carries its value directly in Offset.
 */
using System;
namespace Quaneno.Assembly.Linker.Core.Symbols
{
	class SegmentSymbol:AbstractSymbol,IRelocSymbol
	{
		public enum SSType
		{
			Load,
			Run,
			Size
		}

		public int Offset { get; set; }
		
		/// <summary>
		/// The name drops dots and is lowercased, e.g. segment .debug_line with Size gives
		/// __debug_line_size__.
		/// </summary>
		public SegmentSymbol(string segment_name, int byteOffset, SSType type)
			:base(String.Format("__{0}_{1}__",segment_name.Replace(".",""),type).ToLower() ,SymbolType.Normal,SymbolAttr.None )
		{
			Offset = byteOffset;
		}

        public override bool CanUse()
        {
            return true;
        }

		/// <summary>
		/// Equality adds Offset to the base name and type check.
		/// </summary>
		public override bool Equals (object obj)
		{
			SegmentSymbol symbol = obj as SegmentSymbol;
			if (symbol == null)
				return false;
			if (Offset != symbol.Offset)
				return false;
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

        public override int GetValue()
        {
            return Offset;
        }
	}
}
