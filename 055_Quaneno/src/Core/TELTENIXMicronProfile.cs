namespace Quaneno.Core {
    /// <summary>
    /// Profile for ChipFamily.TELTENIX that creates TELTENIXMicronPin pins.
    /// </summary>
    internal class TELTENIXMicronProfile : MicronMaskRomProfileBase {
        internal TELTENIXMicronProfile() : base(ChipFamily.TELTENIX) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new TELTENIXMicronPin(port, feet);
        }
    }
}
