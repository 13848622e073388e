/*
 * Builds lookup tables that say which voice encoding factors each chip series or target file type
 * may use, and holds two chip-to-bandwidth maps that start out empty. Each table is a Dictionary
 * subclass filled in its constructor, so a new instance already holds its entries. Several keys
 * are given the very same array object as another key rather than a copy, so changing an element
 * through one key changes it for every key that shares that array.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.Map
{
    /// <summary>
    /// Chip series with no entry here are absent keys, so the indexer throws KeyNotFoundException
    /// for them; TryGetValue avoids that.
    /// </summary>
    internal class Map_SPIVoiceEncodingFactorList : Dictionary<ChipSeries, VoiceEncodingFactor[]>
    {
        public Map_SPIVoiceEncodingFactorList()
        {
            this[ChipSeries.VALRATRA_AL] = new VoiceEncodingFactor[] { VoiceEncodingFactor.SPI_Md15, VoiceEncodingFactor.SPI_Md16, VoiceEncodingFactor.SPI_Md17 };
            // Both VALRATRA variants below point at the VALRATRA_AL array instance, not at a copy.
            this[ChipSeries.VALRATRA_AM] = this[ChipSeries.VALRATRA_AL];
            this[ChipSeries.VALRATRA_AH] = this[ChipSeries.VALRATRA_AL];
            // All four NY6 keys end up sharing this one array.
            this[ChipSeries.NY6_A] = new VoiceEncodingFactor[] { VoiceEncodingFactor.SPI_Md22, VoiceEncodingFactor.SPI_Md23, VoiceEncodingFactor.SPI_Md13 };
            this[ChipSeries.NY6_APure] = this[ChipSeries.NY6_A];
            this[ChipSeries.NY6_ANocons] = this[ChipSeries.NY6_A];
            this[ChipSeries.NY6_APurePlus] = this[ChipSeries.NY6_A];
        }
    }

    /// <summary>
    /// The constructor adds nothing, so every lookup throws until a caller fills the map.
    /// </summary>
    internal class Map_VoiceEncodingBandwidthList : Dictionary<ChipSeries, VoiceEncodingBandwidth[]>
    {
        public Map_VoiceEncodingBandwidthList()
        {
        }
    }

    /// <summary>
    /// Also empty after construction, like the map above.
    /// </summary>
    internal class Map_SPIVoiceEncodingBandwidthList : Dictionary<ChipSeries, VoiceEncodingBandwidth[]>
    {
        public Map_SPIVoiceEncodingBandwidthList()
        {
        }
    }

    internal class Map_TargetFileTypeEncodingFactorList : Dictionary<TargetFileType, VoiceEncodingFactor[]>
    {
        public Map_TargetFileTypeEncodingFactorList()
        {
            this[TargetFileType.V7X] = new VoiceEncodingFactor[]
            {
                VoiceEncodingFactor.Md1,
                VoiceEncodingFactor.Md2,
                VoiceEncodingFactor.Md3,
                VoiceEncodingFactor.Md4,
                VoiceEncodingFactor.Md5,
                VoiceEncodingFactor.Md6,
                VoiceEncodingFactor.Md7,
                VoiceEncodingFactor.Md8,
                VoiceEncodingFactor.Md9,
                VoiceEncodingFactor.Md10,
                VoiceEncodingFactor.Md11,
                VoiceEncodingFactor.Md12
            };
            // Subband starts with Md24 to Md26, then the twelve V7X factors Md1 to Md12, then Md18
            // to Md21, making 19 entries in all.
            this[TargetFileType.Subband] = new VoiceEncodingFactor[]
            {
                VoiceEncodingFactor.Md24,
                VoiceEncodingFactor.Md25,
                VoiceEncodingFactor.Md26,
                VoiceEncodingFactor.Md1,
                VoiceEncodingFactor.Md2,
                VoiceEncodingFactor.Md3,
                VoiceEncodingFactor.Md4,
                VoiceEncodingFactor.Md5,
                VoiceEncodingFactor.Md6,
                VoiceEncodingFactor.Md7,
                VoiceEncodingFactor.Md8,
                VoiceEncodingFactor.Md9,
                VoiceEncodingFactor.Md10,
                VoiceEncodingFactor.Md11,
                VoiceEncodingFactor.Md12,
                VoiceEncodingFactor.Md18,
                VoiceEncodingFactor.Md19,
                VoiceEncodingFactor.Md20,
                VoiceEncodingFactor.Md21
            };
            // Subband2 shares the Subband array instance.
            this[TargetFileType.Subband2] = this[TargetFileType.Subband];
            // CELP and uLaw each get their own one-element array holding none.
            this[TargetFileType.CELP] = new VoiceEncodingFactor[] { VoiceEncodingFactor.none };
            this[TargetFileType.uLaw] = new VoiceEncodingFactor[] { VoiceEncodingFactor.none };
        }
    }
}
