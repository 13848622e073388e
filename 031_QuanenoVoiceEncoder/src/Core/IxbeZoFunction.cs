namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// IxbeZo has the same switches as NY4 and, unlike NY5, no ramp up/down table.
    /// </summary>
    class IxbeZoFunction : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        internal override bool RampUpDown { get { return false; } }
        internal override bool SPIEncoder { get { return false; } }
        internal override bool ProgramRomSize { get { return false; } }
    }
}
