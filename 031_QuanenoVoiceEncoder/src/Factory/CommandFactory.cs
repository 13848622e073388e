using System.Windows.Input;
using Quaneno.VoiceEncoder.Command;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;

namespace Quaneno.VoiceEncoder.Factory
{
	/// <summary>
	/// Picks the commands whose kind depends on the chip series.
	/// </summary>
	internal static class CommandFactory
	{
		/// <summary>
		/// The SPI encoder command of the series: NY6, VALRATRA and NX1 have their own; every other
		/// series gets the always disabled Null command.
		/// </summary>
		internal static ICommand GetSPIEncoderCommand(ChipSeries series, ViewModel viewModel)
		{
			switch (series)
			{
				case ChipSeries.NY6:
					return new NY6_Menu_SPIEncoderCommand(viewModel);
				case ChipSeries.VALRATRA:
					return new VALRATRA_Menu_SPIEncoderCommand(viewModel);
				case ChipSeries.NX1:
					return new NX1_Menu_SPIEncoderCommand(viewModel);
				default:
					return new Null_Menu_SPIEncoderCommand(viewModel);
			}
		}
	}
}
