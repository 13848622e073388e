/*
 * Emits M_QCI_StopMidNote with no operands and records nothing during collection. It reports
 * ERR_NEED_CONFIG naming PlayM unless some PLAYM config was set before validation.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepStopMNote : Step
	{
		public override void collectInformation(IServiceProvider provider)
		{
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var cfg = provider.GetService<IProgramConfig>();

			if (!cfg.IsAnySet(CompositeConfigId.PLAYM))
			{
				ec.Add(Location, QCodeErrorId.ERR_NEED_CONFIG, "PlayM");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_StopMidNote");
		}
	}
}
