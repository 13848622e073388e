/*
 * Emits the M_QCI_KeyNoteSustOff command with no operands. Collection records the OKON_SUSTAIN
 * config, and validation reports ERR_NEED_CONFIG unless some OKON config is set.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepOkonSustainOff : StepSystemFunction
	{
		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfig>().Set(ConfigId.OKON_SUSTAIN);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();
			// The error names OKON as the missing configuration and points at this step.
			if (!cfg.IsAnySet(CompositeConfigId.OKON))
			{
				ec.Add(Location, QCodeErrorId.ERR_NEED_CONFIG, "OKON");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_KeyNoteSustOff");
		}
	}
}
