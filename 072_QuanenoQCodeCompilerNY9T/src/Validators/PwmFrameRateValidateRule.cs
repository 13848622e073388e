/*
 * Enforces PWM limits tied to the frame-rate option, for per-pin and whole-IO settings alike.
 * Under the LED-blinking rate only feet 0 to 2 of Port04 may drive PWM, and every other PWM pin is
 * reported. Under the camera-flicker rate at most one PWM pin is allowed, and when there are more,
 * every PWM pin gets an error. The two option checks are separate ifs, and the option is read
 * again for each.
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
	/// 當選項為90/180FPS時, 只能P0.0, P0.1, P0.2三支腳可以使用PWM輸出
	/// </summary>
	class PwmFrameRateValidateRule : IIoValidatorRule, IIoPinValidatorRule
	{
		private QCodeProgram prog;

		public PwmFrameRateValidateRule( QCodeProgram prog )
		{
			this.prog = prog;
		}

		public void Apply( NY9TIoPinSetting setting, IErrorCollect ec )
		{
			if ( NY9TPWMFrameRate.AGAINST_LED_BLINKING.Equals( prog.Option.GetValue( OptionId.PWM_FRAME_RATE ) ) )
			{
				var pwmIdxAndPins = setting.Pins.Where( o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT || o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT ).Select( ( o, i ) => new { Idx = i, o } );
				// Filtering to PWM after indexing keeps each pin's index among PWM and
				// direct-output pins, so usages DIRECT, PWM, PWM give the PWM pins idx 1 and 2.
				var pinWithIndex = pwmIdxAndPins.Where( o => o.o.Usage == NY9TSpecialUsage.PWM_OUTPUT );
				foreach ( var o in pinWithIndex )
				{
					var idx = o.Idx;
					var pin = o.o;
					if ( pin.Name != PinName.Get( MicronPort.Port04, 0 ) && pin.Name != PinName.Get( MicronPort.Port04, 1 ) && pin.Name != PinName.Get( MicronPort.Port04, 2 ) )
					{
						var location = IoPinValidateRuleHelper.FindNthReservedWordInOutputSetting( setting, idx, ReservedWordId.PIN_PWM );
						ec.Add( location, QCodeErrorId.PWM_FRAMERATE_CLASH );
					}
				}
			}
			if ( NY9TPWMFrameRate.AGAINST_CAMERA_FLICKER.Equals( prog.Option.GetValue( OptionId.PWM_FRAME_RATE ) ) )
			{
				var pwmIdxAndPins = setting.Pins.Where( o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT || o.Usage == NY9TSpecialUsage.PWM_OUTPUT ).Select( ( o, i ) => new { Idx = i, o } );
				var pinWithIndex = pwmIdxAndPins.Where( o => o.o.Usage == NY9TSpecialUsage.PWM_OUTPUT );
				// Count enumerates the query and the Select below enumerates it again; with a
				// single PWM pin nothing is reported.
				if ( pinWithIndex.Count() > 1 )
				{
					var locations = pinWithIndex.Select( pt => IoPinValidateRuleHelper.FindNthReservedWordInOutputSetting( setting, pt.Idx, ReservedWordId.PIN_PWM ) );
					foreach ( var l in locations )
					{
						ec.Add( l, QCodeErrorId.PWM_180_CLASH );
					}
				}
			}
		}

		public void Apply( NY9TIoSetting setting, IErrorCollect ec )
		{
			if ( NY9TPWMFrameRate.AGAINST_LED_BLINKING.Equals( prog.Option.GetValue( OptionId.PWM_FRAME_RATE ) ) )
			{
				var pwmPins = setting.Pins.Where( o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT );
				foreach ( var pin in pwmPins )
				{
					// && binds tighter than ||, so this reads as a wrong port, or Port04 with feet
					// outside 0 to 2; Port04 foot 3 is reported, foot 1 is not.
					if ( pin.Port != MicronPort.Port04 || pin.Feet != 0 && pin.Feet != 1 && pin.Feet != 2 )
					{
						ec.Add( IoValidateRuleHelper.FindReservedIdLocationOfPinStatement( setting, pin.Name, ReservedWordId.OUTPUT ), QCodeErrorId.PWM_FRAMERATE_CLASH );
					}
				}
			}
			if ( NY9TPWMFrameRate.AGAINST_CAMERA_FLICKER.Equals( prog.Option.GetValue( OptionId.PWM_FRAME_RATE ) ) )
			{
				if ( setting.Pins.Count( o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT ) > 1 )
				{
					var pins = setting.Pins.Where( o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT ).Select( o => o.Name );
					foreach ( var pin in pins )
					{
						// Every PWM pin, the first included, is reported, each at the OUTPUT word
						// of its own statement.
						ec.Add( IoValidateRuleHelper.FindReservedIdLocationOfPinStatement( setting, pin, ReservedWordId.OUTPUT ), QCodeErrorId.PWM_180_CLASH );
					}
				}
			}
		}
	}
}
