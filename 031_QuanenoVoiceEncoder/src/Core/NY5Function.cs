/*
 * Sets the NY5 family's switches like NY4's, except that RampUpDown is on.
 */
namespace Quaneno.VoiceEncoder.Core
{
    class NY5Function : AbstractFunction
    {
        internal override bool ConfigureDownload { get { return true; } }
        internal override bool Demo { get { return true; } }
        /// <summary>
        /// Turns on the ramp up/down table function for this family.
        /// </summary>
        internal override bool RampUpDown { get { return true; } }
        internal override bool SPIEncoder { get { return false; } }
        internal override bool ProgramRomSize { get { return false; } }
    }
}
