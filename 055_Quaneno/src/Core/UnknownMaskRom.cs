namespace Quaneno.Core
{
    /// <summary>
    /// The body returned for a name that matches no known mask ROM: unknown family, series and
    /// id, no ROM, no functions and no bugs.
    /// </summary>
    internal class UnknownMaskRom : IMaskRom
    {
        public ChipFamily Family => ChipFamily.UNKNOWN;

        public ChipSeries Series => ChipSeries.UNKNOWN;

        public MaskRomId Id => MaskRomId.UNKNOWN;

        public int CodeChecksumVersion => 0;

        public int RomSizeInWord => 0;

        public int ProgramRomSizeInWord => 0;

        public int VoiceAlignment => 0;

        public int VoiceLengthAlignment => 0;

        public bool Supports(HardwareFunction function)
        {
            return false;
        }

        public bool ContainsBug(HardwareBug bug)
        {
            return false;
        }

        public void ResetMaskOptions()
        {
        }
    }
}
