/*
 * Validates the IR option group in two branches. Without IR set, any IR sub-option that is set is
 * flagged as having no effect. With IR set, the mode picks the direction checks, then the CRC is
 * checked against the bit width. The deprecated leader pairing check runs in both branches.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class IrValidateRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, Model.QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.IR))
			{
				// Each listed sub-option that is set gets its own error at its own location; unset
				// ones are skipped.
				var option_set = new OptionId[]
				{
					OptionId.IR_END_LEADER,
					OptionId.IR_END_LEADER_LSB,
					OptionId.IR_START_LEADER,
					OptionId.IR_START_LEADER_LSB,
					OptionId.IR_BIT,
					OptionId.IR_RXTX,
					OptionId.IR_CARR_FREQ,
					OptionId.IR_CRC,
				};

				foreach (var id in option_set.Where(i => option.IsOptionSet(i)))
				{
					ec.Add(option.GetOptionLocation(id), QCodeErrorId.IR_OPTIONS_NOT_TAKE_EFFECT);
				}
			}
			else
			{
				var value = (IR)option.GetValue(OptionId.IR);
				switch (value)
				{
					case IR.Rx: validateRx(ec, option); break;
					case IR.Tx: validateTx(ec, option); break;
					// TxRx runs both direction checks, so it carries the same IR_RXTX requirement
					// as Rx.
					case IR.TxRx: validateRx(ec, option); validateTx(ec, option); break;
				}
				validateCrc(ec, option);
			}
			validateDeprecated(ec, option);
		}

		void validateDeprecated(IErrorCollect ec, Model.QCodeOption option)
		{
			var ir_dict = new Dictionary<OptionId, OptionId>();
			ir_dict.Add(OptionId.IR_END_LEADER, OptionId.IR_END_LEADER_LSB);
			ir_dict.Add(OptionId.IR_START_LEADER, OptionId.IR_START_LEADER_LSB);

			foreach (var kv in ir_dict)
			{
				// A pair is flagged only when both the leader option and its LSB form are set;
				// each location gets an error naming the other option.
				if (option.IsOptionSet(kv.Key) && option.IsOptionSet(kv.Value))
				{
					ec.Add(option.GetOptionLocation(kv.Key), QCodeErrorId.OPT_X_REPLACED_BY_OPT_Y, kv.Key.QcText(), kv.Value.QcText());
					ec.Add(option.GetOptionLocation(kv.Value), QCodeErrorId.OPT_X_REPLACED_BY_OPT_Y, kv.Value.QcText(), kv.Key.QcText());
				}
			}
		}

		void validateRx(IErrorCollect ec, Model.QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.IR_RXTX))
			{
				// The missing IR_RXTX setting is reported at the IR option, since it has no
				// location of its own.
				ec.Add(option.GetOptionLocation(OptionId.IR), QCodeErrorId.OPT_X_NEED_TO_SET_Y, OptionId.IR_RXTX.QcText());
			}
		}

		void validateTx(IErrorCollect ec, Model.QCodeOption option)
		{
		}

		void validateCrc(IErrorCollect ec, Model.QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.IR_CRC))
			{
				return;
			}

			var crc = (IrCrc)option.GetValue(OptionId.IR_CRC);
			// An unset CRC option or CRC None ends the check, so the bit width is only read when a
			// real CRC is chosen.
			if (crc == IrCrc.None)
			{
				return;
			}

			var irBit = (IrBit)option.GetValue(OptionId.IR_BIT);
			// Only a one-byte CRC with 13-bit data is rejected; for example Bit13 with OneByte is
			// reported at the CRC option, naming the bit width.
			if (irBit == IrBit.Bit13 && crc == IrCrc.OneByte)
			{
				ec.Add(option.GetOptionLocation(OptionId.IR_CRC), QCodeErrorId.IR_X_NOT_SUPPORT_Y, irBit.QcText());
			}
		}
	}
}
