/*
 * Checks the package test pin options. When the test input or output pin option is set, package
 * test mode must be on, and the pin must equal a fixed pin: port A feet 0 for input, port A feet 1
 * for output. The constructor resolves the IO info service, and the reserved-pin helpers read from
 * it. The private checks compare the test pins with Info's reserved values, with the RESET and
 * IR_TX reservations, and with each other.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
	class PackageTestModeValidateRule : IOptionValidateRule
	{
		/// <summary>
		/// Reserved pin list read by IsResetPin and IsIR_TX_Pin.
		/// </summary>
		private readonly INY7IoInfo pinMapping;
		IServiceProvider provider;
		public PackageTestModeValidateRule(IServiceProvider provider)
		{
			this.provider = provider;
			this.pinMapping = provider.GetService<INY7IoInfo>();
		}

		private PinName FIXED_INPUT_PIN = PinName.Get(MicronPort.A, 0);
		private PinName FIXED_OUTPUT_PIN = PinName.Get(MicronPort.A, 1);
		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			// Both checks for an option can fire together: a wrong input pin with test mode off
			// reports OptionNotMatch and TestInputPinNotMatch.
			if (option.IsOptionSet(OptionId.TEST_INPUT_PIN))
			{
				if (!option.PackageTest)
				{
					ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.OptionNotMatch, OptionId.PACKAGE_TEST_MODE.QcText());
				}
				if (option.PackageTestInputPin != FIXED_INPUT_PIN)
				{
					ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.TestInputPinNotMatch);
				}
			}
			if (option.IsOptionSet(OptionId.TEST_OUTPUT_PIN))
			{
				if (!option.PackageTest)
				{
					ec.Add(option.GetOptionLocation(OptionId.TEST_OUTPUT_PIN), QCodeErrorId.OptionNotMatch, OptionId.PACKAGE_TEST_MODE.QcText());
				}
				if (option.PackageTestOutputPin != FIXED_OUTPUT_PIN)
				{
					ec.Add(option.GetOptionLocation(OptionId.TEST_OUTPUT_PIN), QCodeErrorId.TestOutputPinNotMatch);
				}
			}
		}
		/// <summary>
		/// Requires both test pin options. A missing one is reported at the PACKAGE_TEST_MODE
		/// option, and a set one is compared with Info's value. The return after a missing output
		/// pin skips its comparison.
		/// </summary>
		void Validate1_TestPin_Has_Set(IErrorCollect ec, QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.TEST_INPUT_PIN))
			{
				ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE), QCodeErrorId.ReservedOptionNotSet, OptionId.TEST_INPUT_PIN.QcText());
			}
			else if (!Info.PackageTestInputPin.Equals(option.GetValue(OptionId.TEST_INPUT_PIN)))
			{
				ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.OptionValueNotMatchReservedValue, OptionId.TEST_INPUT_PIN.QcText(), option.GetValue(OptionId.TEST_INPUT_PIN));
			}

			if (!option.IsOptionSet(OptionId.TEST_OUTPUT_PIN))
			{
				ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE), QCodeErrorId.ReservedOptionNotSet, OptionId.TEST_OUTPUT_PIN.QcText());
				return;
			}
			if (!Info.PackageTestOutputPin.Equals(option.GetValue(OptionId.TEST_OUTPUT_PIN)))
			{
				ec.Add(option.GetOptionLocation(OptionId.TEST_OUTPUT_PIN), QCodeErrorId.OptionValueNotMatchReservedValue, OptionId.TEST_OUTPUT_PIN.QcText(), option.GetValue(OptionId.TEST_OUTPUT_PIN));
			}
		}
		/// <summary>
		/// Reports TestInputPinNotMatch if the input pin is reserved for RESET, and adds a warning
		/// at RESET_PIN when that option is also set.
		/// </summary>
		private void Validate2_TestInput(IErrorCollect ec, QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.TEST_INPUT_PIN))
			{
				return;
			}
			var pin = option.GetValue(OptionId.TEST_INPUT_PIN) as PinName;
			if (IsResetPin(pin))
			{
				ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.TestInputPinNotMatch);
				if (option.IsOptionSet(OptionId.RESET_PIN))
				{
					ec.Add(option.GetOptionLocation(OptionId.RESET_PIN), QCodeWarningId.OptionNotEffectToShortPin);
				}
			}
		}
		/// <summary>
		/// Checks the output pin against the IR_TX and RESET reservations. The IR warning goes to
		/// IR_TX_PIN if it is set, otherwise to IR_TX_CARRIER_FREQUENCY if that is set. Both errors
		/// are placed at the TEST_INPUT_PIN option's location.
		/// </summary>
		private void Validate3_TestOutput(IErrorCollect ec, QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.TEST_OUTPUT_PIN))
			{
				return;
			}
			var pin = option.GetValue(OptionId.TEST_OUTPUT_PIN) as PinName;
			if (IsIR_TX_Pin(pin))
			{
				ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.TestOutputPinNotMatch);
				if (option.IsOptionSet(OptionId.IR_TX_PIN))
				{
					ec.Add(option.GetOptionLocation(OptionId.IR_TX_PIN), QCodeWarningId.OptionDisabledWhenPackageTestOn);
				}
				else if (option.IsOptionSet(OptionId.IR_TX_CARRIER_FREQUENCY))
				{
					ec.Add(option.GetOptionLocation(OptionId.IR_TX_CARRIER_FREQUENCY), QCodeWarningId.OptionDisabledWhenPackageTestOn);
				}
			}
			if (IsResetPin(pin))
			{
				ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.TestOutputPinNotMatch);
				if (option.IsOptionSet(OptionId.RESET_PIN))
				{
					ec.Add(option.GetOptionLocation(OptionId.RESET_PIN), QCodeWarningId.OptionDisabledWhenPackageTestOn);
				}
			}
		}
		void Validate4_TestPinIsDifferent(IErrorCollect ec, QCodeOption option)
		{
			if (option.IsOptionSet(OptionId.TEST_INPUT_PIN) && option.IsOptionSet(OptionId.TEST_OUTPUT_PIN))
			{
				var pin1 = option.GetValue(OptionId.TEST_INPUT_PIN) as PinName;
				var pin2 = option.GetValue(OptionId.TEST_OUTPUT_PIN) as PinName;
				// Pins are compared with ==; on a match, TestPinCannotBeSame is reported at both
				// options.
				if (pin1 == pin2)
				{
					ec.Add(option.GetOptionLocation(OptionId.TEST_INPUT_PIN), QCodeErrorId.TestPinCannotBeSame);
					ec.Add(option.GetOptionLocation(OptionId.TEST_OUTPUT_PIN), QCodeErrorId.TestPinCannotBeSame);
				}
			}
		}
		/// <summary>
		/// True only when a reserved entry pairs this pin with IR_TX; IsResetPin does the same
		/// lookup for RESET.
		/// </summary>
		private bool IsIR_TX_Pin(PinName pin)
		{
			foreach (var item in pinMapping.ReservedPins)
			{
				if (item.Item2 == pin && item.Item1 == NY7SpecialUsage.IR_TX)
				{
					return true;
				}
			}
			return false;
		}
		private bool IsPackageTestModeEnable(QCodeOption option)
		{
			// Needs the option to be set and its value to be OptionSwitch.Enable; the cast expects
			// the stored value to be an OptionSwitch.
			return option.IsOptionSet(OptionId.PACKAGE_TEST_MODE) && (OptionSwitch)option.GetValue(OptionId.PACKAGE_TEST_MODE) == OptionSwitch.Enable;
		}
		private bool IsResetPin(PinName pin)
		{
			foreach (var item in pinMapping.ReservedPins)
			{
				if (item.Item2 == pin && item.Item1 == NY7SpecialUsage.RESET)
				{
					return true;
				}
			}
			return false;
		}
	}
}
