/*
 * Reports SerialRxModeNot8bit at both options when the serial control mode is RxOnly and IR_BIT is
 * set to anything other than eight bits. Other modes, or an unset IR_BIT, pass.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
	class SerialRxWithIrBitValidateRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			if (!SerialControlMode.RxOnly.Equals(option.GetValue(OptionId.SERIAL_CONTROL_MODE)))
			{
				return;
			}
			if (!option.IsOptionSet(OptionId.IR_BIT) || option.IrMode == IrBit.Eight)
			{
				return;
			}
			ec.Add(option.Locations[OptionId.SERIAL_CONTROL_MODE], QCodeErrorId.SerialRxModeNot8bit);
			ec.Add(option.Locations[OptionId.IR_BIT], QCodeErrorId.SerialRxModeNot8bit);
		}
	}
}
