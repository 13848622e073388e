using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Linq;
using System.Threading;

namespace Quaneno.Audio.Gui.Factory
{
    /// <summary>
    /// Represents the static class of audio encode factory.
    /// </summary>
    public static class EncodeFactory
    {
        /// <summary>
        /// Gets the collection of chip family constant.
        /// </summary>
        internal static ChipFamilyConstantCollection CHIP_FAMILY_CONSTANT_COLLECTION = new ChipFamilyConstantCollection();

        /// <summary>
        /// The static collection that tends to store the handled audio source.
        /// </summary>
        internal static readonly ResourceLog<Audio.Core.IRawAudioSource> AUDIO_SOURCE_RECORDS = new ResourceLog<Audio.Core.IRawAudioSource>(500);

        /// <summary>
        /// The static collection that tends to store the handled encoded audio source.
        /// </summary>
        internal static readonly ResourceLog<Audio.Core.IEncodedAudioSource> ENCODED_AUDIO_SOURCE_RECORDS = new ResourceLog<Audio.Core.IEncodedAudioSource>(500);

        /// <summary>
        /// The static collection that tends to store the handled filter data.
        /// </summary>
        internal static readonly RecordLog<byte[]> FILTER_DATA_RECORDS = new RecordLog<byte[]>(30);

        /// <summary>
        /// The static collection that tends to store the handled filter spectrum.
        /// </summary>
        internal static readonly RecordLog<double[]> FILTER_SPECTRUM_RECORDS = new RecordLog<double[]>(30);

