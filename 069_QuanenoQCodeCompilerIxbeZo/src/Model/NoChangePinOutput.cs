/*
 * Pin output that validates with the base checks plus a pin existence check, but, unlike the AIO,
 * FD, PIO and QIO outputs, makes no reservation check.
 */
using System;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    internal class NoChangePinOutput : PinOutputBase
	{
		public NoChangePinOutput(QCode.PinName pin, ITextLocation location)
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
		}

		public override int Code
		{
			get { return 2; }
		}
	}
}
