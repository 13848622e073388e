/*
 * Models a pin output with code 3. Validation runs the base checks and requires the pin to exist
 * and not be reserved. It also reports an error at this output's location unless the action
 * service judges at least one action configuration to be multi.
 */
using System;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model {
	internal class AioPinOutput : PinOutputBase {
		public AioPinOutput(PinName pin, ITextLocation location) : base(pin, location) {
		}
		public override void CollectInformation(IServiceProvider provider) {
			base.CollectInformation(provider);

		}


		public override void Validate(IErrorCollect ec, IServiceProvider provider) {
			base.Validate(ec, provider);
			validatePinExists(ec, provider);
			validatePinReserved(ec, provider);

			var acts = provider.GetService<IActionService>();
			// Any returns false on an empty Configs list, so having no action configurations at
			// all raises the same error.
			if (!acts.Configs.Any(c => acts.IsMulti(c))) {
				ec.Add(this.Location, QCodeErrorId.AIO_OUTPUT_needs_XXXXXX_XXXXXX_but_none_of_the_action_declarations_has_XXXXXXXXXX);
			}
		}


		public override int Code {
			get { return 3; }
		}
	}
}
