/*
 * Runs two independent body checks on the options. The oscillator check needs both the oscillator
 * and body options set. The IR check needs IR and body set and the IR mode not Rx. Both report the
 * same "option not supported by" error code at the offending option's location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Util;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class HardwareFunctionValidateRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			checkOscillator(ec, option);
			checkIrTx(ec, option);
		}

		private void checkOscillator(IErrorCollect ec, QCodeOption option)
		{
			if (option.IsOptionSet(OptionId.Osc) && option.IsOptionSet(OptionId.Body))
			{
				var value = (OscMode)option.GetValue(OptionId.Osc);
				var supports = option.Body.Supports(HardwareFunction.RC_OSC);

				// Any mode other than RopCrystal needs RC_OSC support on the body; the message
				// always names the RC mode, whichever non-crystal mode was chosen.
				if (value != OscMode.RopCrystal && !supports)
				{
					var loc = option.GetOptionLocation(OptionId.Osc);
					ec.Add(loc, QCodeErrorId.OPT_X_NOT_SUPPORT_BY_Y, OptionId.Osc.QcText(), OscMode.RC.QcText());
				}
			}
		}

		private void checkIrTx(IErrorCollect ec, QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.IR))
			{
				return;
			}

			var value = (IR)option.GetValue(OptionId.IR);
			// Receive-only IR needs no check; Tx and TxRx go on to the body test.
			if (value == IR.Rx)
			{
				return;
			}

			if (!option.IsOptionSet(OptionId.Body))
			{
				return;
			}

			var body = option.Body;
			// Only these four NY9021 bodies reject IR transmission; any other body passes.
			if (new MaskRomId[] { 
				MaskRomId.NY9021SA, 
				MaskRomId.NY9021MA, 
				MaskRomId.NY9021EC, 
				MaskRomId.NY9021EF, 
			}.Any(id => id == body.Id))
			{
				ec.Add(option.GetOptionLocation(OptionId.IR), QCodeErrorId.OPT_X_NOT_SUPPORT_BY_Y, OptionId.IR.QcText(), value.QcText());
			}
		}
	}
}
