/*
 * Supplies chip-series-specific option data and fixed numeric settings. The static maps OPTION and
 * OPTION_TEXT are shared by every caller and hold item lists keyed by series and GuiItemType,
 * along with their display strings. Demo export options come from a Map_DemoExportOption, and the
 * alignment and padding enums are turned into integers through fixed dictionaries. An unknown key
 * yields a null-object option, a null array or 0 instead of throwing.
 */
using Quaneno.Core;
using System.Collections.Generic;

using Quaneno.SpiEncoder.Collection;
using Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Factory
{
    internal static class OptionFactory
    {
        //リストの文字列
        internal static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();
        //リスト
        internal static readonly Map_OptionListTree OPTION = new Map_OptionListTree();
        //アライメントコレクション
		private static readonly Dictionary<AlignmentTypes, int> ALIGNMENT_COLLENCTION = new Dictionary<AlignmentTypes, int>
																						{
																							{AlignmentTypes.Zero, (int)AlignmentTypes.Zero},
																							{AlignmentTypes.Four, (int)AlignmentTypes.Four},
																							{AlignmentTypes.Sector, (int)AlignmentTypes.Sector},
																							{AlignmentTypes.Block, (int)AlignmentTypes.Block},
																						};

        //パディングコレクション
		private static readonly Dictionary<PaddingTypes, int> PADDIN_COLLENCTION = new Dictionary<PaddingTypes, int>
																					{
                                                                                        { PaddingTypes.Padding0, (int)PaddingTypes.Padding0 },
                                                                                        { PaddingTypes.Padding512, (int)PaddingTypes.Padding512 },
																						{ PaddingTypes.Padding1024, (int)PaddingTypes.Padding1024 },
                                                                                        { PaddingTypes.Padding1536, (int)PaddingTypes.Padding1536 },
                                                                                        { PaddingTypes.Padding2048, (int)PaddingTypes.Padding2048 },
                                                                                        { PaddingTypes.Padding2560, (int)PaddingTypes.Padding2560 },
                                                                                        { PaddingTypes.Padding3072, (int)PaddingTypes.Padding3072 },
                                                                                        { PaddingTypes.Padding3584, (int)PaddingTypes.Padding3584 },
                                                                                        { PaddingTypes.Padding4096, (int)PaddingTypes.Padding4096 },
                                                                                        { PaddingTypes.Padding4608, (int)PaddingTypes.Padding4608 },
                                                                                        { PaddingTypes.Padding5120, (int)PaddingTypes.Padding5120 },
                                                                                        { PaddingTypes.Padding5632, (int)PaddingTypes.Padding5632 },
                                                                                        { PaddingTypes.Padding6144, (int)PaddingTypes.Padding6144 },
                                                                                        { PaddingTypes.Padding7168, (int)PaddingTypes.Padding7168 },
                                                                                        { PaddingTypes.Padding8912, (int)PaddingTypes.Padding8912 },
                                                                                        { PaddingTypes.Padding9216, (int)PaddingTypes.Padding9216 },
                                                                                        { PaddingTypes.Padding10240, (int)PaddingTypes.Padding10240 },
                                                                                        { PaddingTypes.Padding11264, (int)PaddingTypes.Padding11264 },
                                                                                        { PaddingTypes.Padding12288, (int)PaddingTypes.Padding12288 },
																					};

        /// <summary>
        /// Each read constructs a new Map_DemoExportOption; nothing is cached, so the check and the
        /// lookup in GetDemoExportOption act on two separate maps.
        /// </summary>
        private static Map_DemoExportOption DEMO_EXPORT_OPTION
        {
            get { return new Map_DemoExportOption(); }
        }

		internal static IDemoExportOption GetDemoExportOption(this ChipSeries series)
		{
			if(!DEMO_EXPORT_OPTION.ContainsKey(series))
			{
				// A series missing from the map gets a DemoExportOption_Null instance instead of a
				// KeyNotFoundException, so callers always receive an option object.
				IDemoExportOption option = new DemoExportOption_Null();
				return option;
			}
			return DEMO_EXPORT_OPTION[series];
		}

        //リスト取得
        public static T[] GetList<T>(this ChipSeries series, GuiItemType type)
        {
            // Both missing cases return default(T[]), which is null rather than an empty array, so
            // callers must check for null before iterating.
            if(!OPTION.ContainsKey(series))
                return default(T[]);
            if(!OPTION[series].ContainsKey(type))
                return default(T[]);
            return OPTION[series].GetItems<T>(type);
        }

		//アライメント取得
		internal static int GetAlignment(this AlignmentTypes type)
		{
			// ALIGNMENT_COLLENCTION maps each of its four members to its own underlying value, so
			// the result equals (int)type for those members. Any other value, such as an integer
			// cast to AlignmentTypes, yields 0.
			if(!ALIGNMENT_COLLENCTION.ContainsKey(type))
				return 0;
			return ALIGNMENT_COLLENCTION[type];
		}

		//パディング取得
		internal static int GetPadding(this PaddingTypes type)
		{
			// Same scheme as alignment: a listed member such as Padding512 returns
			// (int)PaddingTypes.Padding512, and any value not in PADDIN_COLLENCTION returns 0.
			if(!PADDIN_COLLENCTION.ContainsKey(type))
				return 0;
			return PADDIN_COLLENCTION[type];
		}

        //リスト文字列取得
        public static string GetOptionText<T>(this ChipSeries series, T value)
        {
            // Delegates to the shared OPTION_TEXT collection, which resolves the display string
            // from both the series and the value.
            return OPTION_TEXT.GetText<T>(series, value);
        }
    }
}
