/*
 * Models a pin output with code 2 that adds nothing to the base collection and validation, so
 * unlike NoChangePinOutput it never checks that the pin exists.
 */
using System;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model {
	internal class NoChangeOnNonexistPinOutput : PinOutputBase {
		public NoChangeOnNonexistPinOutput(PinName pin, ITextLocation location) : base(pin, location) {
		}

		public override void CollectInformation(IServiceProvider provider) {
			base.CollectInformation(provider);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider) {
			base.Validate(ec, provider);
		}

		public override int Code {
			get { return 2; }
		}
	}
}
