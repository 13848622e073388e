/*
 * Holds one unit of linker intermediate code: its operation, byte size, raw and relocation data,
 * address, debug and macro bookkeeping, and the codes that refer to it. Both the constructor and
 * Clone take the next number from one static counter, so Serial reflects creation order across the
 * run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Quaneno.Assembly.Linker.Core.Relocs;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker
{
	[DebuggerDisplay("IntermediateCode op={Op}")]
	internal class IntermediateCode : System.ICloneable
	{
		public readonly int ByteSize;

		public readonly IntermediateOp Op;

		public int? AbsoluteAddressInByte;

		public bool RamBankUnknown;

		public int AddressInByte;

		/// <summary>
		/// Starts empty for each instance, and Clone gives the copy its own empty list instead of
		/// sharing the source's.
		/// </summary>
		public LinkedList<IntermediateCode> RefByList = new LinkedList<IntermediateCode>();

		public IRelocEvaluator Evaluator;

		public RangeItem DebugRangeEnd;

		public RangeItem DebugRangeStart;

		public bool FakeRet;

		public bool IsBlockHead;

		public LineNumTableItem2 LineNumber;

		public LinkedList<Tuple<string, int, string>> MacroEnterList;

		public int MacroExitCount;

		public ushort NonRelocData;

		public ushort RawData;

		public ushort RawDataWord2;

		public LinkedListNode<IntermediateCode> RefiCode;
		public RelItem RelEntry;

		public int? RelocValue;

		public int Serial;

		public LinkedList<IRelocSymbol> SymbolAfterThisCode;

		public LinkedList<IRelocSymbol> SymbolList;

		/// <summary>
		/// Shared by all instances and only ever incremented; codes made in the order A, B, then a
		/// clone of A get serials n, n+1 and n+2.
		/// </summary>
		public static int globalSerial;

		public IntermediateCode(IntermediateOp op, int byteSize)
		{
			Op = op;
			ByteSize = byteSize;
			Serial = globalSerial++;
		}

		public object Clone()
		{
			// MemberwiseClone copies fields shallowly, so reference fields not reset below, such
			// as Evaluator, RefiCode and SymbolAfterThisCode, still point at the source's objects.
			var result = (IntermediateCode) MemberwiseClone();

			result.Serial = globalSerial++;
			// The copy starts with no symbols and no referrers, and the macro-enter entries go
			// into a new list, so adding to one list leaves the other unchanged.
			result.SymbolList = null;
			result.RefByList = new LinkedList<IntermediateCode>();
			result.MacroEnterList = new LinkedList<Tuple<string, int, string>>();

			// The source's MacroEnterList may be null, since only Clone ever creates that list.
			if (MacroEnterList != null)
			foreach (Tuple<string, int, string> strings in MacroEnterList)
			{
				result.MacroEnterList.AddLast(strings);
			}

			return result;
		}
	}
}
