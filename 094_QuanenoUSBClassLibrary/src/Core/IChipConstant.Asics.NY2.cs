/*
 * Supplies NY2 ASICS settings that match NY1 except for the board names, with both FDB and EV
 * names set. The trim-offset list and compare-ignore dictionary are rebuilt on each call and do
 * not depend on the otp passed.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    internal class NY2ChipConstant : AsicsChipConstant
    {
        public override string FdbBoardName { get { return "NY2_FDB"; } }
        public override string EvBoardName { get { return "NY2_EV_Board"; } }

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
