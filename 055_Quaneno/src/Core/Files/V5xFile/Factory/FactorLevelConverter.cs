/*
 * Translates an encoding factor into the numeric level stored in a file, and translates that level
 * back, for a given chip series. Each call builds a fresh nested dictionary: series to a
 * per-family map of factor to level. The NY4 and NY5 families number F1..F12 as 1..12 and PCM as
 * 13. NY6 runs the other way, and the NY7 family holds only PCM and DPCM. Unknown inputs fall back
 * to level 1 in one direction and F6 in the other, so the two methods are not exact inverses.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core.New;

namespace Quaneno.Core.Files.V5xFile.Factory
{
    internal class FactorLevelConverter
    {
        /// <summary>
        /// 取得 (Quaneno 品號編碼層級) 代表值
        /// </summary>
        /// <param name="chipSeries"></param>
        /// <param name="factor"></param>
        /// <returns></returns>
        public static long ToValue(ChipSeries chipSeries, VoiceEncodingFactor factor)
        {
            // The lookup table is rebuilt on every call, so the method shares no state between
            // calls.
            Map_FactorLevel _map = new Map_FactorLevel();

            // Both the series and the factor must be present; if either is missing, the method
            // falls back.
            if (!_map.ContainsKey(chipSeries)
                || !_map[chipSeries].ContainsKey(factor))
            {
                // Fallback level 1. For example, ToValue(NY7AA, F6) returns 1, and ToEnum(NY7AA,
                // 1) then gives DPCM rather than F6.
                return 1;
            }
            // Example: ToValue(NY6AA, F1) returns 13 and ToValue(NY5AA, F1) returns 1, because the
            // NY6 numbering is reversed.
            return _map[chipSeries][factor];
        }
        /// <summary>
        /// 轉換 (Quaneno 品號編碼層級) 代表值為 enum 類型
        /// </summary>
        /// <param name="chipSeries"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static VoiceEncodingFactor ToEnum(ChipSeries chipSeries, long value)
        {
            // Reverse lookup: it searches the series' map for a key whose value equals the given
            // level.
            Map_FactorLevel _map = new Map_FactorLevel();

            //找不到 對應的 value
            if (!_map.ContainsKey(chipSeries) ||
                !_map[chipSeries].ContainsValue(value))
            {
                // An unknown series or level gives F6. For example, ToEnum(NY7AA, 5) returns F6.
                return VoiceEncodingFactor.F6;
            }

            // Within each family map the levels are distinct, so at most one key matches. For
            // example, ToEnum(NY6AA, 8) gives F6 and ToEnum(NY4AA, 13) gives PCM.
            var _type = _map[chipSeries].Where(type => type.Value == value);
            // The loop returns on the first match. It runs at least once here, because the
            // ContainsValue check above succeeded.
            foreach (var item in _type)
            {
                return item.Key;
            }
            return VoiceEncodingFactor.F6;
        }



        /// <summary>
        /// Maps each supported chip series to its family's factor-level map. Several series share
        /// the same numbering by getting separate instances of the same map class.
        /// </summary>
        class Map_FactorLevel : Dictionary<ChipSeries, IMap_FactorLevel>
        {
            internal Map_FactorLevel()
            {
                this[ChipSeries.NY4AA] = new Map_NY4FactorLevel();
                this[ChipSeries.NY4AB] = new Map_NY4FactorLevel();
                this[ChipSeries.NY4BA] = new Map_NY4FactorLevel();
                this[ChipSeries.NY4BB] = new Map_NY4FactorLevel();
                this[ChipSeries.NY4BC] = new Map_NY4FactorLevel();

                this[ChipSeries.NY5AA] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5BA] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5CA] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5CA_2] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5AB] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5BB] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5CB] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5CB_2] = new Map_NY5FactorLevel();
                this[ChipSeries.NY5CC] = new Map_NY5FactorLevel();

                // NY6AA is the only series given the reversed numbering.
                this[ChipSeries.NY6AA] = new Map_NY6FactorLevel();

                // These three series use the two-entry map below, so any factor other than PCM or
                // DPCM falls back to level 1.
                this[ChipSeries.NY7AA] = new Map_NY7FactorLevel();
                this[ChipSeries.NY7BA] = new Map_NY7FactorLevel();
                this[ChipSeries.NY7CA] = new Map_NY7FactorLevel();
            }
        }
        /// <summary>
        /// NY4
        /// </summary>
        class Map_NY4FactorLevel : IMap_FactorLevel
        {
            internal Map_NY4FactorLevel()
            {
                this[VoiceEncodingFactor.F1] = 1;
                this[VoiceEncodingFactor.F2] = 2;
                this[VoiceEncodingFactor.F3] = 3;
                this[VoiceEncodingFactor.F4] = 4;
                this[VoiceEncodingFactor.F5] = 5;
                this[VoiceEncodingFactor.F6] = 6;
                this[VoiceEncodingFactor.F7] = 7;
                this[VoiceEncodingFactor.F8] = 8;
                this[VoiceEncodingFactor.F9] = 9;
                this[VoiceEncodingFactor.F10] = 10;
                this[VoiceEncodingFactor.F11] = 11;
                this[VoiceEncodingFactor.F12] = 12;
                this[VoiceEncodingFactor.PCM] = 13;
            }
        }
        /// <summary>
        /// NY5
        /// </summary>
        class Map_NY5FactorLevel : IMap_FactorLevel
        {
            internal Map_NY5FactorLevel()
            {
                this[VoiceEncodingFactor.F1] = 1;
                this[VoiceEncodingFactor.F2] = 2;
                this[VoiceEncodingFactor.F3] = 3;
                this[VoiceEncodingFactor.F4] = 4;
                this[VoiceEncodingFactor.F5] = 5;
                this[VoiceEncodingFactor.F6] = 6;
                this[VoiceEncodingFactor.F7] = 7;
                this[VoiceEncodingFactor.F8] = 8;
                this[VoiceEncodingFactor.F9] = 9;
                this[VoiceEncodingFactor.F10] = 10;
                this[VoiceEncodingFactor.F11] = 11;
                this[VoiceEncodingFactor.F12] = 12;
                this[VoiceEncodingFactor.PCM] = 13;
            }
        }
        /// <summary>
        /// NY6
        /// </summary>
        class Map_NY6FactorLevel : IMap_FactorLevel
        {
            internal Map_NY6FactorLevel()
            {
                // The levels count down from 13 to 1, the reverse of NY4 and NY5. So F1 is stored
                // as 13 and PCM as 1.
                this[VoiceEncodingFactor.F1] = 13;
                this[VoiceEncodingFactor.F2] = 12;
                this[VoiceEncodingFactor.F3] = 11;
                this[VoiceEncodingFactor.F4] = 10;
                this[VoiceEncodingFactor.F5] = 9;
                this[VoiceEncodingFactor.F6] = 8;
                this[VoiceEncodingFactor.F7] = 7;
                this[VoiceEncodingFactor.F8] = 6;
                this[VoiceEncodingFactor.F9] = 5;
                this[VoiceEncodingFactor.F10] = 4;
                this[VoiceEncodingFactor.F11] = 3;
                this[VoiceEncodingFactor.F12] = 2;
                this[VoiceEncodingFactor.PCM] = 1;
            }
        }
        /// <summary>
        /// VALRATRA
        /// </summary>
        class Map_NY7FactorLevel : IMap_FactorLevel
        {
            /// <summary>
            /// VALRATRA only maps PCM and DPCM; any other level goes to the fallback in ToValue and
            /// ToEnum.
            /// </summary>
            internal Map_NY7FactorLevel()
            {
                this[VoiceEncodingFactor.PCM] = 2;
                this[VoiceEncodingFactor.DPCM] = 1;
            }
        }
        /// <summary>
        /// A base dictionary from encoding factor to level. Each family subclass fills it in its
        /// constructor.
        /// </summary>
        class IMap_FactorLevel : Dictionary<VoiceEncodingFactor, long>
        {
            public IMap_FactorLevel() { }
        }
    }
}
