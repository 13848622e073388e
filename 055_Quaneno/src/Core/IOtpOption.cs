namespace Quaneno.Core
{
    /// <summary>
    /// Represents data structure of OTP option information.
    /// </summary>
    public interface IOtpOption
    {
        /// <summary>
        /// Gets the option name.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the word address from the beginning of program ROM.
        /// </summary>
        int Address { get; }
        /// <summary>
        /// Gets the start bit.
        /// </summary>
        byte StartBit { get; }
        /// <summary>
        /// Gets the end bit.
        /// </summary>
        byte EndBit { get; }
        /// <summary>
        /// Gets the length in bit.
        /// </summary>
        byte Length { get; }
        /// <summary>
        /// Gets the mask.
        /// </summary>
        ushort Mask { get; }
        /// <summary>
        /// Determine if it is a chip probe option or not.
        /// </summary>
        bool ChipProbeOption { get; }
    }
}
