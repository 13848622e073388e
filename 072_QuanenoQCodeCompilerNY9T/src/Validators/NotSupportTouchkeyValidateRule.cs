/*
 * Reports touch-key usage on pins whose chip-mask entry lacks touch-key support, placing the error
 * at the TOUCH_KEY word of the pin's statement; pins not found in the mask pass.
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
	/// 不能對沒有touch key功能的Pin設置touch key
	/// </summary>
	class NotSupportTouchkeyValidateRule : IIoValidatorRule
	{
		private QCodeProgram prog;

		public NotSupportTouchkeyValidateRule( QCodeProgram prog )
		{
			this.prog = prog;
		}

		public void Apply( NY9TIoSetting setting, IErrorCollect ec )
		{
			var mask = prog.Option.Body as IMicronMaskRom;
			foreach ( var pin in setting.Pins.Where( o => o.Usage == NY9TSpecialUsage.TOUCH ) )
			{
				var maskPin = mask.Pins.FirstOrDefault( o2 => o2.Port == pin.Port && o2.Feet == pin.Feet );
				if ( maskPin != null && !maskPin.Supports( MicronPinFunction.TOUCH_KEY ) )
				{
					var location = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement( setting, pin.Name, ReservedWordId.TOUCH_KEY );
					// The error carries the option and touch reserved-word texts as its two
					// arguments, not the pin name.
					ec.Add( location, QCodeErrorId.ADD_REG_CHIPMASK_FAIL_2, ReservedWordId.USE_OPTION.QcText(), ReservedWordId.TOUCH.QcText() );
				}
			}
		}
	}
}
