/*
 * Sets the NY4 family's switches: configure-download and demo on; ramp tables, SPI encoding and
 * program ROM size off; Encode keeps the base value.
 */
namespace Quaneno.VoiceEncoder.Core
{
    class NY4Function : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        internal override bool RampUpDown { get { return false; } }
        internal override bool SPIEncoder { get { return false; } }
        internal override bool ProgramRomSize { get { return false; } }
    }
}
