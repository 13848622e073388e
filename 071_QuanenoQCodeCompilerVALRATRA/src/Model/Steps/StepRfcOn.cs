/*
 * Emits M_QCI_RFCOn with no operands. Validation needs the RFC firmware option and both RFC port
 * options.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepRfcOn : Step
	{
		public override void collectInformation(IServiceProvider provider)
		{
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var option = provider.GetService<IOptionService>();

			// Any missing option among the three yields a single ERR_NEED_FIRMWARE error labelled
			// rfc, not one error per option.
			if (!option.IsOptionSet(OptionId.FIRMWARE_RFC) ||
					!option.IsOptionSet(OptionId.PORT_RFC_IN1) ||
					!option.IsOptionSet(OptionId.PORT_RFC_OUT))
			{
				ec.Add(Location, QCodeErrorId.ERR_NEED_FIRMWARE, "rfc");
			}

		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_RFCOn");
		}
	}
}
