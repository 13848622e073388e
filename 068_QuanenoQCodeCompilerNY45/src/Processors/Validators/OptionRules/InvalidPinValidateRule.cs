/*
 * Walks every option id that is set and, for each whose value is a pin name, looks for a pin with
 * the same port and feet in the body's pin list. A pin with no match is reported as invalid at
 * that option's location, with the pin value as the argument.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using System;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
	class InvalidPinValidateRule : IOptionValidateRule
	{
		public void Validate(IErrorCollect ec, QCodeOption option)
		{
			var assigned_options = Enum.GetValues(typeof(OptionId))
				.OfType<OptionId>()
				.Where(o => option.IsOptionSet(o));

			foreach (var assigned_option in assigned_options)
			{
				var value = option.GetValue(assigned_option);

				if (value is PinName)
				{
					var pin = value as PinName;
					if (!(option.Body as IMicronMaskRom).Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
					{
						ec.Add(option.GetOptionLocation(assigned_option), QCodeErrorId.INVALID_PIN, value);
					}
				}
			}
		}
	}
}
