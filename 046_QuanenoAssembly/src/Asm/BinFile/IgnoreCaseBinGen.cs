/*
 * Wraps another binary file generator and forwards every call to it, first lower-casing symbol and
 * segment names, so names that differ only in case refer to the same symbol or segment. Data,
 * opcodes, relocations, scale tables, macro bookkeeping, passes and saving pass through unchanged.
 * Section names given to AddSection and library names are also forwarded as they are.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using System;
using System.IO;

namespace Quaneno.Assembly.Asm.BinFile
{
	internal class IgnoreCaseBinGen : IBinFileGenerator, IMacroRollBackable
	{
		/// <summary>
		/// This is a public field, and every member reads it on each call, so a replacement target
		/// takes effect for the next call.
		/// </summary>
		public IBinFileGenerator Target;

		public IgnoreCaseBinGen(IBinFileGenerator target)
		{
			Target = target;
		}

		/// <summary>
		/// The error collector lives on the wrapped generator; both the getter and the setter
		/// delegate to it.
		/// </summary>
		public IErrorCollect ErrorCollect
		{
			get { return Target.ErrorCollect; }
			set { Target.ErrorCollect = value; }
		}

		public ElfFile InternalFile
		{
			get {return Target.InternalFile; }
		}

		public void AcceptMacro()
		{
			Target.AcceptMacro();
		}

		public void AddAbsSymbol(string name, int value)
		{
			// ToLower without arguments uses the current culture. Because the same conversion is
			// applied wherever names enter, GetSymbolIndex finds what AddSymbol stored. A null
			// name throws before the target is reached.
			name = name.ToLower();
			Target.AddAbsSymbol(name, value);
		}

		public void AddData(ISrcLoc srcLoc, params byte[] data)
		{
			Target.AddData(srcLoc, data);
		}

		public void AddLibraryPragma(string lib_name)
		{
			Target.AddLibraryPragma(lib_name);
		}

		public void AddOpcode(ISrcLoc srcLoc, params byte[] code)
		{
			Target.AddOpcode(srcLoc, code);
		}

		public void AddReloc(IExpr expr, IRelocInfo relocInfo)
		{
			Target.AddReloc(expr, relocInfo);
		}

		public void AddScale(SectionName sectionName, int scaleId, byte[] scaleTable)
		{
			Target.AddScale(sectionName, scaleId, scaleTable);
		}

		/// <summary>
		/// Section names are not lower-cased here, unlike segment names in ChangeSegment.
		/// </summary>
		public void AddSection(string name, int offset, int align_low, int align_bitcount)
		{
			Target.AddSection(name, offset, align_low, align_bitcount);
		}

		public void AddSourceFile(string fileName)
		{
			Target.AddSourceFile(fileName);
		}

		public void AddSymbol(string name, SymbolBind binding, ElfSymbolType type)
		{
			name = name.ToLower();
			Target.AddSymbol(name, binding, type);
		}

		/// <summary>
		/// Both the new symbol and the label it is defined against are lower-cased, so a label
		/// defined as Loop is found when referenced as LOOP.
		/// </summary>
		public void AddSymbol(string name, string label_symbol_name, int offset)
		{
			name = name.ToLower();
			label_symbol_name = label_symbol_name.ToLower();
			Target.AddSymbol(name, label_symbol_name, offset);
		}

		public void AddSymbolBanksel()
		{
			Target.AddSymbolBanksel();
		}

		public void BeginMacro()
		{
			Target.BeginMacro();
		}

		public void BeginPass2(IServiceProvider provider)
		{
			Target.BeginPass2(provider);
		}

		public void ChangeSegment(string name)
		{
			name = name.ToLower();
			Target.ChangeSegment(name);
		}

		public int GetAddr()
		{
			return Target.GetAddr();
		}

		public IDataSection GetCurrentTextSection()
		{
			return Target.GetCurrentTextSection();
		}

		public int GetSectionIndex()
		{
			return Target.GetSectionIndex();
		}

		public int GetSectionOffset()
		{
			return Target.GetSectionOffset();
		}

		public string GetSegmentName()
		{
			return Target.GetSegmentName();
		}

		public int GetSymbolIndex(string name)
		{
			name = name.ToLower();
			return Target.GetSymbolIndex(name);
		}

		public void Initial()
		{
			Target.Initial();
		}

		public void MacroEnter(ISrcLoc loc, string macroName)
		{
			Target.MacroEnter(loc, macroName);
		}

		public void MacroLeave()
		{
			Target.MacroLeave();
		}

		public void ModifySymbolToCurrentLocation(string name)
		{
			// Lower-casing here lets a symbol be moved by any spelling of its name.
			name = name.ToLower();
			Target.ModifySymbolToCurrentLocation(name);
		}

		public void Reset(IServiceProvider provider)
		{
			Target.Reset(provider);
		}

		public void RollBackMacro()
		{
			Target.RollBackMacro();
		}

		public void Save(Stream outStream)
		{
			Target.Save(outStream);
		}

		public void SetTagForNextInst(NyasmLineNumberTag tag)
		{
			Target.SetTagForNextInst(tag);
		}
	}
}
