/*
 * Holds the EV and OTP ROM used counts as a mutable pair.
 */
namespace Quaneno.QTone.Core
{
    public class RomsizeResult
    {
        public int EV_ROMUsed { get; set; }
        public int OTP_ROMUsed { get; set; }
    }
}
