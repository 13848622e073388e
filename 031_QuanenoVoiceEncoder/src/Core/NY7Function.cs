namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// VALRATRA is the only family here with both ramp tables and SPI encoding turned on.
    /// </summary>
    class NY7Function : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        internal override bool RampUpDown { get { return true; } }
        internal override bool SPIEncoder { get { return true; } }
        internal override bool ProgramRomSize { get { return false; } }
    }
}
