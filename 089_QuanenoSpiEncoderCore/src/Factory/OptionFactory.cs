/*
 * Holds the NX1 chip tables and the option queries built on them. The tables map mask-ROM bodies
 * to default SPI modes and clocks, system-clock bytes to oscillator types, SPI-mode bytes to
 * modes, and user-defined section names to types and ids. The extension methods look up per-series
 * definitions in DEFINITION_COLLECTION or global options in GLOBAL_OPTION. Each returns a fallback
 * for an unknown key, such as an empty array, null, default(T), an empty string or a preset body,
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Properties;
using Quaneno.SpiEncoder.Core.Rules;


namespace Quaneno.SpiEncoder.Core.Factory
{
    public static class OptionFactory
    {
        /// <summary>
        /// These are shared static instances. Every per-series query in this class reads
        /// DEFINITION_COLLECTION, and GetList(ItemType) and GetMaxCount read GLOBAL_OPTION.
        /// </summary>
        internal static readonly DefinitionCollection DEFINITION_COLLECTION = new DefinitionCollection();

        internal static readonly OptionTree GLOBAL_OPTION = new OptionTree();

        /// <summary>
        /// Both properties are expression-bodied, so every access builds a new collection.
        /// </summary>
        private static Collection.CollectionText GLOBAL_OPTION_TEXT => new Collection.CollectionText();
        private static SubbandBitRateCollection COLLENCTION_SUBBAND_BITRATE => new SubbandBitRateCollection();

        #region BODY FACTORY

        /// <summary>
        /// NX1 IC Body
        /// </summary>
        internal static readonly MaskRomId NX1_DEFAULT_BODY = MaskRomId.NT94101_40;

        /// <summary>
        /// NX1EF Factory Body
        /// </summary>
        internal static readonly MaskRomId NX1EF_DEFAULT_BODY = MaskRomId.NT94101_48;

        /// <summary>
        /// Picks the demo body. Without embedded flash the result is always NT94101_40. With
        /// embedded flash, the first body whose default clock equals the clock for this byte is
        /// returned. For example, 0x28 maps to 040M and gives NT94101_40S1, the first 40M entry.
        /// The byte 0x20 maps to 032M, matches no body and falls back to NT94101_48, as does any
        /// byte missing from SYSTEM_CLOCK_COLLECTION.
        /// </summary>
        internal static MaskRomId GetNX1DemoBody(byte systemClock, bool isEmbeddedFlash)
        {
            if (!isEmbeddedFlash) return NX1_DEFAULT_BODY;

            if (!SYSTEM_CLOCK_COLLECTION.ContainsKey(systemClock)) return NX1EF_DEFAULT_BODY;

            foreach (var pair in DEFAULT_HIGH_CLOCK_FREQUENCY.Where(item =>
                item.Value == SYSTEM_CLOCK_COLLECTION[systemClock]))
                return pair.Key;

            return NX1EF_DEFAULT_BODY;
        }

        #endregion

        #region NX1 BODY INFORMATION

        internal static readonly Quaneno.Bin.Core.Options.OscillatorClockType MAX_HIGH_CLOCK_FREQUENCY = Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_048M;

        internal static readonly Dictionary<MaskRomId, Quaneno.Bin.Core.Options.SPIFlashModeType> DEFAULT_SPI_ACCESS_MODE_COLLECTION =
            new Dictionary<MaskRomId, Quaneno.Bin.Core.Options.SPIFlashModeType>
            {
                {MaskRomId.NT94101_40, Quaneno.Bin.Core.Options.SPIFlashModeType.SINGLE},
                {MaskRomId.NT94101_40S1, Quaneno.Bin.Core.Options.SPIFlashModeType.DUAL},
                {MaskRomId.NT94101_40S1D, Quaneno.Bin.Core.Options.SPIFlashModeType.DUAL},
                {MaskRomId.NT94101_40_OC1, Quaneno.Bin.Core.Options.SPIFlashModeType.DUAL},
                {MaskRomId.NT94101_48, Quaneno.Bin.Core.Options.SPIFlashModeType.SINGLE},
                {MaskRomId.NT94101_48S, Quaneno.Bin.Core.Options.SPIFlashModeType.DUAL}
            };

        /// <summary>
        /// NT94101_40 has no entry here, so the search in GetNX1DemoBody can never return it.
        /// </summary>
        internal static readonly Dictionary<MaskRomId, Quaneno.Bin.Core.Options.OscillatorClockType> DEFAULT_HIGH_CLOCK_FREQUENCY =
            new Dictionary<MaskRomId, Quaneno.Bin.Core.Options.OscillatorClockType>
            {
                {MaskRomId.NT94101_40S1, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_040M},
                {MaskRomId.NT94101_40S1D, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_040M},
                {MaskRomId.NT94101_40_OC1, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_040M},
                {MaskRomId.NT94101_48, MAX_HIGH_CLOCK_FREQUENCY},
                {MaskRomId.NT94101_48S, MAX_HIGH_CLOCK_FREQUENCY}
            };

        /// <summary>
        /// Each key's decimal value equals the MHz in its type name; for example, 0x28 is 40 and
        /// 0x0C is 12.
        /// </summary>
        internal static readonly Dictionary<byte, Quaneno.Bin.Core.Options.OscillatorClockType> SYSTEM_CLOCK_COLLECTION =
            new Dictionary<byte, Quaneno.Bin.Core.Options.OscillatorClockType>
            {
                {0x30, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_048M},
                {0x28, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_040M},
                {0x20, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_032M},
                {0x18, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_024M},
                {0x14, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_020M},
                {0x10, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_016M},
                {0x0C, Quaneno.Bin.Core.Options.OscillatorClockType.OSCILLATOR_CLOCK_TYPE_012M}
            };

        /// <summary>
        /// Only the bytes 0x01 (dual) and 0x04 (single) are known; any other byte has no mode.
        /// </summary>
        internal static readonly Dictionary<byte, Quaneno.Bin.Core.Options.SPIFlashModeType> SPI_ACCESS_MODE_COLLECTION =
            new Dictionary<byte, Quaneno.Bin.Core.Options.SPIFlashModeType>
            {
                {0x01, Quaneno.Bin.Core.Options.SPIFlashModeType.DUAL},
                {0x04, Quaneno.Bin.Core.Options.SPIFlashModeType.SINGLE}
            };



        #endregion

        #region NX1EF USER DEFINED

        /// <summary>
        /// Ten sections, each with its display name, its type and consecutive ids from 0x05 to
        /// 0x0E.
        /// </summary>
        internal static readonly List<Tuple<string, UserDefinedSectionTypes, byte>> USER_DEFINED_SECTION_TYPES_COLLECTION = new List<Tuple<string, UserDefinedSectionTypes, byte>>
        {
            Tuple.Create("Storage", UserDefinedSectionTypes.Storage, (byte) 0x05),
            Tuple.Create("ReservedOne", UserDefinedSectionTypes.ReservedOne, (byte) 0x06),
            Tuple.Create("ReservedTwo", UserDefinedSectionTypes.ReservedTwo, (byte) 0x07),
            Tuple.Create("ReservedThree", UserDefinedSectionTypes.ReservedThree, (byte) 0x08),
            Tuple.Create("ReservedFour", UserDefinedSectionTypes.ReservedFour, (byte) 0x09),
            Tuple.Create("ReservedFive", UserDefinedSectionTypes.ReservedFive, (byte) 0x0A),
            Tuple.Create("ReservedSix", UserDefinedSectionTypes.ReservedSix, (byte) 0x0B),
            Tuple.Create("ReservedSeven", UserDefinedSectionTypes.ReservedSeven, (byte) 0x0C),
            Tuple.Create("ReservedEight", UserDefinedSectionTypes.ReservedEight, (byte) 0x0D),
            Tuple.Create("ReservedNine", UserDefinedSectionTypes.ReservedNine, (byte) 0x0E),
        };


        #endregion

        /// <summary>
        /// Sets the high clock only when the byte is a known clock and the option's list allows
        /// that clock. Otherwise the current value is left unchanged.
        /// </summary>
        public static void SetHighClockFrequency(this NX1InformationOption option, ListRuleOption<MaskRomId> body, byte systemClock, bool isEmbeddedFlash)
        {
            if (SYSTEM_CLOCK_COLLECTION.ContainsKey(systemClock))
            {
                var ocType = SYSTEM_CLOCK_COLLECTION[systemClock];
                if (option.HighClockFrequency.List.Contains(ocType))
                {
                    option.HighClockFrequency.Value = ocType;
                }
            }
        }


        /// <summary>
        /// 取得現有的字表 (from Option)
        /// </summary>
        /// <typeparam name="T">參數型態</typeparam>
        /// <param name="series">Chip type</param>
        /// <param name="value">欲取得的選項</param>
        /// <returns>String 取得的文字。</returns>
        public static string GetOptionText<T>(this ChipSeries series, T value)
        {
            return DEFINITION_COLLECTION.GetText(series, value);
        }

        /// <summary>
        /// 取得現有的字表 (from Option)
        /// </summary>
        /// <typeparam name="T">參數型態</typeparam>
        /// <param name="value">欲取得的選項</param>
        /// <returns>String 取得的文字。</returns>
        public static string GetOptionText<T>(this T value)
        {
            return GLOBAL_OPTION_TEXT.GetText(value);
        }

        /// <summary>
        /// 取得參數 Bank章節 NX1章節呼叫方法。
        /// </summary>
        /// <typeparam name="T">參數型態</typeparam>
        /// <param name="series">Chip type</param>
        /// <param name="type">欲取的參數id。</param>
        /// <returns>T[] 收到的IEnumable資料擷取陣列。</returns>
        public static T[] GetList<T>(this ChipSeries series, ItemType type)
        {
            // An unknown series or item type gives an empty array, not null.
            return (DEFINITION_COLLECTION.ContainsKey(series) &&
                    DEFINITION_COLLECTION[series].OptionTree.ContainsKey(type))
                ? DEFINITION_COLLECTION[series].OptionTree.GetItems<T>(type)
                : new T[0];
        }

        public static T[] GetList<T>(this ItemType type)
        {
            // Unlike the per-series overload, a missing global item returns null.
            if (!GLOBAL_OPTION.ContainsKey(type))
                return null;

            return GLOBAL_OPTION.GetItems<T>(type);
        }

        internal static T GetMaxCount<T>(ItemType type)
        {
            var sampleRate = GetList<T>(type);
            // Returns the first listed global value, or default(T) when the item is missing. An
            // item that is present but has an empty list makes the [0] index throw.
            return sampleRate == null ? default(T) : sampleRate[0];
        }

        internal static int GetBitRateValue(this BitRateTypes bitRate)
        {
            // A bit rate that has no entry maps to 0.
            return !COLLENCTION_SUBBAND_BITRATE.ContainsKey(bitRate) ? 0 : COLLENCTION_SUBBAND_BITRATE[bitRate];
        }

        internal static BitRateTypes GetBitRate(this int bitRate)
        {
            // Returns the first bit-rate type whose value matches. With no match the result is
            // K7200.
            foreach (var pair in COLLENCTION_SUBBAND_BITRATE)
            {
                if (pair.Value == bitRate)
                    return pair.Key;
            }

            return BitRateTypes.K7200;
        }

        internal static T GetMaxValue<T>(this ChipSeries series, ItemType type)
        {
            // Returns the first listed value for this series and item, or default(T) when either
            // is missing.
            if (DEFINITION_COLLECTION.ContainsKey(series) && DEFINITION_COLLECTION[series].OptionTree.ContainsKey(type))
                return DEFINITION_COLLECTION[series].OptionTree.GetItems<T>(type)[0];

            return default(T);
        }

        /// <summary>
        /// 取得 information章節的委派物件
        /// </summary>
        /// <param name="series">Chip type</param>
        /// <param name="ruleTable">Option 規則表</param>
        /// <returns>IOption</returns>
        internal static IOption GetInformationOptions(this ChipSeries series, RulesTable ruleTable)
        {
            // An undefined series gets a NullInformationOption over the same rule table, so
            // callers always receive an IOption.
            if (!DEFINITION_COLLECTION.ContainsKey(series))
            {
                IOption empty = new NullInformationOption(ruleTable);
                return empty;
            }

            return DEFINITION_COLLECTION[series].InformationOptions(ruleTable);
        }

        /// <summary>
        /// 取得專頂初始化狀態
        /// </summary>
        /// <param name="serise"></param>
        /// <returns></returns>
        public static Quaneno.Core.ChipSeries GetInitializeICBody(this ChipSeries serise)
        {
            // An undefined series starts from NX1E.
            return DEFINITION_COLLECTION.ContainsKey(serise) ? DEFINITION_COLLECTION[serise].InitialICBody : Quaneno.Core.ChipSeries.NX1E;
        }

        public static T[] GetList<T>(this ChipSeries series, Quaneno.Core.ChipSeries chipSeries, ItemType type)
        {
            // Looks one level deeper, in the series' subtree for the given chip series. A miss at
            // any of the three levels gives an empty array.
            return (DEFINITION_COLLECTION.ContainsKey(series) &&
                    DEFINITION_COLLECTION[series].OptionTree.ChipSeriesOptionTree.ContainsKey(chipSeries) &&
                    DEFINITION_COLLECTION[series].OptionTree.ChipSeriesOptionTree[chipSeries]
                        .ContainsKey(type))
                ? DEFINITION_COLLECTION[series].OptionTree.ChipSeriesOptionTree[chipSeries]
                    .GetItems<T>(type)
                : new T[0];
        }

        /// <summary>
        /// 取得PROJ定義的ChipFamily
        /// </summary>
        public static ChipFamily GetChipFamily(this ChipSeries series)
        {
            // An undefined series maps to ChipFamily.有錯誤. IsSupportToneFile then looks that value
            // up in a tone file's supported families.
            return !DEFINITION_COLLECTION.ContainsKey(series) ? ChipFamily.有錯誤 : DEFINITION_COLLECTION[series].ChipFamily;
        }

        internal static string GetOptionFullName(this ChipSeries series)
        {
            // An undefined series gives an empty full name.
            return !DEFINITION_COLLECTION.ContainsKey(series) ? string.Empty : DEFINITION_COLLECTION[series].FullName;
        }
    }
}
