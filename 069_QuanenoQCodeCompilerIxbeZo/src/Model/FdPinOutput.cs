/*
 * Pin output that, during information collection, registers its pin by name with the program
 * config service, and during validation requires the FD pin function option to be set.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
	internal class FdPinOutput : PinOutputBase
	{
		public FdPinOutput(QCode.PinName pin, ITextLocation location)
			: base(pin, location)
		{
		}

		public override void CollectInformation(IServiceProvider provider)
		{
			base.CollectInformation(provider);
			var swIo = provider.GetService<IIoPinService>();
			var pinConfig = provider.GetService<IProgramConfigService>();
			// The IO pin is matched on both Port and Feet; when nothing matches, no name is
			// registered here and this method raises no error.
			var pin = swIo.AsIoInfo().Pins.FirstOrDefault(o => o.Port == Pin.Port && o.Feet == Pin.Feet);
			if (pin != null)
				pinConfig.AddFdPin(pin.Name);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			validatePinExists(ec, provider);
			validatePinReserved(ec, provider);

			var optionService = provider.GetService<IOptionService>();
			if (!optionService.IsOptionSet(OptionId.OPT_FD_PIN_FUNCTION))
				ec.Add(Location, QCodeErrorId.OPT_NEED_FD_FUNCTION, new[] { OptionId.OPT_FD_PIN_FUNCTION.QcText() });
		}

		public override int Code
		{
			get { return 4; }
		}
	}
}