        /// <summary>
        /// Gets the value that whether the file type is supported.
        /// </summary>
        /// <param name="filePath">the file path of audio file.</param>
        /// <param name="family">Sets the family of chip.</param>
        /// <returns>Returns the value that whether the file type is supported.</returns>
        public static bool IsSupportFile(string filePath, ChipFamily family, ToolId toolId)
        {
            // V8L and Project count as encoded tools. These tools also accept files that are
            // already encoded.
            bool is_encoded = new ToolId[] { ToolId.V8L, ToolId.Project }.Any(id => id == toolId);

            try
            {
                IFileConfig config = null;

                if (CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(family))
                {
                    // The first config comes from the path alone. It is replaced by a source-based
                    // config once the audio has been read.
                    config = CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateFileConfig(filePath, null);

                    if (is_encoded)
                    {
                        Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> sourceResult = AUDIO_SOURCE_RECORDS.Search(filePath);
                        
                        if (sourceResult.Item2 != null)
                        {
                            // A raw source cached for this path skips the disk read.
                            return VoiceEncodeManager.IsFileSupport(CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateFileConfig(filePath, sourceResult.Item2.Source));
                        }


                        // V8L
                        Tuple<ResourceInformation<IEncodedAudioSource>, ResourceInformation<IEncodedAudioSource>> encodedAudioSourceSearchResult = ENCODED_AUDIO_SOURCE_RECORDS.Search(filePath);
                        if (encodedAudioSourceSearchResult.Item2 != null)
                        {
                            // An encoded file is accepted only when its file type is among the
                            // family's types. Otherwise the check throws instead of returning
                            // false.
                            return CHIP_FAMILY_CONSTANT_COLLECTION[family].FileTypes.Any(item => item == encodedAudioSourceSearchResult.Item2.Source.FileType) ?
                                true :
                                throw new Exception(
                                    MessageFactory.GetMaessage(
                                        ErrorCode.E0007,
                                        encodedAudioSourceSearchResult.Item2.Source.FileType.GetFileTypeExtension(),
                                        family.GetDescription()
                                        ));
                        }


                        AudioSourceResult result = AudioManager.Read(
                            filePath,
                            new AudioReadConfigure(config, new CancellationToken()));

                        if (result.IsReadOk)
                        {
                            if (result.AudioSource is IRawAudioSource source)
                            {
                                // Audio read only for its format is not cached, so later lookups
                                // do not get a partial source.
                                if (!config.IsReadFormat)
                                {
                                    AUDIO_SOURCE_RECORDS.Add(filePath, source);
                                }

                                return VoiceEncodeManager.IsFileSupport(CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateFileConfig(filePath, source));
                            }
                            else if (result.AudioSource is IEncodedAudioSource encodedSource)
                            {
                                ENCODED_AUDIO_SOURCE_RECORDS.Add(filePath, encodedSource);
                            }

                            // Also reached for a source that is neither raw nor encoded. In that
                            // case only its file type is checked.
                            return CHIP_FAMILY_CONSTANT_COLLECTION[family].FileTypes.Any(item => item == result.AudioSource.FileType) ?
                                true :
                                throw new Exception(
                                    MessageFactory.GetMaessage(
                                        ErrorCode.E0007,
                                        result.AudioSource.FileType.GetFileTypeExtension(),
                                        family.GetDescription()
                                        ));
                        }
                    }
                    else
                    {
                        // Search audio source record.
                        Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> sourceResult = AUDIO_SOURCE_RECORDS.Search(filePath);
                        if (sourceResult.Item2 != null)
                        {
                            config = CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateFileConfig(filePath, sourceResult.Item2.Source);
                        }
                        else
                        {
                            // If the read fails, the path-only config stays in use for the support
                            // check at the end.
                            AudioSourceResult result = AudioManager.Read(
                            filePath,
                            new AudioReadConfigure(config, new CancellationToken()));
                            if (result.IsReadOk && result.AudioSource is IRawAudioSource source)
                            {
                                config = CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateFileConfig(filePath, source);

                                if (!config.IsReadFormat)
                                {
                                    AUDIO_SOURCE_RECORDS.Add(filePath, source);
                                }
                            }
                        }
                    }
                }
                // Reached for an unknown family with a null config, for the non-encoded path, and
                // after a failed encoded read.
                return VoiceEncodeManager.IsFileSupport(config);
            }
            catch (Exception ex)
            {
                // Any failure, including the E0007 type mismatch, is rethrown as a plain Exception
                // with the same message and the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }

        }

        /// <summary>
        /// Gets the ROM size by specified section.
        /// </summary>
        /// <param name="family">Sets the family of chip.</param>
        /// <param name="section">Sets the section instance of the audio.</param>
        /// <returns>The size in kbytes.</returns>
        internal static int CalculateRomSize(ChipFamily family, Section section)
        {
            if (CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(family))
            {
                if (section.Editable)
                {
                    IFileRomSizeConfig config = CHIP_FAMILY_CONSTANT_COLLECTION[family].GenerateFileRomSizeConfig(section);
                    if (config == null) return 0;
                    // Integer division rounds down. For example, 2500 bytes at a magnification of
                    // 1024 gives 2.
                    return VoiceEncodeManager.GetTargetROMSizeInByte(config) / CHIP_FAMILY_CONSTANT_COLLECTION[family].ROMSizeMagnificationInByte;
                }
                else
                {
                    // A non-editable section is sized by its encoded bytes rather than by an
                    // estimate. Without encoded data it counts as 0.
                    if (section.EncodedSource == null) return 0;
                    return section.EncodedSource.GetData().Length / CHIP_FAMILY_CONSTANT_COLLECTION[family].ROMSizeMagnificationInByte;
                }
            }
            // A family without constants always has a size of 0.
            return 0;
        }


        /// <summary>
        /// Gets the NX1 subband algorithm.
        /// </summary>
        public static VoiceEncodingAlgorithm[] NX1_SUBBAND_ALGORITHM => new VoiceEncodingAlgorithm[]
        {
            VoiceEncodingAlgorithm.NX1Subband,
            VoiceEncodingAlgorithm.NX1AddAuxiliaryBit
        };

        /// <summary>
        /// Gets the NX1 algorithms that take a QIO signal (the set of the voice encoder core).
        /// </summary>
        public static VoiceEncodingAlgorithm[] NX1_SUPPORT_QIO_ALGORITHM => Quaneno.VoiceEncoder.Core.Factory.EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM;

        /// <summary>
        /// Gets the NX1 algorithms that can loop (the set of the voice encoder core).
        /// </summary>
        public static VoiceEncodingAlgorithm[] NX1_SUPPORT_LOOP_ALGORITHM => Quaneno.VoiceEncoder.Core.Factory.EncodeFactory.NX1_SUPPORT_LOOP_ALGORITHM;

        /// <summary>
        /// Gets the NX1 algorithms that have a bit rate table in the NX1 encoder.
        /// </summary>
        public static VoiceEncodingAlgorithm[] NX1_SUPPORT_BIT_RATE_ALGORITHM => new Quaneno.Audio.Encode.NX1.BitRateCollection().Keys.ToArray();
    }
}
