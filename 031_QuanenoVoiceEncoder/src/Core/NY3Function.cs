/*
 * Sets the NY3 family's switches, matching NY2's: configure-download and demo on; ramp tables, SPI
 * encoding, program ROM size and Encode off, with the same ROM size unit string.
 */
namespace Quaneno.VoiceEncoder.Core
{
    class NY3Function : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        internal override bool RampUpDown { get { return false; } }
        internal override bool SPIEncoder { get { return false; } }
        internal override bool ProgramRomSize { get { return false; } }
        internal override bool Encode { get { return false; } }
        internal override string TotalRomSizeUnit { get { return "smaples"; } }
    }
}
