/*
 * Extension methods that answer questions about chips: which series an IC body belongs to, which
 * generation a series is in, and per-body or per-series defaults. These defaults include the
 * initial body, the program ROM size, the play speed and the pins to show. Most answers come from
 * static lookup collections created once with the class. A lookup that misses returns a fixed
 * fallback (Unknow, NY3A003A, 0 or F9200) instead of throwing. Option lists are fetched from
 * OptionFactory and then narrowed here for particular bodies or sample rates.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Factory
{
    /// <summary>
    /// 型番工場
    /// </summary>
    public static partial class ChipFactory
    {
        /// <summary>
        /// SDC6.0以降に機能変更のため、作成のbinファイルにとってCODE領域のチェックサムは不要
        /// </summary>
        internal const bool SUPPORT_CODE_CHECKSUM = false;

        /// <summary>
        /// チップKINDからチップサーリスを取得
        /// </summary>
        /// <param name="icType"></param>
        /// <returns></returns>
        public static ChipSeries GetICSeries(this ICBody icType)
        {
            // Takes the first series, in the collection's key order, whose body list contains the
            // body, so if a body were listed under two series the earlier key would win. A body in
            // no list gives Unknow.
            foreach (var key in CHIP_SERIES_COLLECTION.Keys.Where(key => CHIP_SERIES_COLLECTION[key].Any(value => value == icType)))
            {
                return key;
            }
            return ChipSeries.Unknow;
        }

        internal static readonly ChipSeriesCollection CHIP_SERIES_COLLECTION = new ChipSeriesCollection();

        /// <summary>
        /// チップ世代を取得
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        public static ChipType GetChipType(this ChipSeries series)
        {
            // Same search one level up: the first generation whose series list contains the
            // series, else Unknow.
            foreach (var kvp in from kvp in COLLECTION_CHIP_TYPE
                                from value in kvp.Value
                                where value == series
                                select kvp)
            {
                return kvp.Key;
            }
            return ChipType.Unknow;
        }

        /// <summary>
        /// チップ世代を取得
        /// </summary>
        internal static readonly Collection_ChipType COLLECTION_CHIP_TYPE = new Collection_ChipType();

        public static readonly string COMPANY = string.Empty;

        /// <summary>
        /// Keys are anchored regular expressions with one capturing group, and values are format
        /// strings with a {0} slot. In most entries the group holds the whole name up to the final
        /// letter, e.g. NY3M123 from NY3M123A. In the NY4Q entry it holds only the three digits,
        /// e.g. 040 from NY4Q040A, against NY5Q{0}A. NY3B007B matches both the NY3B007 entry and
        /// the general NY3B entry, which carry different suffixes.
        /// </summary>
        public static readonly Dictionary<string, string> BODY_COMPATIBLE_COLLECTION = new Dictionary<string, string>()
        {
            {"^(NY3M[0-9]{3})A$", "{0}B"},
            {"^(NY3P[0-9]{3})B$", "{0}J"},
            {"^(NY3B007)[BC]$", "{0}D"},
            {"^(NY3B[0-9]{3})B$", "{0}C"},
            {"^(NY3C[0-9]{3})B$", "{0}C"},
            {"^(NY3D[0-9]{3})B$", "{0}C"},
            {"^NY4Q(020|026|040|046|060|080|092|160|172|342)A$", "NY5Q{0}A" }
        };

        /// <summary>
        /// 最後のPIN
        /// </summary>
        public static readonly PinType LAST_PIN = PinType.P11;

        /// <summary>
        /// 初期IC_Body取得
        /// </summary>
        /// <param name="serise"></param>
        /// <returns></returns>
        public static ICBody GetInitializeICbody(this ChipSeries serise)
        {
            // A series missing from the table still yields a body, NY3A003A, whichever series was
            // asked for.
            if (!INITIAL_IC_BODY_COLLECTION.ContainsKey(serise))
            {
                return ICBody.NY3A003A;
            }
            return INITIAL_IC_BODY_COLLECTION[serise];
        }

        internal static readonly InitialICBodyCollection INITIAL_IC_BODY_COLLECTION = new InitialICBodyCollection();

        /// <summary>
        /// Programサイズ取得
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static int GetProgramROMSize(this ICBody body)
        {
            if (!PROGRAM_ROM_SIZE_COLLECTION.ContainsKey(body))
            {
                // Zero means the body has no size entry, not a real ROM size.
                return 0;
            }
            return PROGRAM_ROM_SIZE_COLLECTION[body];
        }

        internal static readonly ProgramROMSizeCollection PROGRAM_ROM_SIZE_COLLECTION = new ProgramROMSizeCollection();

        /// <summary>
        /// OTP機か？
        /// </summary>
        /// <param name="icBody"></param>
        /// <returns></returns>
        public static bool IsOTPChip(this ICBody icBody)
        {
            // A body counts as OTP through its series, so every body of the six NY3P series listed
            // here qualifies; a body whose series is Unknow does not.
            return new ChipSeries[]
            {
                ChipSeries.NY3PA, ChipSeries.NY3PB, ChipSeries.NY3PC, ChipSeries.NY3PD, ChipSeries.NY3PE,
                ChipSeries.NY3PJ
            }.Any(series => series == icBody.GetICSeries());
        }

        /// <summary>
        /// NY3P065Jか？
        /// </summary>
        /// <param name="icBody"></param>
        /// <returns></returns>
        public static bool IsNY3P065J(this ICBody icBody)
        {
            return icBody == ICBody.NY3P065J;
        }

        /// <summary>
        /// アンチノイズオプションリスト
        /// </summary>
        /// <param name="body"></param>
        /// <param name="series"></param>
        /// <returns></returns>
        internal static List<Decibel> GetPWMAntiNoiseOptionList(this ICBody body, ChipSeries series)
        {
            // ToList gives a separate list, so the removals below do not touch the sequence
            // OptionFactory returned.
            var items = OptionFactory.GetList<Decibel>(series, ItemType.PWMAntiNoise).ToList();
            // NY3P035J and NY3P065J lose the d30n option; NY3P065J also loses d60n below.
            if (items.Contains(Decibel.d30n) && (new ICBody[] { ICBody.NY3P035J, ICBody.NY3P065J }).Any(ic => ic == body))
            {
                items.Remove(Decibel.d30n);
            }
            if (items.Contains(Decibel.d60n) && (new ICBody[] { ICBody.NY3P065J }).Any(ic => ic == body))
            {
                items.Remove(Decibel.d60n);
            }
            return items;
        }

        /// <summary>
        /// これはシリーズと型番対応あるかどうか
        /// </summary>
        /// <param name="serise"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool IsMacthSeries(this ChipSeries serise, ICBody body)
        {
            // The key check keeps an unknown series from throwing on the indexer and gives false
            // for it.
            return CHIP_SERIES_COLLECTION.ContainsKey(serise) && CHIP_SERIES_COLLECTION[serise].Any(icbody => icbody == body);
        }

        /// <summary>
        /// デフォルトの再生速度を取得
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static PlaySpeed GetDefaultPlaySpeed(this QSpeechProject project)
        {
            // The default depends only on the chip generation of the project's series, not on the
            // exact series.
            var type = project.Chip.ICSeries.GetChipType();
            if (!PLAY_SPEED_COLLECTION.ContainsKey(type))
            {
                return PlaySpeed.F9200;
            }
            return PLAY_SPEED_COLLECTION[type];
        }

        internal static readonly PlaySpeedCollection PLAY_SPEED_COLLECTION = new PlaySpeedCollection();

        /// <summary>
        /// 再生速度を取得
        /// </summary>
        /// <param name="series"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public static PlaySpeed GetPlaySpeed(ChipSeries series, int sampleRate)
        {
            // Picks the option whose integer value is nearest the sample rate. The list must hold
            // at least one entry, since element 0 is the starting choice.
            var playSpeeds = OptionFactory.GetList<PlaySpeed>(series, ItemType.PlaySpeed);
            var offset = int.MaxValue;
            var returnPlaySpeed = playSpeeds[0];
            foreach (var playSpeed in playSpeeds)
            {
                // Strict less-than keeps the earlier option on a tie. If the options' values were
                // 8000 and 9200, a rate of 8600 is 600 from each, so 8000 stays chosen.
                if (Math.Abs((int)playSpeed - sampleRate) < offset)
                {
                    offset = Math.Abs((int)playSpeed - sampleRate);
                    returnPlaySpeed = playSpeed;
                }
            }
            return returnPlaySpeed;
        }

        /// <summary>
        /// QIO SIGNAL取得
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IEnumerable<StepOutputSignalType> QIO_SIGNAL(this QSpeechProject project)
        {
            // For each pin key, OptionFactory returns a flag and a signal; only pins whose flag is
            // true and whose signal is not None contribute. The query is lazy, so it reads
            // project.Pins each time it is enumerated.
            return from pin in
                       ((from pin in project.Pins
                         select OptionFactory.GetQIOSignal(project.Chip.Series, pin.Key)))
                   where pin.Item1 && pin.Item2 != StepOutputSignalType.None
                   select pin.Item2;
                         
        }

        /// <summary>
        /// 表示PIN取得
        /// </summary>
        /// <param name="project"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static PinType[] DisplayPins(this QSpeechProject project,string body)
        {
            // Outside NY4, only OTP bodies go through the per-body overload. A body string that
            // does not parse as an ICBody name, or a non-OTP body, gets all the project's pins
            // directly. NY4 projects always use the overload.
            if (project.Chip.ICSeries.GetChipType() != ChipType.NY4Series)
            {
                if (Enum.TryParse<ICBody>(body, out ICBody icbody))
                {
                    if (icbody.IsOTPChip())
                    {
                        return DisplayPins(body, (from item in project.Pins select item.Key).ToList());
                    }
                }
                return (from item in project.Pins select item.Key).ToArray();
            }
            return DisplayPins(body, (from item in project.Pins select item.Key).ToList());
        }

        /// <summary>
        /// The pins of the list that the body brings out, in list order. The source holds no table
        /// of the pins each body brings out, so every pin of the list is shown for every body.
        /// </summary>
        public static PinType[] DisplayPins(string body, List<PinType> pins)
        {
            return pins.ToArray();
        }


        /// <summary>
        /// Maps the "NY4PLUS" series name to the upper-cased IxbeZo name; any other value is
        /// returned unchanged.
        /// </summary>
        public static string SeriesChange(string series)
        {
            if (series == "NY4PLUS")
            {
                return $"{ChipSeries.IxbeZo}".ToUpper();
            }

            return series;
            
        }
    }
}
