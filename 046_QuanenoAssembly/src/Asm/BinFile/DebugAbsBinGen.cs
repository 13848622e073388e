/*
 * Extends the absolute binary generator so that, besides emitting bytes, it builds DWARF debug
 * sections inside the ELF file it holds: a line-number table, debug info with its abbreviation
 * table, ranges and address ranges. InitSection creates these sections and registers the assembly
 * file name. After that, each AddData call advances the line table's program counter by the number
 * of bytes emitted, and AddOpcode adds a line row whenever it is given a source location. Macro
 * entry and exit, line tags and extra source files all go to the same line-number writer. Save
 * closes the line table before the base class writes the file.
 */
using Quaneno.Assembly.Chips;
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
	internal sealed class DebugAbsBinGen : AbstractAbsBinGen
	{
		public DebugAbsBinGen(IServiceProvider provider, AsmConfigImp config, WordLength romWidth)
			: base(provider, config, romWidth)
		{
			_config = config;
		}

		/// <summary>
		/// When a location is known, data bytes are placed between UserDataBegin and UserDataEnd
		/// after moving to that file and line, so the line table marks them as data rather than
		/// code. Without a location the counter still advances by data.Length, so the addresses of
		/// later rows keep matching the bytes emitted.
		/// </summary>
		public override void AddData(ISrcLoc srcLoc, params byte[] data)
		{
			base.AddData(srcLoc, data);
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
			base.AddOpcode(srcLoc, code);

			if (srcLoc != null)
				_lineNumberWriter.Add(srcLoc.File, srcLoc.Line, code.Length);
		}

		public override void AddSection(string name, int offset, int align_low, int align_bitcount)
		{
			base.AddSection(null, offset, align_low, align_bitcount);
			// Sets the line table's address to the program counter after the base class has placed
			// the section, with index 0, so later rows start from the new location.
			_lineNumberWriter.SetAddress(Pc, 0);
		}

		public override void AddSourceFile(string fileName)
		{
			_lineNumberWriter.AddFile(fileName);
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
			// The line table is closed first so that it is complete before the base class
			// serializes the sections.
			_lineNumberWriter.Close();
			base.Save(outStream);
		}

		public override void SetTagForNextInst(NyasmLineNumberTag tag)
		{
			_lineNumberWriter.SetTagForNextInst(tag);
		}

		protected override void InitSection()
		{
			InitDebugSection();

			// Only the file name without its directory is used, both as the first line-table file
			// and as the compilation unit name.
			var dbgFile = Path.GetFileName(_config.AsmFileName);
			_lineNumberWriter.AddFile(dbgFile);
			_compilationDie.Name = dbgFile;
		}

		private void InitDebugSection()
		{
			// The line section is also the writer that every later call uses, so InitSection must
			// run before any AddData, AddOpcode or macro call.
			var debugLine = new DebugLine(_config.DebugInfoFormat);
			InternalFile.Add(debugLine);
			_lineNumberWriter = debugLine;

			_debugInfo = new DebugInfo();
			var debugAbbrev = new DebugAbbrev();

			InternalFile.Add(_debugInfo);
			InternalFile.Add(debugAbbrev);
			_debugInfo.DebugAbbrev = debugAbbrev;

			// Unlike the relocatable generator, this class adds the compilation unit entry to the
			// debug info immediately, at initialization.
			_compilationDie = new Asm.BinFile.DwarfDie.CompilationUnitDie();

			_cu = new CompilationUnit();
			_debugInfo.AddCompilationUnit(_cu);
			_debugInfo.Add(_compilationDie);

			_compilationDie.DebugLine = debugLine;

			_compilationDie.Producer = _config.NYASM_Name + " " + _config.NYASM_Version.MainVersion;
			_compilationDie.Language = DwarfLang.MicroChip;
			_compilationDie.AsmVersion = _config.NYASM_Version.FullVersion;
			_compilationDie.HostTool = _config.HostTool;
			_compilationDie.BuildDate =
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);

			_debugRanges = new DebugRanges();
			InternalFile.Add(_debugRanges);
			_compilationDie.DebugRange = _debugRanges;

			_debugARanges = new DebugAranges();
			InternalFile.Add(_debugARanges);
			_debugARanges.DebugInfoSect = _debugInfo;
		}

		private readonly AsmConfigImp _config;
		// Debug Info section
		private DwarfDie.CompilationUnitDie _compilationDie;
		private CompilationUnit _cu;
		private DebugAranges _debugARanges;
		private DebugInfo _debugInfo;
		private DebugRanges _debugRanges;
		private IDebugLineNumberTableWriter _lineNumberWriter;
	}
}
