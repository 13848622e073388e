namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// The register group a register is shown in. The processors add their groups in this order
    /// and GetRegisterGroup indexes the group list by the value: system registers 0, system state
    /// 1, channels (or the touch keys of NY9T) 2, ports 3. NY8 shows its system state first and
    /// then the R, F and S pages at 1 to 3.
    /// </summary>
    public enum IceRegisterType
    {
        SystemRegister = 0,
        SystemState = 1,
        Channel = 2,
        Port = 3,
        Touch = Channel,
        RPage = 1,
        FPage = 2,
        SPage = 3,

        /// <summary>
        /// The group of the system register pad: the first group.
        /// </summary>
        SystemRegisters = SystemRegister,
    }

    /// <summary>
    /// Where a register's value sits in its dump entry: a whole byte or nibble, a bit field named
    /// by its bits (e.g. TwoBit34 is bits 3 and 4), a bit address, or a place only the chip's
    /// processor knows (SpecialLocation).
    /// </summary>
    public enum IceRegisterBitLocation
    {
        FullByte,
        FullNibble,
        BIT_ADDRESS,
        SpecialLocation,
        OneBit0,
        OneBit1,
        OneBit2,
        OneBit3,
        OneBit4,
        OneBit5,
        OneBit6,
        OneBit7,
        TwoBit01,
        TwoBit12,
        TwoBit23,
        TwoBit34,
        TwoBit45,
        TwoBit56,
        TwoBit67,
        ThreeBit012,
        ThreeBit123,
        ThreeBit234,
        ThreeBit345,
        ThreeBit456,
        ThreeBit567,
        FourBit0123,
        FourBit1234,
        FourBit2345,
        FourBit3456,
        FourBit4567,
        FiveBit01234,
        FiveBit12345,
        FiveBit23456,
        FiveBit34567,
        SixBit012345,
        SixBit123456,
        SixBit234567,
        SeventBit0123456,
        SeventBit1234567,
    }
}
