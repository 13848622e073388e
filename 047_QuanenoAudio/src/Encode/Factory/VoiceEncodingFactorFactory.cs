/*
 * Answers which voice encoding factors a chip series accepts, with the same choice among an SPI
 * map, a target-file-type map and a chip-series map. The overload without a target file type
 * consults only the SPI or chip-series map, so a file-type entry never affects it. The overload
 * with one lets a file-type entry override the chip-series map unless isSpiEncode is set. Each
 * support check pairs with the list overload of matching parameters and returns false when no list
 * is found.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.Audio.Encode.Map;

namespace Quaneno.Audio.Encode.Factory
{
    internal static class VoiceEncodingFactorFactory
    {
        /// <summary>
        /// Each read constructs a new map; ToList below then gives callers a list of their own.
        /// </summary>
        internal static Map_VoiceEncodingFactorList _factorLists => new Map_VoiceEncodingFactorList();

        internal static Map_SPIVoiceEncodingFactorList _spiFactorLists => new Map_SPIVoiceEncodingFactorList();

        internal static Map_TargetFileTypeEncodingFactorList _fileTypeFactorLists => new Map_TargetFileTypeEncodingFactorList();

        internal static List<VoiceEncodingFactor> GetVoiceEncodingFactorList(this ChipSeries chipSeries, bool isSpiEncode = false)
        {
            if (isSpiEncode)
            {
                return _spiFactorLists.ContainsKey(chipSeries) ? _spiFactorLists[chipSeries].ToList() : null;

            }

            return _factorLists.ContainsKey(chipSeries) ? _factorLists[chipSeries].ToList() : null;
        }

        internal static List<VoiceEncodingFactor> GetVoiceEncodingFactorList(this ChipSeries chipSeries, TargetFileType targetFileType, bool isSpiEncode = false)
        {
            if (isSpiEncode)
            {
                return _spiFactorLists.ContainsKey(chipSeries) ? _spiFactorLists[chipSeries].ToList() : null;
            }

            // Checked before the chip-series map, so a file type with an entry yields the same
            // list for every chip series.
            if (_fileTypeFactorLists.ContainsKey(targetFileType))
            {
                return _fileTypeFactorLists[targetFileType].ToList();
            }
            return _factorLists.ContainsKey(chipSeries) ? _factorLists[chipSeries].ToList() : null;
        }

        internal static bool IsVoiceEncodingFactorSupport(this ChipSeries chipSeries, VoiceEncodingFactor factor, bool isSpiEncode = false)
        {

            var list = chipSeries.GetVoiceEncodingFactorList(isSpiEncode);

            if (list == null)
            {
                return false;
            }
            return list.IndexOf(factor) != -1;
        }

        internal static bool IsVoiceEncodingFactorSupport(this ChipSeries chipSeries, VoiceEncodingFactor factor, TargetFileType targetFileType, bool isSpiEncode = false)
        {

            var list = chipSeries.GetVoiceEncodingFactorList(targetFileType, isSpiEncode);

            if (list == null)
            {
                return false;
            }
            return list.IndexOf(factor) != -1;
        }
    }
}
