namespace Quaneno.Assembly.Linker.Core.RomFormaters {

    /// <summary>
    /// IC 中，ROM的使用方式是透過 PC indirect 來取得，在程式中，一格PC 為 2byte
    /// 因此內插碼(constant)的存放，也是以 2byte 為單位，然而，ROM bus width 的大小不見得
    /// 是 2byte，如果 ROM bus width 是 20bit的話，那存取的內插碼，也只會存取 lower 20bit，也就是
    /// 實際的值為   data & roMask
    /// 此 checker目的在 檢查 ROM高位於 asm 中  寫死的 code，是否為 0x3ff(ROM MASK)
    /// *若非，linker 告知 asm是一個位置。
    /// 
    /// 
    /// 使用 rowdatarom 時，因為可以直接存取 高位元，所以其值應為 0x3ff
    /// HighBitChecker : 
    ///     1  . 檢查每一個 node 的高位元是否
    ///                 都是0x3ff
    /// 
    /// </summary>
    internal class EmptyHighBitChecker : IRomHighBitScaleChecker {
        private readonly int endAddr;
        private readonly int highBitMask;
        private readonly int highBitValue;
        private readonly int romBusWidth;
        private readonly int startAddr;

        /// <summary>
        /// Checks that every word between the start and end word addresses has the expected high
        /// bits above romBusWidth.
        /// </summary>
        public EmptyHighBitChecker(int romBusWidth, int highBitValue, int startAddr, int endAddr) {
            this.endAddr = endAddr;
            this.startAddr = startAddr;
            this.highBitValue = highBitValue;
            this.romBusWidth = romBusWidth;

            // Mask of the bits above the bus width, e.g. width 10 gives ~0x3FF.
            highBitMask = ~((1 << romBusWidth) - 1);
        }

        #region IRomDataModifier Members

        public bool Check(ILinkerErrorCollect ec, byte[] data) {
            // Addresses are in words, so byte index = word * 2; reading stops at the data end or
            // endAddr.
            for (int i = startAddr * 2; i < data.Length && i < endAddr * 2; i += 2) {
                var val = System.BitConverter.ToUInt16(data, i);
                if (!CheckOneData(val)) {
                    int tmp = i / 2;
                    // Reports only the first bad word, giving its word address.
                    ec.AddError(new RomLocationMessage(i, MessageCode.E13018, string.Format("0x{0:X}", tmp)));
                    return false;
                }
            }
            return true;
        }

        private bool CheckOneData(ushort data) {
            if ((data & highBitMask) != highBitValue) {
                return false;
            }
            return true;
        }

        #endregion
    }
}
