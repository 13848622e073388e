/*
 * Supplies auto-complete keywords for the option, oscillator and media-path sections; any other
 * section gets none. GetAvailableItemBySection picks a collector by section id. Option keywords
 * come from OptionId values filtered by reflection and by the target body. The oscillator and
 * media-path sections use fixed reserved-word lists turned into text with QcText. Its structure
 * matches the NY4 provider, but its lists are longer, and its oscillator list depends on whether
 * the body supports SClock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.IntelliSense.AutoComplete
{
	class NY5AutoCompleteInfoProvider : AutoCompleteInfoProviderBase
	{
		/// <summary>
		/// Read by collectOption to filter options and by collectIo to decide whether OSC_SCLOCK is
		/// offered.
		/// </summary>
		private IMaskRom targetBody;

		public NY5AutoCompleteInfoProvider(IMaskRom body)
		{
			targetBody = body;
		}

		/// <summary>
		/// Dispatch matches the NY4 provider section for section.
		/// </summary>
		protected override IEnumerable<AutoCompleteItem> GetAvailableItemBySection(SectionId sectionId)
		{
			switch (sectionId)
			{
				case SectionId.Option:
					return collectOption();

				case SectionId.Oscillator:
					return collectIo();

				case SectionId.MediaPath:
					return collectPath();

				default:
					// Sections without keywords get an empty sequence, not null.
					return new AutoCompleteItem[] { };
			}
		}

		/// <summary>
		/// Same filter as in the NY4 provider: every OptionId except None whose enum member has an
		/// OptionAttribute in the option section and which the target body supports.
		/// </summary>
		IEnumerable<AutoCompleteItem> collectOption()
		{
			List<string> keywords = new List<string>();
			foreach (OptionId id in Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
			{
				if (OptionId.None.Equals(id))
				{
					continue;
				}

				// GetMember with the value's name finds the enum field, and
				// GetCustomAttributes(false) reads its attributes. FirstOrDefault yields null when
				// OptionAttribute is absent, which excludes the option.
				var attr = id.GetType().GetMember(id.ToString()).First().GetCustomAttributes(false).OfType<Compiler.Options.OptionAttribute>().FirstOrDefault();
				if (attr != null &&
					attr.Section == SectionId.Option &&
					id.Supports(targetBody))
				{
					keywords.Add(id.QcText());
				}
			}

			// Wrapping is deferred until the result is enumerated, but the keyword list is already
			// complete.
			return keywords.Select(txt => new AutoCompleteItem() { Text = txt });
		}

		IEnumerable<AutoCompleteItem> collectIo()
		{
			// Twenty-one oscillator reserved words, five more than the NY4 list. AsEnumerable
			// types the array as a sequence, so Except can replace it below.
			var ids = new ReservedWordId[]
			{
				ReservedWordId.OSC_INPUT,
				ReservedWordId.OSC_IN1,
				ReservedWordId.OSC_IN2,
				ReservedWordId.OSC_OUTPUT,
				ReservedWordId.OSC_ENA,
				ReservedWordId.OSC_GND,
				ReservedWordId.OSC_VDD,
				ReservedWordId.OSC_RESET,
				ReservedWordId.OSC_TOUT,
				ReservedWordId.OSC_LCLOCK,
				ReservedWordId.OSC_PWM,
				ReservedWordId.OSC_HCLOCK,
				ReservedWordId.OSC_SCLOCK,
				ReservedWordId.OSC_BCLOCK,
				ReservedWordId.OSC_H8K,
				ReservedWordId.OSC_H5K8,
				ReservedWordId.OSC_2K,
				ReservedWordId.OSC_1K,
				ReservedWordId.OSC_SPEAKER,
				ReservedWordId.OSC_MOSI,
				ReservedWordId.OSC_MISO,
			}.AsEnumerable();
			// Bodies lacking the SClock function lose OSC_SCLOCK, leaving twenty items; Except
			// also drops repeats, though the list has none.
			if (!targetBody.Supports(HardwareFunction.SClock))
			{
				ids = ids.Except(new ReservedWordId[] { ReservedWordId.OSC_SCLOCK });
			}

			// The filter and the wrapping both run lazily, each time the result is enumerated.
			return ids.Select(id => new AutoCompleteItem() { Text = id.QcText() });
		}

		/// <summary>
		/// Fixed media-path reserved words, with no body check made. The list holds every entry of
		/// the NY4 list plus further entries.
		/// </summary>
		IEnumerable<AutoCompleteItem> collectPath()
		{
			return new ReservedWordId[]
			{
				ReservedWordId.MPATH_HEADER,
				ReservedWordId.MPATH_SEGMENT,

				ReservedWordId.MPATH_TABLE_MONO8_44K1,
				ReservedWordId.MPATH_TABLE_MONO8_44K1_NC,
				ReservedWordId.MPATH_TABLE_MONO8_22K1,
				ReservedWordId.MPATH_TABLE_MONO8_11K1,
				ReservedWordId.MPATH_TABLE_STEREO8_22K1,
				ReservedWordId.MPATH_TABLE_STEREO8_44K1,
				ReservedWordId.MPATH_TABLE_STEREO8_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO8_11K1,

				ReservedWordId.MPATH_TABLE_MONO10_44K1,
				ReservedWordId.MPATH_TABLE_MONO10_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO10_44K1,

				ReservedWordId.MPATH_TABLE_MONO12_44K1,
				ReservedWordId.MPATH_TABLE_MONO12_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO12_44K1,

				ReservedWordId.MPATH_TABLE_MONO16_44K1,
				ReservedWordId.MPATH_TABLE_STEREO8_22K1_OSC1,
				ReservedWordId.MPATH_TABLE_STEREO8_11K1_OSC1,
				ReservedWordId.MPATH_TABLE_MONO8_22K1_OSC1,
				ReservedWordId.MPATH_TABLE_MONO16_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO16_44K1,
				
				ReservedWordId.MPATH_TABLE_MONO16_22K05,
				ReservedWordId.MPATH_TABLE_MONO8_11K1_OSC1,
				ReservedWordId.MPATH_TABLE_STEREO10_44K1_NC,
				ReservedWordId.MPATH_TABLE_MONO16_22K05_NC,
				ReservedWordId.MPATH_TABLE_STEREO12_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO16_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO16_22K05_NC,
				ReservedWordId.MPATH_TABLE_STEREO16_11K025,
				ReservedWordId.MPATH_TABLE_STEREO16_22K05,

				ReservedWordId.MPATH_TABLE_MONO16_11K025,
				ReservedWordId.MPATH_TABLE_STEREO16_11K025_NC,
				ReservedWordId.MPATH_DIGITAL_MONO_LEFT,
				ReservedWordId.MPATH_TABLE_MONO16_11K025_NC,
				ReservedWordId.MPATH_TABLE_NC,

				ReservedWordId.MPATH_DAC,
				ReservedWordId.MPATH_DIGITAL_MONO_RIGHT,
				ReservedWordId.MPATH_DIGITAL_STEREO,
				ReservedWordId.MPATH_DIGITAL_STEREO_SWAP,
				ReservedWordId.MPATH_DAC1,
				ReservedWordId.MPATH_DAC_MIX,
				ReservedWordId.MPATH_DAC2,

				ReservedWordId.MPATH_HZ,

				ReservedWordId.MPATH_BIT,

				ReservedWordId.MPATH_FMIDI,
				ReservedWordId.MPATH_FMP3,
				ReservedWordId.MPATH_FOGG,
				ReservedWordId.MPATH_FAIFF,
				ReservedWordId.MPATH_FRAW,
				ReservedWordId.MPATH_FADPCM,
				ReservedWordId.MPATH_FSOUNDFONT,
				ReservedWordId.MPATH_FSAMPLE,
				ReservedWordId.MPATH_FPCM,
				ReservedWordId.MPATH_FWAV,
				ReservedWordId.MPATH_FSPI_FLASH,
				ReservedWordId.MPATH_FEEPROM,
				ReservedWordId.MPATH_FOTP,
				ReservedWordId.MPATH_FSPI_ROM,
				ReservedWordId.MPATH_FSPI_RAM,
				ReservedWordId.MPATH_FPACK,

				ReservedWordId.MPATH_CHN,
				ReservedWordId.MPATH_CHN1,
				ReservedWordId.MPATH_CHN2,

				ReservedWordId.MPATH_LOOP1,
				ReservedWordId.MPATH_BLK,
				ReservedWordId.MPATH_LOOP_NEXT,
				ReservedWordId.MPATH_LOOP_PREV,
				ReservedWordId.MPATH_LOOP_FORE,
				ReservedWordId.MPATH_LOOP_BACK,
				ReservedWordId.MPATH_LOOP2,
				ReservedWordId.MPATH_LOOP3,
				ReservedWordId.MPATH_LOOP4,
				ReservedWordId.MPATH_NO_LOOP,

				ReservedWordId.MPATH_OUTPUT_ENCODE_ADPCM,
				ReservedWordId.MPATH_OUTPUT_ENCODE_PCM,
				ReservedWordId.MPATH_OUTPUT_ENCODE_TWO_BIT,
				ReservedWordId.MPATH_OUTPUT_ENCODE_NIBBLE,
				ReservedWordId.MPATH_OUTPUT_ENCODE_NIBBLE_COMBINE,

				ReservedWordId.MPATH_OUTPUT_LOOP,
				ReservedWordId.MPATH_OUTPUT_BIT_REMOVE,
				ReservedWordId.MPATH_OUTPUT_BIT_MSB1_TO_0,
				ReservedWordId.MPATH_OUTPUT_BIT_REMOVE_INVERT,
				ReservedWordId.MPATH_OUTPUT_BIT_MSB1_TO_0_INVERT,
				ReservedWordId.MPATH_OUTPUT_BIT_INVERT,

				ReservedWordId.MPATH_LOOP,

				ReservedWordId.MPATH_NC,
				ReservedWordId.MPATH_NS,
				ReservedWordId.MPATH_NC_NS,
				ReservedWordId.MPATH_FPCM_MONO,
				ReservedWordId.MPATH_FPCM_STEREO,
				ReservedWordId.MPATH_DPCM

			}.Select(id => new AutoCompleteItem() { Text = id.QcText() });
		}
	}
}
