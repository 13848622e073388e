/*
 * Chooses the voice decoder for a decoding configure. A configure with a source file is looked up
 * by that file's FileType in MICRON_COLLECTION, and an ASICS raw-data configure by its ChipSeries
 * in ASICS_COLLECTION. Each chip-specific raw-data configure goes to one fixed FileType key. The
 * decoders are created once in static dictionaries, so every caller asking for the same key gets
 * the same instance back. When no entry is found the result is null, and VoiceDecodeManager turns
 * that into an empty result.
 */
using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Decode.Factory
{
    /// <summary>
    /// Maps file types and chip series to shared decoder instances; IxbeZoPlus reuses the IxbeZo
    /// decoder and NYxx3cs reuses the NY3CB decoder.
    /// </summary>
    static class DecoderFactory
    {
        /// <summary>
        /// FileType.IxbeZo and FileType.IxbeZoPlus hold two separate IxbeZoVoiceDecoder objects,
        /// and FileType.VALRATRA is served by NY7VoiceDecoder.
        /// </summary>
        static readonly Dictionary<FileType, IVoiceDecoder> MICRON_COLLECTION
            = new Dictionary<FileType, IVoiceDecoder>
            {
                {FileType.NX1, new NX1VoiceDecoder()},
                {FileType.NY4, new NY4VoiceDecoder()},
                {FileType.NY5, new NY5VoiceDecoder()},
                {FileType.IxbeZo, new IxbeZoVoiceDecoder()},
                {FileType.IxbeZoPlus, new IxbeZoVoiceDecoder()},
                {FileType.NY6, new NY6VoiceDecoder()},
                {FileType.VALRATRA, new NY7VoiceDecoder()},
                {FileType.TELTENIX, new TELTENIXVoiceDecoder()}
            };

        /// <summary>
        /// Like MICRON_COLLECTION, these instances live for the whole process and are shared by all
        /// callers; NYxx3cb and NYxx3cs each hold their own NY3CBVoiceDecoder object.
        /// </summary>
        static readonly Dictionary<ChipSeries, IVoiceDecoder> ASICS_COLLECTION =
            new Dictionary<ChipSeries, IVoiceDecoder>
            {
                {ChipSeries.NYxx3aa, new NY3AAVoiceDecoder()},
                {ChipSeries.NYxx3ab, new NY3ABVoiceDecoder()},
                {ChipSeries.NYxx3bb, new NY3BBVoiceDecoder()},
                {ChipSeries.NYxx3cb, new NY3CBVoiceDecoder()},
                {ChipSeries.NYxx3db, new NY3DBVoiceDecoder()},
                {ChipSeries.NYxx3cs, new NY3CBVoiceDecoder()},
                {ChipSeries.NYxx3pe, new NY3PEVoiceDecoder()},
                {ChipSeries.NYxx3la, new NY3LAVoiceDecoder()}
            };

        /// <summary>
        /// Extension method, called as configure.GetDecoder(); the lambdas below write into
        /// decoder, and whatever they leave there is returned.
        /// </summary>
        internal static IVoiceDecoder GetDecoder(this IDecodingConfigure configure)
        {
            IVoiceDecoder decoder = null;
            ObjectUtils.Switch(
                ObjectUtils.Case<DecodingConfigure>(config =>
                {
                    // The key comes from config.Source; checking ContainsKey first makes an
                    // unmapped file type yield null instead of a KeyNotFoundException.
                    decoder = MICRON_COLLECTION.ContainsKey(config.Source.FileType)
                        ? MICRON_COLLECTION[config.Source.FileType]
                        : null;
                }),
                ObjectUtils.Case<AbstractAsicsRawDataDecodingConfigure>(config =>
                {
                    decoder = ASICS_COLLECTION.ContainsKey(config.ChipSeries)
                        ? ASICS_COLLECTION[config.ChipSeries]
                        : null;
                }),
                ObjectUtils.Case<NX1RawDataDecodingConfigure>(config =>
                {
                    // Raw-data configures carry no file type, so each is tied to one fixed key;
                    // the ContainsKey guard still gives null if that entry is taken out of the
                    // table.
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.NX1)
                        ? MICRON_COLLECTION[FileType.NX1]
                        : null;
                }),
                ObjectUtils.Case<NY4RawDataDecodingConfigure>(config =>
                {
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.NY4)
                        ? MICRON_COLLECTION[FileType.NY4]
                        : null;
                }),
                ObjectUtils.Case<NY5RawDataDecodingConfigure>(config =>
                {
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.NY5)
                        ? MICRON_COLLECTION[FileType.NY5]
                        : null;
                }),
                ObjectUtils.Case<IxbeZoRawDataDecodingConfigure>(config =>
                {
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.IxbeZo)
                        ? MICRON_COLLECTION[FileType.IxbeZo]
                        : null;
                }),
                ObjectUtils.Case<NY6RawDataDecodingConfigure>(config =>
                {
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.NY6)
                        ? MICRON_COLLECTION[FileType.NY6]
                        : null;
                }),
                ObjectUtils.Case<NY7RawDataDecodingConfigure>(config =>
                {
                    // The NY7 raw-data configure maps to the VALRATRA key, whose entry is
                    // NY7VoiceDecoder.
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.VALRATRA)
                        ? MICRON_COLLECTION[FileType.VALRATRA]
                        : null;
                }),
                ObjectUtils.Case<TELTENIXRawDataDecodingConfigure>(config =>
                {
                    decoder = MICRON_COLLECTION.ContainsKey(FileType.TELTENIX)
                        ? MICRON_COLLECTION[FileType.TELTENIX]
                        : null;
                }))(configure);

            // Still null if no case lambda assigned a decoder.
            return decoder;
        }
    }
}
