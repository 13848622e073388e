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
																							{AlignmentTypes.Left, (int)AlignmentTypes.Left},
																							{AlignmentTypes.Right, (int)AlignmentTypes.Right},
																							{AlignmentTypes.Q1, (int)AlignmentTypes.Q1},
																							{AlignmentTypes.Q2, (int)AlignmentTypes.Q2},
																							{AlignmentTypes.Q3, (int)AlignmentTypes.Q3},
																							{AlignmentTypes.Q4, (int)AlignmentTypes.Q4},
																						};

        //パディングコレクション
		private static readonly Dictionary<PaddingTypes, int> PADDIN_COLLENCTION = new Dictionary<PaddingTypes, int>
																					{
                                                                                        { PaddingTypes.None, (int)PaddingTypes.None },
                                                                                        { PaddingTypes.Type512, (int)PaddingTypes.Type512 },
																						{ PaddingTypes.Type1024, (int)PaddingTypes.Type1024 },
                                                                                        { PaddingTypes.Type1536, (int)PaddingTypes.Type1536 },
                                                                                        { PaddingTypes.Type2048, (int)PaddingTypes.Type2048 },
                                                                                        { PaddingTypes.Type2560, (int)PaddingTypes.Type2560 },
                                                                                        { PaddingTypes.Type3072, (int)PaddingTypes.Type3072 },
                                                                                        { PaddingTypes.Type3584, (int)PaddingTypes.Type3584 },
                                                                                        { PaddingTypes.Type4096, (int)PaddingTypes.Type4096 },
                                                                                        { PaddingTypes.Type4608, (int)PaddingTypes.Type4608 },
                                                                                        { PaddingTypes.Type5120, (int)PaddingTypes.Type5120 },
                                                                                        { PaddingTypes.Type5632, (int)PaddingTypes.Type5632 },
                                                                                        { PaddingTypes.Type6144, (int)PaddingTypes.Type6144 },
                                                                                        { PaddingTypes.Type7168, (int)PaddingTypes.Type7168 },
                                                                                        { PaddingTypes.Type8912, (int)PaddingTypes.Type8912 },
                                                                                        { PaddingTypes.Type9216, (int)PaddingTypes.Type9216 },
                                                                                        { PaddingTypes.Type10240, (int)PaddingTypes.Type10240 },
                                                                                        { PaddingTypes.Type11264, (int)PaddingTypes.Type11264 },
                                                                                        { PaddingTypes.Type12288, (int)PaddingTypes.Type12288 },
																					};

        /// <summary>
        /// Every read builds a new map, so the check and the fetch in GetDemoExportOption each
        /// create their own instance.
        /// </summary>
        private static Map_DemoExportOption DEMO_EXPORT_OPTION
        {
            get { return new Map_DemoExportOption(); }
        }

		internal static IDemoExportOption GetDemoExportOption(this ChipSeries series)
		{
			// A series with no demo export setting gets a DemoExportOption_Null instead of null,
			// so callers need no null check.
			if(!DEMO_EXPORT_OPTION.ContainsKey(series))
			{
				IDemoExportOption option = new DemoExportOption_Null();
				return option;
			}
			return DEMO_EXPORT_OPTION[series];
		}

        //リスト取得
        public static T[] GetList<T>(this ChipSeries series, GuiItemType type)
        {
            // Returns null, not an empty array, when the series or the item type is unknown.
            // Callers must handle null.
            if(!OPTION.ContainsKey(series))
                return default(T[]);
            if(!OPTION[series].ContainsKey(type))
                return default(T[]);
            return OPTION[series].GetItems<T>(type);
        }

		//アライメント取得
		internal static int GetAlignment(this AlignmentTypes type)
		{
			if(!ALIGNMENT_COLLENCTION.ContainsKey(type))
				return 0;
			return ALIGNMENT_COLLENCTION[type];
		}

		//パディング取得
		internal static int GetPadding(this PaddingTypes type)
		{
			if(!PADDIN_COLLENCTION.ContainsKey(type))
				return 0;
			return PADDIN_COLLENCTION[type];
		}

        //リスト文字列取得
        public static string GetOptionText<T>(this ChipSeries series, T value)
        {
            // Text lookup is delegated entirely to the shared OPTION_TEXT instance, keyed by
            // series and value.
            return OPTION_TEXT.GetText<T>(series, value);
        }
    }
}
