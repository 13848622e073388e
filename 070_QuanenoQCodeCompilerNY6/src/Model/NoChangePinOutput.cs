/*
 * Models a pin output with code 2, the same code NoChangeOnNonexistPinOutput uses. To the base
 * checks its validation adds only a check that the pin exists, and collection is the base one.
 */
using System;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model {
	internal class NoChangePinOutput : PinOutputBase {
		public NoChangePinOutput(PinName pin, ITextLocation location) : base(pin, location) {
		}

		public override void CollectInformation(IServiceProvider provider) {
			base.CollectInformation(provider);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider) {
			base.Validate(ec, provider);
			validatePinExists(ec, provider);
		}

		public override int Code {
			get { return 2; }
		}
	}
}
