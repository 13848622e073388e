namespace Quaneno.Chips.ChipsLoader
{
    /// <summary>
    /// Provides chip's software amd hardware information
    /// </summary>
    public interface IChipFamilyInfo
        :
        Quaneno.Util.ICloneable<IChipFamilyInfo>
    {
        /// <summary>
        /// Returns code checksum bit location
        /// </summary>
        Core.ISwReservedBit CodeChecksumBit { get; }

        /// <summary>
        /// Chip's ROMBUS size
        /// </summary>
        int RombusWidth { get; }

        /// <summary>
        /// Chip's RAMBUS size
        /// </summary>
        int RambusWidth { get; }
    }
}
