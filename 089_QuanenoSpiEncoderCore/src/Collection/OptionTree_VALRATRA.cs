/*
 * Builds the VALRATRA option tree: three chip series NY7A to NY7C, channel modes up to 8, fifteen
 * volumes and two PWM types, with a chip tree for each of the three series.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Collection
{
	/// <summary>
	/// VALRATRA options; per-chip voice output and gain come from the series tree below.
	/// </summary>
	class OptionTree_VALRATRA : OptionTree
	{
		internal OptionTree_VALRATRA()
		{
			// The same three series that ChipSeriesOptionTree_VALRATRA maps and
			// CollectionText_VALRATRA names.
			this[ItemType.DemoChipSeries] = new Object[]{
				ChipSeries.NY7A, ChipSeries.NY7B, ChipSeries.NY7C
			};

			// Empty, so VALRATRA lists no bodies.
			this[ItemType.DemoBody] = new Object[]{};

			this[ItemType.DemoChMode] = new Object[]
			{
				ChModeTypes.ChMode2,
				ChModeTypes.ChMode4,
				ChModeTypes.ChMode6,
				ChModeTypes.ChMode8
			};

			this[ItemType.DemoVolume] = new Object[]
			{
				VolumeTypes.Volume15,VolumeTypes.Volume14,VolumeTypes.Volume13,VolumeTypes.Volume12,VolumeTypes.Volume11,VolumeTypes.Volume10,VolumeTypes.Volume09,VolumeTypes.Volume08,VolumeTypes.Volume07,VolumeTypes.Volume06,VolumeTypes.Volume05,VolumeTypes.Volume04,VolumeTypes.Volume03,VolumeTypes.Volume02,VolumeTypes.Volume01
			};

			// Single and Double only; NX1 also offers Combined.
			this[ItemType.DemoPWM] = new Object[]{
				PWMTypes.Single,
				PWMTypes.Double
			};

			this.ChipSeriesOptionTree = new ChipSeriesOptionTree_VALRATRA();
		}

		class ChipSeriesOptionTree_VALRATRA : ChipSeriesOptionTree
		{
			public ChipSeriesOptionTree_VALRATRA()
			{
				// Each VALRATRA chip must have an entry here, or it gets no voice-output or gain
				// choices.
				this[ChipSeries.NY7A] = new OptionTree_NY7AA();
				this[ChipSeries.NY7B] = new OptionTree_NY7BA();
				this[ChipSeries.NY7C] = new OptionTree_NY7CA();
			}
		}

		class OptionTree_NY7AA : OptionTree
		{
			public OptionTree_NY7AA()
			{
				// NY7A alone offers PWM_DAC and PWM, and its gain is fixed at a single choice,
				// Percentage100.
				this[ItemType.DemoVoiceOutput] = new Object[] { VoiceOutputTypes.PWM_DAC, VoiceOutputTypes.DAC, VoiceOutputTypes.PWM };
				this[ItemType.DemoPpGain] = new Object[] { PercentageTypes.Percentage100 };
			}
		}

		class OptionTree_NY7BA : OptionTree
		{
			public OptionTree_NY7BA()
			{
				this[ItemType.DemoVoiceOutput] = new Object[] { VoiceOutputTypes.Push_Pull, VoiceOutputTypes.DAC };
				// Four gains, 100 down to 50.
				this[ItemType.DemoPpGain] = new Object[] { PercentageTypes.Percentage100, PercentageTypes.Percentage83, PercentageTypes.Percentage66, PercentageTypes.Percentage50 };
			}
		}

		/// <summary>
		/// Adds nothing, so NY7C gets NY7B's voice output and gain lists through the inherited
		/// constructor. Changing NY7BA changes NY7C too.
		/// </summary>
		class OptionTree_NY7CA : OptionTree_NY7BA
		{
			
		}
	}
}
