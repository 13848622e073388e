/*
 * Rule that wraps an option field so that, on the listed NY8A chips, pins of type AIN report "-"
 * with value 0; every other target and chip falls through to the wrapped field.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny8 {
	/// <summary>
	/// Pa5 pin No analog I/O Function when Check model.
	/// </summary>
	internal class Ny8APa5AnalogInputRule : AbstractRule {
		/// <summary>
		/// Decorates the incoming field instead of replacing it, so unmatched lookups still reach
		/// the original.
		/// </summary>
		protected override IOptionField Execute( IOptionField orig ) {
			return new Field(orig);
		}

		private class Field : OptionFieldAdapter {
			public Field( IOptionField other ) : base(other) {
			}

			public override IResult GetOption( IGetOptionable target, IBinFileWrap binfile ) {
				// Both part numbers are read because a chip matches when either its OTP or its
				// mask part number equals a listed model.
				Quaneno.Core.MaskRomId maskRomId = binfile.GetChip().MaskPN;
				Quaneno.Core.OtpId otpId = binfile.GetChip().OtpPN;

				// use type check to make sense target is pin 
				if (( otpId == Quaneno.Core.OtpId.NY8A052D || maskRomId == Quaneno.Core.MaskRomId.NY8A052D ) ||
					( otpId == Quaneno.Core.OtpId.NY8A052ED || maskRomId == Quaneno.Core.MaskRomId.NY8A052ED ) ||
					( otpId == Quaneno.Core.OtpId.NY8A052F || maskRomId == Quaneno.Core.MaskRomId.NY8A052F ) ||
					( otpId == Quaneno.Core.OtpId.NY8A052DX || maskRomId == Quaneno.Core.MaskRomId.NY8A052DX ) ||
					( otpId == Quaneno.Core.OtpId.NY8A056C || maskRomId == Quaneno.Core.MaskRomId.NY8A056C ) ||
					( otpId == Quaneno.Core.OtpId.NY8A056D || maskRomId == Quaneno.Core.MaskRomId.NY8A056D ) ||
					( otpId == Quaneno.Core.OtpId.NY8A056F || maskRomId == Quaneno.Core.MaskRomId.NY8A056F ) ||
					( otpId == Quaneno.Core.OtpId.NY8A020F || maskRomId == Quaneno.Core.MaskRomId.NY8A020F ) ) {

					// set to disable
					IPinWarp pin = target as IPinWarp;
					// The "as" cast yields null for targets that are not pins, so those go
					// straight to the base lookup.
					if (pin != null) {
						if (pin.GetPinType() == Quaneno.Bin.Core.Options.PinType.AIN) {
							// This replaces the stored option with a fixed "-" result, value 0,
							// for analog-input pins on the listed chips.
							return new Quaneno.Bin.Html.OptionFields.GeneralResult("-", 0);
						}
					}
				}

				// revert to target
				return base.GetOption(target, binfile);
			}
		}
	}
}
