/*
 * Shared base for SPI steps with an optional channel. collectInformation turns SpiChannel into
 * ChannelIndex, using 0 when no channel is given. validate then requires the chip-select port
 * option for that channel. Subclasses call both base methods before their own work.
 */
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	abstract class AbstractStepSpiCommandWithChannel : StepSystemFunction
	{
		public NumberModel SpiChannel
		{
			get;
			set;
		}

		protected int ChannelIndex
		{
			get;
			private set;
		}

		public override void collectInformation(IServiceProvider provider)
		{
			if (SpiChannel == null)
			{
				ChannelIndex = 0;
				return;
			}
			ChannelIndex = SpiChannel.Value;
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var option = provider.GetService<IOptionService>();

			// Channels 0 and 1 each need their own chip-select option; other indexes get no check
			// here.
			if (ChannelIndex == 0 && !option.IsOptionSet(OptionId.PORT_SPI_CS0))
			{
				ec.Add(SpiChannel == null ? Location : SpiChannel.Location, QCodeErrorId.ERR_SPI_CHANNEL_NOT_CONFIGURED);
				return;
			}

			if (ChannelIndex == 1 && !option.IsOptionSet(OptionId.PORT_SPI_CS1))
			{
				ec.Add(SpiChannel == null ? Location : SpiChannel.Location, QCodeErrorId.ERR_SPI_CHANNEL_NOT_CONFIGURED);
			}
		}
	}
}
