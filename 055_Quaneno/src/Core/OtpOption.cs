/*
 * Describes one option as a bit range inside a 16-bit word. Its address is VirtualAddress shifted
 * by the offset from the owning download information.
 */
namespace Quaneno.Core
{
    internal class OtpOption : IOtpOption
    {
        protected IOtpDownloadInformation Information { get; }
        protected internal int VirtualAddress { get; internal set; }

        public string Name { get; internal set; } = string.Empty;
        public byte EndBit { get; internal set; } = 15;

        internal OtpOption(IOtpDownloadInformation information)
        {
            this.Information = information;
        }
        public int Address
        {
            get
            {
                int address = VirtualAddress;
                // Without an information object the address is 0, not VirtualAddress.
                return this.Information?.OptionAddressOffset is int offset ? address + offset : 0;
            }
        }
        public byte StartBit { get; internal set; }
        /// <summary>
        /// With the defaults StartBit 0 and EndBit 15, the field covers the whole word, giving
        /// Length 16 and Mask 0xFFFF.
        /// </summary>
        public byte Length => (byte)(EndBit - StartBit + 1);
        /// <summary>
        /// Sets bits StartBit through EndBit. For example, StartBit 4 and EndBit 7 give 0x00F0.
        /// </summary>
        public ushort Mask
        {
            get
            {
                ushort mask = 0;
                for (int bit = StartBit; bit <= EndBit; bit++)
                {
                    mask |= (ushort)(1 << bit);
                }
                return mask;
            }
        }
        public bool ChipProbeOption { get; internal set; }
    }
}
