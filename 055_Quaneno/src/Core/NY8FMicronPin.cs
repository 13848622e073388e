/*
 * Defines a MicronPin subtype whose constructor passes port and feet to the base, defaulting to
 * UNKNOWN and 0.
 */
namespace Quaneno.Core
{
    public class NY8FMicronPin : MicronPin
    {
        internal NY8FMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0)
            : base(port, feet)
        {
        }

        public void ResetPinOptions ()
        {

        }
    }
}
