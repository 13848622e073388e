/*
 * Supplies auto-complete keywords for the option, oscillator and media-path sections; any other
 * section gets none. GetAvailableItemBySection dispatches on the section id. Option keywords come
 * from OptionId values filtered by the target body, while the other two sections use fixed
 * reserved-word lists. Each reserved word or option is turned into text with QcText and wrapped in
 * an AutoCompleteItem.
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
	class NY4AutoCompleteInfoProvider : AutoCompleteInfoProviderBase
	{
		/// <summary>
		/// Chip body given at construction; only collectOption reads it, to drop options the body
		/// does not support.
		/// </summary>
		private IMaskRom targetBody;

		public NY4AutoCompleteInfoProvider(IMaskRom body)
		{
			targetBody = body;
		}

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
		/// Walks every OptionId value. It keeps those whose enum member carries an OptionAttribute
		/// placed in the option section and which the target body supports. For example, an option
		/// whose attribute names another section is skipped even if the body supports it.
		/// </summary>
		IEnumerable<AutoCompleteItem> collectOption()
		{
			List<string> keywords = new List<string>();
			foreach (OptionId id in Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
			{
				// None is never offered as a keyword.
				if (OptionId.None.Equals(id))
				{
					continue;
				}

				// Reflection reads the attribute from the enum field named by the value; a member
				// without OptionAttribute gives null and is left out.
				var attr = id.GetType().GetMember(id.ToString()).First().GetCustomAttributes(false).OfType<Compiler.Options.OptionAttribute>().FirstOrDefault();
				if (attr != null &&
					attr.Section == SectionId.Option &&
					id.Supports(targetBody))
				{
					keywords.Add(id.QcText());
				}
			}

			// The keyword list is complete here, but the texts are wrapped lazily, each time the
			// result is enumerated.
			return keywords.Select(txt => new AutoCompleteItem() { Text = txt });
		}

		/// <summary>
		/// Sixteen fixed oscillator-section reserved words, offered whatever the body.
		/// </summary>
		IEnumerable<AutoCompleteItem> collectIo()
		{
			return new ReservedWordId[]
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
				ReservedWordId.OSC_2K,
				ReservedWordId.OSC_1K,
				ReservedWordId.OSC_SPEAKER,
				ReservedWordId.OSC_MOSI,
				ReservedWordId.OSC_MISO,
			}.Select(id => new AutoCompleteItem() { Text = id.QcText() });
		}

		/// <summary>
		/// Fixed media-path reserved words, the same for every body. Unlike collectIo in the NY5
		/// provider, nothing here is filtered.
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

				ReservedWordId.MPATH_TABLE_MONO10_44K1,
				ReservedWordId.MPATH_TABLE_MONO10_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO10_44K1,

				ReservedWordId.MPATH_TABLE_MONO12_44K1,
				ReservedWordId.MPATH_TABLE_MONO12_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO12_44K1,

				ReservedWordId.MPATH_TABLE_MONO16_44K1,
				ReservedWordId.MPATH_TABLE_MONO16_44K1_NC,
				ReservedWordId.MPATH_TABLE_STEREO16_44K1,
				
				ReservedWordId.MPATH_TABLE_MONO16_22K05,
				ReservedWordId.MPATH_TABLE_MONO16_22K05_NC,
				ReservedWordId.MPATH_TABLE_STEREO16_22K05,

				ReservedWordId.MPATH_TABLE_MONO16_11K025,
				ReservedWordId.MPATH_TABLE_MONO16_11K025_NC,
				ReservedWordId.MPATH_TABLE_NC,

				ReservedWordId.MPATH_DAC,
				ReservedWordId.MPATH_DAC1,
				ReservedWordId.MPATH_DAC2,

				ReservedWordId.MPATH_HZ,

				ReservedWordId.MPATH_BIT,

				ReservedWordId.MPATH_FSOUNDFONT,
				ReservedWordId.MPATH_FSAMPLE,
				ReservedWordId.MPATH_FPCM,
				ReservedWordId.MPATH_FWAV,
				ReservedWordId.MPATH_FSPI_ROM,
				ReservedWordId.MPATH_FSPI_RAM,
				ReservedWordId.MPATH_FPACK,

				ReservedWordId.MPATH_CHN,
				ReservedWordId.MPATH_CHN1,
				ReservedWordId.MPATH_CHN2,

				ReservedWordId.MPATH_LOOP1,
				ReservedWordId.MPATH_LOOP2,
				ReservedWordId.MPATH_LOOP3,
				ReservedWordId.MPATH_LOOP4,
				ReservedWordId.MPATH_NO_LOOP,

				ReservedWordId.MPATH_OUTPUT_ENCODE_ADPCM,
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
