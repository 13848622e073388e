/*
 * Pin output that collects no information of its own and, on validation, reports an error unless
 * at least one action config is multi.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
	internal class AioPinOutput : PinOutputBase
	{
		public AioPinOutput(QCode.PinName pin, ITextLocation location)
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

			var actionService = provider.GetService<IActionService>();
			// Any over an empty Configs list is false, so having no action configs at all also
			// raises MISSING_AIO_CONFIG.
			if (!actionService.Configs.Any(c => actionService.IsMulti(c)))
				ec.Add(Location, QCodeErrorId.MISSING_AIO_CONFIG);
		}

		public override int Code
		{
			get { return 3; }
		}
	}
}
