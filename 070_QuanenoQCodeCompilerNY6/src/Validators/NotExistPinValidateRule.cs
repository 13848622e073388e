/*
 * Reports EC0386 for each pin the I/O setting uses that the chip body lacks, matching on port and
 * foot number. Direct pin settings are checked first, at their pin statement. Matrix pins are then
 * checked in two passes, second column first, at the matrix statement.
 */
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	// Find not exist pins
	class NotExistPinValidateRule : IIoValidatorRule
	{
		IMicronMaskRom body;
		public NotExistPinValidateRule(IMicronMaskRom body)
		{
			this.body = body;
		}

		public void Apply(NY6IoSetting setting, IErrorCollect ec)
		{
			foreach (var kv in setting.Settings)
			{
				var pin = kv.Item1;

				if (!body.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
				{
					ec.Add(
						IoValidateRuleHelper.FindPinLocationOfPinStatement(setting, pin),
						QCodeErrorId.EC0386,
						pin);
				}
			}

			// Distinct removes repeats only within one column, so a missing pin used in both
			// columns is reported once in each pass. In the matrix, GND is always accepted and VDD
			// is always reported.
			foreach (var pin in setting.MatrixPins.Select(o => o.Item2).Distinct())
			{
				if (pin == QCode.PinName.GND)
				{
					continue;
				}
				else if (pin == QCode.PinName.VDD)
				{
					ec.Add(
						IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, pin),
						QCodeErrorId.EC0386,
						pin);
				}
				else
				{
					if (!body.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
					{
						ec.Add(
							IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, pin),
							QCodeErrorId.EC0386,
							pin);
					}
				}
			}

			foreach (var pin in setting.MatrixPins.Select(o => o.Item1).Distinct())
			{
				if (pin == QCode.PinName.GND)
				{
					continue;
				}
				else if (pin == QCode.PinName.VDD)
				{
					ec.Add(
						IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, pin),
						QCodeErrorId.EC0386,
						pin);
				}
				else
				{
					if (!body.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
					{
						ec.Add(
							IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, pin),
							QCodeErrorId.EC0386,
							pin);
					}
				}
			}
		}
	}
}
