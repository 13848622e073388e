/*
 * Looks up noise-filter EQ settings per chip series: the supported optimizer types and a dB value
 * held as text. Entries in the dB map are read in two shapes: a plain string for the overload
 * without an optimizer, or a dictionary keyed by optimizer type for the other overload. Whenever
 * the chip series, the entry shape or the optimizer does not match, "0.0" comes back instead of
 * null. The optimizer list lookup returns null for an unknown chip series, and the support check
 * turns that into false.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.Audio.Encode.Map;

namespace Quaneno.Audio.Encode.Factory
{
    internal static class VoiceEncodingNoiseFilterEqFactory
    {
        internal static Map_VoiceEncodingNoiseFilterEqOptimizerList _noiseFilterEqOptimizerLists => new Map_VoiceEncodingNoiseFilterEqOptimizerList();
        internal static Map_VoiceEncodingNoiseFilterEqDbList _noiseFilterEqDbLists => new Map_VoiceEncodingNoiseFilterEqDbList();

        internal static List<NoiseFilterEqOptimizerType> GetVoiceEncodingNoiseFilterEqOptimizerList(this ChipSeries chipSeries)
        {
            return _noiseFilterEqOptimizerLists.ContainsKey(chipSeries) ? _noiseFilterEqOptimizerLists[chipSeries].ToList() : null;
        }

        internal static bool IsVoiceEncodingNoiseFilterEqOptimizerSupport(this ChipSeries chipSeries, NoiseFilterEqOptimizerType optimizer)
        {
            var optimizerList = chipSeries.GetVoiceEncodingNoiseFilterEqOptimizerList();

            if (optimizerList == null)
            {
                return false;
            }

            return optimizerList.IndexOf(optimizer) != -1;
        }

        internal static string GetVoiceEncodingNoiseFilterEqDbList(this ChipSeries chipSeries)
        {
            if (!_noiseFilterEqDbLists.ContainsKey(chipSeries))
            {
                return "0.0";
            }

            string value = _noiseFilterEqDbLists[chipSeries] as string;
            return value ?? "0.0";
        }

        internal static string GetVoiceEncodingNoiseFilterEqDbList(this ChipSeries chipSeries, NoiseFilterEqOptimizerType optimizer)
        {
            if (!_noiseFilterEqDbLists.ContainsKey(chipSeries))
            {
                return "0.0";
            }
           
            
            // A string entry fails this pattern test and gives "0.0" here, just as a dictionary
            // entry gives "0.0" in the overload above.
            if (!(_noiseFilterEqDbLists[chipSeries] is Dictionary<NoiseFilterEqOptimizerType, string> dbLists))
            {
                return "0.0";
            }

            return dbLists.ContainsKey(optimizer) ? dbLists[optimizer] : "0.0";
        }
    }
}
