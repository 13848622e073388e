/*
 * Supplies the fixed settings for the NY1 ASICS family: its board names, byte data mode, one trim
 * offset (0x11D) and one compare-ignore entry (0x130 paired with 0x00). Each collection is built
 * anew on every call, and the otp argument is not read.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;

namespace Quaneno.USBClassLibrary.Core
{
    internal class NY1ChipConstant : AsicsChipConstant
    {
        public override string FdbBoardName { get { return "NY1_FDB"; } }
        public override string EvBoardName { get { return "N/A"; } }
        public override DataMode DataMode { get; } = DataMode.BYTE;
        public override List<int> OtpTrimOffsetInByte(Otp otp)
        {
            return new List<int>
            {
                0X11D
            };
        }

        public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
        {
            return new Dictionary<int, byte>
            {
                { 0X130, 0X00 },
            };
        }
    }
}
