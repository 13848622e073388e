namespace Quaneno.Core
{
    /// <summary>
    /// Shared view of a mask ROM: its identity, ROM sizes, and queries for supported features and
    /// known defects.
    /// </summary>
    public interface IMaskRom
    {
        /// <summary>
        /// Gets the family.
        /// </summary>
        ChipFamily Family { get; }
        /// <summary>
        /// Gets the series.
        /// </summary>
        ChipSeries Series { get; }
        /// <summary>
        /// Gets the mask rom ID.
        /// </summary>
        MaskRomId Id { get; }
        /// <summary>
        /// Gets the version of code checksum.
        /// </summary>
        int CodeChecksumVersion { get; }
        /// <summary>
        /// Decides if this mask rom supports hardware function or not.
        /// </summary>
        /// <param name="function">The checked hardware function.</param>
        /// <returns>If it supports the hardware function then return true, else false</returns>
        bool Supports(HardwareFunction function);
        /// <summary>
        /// Decides if this mask rom contains a specified hardware bug or not.
        /// </summary>
        /// <param name="bug">The hardware bug.</param>
        /// <returns>If the hardware bug is found, else false.</returns>
        bool ContainsBug(HardwareBug bug);
        /// <summary>
        /// Gets the ROM size in word.
        /// </summary>
        int RomSizeInWord { get; }
        /// <summary>
        /// Gets the program ROM size in word. If the chip does not have SPI flash ROM then program ROM size equals to ROM size.
        /// </summary>
        int ProgramRomSizeInWord { get; }
        /// <summary>
        /// Gets the alignment of voice data, or 0 when the mask rom sets none.
        /// </summary>
        int VoiceAlignment { get; }
        /// <summary>
        /// Gets the alignment of voice length, or 0 when the mask rom sets none.
        /// </summary>
        int VoiceLengthAlignment { get; }
        /// <summary>
        /// Resets the mask options.
        /// </summary>
        void ResetMaskOptions();
    }
}
