/*
 * Answers which voice encoding bandwidths a chip series accepts. The list comes from one of three
 * maps: the SPI map by chip series when isSpiEncode is set, otherwise the map by target file type
 * if it holds that type, otherwise the map by chip series. A missing key yields null. The support
 * check reuses that lookup and reports false for a null list or an absent value.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.Audio.Encode.Map;

namespace Quaneno.Audio.Encode.Factory
{
    internal static class VoiceEncodingBandwidthFactory
    {
        /// <summary>
        /// Expression-bodied, so each read builds a new map, and ToList below hands every caller
        /// its own list.
        /// </summary>
        internal static Map_VoiceEncodingBandwidthList _bandwidthLists => new Map_VoiceEncodingBandwidthList();

        internal static Map_SPIVoiceEncodingBandwidthList _spiBandwidthLists => new Map_SPIVoiceEncodingBandwidthList();

        internal static Map_TargetFileTypeEncodingBandwidthList _fileTypeBandwidthLists => new Map_TargetFileTypeEncodingBandwidthList();

        internal static List<VoiceEncodingBandwidth> GetVoiceEncodingBandwidthList(this ChipSeries chipSeries, TargetFileType targetFileType, bool isSpiEncode = false)
        {
            if (isSpiEncode)
            {
                return _spiBandwidthLists.ContainsKey(chipSeries) ? _spiBandwidthLists[chipSeries].ToList() : null;
            }

            if (_fileTypeBandwidthLists.ContainsKey(targetFileType))
            {
                return _fileTypeBandwidthLists[targetFileType].ToList();
            }

            return _bandwidthLists.ContainsKey(chipSeries) ? _bandwidthLists[chipSeries].ToList() : null;
        }

        internal static bool IsVoiceEncodingBandwidthSupport(this ChipSeries chipSeries, VoiceEncodingBandwidth bandwidth, TargetFileType targetFileType, bool isSpiEncode = false)
        {

            var list = chipSeries.GetVoiceEncodingBandwidthList(targetFileType, isSpiEncode);

            if (list == null)
            {
                return false;
            }
            return list.IndexOf(bandwidth) != -1;
        }
    }
}
