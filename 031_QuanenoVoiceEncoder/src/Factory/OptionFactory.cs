/*
 * Maps a chip series to its option lists, display texts, demo export settings and feature set,
 * using extension methods over ChipSeries and ChipFamily. Each lookup property builds a fresh map
 * on every read, so no state is shared between calls. Unknown inputs fall back to sentinels:
 * family 0xFF, series -1, DemoExportOption_Null, a null list, or NullFunction.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Core;



using Quaneno.Core;

using ChannelCollection = Quaneno.VoiceEncoder.Core.Collection.ChannelCollection;
using GuiChModeTypes = Quaneno.Audio.Gui.Core.ChModeTypes;
using ChModeTypes = Quaneno.VoiceEncoder.Core.ChModeTypes;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;



namespace Quaneno.VoiceEncoder.Factory
{
	/// <summary>
	/// OptionFactory
	/// </summary>
	public static class OptionFactory
	{
		/// <summary>
		/// Builds a new map on each read, so a method that reads it twice builds it twice.
		/// </summary>
		private static Map_DemoExportOption DEMO_EXPORT_OPTION
		{
			get { return new Map_DemoExportOption(); }
		}

		private static Map_OptionListTree OPTION
		{
			get { return new Map_OptionListTree(); }
		}

		private static Map_OptionTextCollection OPTION_TEXT
		{
			get { return new Map_OptionTextCollection(); }
		}

		private static ChipSeriesToChipFamilyCollection CHIP_SERIES_TO_CHIP_FAMILY_COLLECTION
		{
			get { return new ChipSeriesToChipFamilyCollection(); }
		}

		internal static ChipFamily GetChipFamily(this ChipSeries series)
		{
			// 0xFF serves as the not-found family value.
			if (!CHIP_SERIES_TO_CHIP_FAMILY_COLLECTION.ContainsKey(series))
			{
				return (ChipFamily)0xFF;
			}
			return CHIP_SERIES_TO_CHIP_FAMILY_COLLECTION[series];
		}

		internal static ChipSeries GetChipSeries(this ChipFamily family)
		{
			// Returns the first series mapped to this family in the map's enumeration order;
			// several series may share one family.
			foreach (var series in CHIP_SERIES_TO_CHIP_FAMILY_COLLECTION.Where(series => series.Value == family))
			{
				return series.Key;
			}
			// -1, cast unchecked, serves as the not-found series.
			return unchecked((ChipSeries)(-1));
		}

		internal static IDemoExportOption GetDemoExportOption(this ChipSeries series)
		{
			IDemoExportOption vl_option;
			if (!DEMO_EXPORT_OPTION.ContainsKey(series))
			{
				// Unmapped series get a DemoExportOption_Null object rather than null.
				vl_option = new DemoExportOption_Null();
			}
			else
			{
				vl_option = DEMO_EXPORT_OPTION[series];
			}
			return vl_option;
		}

		public static string GetOptionText<T>(this ChipSeries series, T value)
		{
			return OPTION_TEXT.GetText(series, value);
		}

		public static T[] GetList<T>(this ChipSeries series, GuiItemType type)
		{
			// Returns null, not an empty array, when the series or item type is absent, so callers
			// must check for null.
			if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(type))
			{
				return OPTION[series].GetItems<T>(type);
			}
			return null;
		}

		internal static AbstractFunction GetFunction(this ChipSeries series)
		{
			switch (series)
			{
				case ChipSeries.NY2:
					{
						return new NY2Function();
					}
				case ChipSeries.NY3:
					{
						return new NY3Function();
					}
				case ChipSeries.NY4:
					{
						return new NY4Function();
					}
				case ChipSeries.NY5:
					{
						return new NY5Function();
					}
				case ChipSeries.IxbeZo:
					{
						return new IxbeZoFunction();
					}
				case ChipSeries.NY6:
					{
						return new NY6Function();
					}
				// VALRATRA is the one case whose feature class, NY7Function, is not named after
				// the series.
				case ChipSeries.VALRATRA:
					{
						return new NY7Function();
					}
				case ChipSeries.NX1:
					{
						return new NX1Function();
					}
				// Any other series gets NullFunction, with all features off but encoding on.
				default:
					{
						return new NullFunction();
					}
			}
		}

		/// <summary>
		/// Finds the core mode paired with this GUI mode and returns its channel count; an
		/// unmatched mode falls back to the count for ChMode0 (no channel).
		/// </summary>
		public static int ChannelConvert(GuiChModeTypes type)
		{
			var vl_ChModeTypesCollection = new ChModeTypesCollection();
			Dictionary<ChModeTypes, int> vl_ChannelCollection = new ChannelCollection();
			var vl_type = ChModeTypes.ChMode0;
			// Takes the first core mode whose paired GUI mode equals the argument.
			foreach (var vl_kvp in vl_ChModeTypesCollection)
			{
				if (vl_kvp.Value == type)
				{
					vl_type = vl_kvp.Key;
					break;
				}
			}
			// The ChMode0 entry is assumed present; without it this fallback lookup throws.
			if (!vl_ChannelCollection.ContainsKey(vl_type))
			{
				return vl_ChannelCollection[ChModeTypes.ChMode0];
			}
			else
			{
				return vl_ChannelCollection[vl_type];
			}
		}

		/// <summary>
		/// Looks the core mode up directly. An unknown mode returns the ChMode0 channel count, so
		/// that entry must exist.
		/// </summary>
		public static int ChannelConvert(ChModeTypes type)
		{
			Dictionary<ChModeTypes, int> vl_ChannelCollection = new ChannelCollection();
			if (!vl_ChannelCollection.ContainsKey(type))
			{
				return vl_ChannelCollection[ChModeTypes.ChMode0];
			}
			else
			{
				return vl_ChannelCollection[type];
			}
		}
	}
}
