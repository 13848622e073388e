/*
 * Models a pin output with code 4. During collection it finds the I/O pin with the same port and
 * feet, registers that pin's name as an FD pin and sets the OUTPUT_FD config. Validation adds pin
 * existence and reservation checks and requires the FAKE_OUT_V26 option.
 */
using System;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model {
	internal class FdPinOutput : PinOutputBase {
		public FdPinOutput(PinName pin, ITextLocation location) : base(pin, location) {
		}
		public override void CollectInformation(IServiceProvider provider) {
			base.CollectInformation(provider);

			var pinInfo = provider.GetService<IIoPinService>().AsIoInfo().Pins.FirstOrDefault(o => o.Port == this.Pin.Port && o.Feet == this.Pin.Feet);
			var cfg = provider.GetService<IProgramConfigService>();
			// When no pin matches, no name is registered, but the OUTPUT_FD config below is still
			// set.
			if (pinInfo != null) {
				cfg.AddFdPin(pinInfo.Name);
			}
			cfg.Set(ConfigId.OUTPUT_FD);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider) {
			base.Validate(ec, provider);
			validatePinExists(ec, provider);
			validatePinReserved(ec, provider);

			// The error message names the missing option by its QcText form.
			if (!provider.GetService<IOptionService>().IsOptionSet(OptionId.FAKE_OUT_V26)) {
				ec.Add(this.Location, QCodeErrorId.XXXXXXXX_required_because_XXXXXX, OptionId.FAKE_OUT_V26.QcText());
			}
		}

		public override int Code {
			get { return 4; }
		}

	}
}
