using System.Collections.ObjectModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Represents a mask ROM of Micron chip.
    /// </summary>
    public interface IMicronMaskRom : IMaskRom, System.ICloneable
    {
        /// <summary>
        /// Sizes and address range of the chip's memory, plus its pin map.
        /// </summary>
        int RamBusWidth { get; }
        int RamSize { get; }
        ulong SpiFlashRomSize { get; }
        int EEPROMSizeInByte { get; }
        int RomBusWidth { get; }
        int ReservedRomStartAddress { get; }
        int ReservedRomEndAddress { get; }
        IChipFamilyInfo FamilyInfo { get; }
        ReadOnlyCollection<MicronPin> Pins { get; }
        /// <summary>
        /// The series as the former Quaneno.Core.New.ChipSeries numbered it, which is the same as Series.
        /// </summary>
        ChipSeries NewSeries { get; }
        /// <summary>
        /// Looks up a pin by its port and its pin number on the package.
        /// </summary>
        MicronPin GetPin(MicronPort port, int feet);
    }
}
