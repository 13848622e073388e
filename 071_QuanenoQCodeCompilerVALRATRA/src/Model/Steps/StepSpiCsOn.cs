/*
 * Emits M_QCI_SPICSLow for the channel index. Collection and validation are the base class's,
 * which default the channel to 0 and check its chip-select option.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSpiCsOn : AbstractStepSpiCommandWithChannel
	{
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_SPICSLow", new NyasmNumberExpression(ChannelIndex, 16, 4));
		}
	}
}
