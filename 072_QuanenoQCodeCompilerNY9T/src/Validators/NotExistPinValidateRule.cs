/*
 * Reports each pin assigned in the IO settings that the chip's pin list does not contain, matching
 * on port and feet, and points each error at the pin token of that pin's statement.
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
	class NotExistPinValidateRule : IIoValidatorRule
	{
		private IMicronMaskRom body;

		public NotExistPinValidateRule( IMicronMaskRom body )
		{
			this.body = body;
		}

		public void Apply( NY9TIoSetting setting, IErrorCollect ec )
		{
			foreach ( var ioPinSetting in setting.Settings )
			{
				var pin = ioPinSetting.Item1;
				var exists = body.Pins.Any( o => o.Port == pin.Port && o.Feet == pin.Feet );
				if ( ! exists )
				{
					ec.Add( IoValidateRuleHelper.FindPinLocationOfPinStatement( setting, pin ), QCodeErrorId.ASSIGN_NOT_EXIST_PIN_1, pin );
				}
			}
		}
	}
}
