/*
 * Pin output whose validation, after the pin existence and reservation checks, requires that the
 * option body's mask ROM pin supports PIO and that at least one PIO config is multi.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
	internal class PioPinOutput : PinOutputBase
	{
		public PioPinOutput(QCode.PinName pin, ITextLocation location)
			: base(pin, location)
		{
		}

		public override void CollectInformation(IServiceProvider provider)
		{
			base.CollectInformation(provider);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			validatePinExists(ec, provider);
            validatePinReserved(ec, provider);

            var optionService = provider.GetService<IOptionService>();
            var maskRom = optionService.Body as IMicronMaskRom;
            // When the option body is not an IMicronMaskRom, or the pin is not found in it,
            // validation ends early and the PIO config check below is skipped as well.
            if (maskRom == null)
                return;

            var pin = maskRom.Pins.FirstOrDefault(p => p.Port == Pin.Port && p.Feet == Pin.Feet);
            if (pin == null)
                return;
		    if (!pin.Supports(MicronPinFunction.PIO))
		        ec.Add(Location, QCodeErrorId.HW_PIN_NOT_SUPPORT_PIO, Pin.ToString());

            var pioService = provider.GetService<IPioService>();
			if (!pioService.Configs.Any(c => pioService.IsMulti(c)))
				ec.Add(Location, QCodeErrorId.MISSING_PIO_CONFIG);
		}

		public override int Code
		{
			get { return 6; }
		}
	}
}
