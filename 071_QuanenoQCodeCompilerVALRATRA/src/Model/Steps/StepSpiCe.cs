/*
 * Emits M_QCI_SPICE with the channel index as its only operand. Collection sets ChannelIndex
 * through the base and then records SPI_FLASH_ERASE; validation is the base chip-select check.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSpiCe : AbstractStepSpiCommandWithChannel
	{
		public override void collectInformation(IServiceProvider provider)
		{
            base.collectInformation(provider);
			var cfg = provider.GetService<IProgramConfig>();
			cfg.Set(ConfigId.SPI_FLASH_ERASE);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_SPICE", new NyasmNumberExpression(ChannelIndex, 16, 4));
		}
	}
}
