/*
 * Pin output that runs only base validation, leaving out the pin existence check NoChangePinOutput
 * performs, while sharing its Code value of 2.
 */
using System;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
	internal class NoChangeOnNonexistPinOutput : PinOutputBase
	{
        public NoChangeOnNonexistPinOutput(QCode.PinName pin, ITextLocation location)
			: base(pin, location)
		{
		}

		public override void CollectInformation(IServiceProvider provider)
		{
			base.CollectInformation(provider);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			// do not validate
			base.Validate(ec, provider);
		}

		public override int Code
		{
			get { return 2; }
		}
	}
}
