/*
 * Reports forbidden words found in the statement of each pin that is set: EC0053 for plain
 * unsupported words and EC0058 for unsupported option values. Both word lists are chosen once, in
 * the constructor, from the chip body's id. Keywords are rendered with their section S0015 text.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using MicronId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	class PinOptionValidateRule : IIoValidatorRule
	{
		INotSupportedOptionProvider optionProvider;
		INotSupportedOptionValueProvider optionValueProvider;

		public PinOptionValidateRule(IMicronMaskRom body)
		{
			optionProvider = new NotSupportedOptionProviderChain()
				.Add(new NY6NotSupportedOptionProvider());

			// Only NY6P025A gets the extra OS_PFS pair; every other id uses just the common NY6
			// list.
			if (body.Id == MicronId.NY6P025A)
			{
				optionValueProvider = new NotSupportedOptionValueProviderChain()
					.Add(new NY6NotSupportedOptionValueProvider())
					.Add(new NY6P025ANotSupportedOptionValueProvider());
			}
			else
			{
				optionValueProvider = new NotSupportedOptionValueProviderChain()
					.Add(new NY6NotSupportedOptionValueProvider());
			}
		}

		public void Apply(NY6IoSetting setting, IErrorCollect ec)
		{
			foreach (var pin in setting.Pins)
			{
				if (setting.IsPinSet(pin.Name))
				{
					// A word that is absent yields NO_LOCATION and is skipped, so each word that
					// is found gives one error at its own location.
					foreach (var rid in optionProvider.ReservedWords)
					{
						var loc = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin.Name, rid);
						if (loc != Location.NO_LOCATION)
						{
							ec.Add(loc, QCodeErrorId.EC0053, rid.GetKeyword(QCode.SectionId.S0015));
						}
					}

					foreach (var kv in optionValueProvider.ReservedWords)
					{
						var loc = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pin.Name, kv.Item1);
						if (loc != Location.NO_LOCATION)
						{
							ec.Add(
								loc,
								QCodeErrorId.EC0058,
								kv.Item2.GetKeyword(QCode.SectionId.S0015),
								kv.Item1.GetKeyword(QCode.SectionId.S0015));
						}
					}
				}
			}
		}
	}
}
