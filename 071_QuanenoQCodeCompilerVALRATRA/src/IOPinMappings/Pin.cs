using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    /// <summary>
    /// One chip pin of the NY7 pin allocation: the core pin settings plus the usage the allocation
    /// gave it. Usage stays NONE for a pin the allocation does not use.
    /// </summary>
    internal class Pin : Quaneno.QCode.Compiler.Pin
    {
        public Pin(MicronPort port, int feet)
            : base(port, feet)
        {
            this.Usage = SpecialUsage.NONE;
        }

        public SpecialUsage Usage { get; set; }

        /// <summary>
        /// True for a pin that can drive an output as well as read an input.
        /// </summary>
        public bool IsBidirect { get; set; }
    }
}
