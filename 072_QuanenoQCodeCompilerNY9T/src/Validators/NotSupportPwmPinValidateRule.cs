/*
 * Checks that pins set to PWM output are ones the chip mask marks as PWM-capable, once for per-pin
 * settings and once for whole-IO settings. Both paths look the pin up in the mask by port and
 * feet, and pins absent from the mask are not reported.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	/// <summary>
	/// 不能對沒有PWM功能的Pin設置PWM
	/// </summary>
	class NotSupportPwmPinValidateRule : IIoValidatorRule, IIoPinValidatorRule
	{
		private QCodeProgram prog;

		public NotSupportPwmPinValidateRule( QCodeProgram prog )
		{
			this.prog = prog;
		}

		public void Apply( NY9TIoPinSetting setting, IErrorCollect ec )
		{
			var mask = prog.Body as IMicronMaskRom;
			// Indexes are assigned after filtering, so idx counts PWM and direct-output pins
			// together; with usages DIRECT, PWM the PWM pin gets idx 1, and that position is what
			// the location lookup receives.
			var pwmIdxAndPins = setting.Pins.Where( o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT || o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT ).Select( ( o, i ) => new { Idx = i, o } );
			foreach ( var o in pwmIdxAndPins )
			{
				var idx = o.Idx;
				var pin = o.o;
				if ( pin.Usage == NY9TSpecialUsage.PWM_OUTPUT )
				{
					var maskPin = mask.Pins.FirstOrDefault( o2 => o2.Port == pin.Port && o2.Feet == pin.Feet );
					if ( maskPin != null && !maskPin.Supports( MicronPinFunction.PWM ) )
					{
						var location = IoPinValidateRuleHelper.FindNthReservedWordInOutputSetting( setting, idx, ReservedWordId.PIN_PWM );
						ec.Add( location, QCodeErrorId.PIN_NOT_SUPPORT_PWM, pin.Name );
					}
				}
			}
		}

		public void Apply( NY9TIoSetting setting, IErrorCollect ec )
		{
			var mask = prog.Body as IMicronMaskRom;
			foreach ( var o in setting.Settings )
			{
				var pinName = o.Item1;
				// A setting counts only if the same pin name is also listed with PWM usage; the
				// error is anchored at the OUTPUT reserved word of that pin's statement.
				var pinExists = setting.Pins.FirstOrDefault( o2 => o2.Name == pinName && o2.Usage == NY9TSpecialUsage.PWM_OUTPUT ) != null;
				if ( pinExists )
				{
					var maskPin = mask.Pins.FirstOrDefault( o2 => o2.Port == pinName.Port && o2.Feet == pinName.Feet );
					if ( maskPin != null && !maskPin.Supports( MicronPinFunction.PWM ) )
					{
						var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement( setting, pinName, ReservedWordId.OUTPUT );
						ec.Add( location, QCodeErrorId.PIN_NOT_SUPPORT_PWM, pinName );
					}
				}
			}
		}
	}
}
