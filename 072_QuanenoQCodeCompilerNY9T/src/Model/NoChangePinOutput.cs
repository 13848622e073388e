/*
 * Models an output pin that only runs the base collection and validation, with no existence or
 * reservation check, and reports fixed values 0, 1 and 0.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
	/// <summary>
	/// 표시하지 않기 핀
	/// </summary>
	class NoChangePinOutput : PinOutputBase
	{
		public NoChangePinOutput(QCode.PinName pin, ITextLocation location) :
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
		}

		public override int Io1Value
		{
			get { return 0; }
		}

		public override int Io2Value
		{
			get { return 1; }
		}

		/// <summary>
		/// Vio is the one value that differs from the aio pin's 0, 1, 1.
		/// </summary>
		public override int VioValue
		{
			get { return 0; }
		}
	}
}
