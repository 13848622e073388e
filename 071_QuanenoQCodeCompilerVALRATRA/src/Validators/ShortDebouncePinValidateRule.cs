/*
 * Checks that each pin in the short debounce option is a direct input pin of the program's pin
 * mapping. Pins absent from the mapping are skipped, and other non-direct pins are reported at
 * their own location.
 */
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
	class ShortDebouncePinValidateRule : IOptionValidateRule
	{
		INY7IoInfo iopins;
		public ShortDebouncePinValidateRule(QCodeProgram prog)
		{
			iopins = prog.IOPinMapping;
		}

		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			if (!option.IsOptionSet(OptionId.SHORT_DEBOUNCE_INPUT_PINS))
			{
				return;
			}
			var pins = (option.GetValue(OptionId.SHORT_DEBOUNCE_INPUT_PINS) as PinsModel);
			foreach (var pin in pins)
			{
				// Pins are matched to the mapping by name.
				var info = iopins.Pins.FirstOrDefault(o => o.Name == pin.Name);
				if (info == null)
				{
					continue;
				}
				if (!iopins.DirectInputPins.Contains(info))
				{
					ec.Add(pin.Location, QCodeErrorId.OnlyDirectInputCanUsedAsShortPin);
				}
			}
		}
	}
}
