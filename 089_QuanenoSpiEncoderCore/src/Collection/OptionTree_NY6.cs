/*
 * Lists NY6 choices for each option item in one flat tree. Unlike NX1 and VALRATRA, it assigns no
 * ChipSeriesOptionTree.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Collection
{
	class OptionTree_NY6 : OptionTree
	{
		internal OptionTree_NY6()
		{
			// Plus0 has no base CollectionText entry, so it shows its enum description while the
			// other two get base labels.
			this[ItemType.Optimizer] = new Object[]{
				NoiseFilterEqOptimizerType.Plus1Smooth,NoiseFilterEqOptimizerType.Plus0,NoiseFilterEqOptimizerType.Minus1Sharp
			};

			// A plain int, not an enum, so its display text is its ToString, "32767".
			this[ItemType.MaxMute] = new Object[]{ 32767 };

			this[ItemType.DemoChipSeries] = new Object[]{};

			this[ItemType.DemoBody] = new Object[]{ };

			this[ItemType.DemoVoiceOutput] = new Object[] { VoiceOutputTypes.PWM_DAC, VoiceOutputTypes.DAC, VoiceOutputTypes.PWM
			};

			// Channel modes 2, 4 and 6; VALRATRA adds 8.
			this[ItemType.DemoChMode] = new Object[]
			{
				ChModeTypes.ChMode2,
				ChModeTypes.ChMode4,
				ChModeTypes.ChMode6
			};

			this[ItemType.DemoVolume] = new Object[]
			{
				VolumeTypes.Volume15,VolumeTypes.Volume14,VolumeTypes.Volume13,VolumeTypes.Volume12,VolumeTypes.Volume11,VolumeTypes.Volume10,VolumeTypes.Volume09,VolumeTypes.Volume08,VolumeTypes.Volume07,VolumeTypes.Volume06,VolumeTypes.Volume05,VolumeTypes.Volume04,VolumeTypes.Volume03,VolumeTypes.Volume02,VolumeTypes.Volume01
			};

			this[ItemType.DemoPWM] = new Object[]{
				PWMTypes.Single,
				PWMTypes.Double
			};

			this[ItemType.TimeBase] = new Object[]
			{
				TimeBaseType.SU1024,
				TimeBaseType.SU256
			};
		}
	}
}
