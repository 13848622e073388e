/*
 * Sets the NY6 family's switches like NY4's, except that SPIEncoder is on.
 */
namespace Quaneno.VoiceEncoder.Core
{
    class NY6Function : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        internal override bool RampUpDown { get { return false; } }
        /// <summary>
        /// Enables SPI encoding for this family.
        /// </summary>
        internal override bool SPIEncoder { get { return true; } }
        internal override bool ProgramRomSize { get { return false; } }
    }
}
