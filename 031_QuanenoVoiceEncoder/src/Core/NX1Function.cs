/*
 * Sets the NX1 family's feature switches: every switch it sets is on except RampUpDown, including
 * program ROM size.
 */
namespace Quaneno.VoiceEncoder.Core
{
    class NX1Function : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        internal override bool RampUpDown { get { return false; } }
        internal override bool SPIEncoder { get { return true; } }
        /// <summary>
        /// Total ROM size is labelled in bytes.
        /// </summary>
        internal override string TotalRomSizeUnit { get { return "bytes"; } }
        internal override bool ProgramRomSize { get { return true; } }
    }
}
