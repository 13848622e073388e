/*
 * A relocatable binary generator without debug sections. It ignores source files, macro entry and
 * exit, line tags and banksel markers, and adds no sections at initialization, leaving all code
 * and data emission to the base class.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using System;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.BinFile
{
	internal class NoDebugBinFile : AbstractBinGen
	{
		public NoDebugBinFile(IServiceProvider provider, AsmConfigImp config, WordLength romWidth)
			: base(provider, config, romWidth)
		{
		}

		public override void AddSourceFile(string fileName)
		{
		}

		public override void AddSymbolBanksel()
		{
		}

		public override void MacroEnter(ISrcLoc loc, string macroName)
		{
		}

		public override void MacroLeave()
		{
		}

		public override void SetTagForNextInst(NyasmLineNumberTag tag)
		{
		}

		protected override void InitSection(IServiceProvider provider)
		{
		}
	}
}
