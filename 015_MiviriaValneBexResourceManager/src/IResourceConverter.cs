/*
 * Defines the result codes, the converter contract and the minimal encoded-data contract. Convert
 * reports problems as ResourceManagerErrorMsg values rather than exceptions; the other two members
 * maintain an include assembly file for the converted resources.
 */
using System.Collections.Generic;
using Miviria.ValneBex.ResourceManager.FileInformation;

namespace Miviria.ValneBex.ResourceManager
{
    /// <summary>
    /// This determines error messages of ResourceManager.
    /// </summary>
    public enum ResourceManagerErrorMsg
    {
        /// <summary>
        /// Only the first two values are explicit; the rest count upward from 2, so inserting a
        /// member renumbers everything after it.
        /// </summary>
        NoError = 0,
        UnknownError = 1,

        NotSupportedFormat,

        NotSupoortedWavFormat,
        NotSupportedBitPerSample,
        NotSupportedChannel,
        NotSupportedSampleRate,
        NotSupportedSamples,

        FileCannotRead,

        IncorrectInput,

        MidiConvertError,
        ActionConvertError,
        VoiceConvertError,
        VoiceConvertPreProcessError,
        VoiceConvertPostProcessError,
    }

    /// <summary>
    /// Interface for resource converter.
    /// </summary>
    public interface IResourceConverter
    {
        ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo);
        void WriteIncludeAsmFile(List<ResourceFileInformation> fileInfoList, string includeAsmFilePath);
        /// <summary>
        /// hasItemInAsm reports whether filePath had an entry in the include file.
        /// </summary>
        void RemoveItemInIncludeAsm(string filePath, string includeAsmFilePath, out bool hasItemInAsm);
    }
}

namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public interface IEncodedData
    {
        /// <summary>
        /// Read-only here, so implementations decide how, or whether, the size can be set.
        /// </summary>
        long RomSizeInWord { get; }
    }
}
