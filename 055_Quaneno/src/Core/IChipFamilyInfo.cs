namespace Quaneno.Core
{
    /// <summary>
    /// Chip family information.
    /// </summary>
    public interface IChipFamilyInfo : System.ICloneable
    {
        /// <summary>
        /// Gets the SW reserved bit for code checksum flag.
        /// </summary>
        ISwReservedBit CodeChecksumBit { get; }
        /// <summary>
        /// Gets the SW reserved bit for enforce program flag.
        /// </summary>
        ISwReservedBit EnforceProgramBit { get; }
        /// <summary>
        /// Gets the SW reserved bit for rolling code flag.
        /// </summary>
        ISwReservedBit RollingCode { get; }
        /// <summary>
        /// Gets the SW reserved bit for release mode flag.
        /// </summary>
        ISwReservedBit ReleaseModeBit { get; }
        /// <summary>
        /// The spelling here is Rambus/Rombus, unlike RamBusWidth and RomBusWidth on
        /// IMicronMaskRom.
        /// </summary>
        int RambusWidth { get; }
        int RombusWidth { get; }
    }
}
