/*
 * Emits M_QCI_SPICSHigh for the channel index. Collection and validation are the base class's,
 * which default the channel to 0 and check its chip-select option.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSpiCsOff : AbstractStepSpiCommandWithChannel
	{
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_SPICSHigh", new NyasmNumberExpression(ChannelIndex, 16, 4));
		}
	}
}
