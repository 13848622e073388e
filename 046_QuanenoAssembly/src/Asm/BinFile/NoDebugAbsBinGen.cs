/*
 * An absolute binary generator with debug output turned off. Source files, macro boundaries, line
 * tags and section initialization are all ignored, while byte emission and saving come from the
 * base class.
 */
using Quaneno.Core;
using System;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.BinFile
{
	internal class NoDebugAbsBinGen : AbstractAbsBinGen
	{
		public NoDebugAbsBinGen(IServiceProvider provider, AsmConfigImp config, WordLength romWidth)
			: base(provider, config, romWidth)
		{
		}

		public override void AddSourceFile(string fileName)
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

		protected override void InitSection()
		{
		}
	}
}
