/*
 * Models an output pin that, beyond the base checks, must exist and not be reserved, and needs at
 * least one action config judged multi by the action service; it reports fixed values 0, 1 and 1
 * for Io1, Io2 and Vio.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
	/// <summary>
	/// $aio 핀
	/// </summary>
	class AioPinOutput : PinOutputBase
	{
		public AioPinOutput(QCode.PinName pin, ITextLocation location) :
			base(pin, location)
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

			var srv = provider.GetService<IActionService>();
			// Any is false on an empty config list, so having no configs also records the error.
			if (!srv.Configs.Any(c => srv.IsMulti(c)))
			{
				ec.Add(Location, QCodeErrorId.AmzActionReferenceNoMultiButton);
			}
		}

		public override int Io1Value
		{
			get { return 0; }
		}

		public override int Io2Value
		{
			get { return 1; }
		}

		public override int VioValue
		{
			get { return 1; }
		}
	}
}
