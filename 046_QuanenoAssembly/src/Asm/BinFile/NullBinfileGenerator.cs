/*
 * Implements the generator interface with members that do nothing, so assembly can run through it
 * without producing any output. Queries return fixed values: the address, section index and symbol
 * index are 0, the section offset is -1, and the segment name is empty. The ELF file and the
 * current text section are null, so callers reaching them through this generator must handle null.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using System;
using System.IO;

namespace Quaneno.Assembly.Asm.BinFile
{
	internal class NullBinfileGenerator : IBinFileGenerator, IMacroRollBackable
	{
		/// <summary>
		/// The error collector is kept as a plain settable property so one can be stored here,
		/// although no member of this class reports errors.
		/// </summary>
		public IErrorCollect ErrorCollect
		{
			get;
			set;
		}

		public ElfFile InternalFile
		{
			get { return null; }
		}

		public void AcceptMacro()
		{
		}

		public void AddAbsSymbol(string name, int value)
		{
		}

		public void AddData(ISrcLoc srcLoc, params byte[] data)
		{
		}

		public void AddLibraryPragma(string lib_name)
		{
		}

		public void AddOpcode(ISrcLoc srcLoc, params byte[] code)
		{
		}

		public void AddReloc(IExpr expr, IRelocInfo relocInfo)
		{
		}

		public void AddScale(SectionName sectionName, int scaleId, byte[] scaleTable)
		{
		}

		public void AddSection(string name, int offset, int align_low, int align_bitcount)
		{
		}

		public void AddSourceFile(string fileName)
		{
		}

		public void AddSymbol(string name, SymbolBind binding, ElfSymbolType type)
		{
		}

		public void AddSymbol(string name, string label_symbol_name, int offset)
		{
		}

		public void AddSymbolBanksel()
		{
		}

		public void BeginMacro()
		{
		}

		public void BeginPass2(IServiceProvider provider)
		{
		}

		public void ChangeSegment(string name)
		{
		}

		public int GetAddr()
		{
			return 0;
		}

		public IDataSection GetCurrentTextSection()
		{
			return null;
		}

		public int GetSectionIndex()
		{
			return 0;
		}

		public int GetSectionOffset()
		{
			// Unlike the other numeric queries, which return 0, this one returns -1.
			return -1;
		}

		public string GetSegmentName()
		{
			return "";
		}

		public int GetSymbolIndex(string name)
		{
			return 0;
		}

		public void Initial()
		{
		}

		public void MacroEnter(ISrcLoc loc, string macroName)
		{
		}

		public void MacroLeave()
		{
		}

		public void ModifySymbolToCurrentLocation(string name)
		{
		}

		public void Reset(IServiceProvider provider)
		{
		}

		public void RollBackMacro()
		{
		}

		public void Save(Stream outStream)
		{
		}

		public void SetTagForNextInst(NyasmLineNumberTag tag)
		{
		}
	}
}
