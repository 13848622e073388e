/*
 * Central static access to option data: option lists per chip series and per Quaneno.Core chip,
 * global item limits, display text, default IC bodies and clock frequencies, and subband bit-rate
 * conversion. Most members are extension methods. Each looks a key up in one of the static tables
 * built at type initialization and returns a neutral value (an empty array, null, 0 or a fixed
 * enum member) when the key is absent.
 */
namespace Quaneno.VoiceEncoder.Core.Factory {
    using System;
    using System.Collections.Generic;
    using Quaneno.Audio.Encode.Util;
    using Quaneno.Util;
    using Quaneno.VoiceEncoder.Core.Collection;
    using Quaneno.VoiceEncoder.Core.Rules;

    public static class OptionFactory {
        /// <summary>
        /// The three MAX properties read the first item of the global entry and give 0 when the
        /// entry is absent; an entry that exists must hold at least one item, or [0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal static int GetMaxSectionCount { 
            get => GLOBAL_OPTION.ContainsKey(ItemType.MAXSectionCount) ? GLOBAL_OPTION.GetItems<int>(ItemType.MAXSectionCount)[0] : 0; 
        }
        internal static int GetMaxSentenceCount { 
            get => GLOBAL_OPTION.ContainsKey(ItemType.MAXSentenceCount) ? GLOBAL_OPTION.GetItems<int>(ItemType.MAXSentenceCount)[0] : 0; 
        }
        internal static int GetMaxStepCount {
            get => GLOBAL_OPTION.ContainsKey(ItemType.MAXStepCount) ? GLOBAL_OPTION.GetItems<int>(ItemType.MAXStepCount)[0] : 0;
        }
        internal static readonly OptionTree GLOBAL_OPTION = new OptionTree();
        internal static readonly CollectionText GLOBAL_OPTION_TEXT = new CollectionText();
        internal static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();
        internal static readonly OptionListTree OPTION = new OptionListTree();
        internal static readonly InitialICBodyCollection COLLENCTION_ICBODY = new InitialICBodyCollection();
        /// <summary>
        /// Declared above DEFAULT_HIGH_CLOCK_FREQUENCY because static fields initialize in text
        /// order; if it were moved below, the dictionary would store the enum's default value
        /// instead of M48.
        /// </summary>
        internal static readonly OscillatorClockType MAX_HIGH_CLOCK_FREQUENCY = OscillatorClockType.M48;
        internal static readonly Quaneno.Core.MaskRomId NX1_DEFAULT_BODY = Quaneno.Core.MaskRomId.NX1;

        internal static readonly Dictionary<Quaneno.Core.MaskRomId, OscillatorClockType> DEFAULT_HIGH_CLOCK_FREQUENCY =
            new Dictionary<Quaneno.Core.MaskRomId, OscillatorClockType> {
                { Quaneno.Core.MaskRomId.A1,  OscillatorClockType.M40 },
                { Quaneno.Core.MaskRomId.A2L, OscillatorClockType.M40 },
                { Quaneno.Core.MaskRomId.A3L, OscillatorClockType.M40 },
                { Quaneno.Core.MaskRomId.NY4, MAX_HIGH_CLOCK_FREQUENCY },
                { Quaneno.Core.MaskRomId.NX1B, MAX_HIGH_CLOCK_FREQUENCY }
            };

        /// <summary>
        /// Expression-bodied, so each access builds a new SubbandBitRateCollection; GetBitRateValue
        /// builds two per call and GetBitRate builds one.
        /// </summary>
        private static SubbandBitRateCollection COLLENCTION_SUBBAND_BITRATE => new SubbandBitRateCollection();

        public static string GetOptionText<T>(this ChipSeries series, T value) => OPTION_TEXT.GetText<T>(series, value);

        public static string GetOptionText<T>(this T value) => GLOBAL_OPTION_TEXT.GetText(value);

        public static T[] GetList<T>(this ChipSeries series, ItemType type) {
            // A missing series or item type yields an empty array, while the ItemType-only
            // overload below yields null.
            return (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(type)) ? OPTION[series].GetItems<T>(type) : new T[] { };
        }

