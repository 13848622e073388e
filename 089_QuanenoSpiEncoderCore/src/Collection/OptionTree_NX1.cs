/*
 * Lists the choices NX1 offers for each option item. Voice output, high clock and interpolation
 * are left to a per-chip tree chosen by chip series. That chip tree holds the lists that differ
 * between NX1OTP and NX1EF.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Util;
using System;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Collection
{
	class OptionTree_NX1 : OptionTree
	{
		internal OptionTree_NX1()
		{
			// An empty array, so NX1 lists no chip series at this level.
			this[ItemType.DemoChipSeries] = new Object[] {};

			// The same six bodies that CollectionText_NX1 gives display names for.
			this[ItemType.DemoBody] = new Object[]{
				MaskRomId.NX1xx05,
				MaskRomId.Nx108xM128A003R,
				MaskRomId.NX11FS22,
				MaskRomId.NX11Fs23,
				MaskRomId.Nx108xM128F,
				MaskRomId.Nx109xM192F
			};

			// Seven steps; CollectionText_NX1 names only three of them, and the rest show their
			// enum descriptions.
			this[ItemType.Optimizer] = new Object[]
			{
				NoiseFilterEqOptimizerType.Minus2Sharp,NoiseFilterEqOptimizerType.Plus7Smooth,NoiseFilterEqOptimizerType.Plus1Smooth,NoiseFilterEqOptimizerType.Plus0,NoiseFilterEqOptimizerType.Minus1Sharp,NoiseFilterEqOptimizerType.Minus4Sharp,NoiseFilterEqOptimizerType.Minus6Sharp
			};

			// Fifteen levels, 15 down to 1.
			this[ItemType.DemoVolume] = new Object[]
			{
				VolumeTypes.Volume15,VolumeTypes.Volume14,VolumeTypes.Volume13,VolumeTypes.Volume12,VolumeTypes.Volume11,VolumeTypes.Volume10,VolumeTypes.Volume09,VolumeTypes.Volume08,VolumeTypes.Volume07,VolumeTypes.Volume06,VolumeTypes.Volume05,VolumeTypes.Volume04,VolumeTypes.Volume03,VolumeTypes.Volume02,VolumeTypes.Volume01
			};

			this[ItemType.DemoPWM] = new Object[]{
				PWMTypes.Single,
				PWMTypes.Combined,
				PWMTypes.Double
			};

			// Sixteen gains from 130 down to 40. CollectionText_NX1 labels only 50, 66, 83 and
			// 100; for example, Percentage66 shows "6 (66%)".
			this[ItemType.DemoPpGain] = new Object[]
			{
				PercentageTypes.Percentage130,
				PercentageTypes.Percentage122,
				PercentageTypes.Percentage114,
				PercentageTypes.Percentage107,
				PercentageTypes.Percentage100,
				PercentageTypes.Percentage94,
				PercentageTypes.Percentage88,
				PercentageTypes.Percentage83,
				PercentageTypes.Percentage77,
				PercentageTypes.Percentage71,
				PercentageTypes.Percentage66,
				PercentageTypes.Percentage60,
				PercentageTypes.Percentage55,
				PercentageTypes.Percentage50,
				PercentageTypes.Percentage45,
				PercentageTypes.Percentage40
			};

			this.ChipSeriesOptionTree = new ChipSeriesOptionTree_NX1();
		}

		class ChipSeriesOptionTree_NX1 : ChipSeriesOptionTree
		{
			public ChipSeriesOptionTree_NX1()
			{
				this[ChipSeries.NX1OTP] = new OptionTree_NX1OTP();
				this[ChipSeries.NX1EF] = new OptionTree_NX1EF();
			}
		}

		/// <summary>
		/// OTP offers Push_Pull where EF offers PWM. Its clocks run from K32000 down to K12000, and
		/// InterpolationTypes.Four is its only interpolation.
		/// </summary>
		class OptionTree_NX1OTP : OptionTree
		{
			public OptionTree_NX1OTP()
			{
				this[ItemType.DemoVoiceOutput] = new Object[]{
				VoiceOutputTypes.DAC, VoiceOutputTypes.Push_Pull
			};

				this[ItemType.DemoHighClockFrequency] = new Object[]{
				OscillatorClockType.K32000,
				OscillatorClockType.K24000,
				OscillatorClockType.K16000,
				OscillatorClockType.K12000
			};

				this[ItemType.DemoInterpolation] = new Object[]
				{
				InterpolationTypes.Four
				};
			}
		}

		/// <summary>
		/// EF reaches K48000, drops K24000 and K12000, and allows Four through ThirtyTwo
		/// interpolation.
		/// </summary>
		class OptionTree_NX1EF : OptionTree
		{
			public OptionTree_NX1EF()
			{
				this[ItemType.DemoVoiceOutput] = new Object[]{
				VoiceOutputTypes.DAC, VoiceOutputTypes.PWM
			};

				this[ItemType.DemoHighClockFrequency] = new Object[]{
				OscillatorClockType.K48000,
				OscillatorClockType.K40000,
				OscillatorClockType.K32000,
				OscillatorClockType.K16000
			};

				this[ItemType.DemoInterpolation] = new Object[]
				{
				InterpolationTypes.Four,InterpolationTypes.Eight,InterpolationTypes.Sixteen,InterpolationTypes.ThirtyTwo
				};
			}
		}
	}
}
