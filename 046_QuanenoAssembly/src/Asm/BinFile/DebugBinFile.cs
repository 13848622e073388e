/*
 * Builds DWARF debug sections alongside the relocatable ELF output that the base generator
 * produces. InitDebugSection creates the line table, debug info, abbreviations, ranges and address
 * ranges. It pairs the line, info, ranges and address-range sections each with its own relocation
 * section, linked to the symbol table. Every data or opcode emission is recorded through the
 * line-number writer, and each text section added through AddSection is registered with the line
 * table, ranges and address ranges. The compilation unit entry is added to the debug info only in
 * Save, after the line table is closed, and it is also handed to a debug info service when a
 * provider is given.
 */
using Quaneno.Assembly.Asm.Service;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.Sections;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.BinFile
{
	internal sealed class DebugBinFile : AbstractBinGen
	{
		/// <summary>
		/// When set, this location replaces whatever location callers pass to AddData and
		/// AddOpcode, so all emitted bytes are attributed to that one file and line.
		/// </summary>
		public ISrcLoc forceLocation;

		public DebugBinFile(IServiceProvider provider, AsmConfigImp config, WordLength romWidth)
			: base(provider, config, romWidth)
		{
			_config = config;
		}

		public override void AddData(ISrcLoc srcLoc, params byte[] data)
		{
			if (forceLocation != null)
				srcLoc = forceLocation;
			base.AddData(srcLoc, data);
			// Data with a location is marked as user data at its file and line. Otherwise only the
			// program counter advances, which keeps later rows aligned with the emitted bytes.
			if (srcLoc != null)
			{
				_lineNumberWriter.MoveTextLocation(srcLoc.File, srcLoc.Line);
				_lineNumberWriter.UserDataBegin();
				_lineNumberWriter.AdvancePc(data.Length);
				_lineNumberWriter.UserDataEnd();
			}
			else
			{
				_lineNumberWriter.AdvancePc(data.Length);
			}
		}

		public override void AddOpcode(ISrcLoc srcLoc, params byte[] code)
		{
			if (forceLocation != null)
				srcLoc = forceLocation;
			base.AddOpcode(srcLoc, code);

			// Adds a row covering code.Length bytes at the chosen file and line.
			_lineNumberWriter.Add(srcLoc.File, srcLoc.Line, code.Length);
		}

		public override void AddSourceFile(string fileName)
		{
			_lineNumberWriter.AddFile(fileName);
		}

		/// <summary>
		/// Each call builds a numbered local symbol name from a counter that InitSection sets to 0:
		/// the first call gives "#bk1", the second "#bk2", and so on. In the first pass the symbol
		/// is added and the index passed on stays 0. In pass 2 the index of the same name is looked
		/// up. The line table address is then set to 0 with that index. Names match between passes
		/// only if the calls come in the same order.
		/// </summary>
		public override void AddSymbolBanksel()
		{
			int sect_idx = 0;
			banksel_idx++;
			var symName = string.Format("#bk{0}", banksel_idx);
			if (Pass2)
				sect_idx = GetSymbolIndex(symName);
			else
				AddSymbol(symName, SymbolBind.LOCAL, ElfSymbolType.UNSPEC_SYMBOL);
			_lineNumberWriter.SetAddress(0, sect_idx);
		}

		public override void MacroEnter(ISrcLoc loc, string macroName)
		{
			_lineNumberWriter.MacroEnter(loc.File, loc.Line, macroName);
		}

		public override void MacroLeave()
		{
			_lineNumberWriter.MacroLeave();
		}

		public override void Save(Stream outStream)
		{
			_lineNumberWriter.Close();
			// The compilation unit entry joins the debug info here, at the end, after the line
			// table has been closed.
			_debugInfo.Add(_compilationDie);

			base.Save(outStream);
		}

		/// <summary>
		/// Every text section added through this method is registered with the address ranges, the
		/// ranges and the line table, so the debug data covers each of them.
		/// </summary>
		protected override void AddSection(IDataSection text, NyRelSection rel)
		{
			base.AddSection(text, rel);
			_debugARanges.Add(TextSection);
			_debugRanges.AddSection(TextSection);
			_lineNumberWriter.AddSection(TextSection);
		}

		protected override void InitSection(IServiceProvider provider)
		{
			InitDebugSection(provider);

			var dbgFile = Path.GetFileName(_config.AsmFileName);
			_lineNumberWriter.AddFile(dbgFile);
			_compilationDie.Name = dbgFile;
			banksel_idx = 0;
		}

		private void InitDebugSection(IServiceProvider provider)
		{
			// Each relocation section is added right after the debug section it serves, and its
			// header links to the symbol table's section index.
			var textReloc = new RelocSection();

			var debugLine = new DebugLine(_config.DebugInfoFormat);
			InternalFile.Add(debugLine);
			InternalFile.Add(textReloc);
			debugLine.SetRelSection(textReloc);
			_lineNumberWriter = debugLine;
			textReloc.Header.Link = (InternalFile.Symtab).SectIndex;

			_debugInfo = new DebugInfo();
			var debugAbbrev = new DebugAbbrev();
			// The variable is reused: each new RelocSection belongs to the debug section added
			// just before it.
			textReloc = new RelocSection();

			InternalFile.Add(_debugInfo);
			InternalFile.Add(textReloc);
			textReloc.Header.Link = (InternalFile.Symtab).SectIndex;

			InternalFile.Add(debugAbbrev);
			_debugInfo.SetRelSection(textReloc);
			_debugInfo.DebugAbbrev = debugAbbrev;

			_compilationDie = new Asm.BinFile.DwarfDie.CompilationUnitDie();

			_cu = new CompilationUnit();
			_debugInfo.AddCompilationUnit(_cu);

			_compilationDie.DebugLine = debugLine;

			_compilationDie.Producer = _config.NYASM_Name + " " + _config.NYASM_Version.MainVersion;
			_compilationDie.Language = DwarfLang.MicroChip;
			_compilationDie.AsmVersion = _config.NYASM_Version.FullVersion;
			_compilationDie.HostTool = _config.HostTool;
			_compilationDie.BuildDate =
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
			// Without a provider, the compilation entry is not published to the debug info
			// service.
			if (provider != null)
			{
				var debugInfoSvc = provider.GetService<IDebugInfoService>();
				debugInfoSvc.CompilationDie = _compilationDie;
			}

			_debugRanges = new DebugRanges();
			textReloc = new RelocSection();
			InternalFile.Add(_debugRanges);
			InternalFile.Add(textReloc);
			_debugRanges.SetRelSect(textReloc);
			textReloc.Header.Link = (InternalFile.Symtab).SectIndex;

			_compilationDie.DebugRange = _debugRanges;

			_debugARanges = new DebugAranges();
			textReloc = new RelocSection();
			InternalFile.Add(_debugARanges);
			InternalFile.Add(textReloc);
			_debugARanges.SetRelSect(textReloc);
			_debugARanges.DebugInfoSect = _debugInfo;
			textReloc.Header.Link = (InternalFile.Symtab).SectIndex;
		}

		public override void SetTagForNextInst(NyasmLineNumberTag tag)
		{
			_lineNumberWriter.SetTagForNextInst(tag);
		}

		private readonly AsmConfigImp _config;
		// Debug Info section
		private DwarfDie.CompilationUnitDie _compilationDie;
		private CompilationUnit _cu;
		private DebugAranges _debugARanges;
		private DebugInfo _debugInfo;
		private DebugRanges _debugRanges;
		private IDebugLineNumberTableWriter _lineNumberWriter;
		private int banksel_idx;
	}
}
