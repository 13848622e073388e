/*
 * Builds on NY8A054A. The option list gains the INT1 input pin and drops IR TX current and the
 * noise filter. The pin options drop pull-high, large sink and constant sink.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
	internal class NY8A054D_BodyConstants : NY8A054A_BodyConstants
	{
		public override OptionItem[] Options
		{
			get
			{
				// The addition is applied first and the removal is applied to its result.
				return OptionsRemoveSynthesis(OptionsAddSynthesis(base.Options, new[]
				{
					OptionItem.Int1InputPin,
				}),
				new[]
				{
					// hide
					OptionItem.IrTxCurrent,
					OptionItem.NoiseFilter,
				});
			}
		}

		public override OptionItem[] PinOptions
		{
			get
			{
				return OptionsRemoveSynthesis(base.PinOptions, new[]
				{
					OptionItem.PullHighResistor,
					OptionItem.LargeSink,
					OptionItem.ConstantSink,
				});
			}
		}
	}
}
