/*
 * Groups option rules, each of which checks one area of a QCodeOption and adds errors or warnings
 * at the source location of the offending option. Most checks act only on options that are
 * explicitly set, so defaults are not range-checked. BodySupportValidateRule is the only rule that
 * holds anything between calls: a service provider used to reach the IC support checker.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators {
	class ActionFrameRateRule : IOptionValidateRule {
		public void Validate(IErrorCollect ec, QCodeOption option) {
			if (!option.IsOptionSet(OptionId.FRAME_RATE))
				return;
			var value = (int) option.GetValue(OptionId.FRAME_RATE);
			// Values from 4 to 60 inclusive add warning Err2; values outside that range add
			// nothing. For example, 30 warns, while 3 and 61 do not.
			if (value >= 4 && value <= 60) 
				ec.Add(option.GetOptionLocation(OptionId.FRAME_RATE), QCodeWarningId.Err2);
		}
	}

	class BodySupportValidateRule : IOptionValidateRule {
		private System.IServiceProvider provider;

		public BodySupportValidateRule(System.IServiceProvider provider) {
			this.provider = provider;
		}

		public void Validate(IErrorCollect ec, QCodeOption option) {
			var svc = provider.GetService<IIcBodySupportChecker>();
			var bodyOption = option.Body;
			if (bodyOption == null)
				return;
			// Unsupport adds error Err22 with the body id and "NYASM", Lambda adds warning Err3,
			// and any other status adds nothing.
			var status = svc.GetSupportStatus(bodyOption.Id);
			if (status == IcSupportType.Unsupport) {
				ec.Add(option.GetOptionLocation(OptionId.BODY), QCodeErrorId.Err22, bodyOption.Id.ToString(), "NYASM");
			} else if (status == IcSupportType.Lambda) {
				ec.Add(option.GetOptionLocation(OptionId.BODY), QCodeWarningId.Err3, bodyOption.Id.ToString());
			}
		}
	}

	class ClientRule : IOptionValidateRule {
		public void Validate(IErrorCollect ec, QCodeOption option) {
			if (!option.IsOptionSet(OptionId.CLIENT))
				return;

			if (NyasmClientNameValidator.Validate(option.Client))
				return;

			// The message argument is the four characters of the literal joined by single spaces.
			ec.Add(option.GetOptionLocation(OptionId.CLIENT), QCodeErrorId.Err3, string.Join(" ", "\\/=\"".Select(c => c.ToString()).ToArray()));
		}
	}

	class IrValidateRule : IOptionValidateRule {
		public void Validate(IErrorCollect ec, QCodeOption option) {
			if (!option.IsOptionSet(OptionId.IR_TYPE)) {
				// With no IR type set, each IR tuning option that is given reports Err34 at its
				// own location, one error per option.
				var rejectList = new[] {
					OptionId.IR_TX_LEADER_SPACE,
					OptionId.IR_TX_LEADER_MARK,
					OptionId.IR_TX_CUSTOM_SPACE0,
					OptionId.IR_TX_CUSTOM_MARK0,
					OptionId.IR_TX_CARRIER_FREQ,
					OptionId.IR_RX_BIT,
					OptionId.IR_TX_CRC,
				};
				foreach (var i in rejectList.Where(i => option.IsOptionSet(i))) {
					ec.Add(option.GetOptionLocation(i), QCodeErrorId.Err34);
				}
			} else {
				// Hybrid runs both the Rx and Tx checks, and an unlisted value runs neither; the
				// CRC check follows for any set IR type.
				switch ((IR) option.GetValue(OptionId.IR_TYPE)) {
					case IR.Rx:
						validateRx(ec, option);
						break;
					case IR.Tx:
						validateTx(ec, option);
						break;
					case IR.Hybrid:
						validateRx(ec, option);
						validateTx(ec, option);
						break;
				}
				validateCrc(ec, option);
			}

			// The conflicting-pair check runs whether or not an IR type is set.
			validateDeprecated(ec, option);
		}

		private void validateRx(IErrorCollect ec, QCodeOption option) {
			// must have RX_BIT
			if (!option.IsOptionSet(OptionId.IR_RX_BIT)) {
				// The error is placed at IR_TYPE because the missing RX_BIT option has no source
				// location.
				ec.Add(option.GetOptionLocation(OptionId.IR_TYPE), QCodeErrorId.Err54, OptionId.IR_RX_BIT.QcText());
			}
		}

		private void validateTx(IErrorCollect ec, QCodeOption option) {
			// optional

		}

		private void validateCrc(IErrorCollect ec, QCodeOption option) {
			if (!option.IsOptionSet(OptionId.IR_TX_CRC))
				return;
			var crc = (IrCrc) option.GetValue(OptionId.IR_TX_CRC);
			// check error
			if (crc == IrCrc.None)
				return;

			var m = option.IrMode;
			// Only the 0D8D bit mode combined with Csum2 is rejected; an unset CRC or CRC None
			// returns before the mode is read.
			if (m == IrBit._0D8D && crc == IrCrc.Csum2) {
				ec.Add(option.Locations[OptionId.IR_TX_CRC], QCodeErrorId.Err33, m.QcText());
			}
		}

		void validateDeprecated(IErrorCollect ec, QCodeOption option) {
			// Each entry pairs two options that may not both be set. When both are set, Err52 is
			// added at each location naming that option and its partner, giving two errors per
			// pair.
			var costs = new System.Collections.Generic.Dictionary<OptionId, OptionId> {
				{
					OptionId.IR_TX_LEADER_SPACE,
					OptionId.IR_TX_LEADER_MARK
				}, {
					OptionId.IR_TX_CUSTOM_SPACE0,
					OptionId.IR_TX_CUSTOM_MARK0
				}
			};
			foreach (var cost in costs) {
				if (option.IsOptionSet(cost.Key) && option.IsOptionSet(cost.Value)) {
					ec.Add(option.GetOptionLocation(cost.Key), QCodeErrorId.Err52, cost.Key.QcText(),
						cost.Value.QcText());
					ec.Add(option.GetOptionLocation(cost.Value), QCodeErrorId.Err52, cost.Value.QcText(),
						cost.Key.QcText());
				}
			}
		}
	}

	class RapidOffRule : IOptionValidateRule {
		public void Validate(IErrorCollect ec, QCodeOption option) {
			validateRapidOff(ec, option);
			validateDynamic(ec, option);
		}

		private void validateRapidOff(IErrorCollect ec, QCodeOption option) {
			// Unless RAPID_OFF is ON, any explicitly set value or duration option reports Err359.
			if (!OptionSwitch.ON.Equals(option.GetValue(OptionId.RAPID_OFF))) {
				if (option.IsOptionSet(OptionId.RAPID_OFF_VALUE))
					ec.Add(option.GetOptionLocation(OptionId.RAPID_OFF_VALUE), QCodeErrorId.Err359,
						OptionId.RAPID_OFF.QcText());
				if (option.IsOptionSet(OptionId.RAPID_OFF_DURATION))
					ec.Add(option.GetOptionLocation(OptionId.RAPID_OFF_DURATION), QCodeErrorId.Err359,
						OptionId.RAPID_OFF_DURATION.QcText());
			}

			// Ranges are checked whether or not the switch is on, so a value of 0 with the switch
			// off gives both Err359 and Err56.
			if (option.IsOptionSet(OptionId.RAPID_OFF_VALUE)) {
				var v = (int) option.GetValue(OptionId.RAPID_OFF_VALUE);
				if (v < 1 || v > 255)
					ec.Add(option.GetOptionLocation(OptionId.RAPID_OFF_VALUE), QCodeErrorId.Err56, "1 ~ 255");
			}

			if (option.IsOptionSet(OptionId.RAPID_OFF_DURATION)) {
				var v = (int) option.GetValue(OptionId.RAPID_OFF_DURATION);
				if (v < 1 || v > 10)
					ec.Add(option.GetOptionLocation(OptionId.RAPID_OFF_DURATION), QCodeErrorId.Err56, "1 ~ 10");
			}
		}

		private void validateDynamic(IErrorCollect ec, QCodeOption option) {
			// Both dynamic range bounds must lie in 0 to 255 inclusive, and each is checked
			// separately.
			if (option.IsOptionSet(OptionId.DYNAMIC_RANGE_IN)) {
				var v = (int) option.GetValue(OptionId.DYNAMIC_RANGE_IN);
				if (v < 0 || v > 255)
					ec.Add(option.GetOptionLocation(OptionId.DYNAMIC_RANGE_IN), QCodeErrorId.Err56, "0 ~ 255");

			}

			if (option.IsOptionSet(OptionId.DYNAMIC_RANGE_OUT)) {
				var v = (int) option.GetValue(OptionId.DYNAMIC_RANGE_OUT);
				if (v < 0 || v > 255)
					ec.Add(option.GetOptionLocation(OptionId.DYNAMIC_RANGE_OUT), QCodeErrorId.Err56, "0 ~ 255");
			}
		}
	}

	class MiscValidateRule : IOptionValidateRule {
		public void Validate(IErrorCollect ec, QCodeOption option) {
			validateSleepTime(ec, option);
			validateRampDownDelay(ec, option);
		}

		void validateSleepTime(IErrorCollect ec, QCodeOption option) {
			if (!option.IsOptionSet(OptionId.PREMUTE_DOWN_TIME))
				return;

			var value = (int)option.GetValue(OptionId.PREMUTE_DOWN_TIME);
			// The accepted range is 0 to 536000 inclusive, and the error shows the value with an
			// ms suffix; for example, 600000 gives "600000ms".
			if (value < 0 || value > 536000)
				ec.Add(option.Locations[OptionId.PREMUTE_DOWN_TIME], QCodeErrorId.Err58, OptionId.PREMUTE_DOWN_TIME.QcText(), string.Format("{0}ms", value));

		}

		void validateRampDownDelay(IErrorCollect ec, QCodeOption option) {
			if (!option.IsOptionSet(OptionId.DELEY_TO_A_RAMP_DOWN))
				return;

			var value = (int)option.GetValue(OptionId.DELEY_TO_A_RAMP_DOWN);
			// The accepted range is 0 to 500000 inclusive; the message gives the upper bound as
			// 500s.
			if (value < 0 || value > 500000)
				ec.Add(option.Locations[OptionId.DELEY_TO_A_RAMP_DOWN], QCodeErrorId.Err56, "0 ~ 500s");

		}
	}
}
