/*
 * Holds, for each chip series, a table from NoiseFilterEqOptimizerType to a numeric text value,
 * filled in the constructor. Values are typed object, so a reader must cast them back to
 * Dictionary<NoiseFilterEqOptimizerType, string>. Series in one group point at a single dictionary
 * instance, and any series not assigned here has no entry at all.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.Map
{
    internal class Map_VoiceEncodingNoiseFilterEqDbList : Dictionary<ChipSeries, object>
    {
        #region ここに設定

        // 初期化
        internal Map_VoiceEncodingNoiseFilterEqDbList()
        {
            // AquesTalk22
            this[ChipSeries.AquesTalk22_V7SPI] = new Dictionary<NoiseFilterEqOptimizerType, string>
            {
                { NoiseFilterEqOptimizerType.Type0, "7.0" },
                { NoiseFilterEqOptimizerType.Type1, "5.5" },
                { NoiseFilterEqOptimizerType.Type2, "4.5" },
                { NoiseFilterEqOptimizerType.Type3, "3.5" },
                { NoiseFilterEqOptimizerType.Type4, "2.5" },
                { NoiseFilterEqOptimizerType.Type5, "1.5" },
                { NoiseFilterEqOptimizerType.Type6, "0.0" },
            };

            // AquesTalk23
            this[ChipSeries.AquesTalk23_V7] = new Dictionary<NoiseFilterEqOptimizerType, string>
            {
                { NoiseFilterEqOptimizerType.Type2, "7.0" },
                { NoiseFilterEqOptimizerType.Type3, "5.0" },
                { NoiseFilterEqOptimizerType.Type4, "3.0" },
            };
            // Five V7 series share the AquesTalk23_V7 dictionary, so AquesTalk25_V7SPI with Type3
            // gives "5.0". Unlike the seven entries of AquesTalk22_V7SPI, this dictionary has no
            // Type0, Type1, Type5 or Type6, and an indexer lookup for them throws
            // KeyNotFoundException.
            this[ChipSeries.AquesTalk25_V7SPI] = this[ChipSeries.AquesTalk23_V7];
            this[ChipSeries.AquesTalk21_V7PLUS] = this[ChipSeries.AquesTalk23_V7];
            this[ChipSeries.AquesTalk25_V7PLUS] = this[ChipSeries.AquesTalk23_V7];
            this[ChipSeries.AquesTalk26_V7SPI] = this[ChipSeries.AquesTalk23_V7];
            this[ChipSeries.AquesTalk322_V7SPI] = this[ChipSeries.AquesTalk23_V7];

            // Same three pairs as the V7 group but a separate dictionary, shared only with
            // AquesTalk353_V7SPI, so editing one group leaves the other unchanged.
            this[ChipSeries.AquesTalk23_V5PLUS] = new Dictionary<NoiseFilterEqOptimizerType, string>
            {
                { NoiseFilterEqOptimizerType.Type2, "7.0" },
                { NoiseFilterEqOptimizerType.Type3, "5.0" },
                { NoiseFilterEqOptimizerType.Type4, "3.0" },
            };
            this[ChipSeries.AquesTalk353_V7SPI] = this[ChipSeries.AquesTalk23_V5PLUS];

            // The V6 group gets its own copy of the same three pairs, reused by the three series
            // below.
            this[ChipSeries.AquesTalk23_V6] = new Dictionary<NoiseFilterEqOptimizerType, string>
            {
                { NoiseFilterEqOptimizerType.Type2, "7.0" },
                { NoiseFilterEqOptimizerType.Type3, "5.0" },
                { NoiseFilterEqOptimizerType.Type4, "3.0" },
            };
            this[ChipSeries.AquesTalk21_V6PLUS] = this[ChipSeries.AquesTalk23_V6];
            this[ChipSeries.AquesTalk25_V6PLUS] = this[ChipSeries.AquesTalk23_V6];
            this[ChipSeries.AquesTalk25_V6SPI] = this[ChipSeries.AquesTalk23_V6];

            // The V8SPI group, a fourth independent copy, shared with AquesTalk34_V8SPI and
            // AquesTalk33_V8SPI.
            this[ChipSeries.AquesTalk351_V8SPI] = new Dictionary<NoiseFilterEqOptimizerType, string>
            {
                { NoiseFilterEqOptimizerType.Type2, "7.0" },
                { NoiseFilterEqOptimizerType.Type3, "5.0" },
                { NoiseFilterEqOptimizerType.Type4, "3.0" },
            };
            this[ChipSeries.AquesTalk34_V8SPI] = this[ChipSeries.AquesTalk351_V8SPI];
            this[ChipSeries.AquesTalk33_V8SPI] = this[ChipSeries.AquesTalk351_V8SPI];
        }

        #endregion ここに設定
    }
}