        public static T[] GetList<T>(this ChipSeries series, Quaneno.Core.ChipSeries chipSeries, ItemType type) {
            // Three lookups must all succeed: the series, then the Quaneno.Core chip inside that
            // series' ChipSeriesOptionTree, then the item type inside that chip's tree.
            return (OPTION.ContainsKey(series) && OPTION[series].ChipSeriesOptionTree.ContainsKey(chipSeries) && OPTION[series].ChipSeriesOptionTree[chipSeries].ContainsKey(type)) ? OPTION[series].ChipSeriesOptionTree[chipSeries].GetItems<T>(type) : new T[] { };
        }

        public static T[] GetList<T>(this ItemType type) {
            return GLOBAL_OPTION.ContainsKey(type) ? GLOBAL_OPTION.GetItems<T>(type) : null;
        }

        internal static IOption GetInformationOptions(this ChipSeries chipSeries, RulesTable ruleTable) {
            switch (chipSeries) {
                case ChipSeries.NY2: return new NY2InformationOption(ruleTable);
                case ChipSeries.NY3: return new NY3InformationOption(ruleTable);
                case ChipSeries.NY4: return new NY4InformationOption(ruleTable);
                case ChipSeries.NY5: return new NY5InformationOption(ruleTable);
                case ChipSeries.IxbeZo: return new IxbeZoInformationOption(ruleTable);
                case ChipSeries.NY6: return new NY6InformationOption(ruleTable);
                case ChipSeries.VALRATRA: return new NY7InformationOption(ruleTable);
                case ChipSeries.NX1: return new NX1InformationOption(ruleTable);
                // Series without a dedicated class get a NullInformationOption built on the same
                // rule table.
                default: return new NullInformationOption(ruleTable);
            }
        }

        public static Quaneno.Core.ChipSeries GetInitializeICBody(this ChipSeries serise) => 
            !COLLENCTION_ICBODY.ContainsKey(serise) ? Quaneno.Core.ChipSeries.N700M : COLLENCTION_ICBODY[serise];

        public static Quaneno.Core.VoiceEncodingFactor GetNX1AlgorithmRecommendFactor(this Quaneno.Core.VoiceEncodingAlgorithm algorithm, int sampleRate) =>
           Rule.GetNX1AlgorithmRecommendFactor(algorithm, Rule.GetNX1SubbandRecommendBandwidth(sampleRate));

        internal static int GetBitRateValue(this BitRateTypes bitRate) => 
            !COLLENCTION_SUBBAND_BITRATE.ContainsKey(bitRate) ? 0 : COLLENCTION_SUBBAND_BITRATE[bitRate];

        internal static BitRateTypes GetBitRate(this int bitRate) {
            foreach (var item in COLLENCTION_SUBBAND_BITRATE) {
                if (item.Value == bitRate)
                    return item.Key;
            }

            // Returns the first collection entry whose value equals bitRate; an int with no match,
            // such as 0, gives K7200.
            return BitRateTypes.K7200;
        }

        public static bool SecurityDeleteFilePath(this string filePath) {
            // Makes three attempts when the operating system major version is 5 or lower, and one
            // otherwise, with no wait between attempts.
            int IsWidows7 = Environment.OSVersion.Version.Major <= 5 ? 3 : 1;
            for (int i = 0; i < IsWidows7; i++) {
                // Exceptions from Exists or Delete are swallowed so the next attempt can run; if
                // the last attempt also fails, the method returns false.
                try {
                    if (System.IO.File.Exists(filePath))
                        System.IO.File.Delete(filePath);
                    else return true;

                    // 確認是否存在。
                    if (System.IO.File.Exists(filePath) == false)
                        return true;
                } catch {
                }
            }

            return false;
        }


        public static bool OnlyPackBinFile(this VoiceEncoderProject project) {
            // Only NX1 projects qualify; the OTP body is looked up by its enum description and
            // must be an IMicronMaskRom with a non-zero SpiFlashRomSize.
            if (ChipSeries.NX1 != project.Info.Chip.Value) return false;
            var body = Quaneno.Core.MaskRomManager.GetBody(Quaneno.Util.EnumEx.GetDescription((Enum)project.Info.OtpBody.Value)) as Quaneno.Core.IMicronMaskRom;
            return body == null ? false : body.SpiFlashRomSize != 0;
        }
    }
}
