using Quaneno.Bin.Core;

namespace Mp3Like.Dictionary
{
    /// <summary>
    /// The bin file options the tool reads, under the names it uses for them.
    /// </summary>
    public static class OptionDictionary
    {
        /// <summary>
        /// The bin file is a pack binary: it carries the external memory (SPI flash) firmware.
        /// </summary>
        public const OptionItem FirmwarePackBinary = OptionItem.IS_PACK_BIN;
    }
}
