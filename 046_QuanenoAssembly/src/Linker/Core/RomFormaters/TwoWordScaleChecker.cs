/*
 * Checks that the high bits of a ROM image, the bits above romBusWidth, repeat a two-word pattern
 * in each frame of frameSizeInWord words. In every later word pair of a frame, the first word's
 * high bits must equal those of the frame's first word, and the second word's must equal those of
 * the frame's second word. At the first frame that differs, the checker reports E13018 with that
 * frame's word address and stops.
 */
using System;

namespace Quaneno.Assembly.Linker.Core.RomFormaters {
    internal class TwoWordScaleChecker : IRomHighBitScaleChecker {
        private readonly int frameSizeInWord;
        private readonly int highBitMask;
        private readonly int romBusWidth;

        public TwoWordScaleChecker(int romBusWidth, int frameSizeInWord) {
            this.frameSizeInWord = frameSizeInWord;
            this.romBusWidth = romBusWidth;

            // The mask keeps every bit from romBusWidth upward; a width of 14 gives ~0x3FFF, which
            // is the top two bits of a 16-bit word.
            highBitMask = ~((1 << romBusWidth) - 1);
        }

        #region IRomHighBitScaleChecker Members

        public bool Check(ILinkerErrorCollect ec, byte[] data) {
            int scaleStartadder = 0;
            // A frame is checked only if its last word starts inside the array, so a short
            // trailing frame is skipped. Example: with 4-word frames and 20 bytes, the frame at
            // byte 16 would need byte 22 and is not checked.
            while (scaleStartadder < data.Length) {
                // 檢查每一個 frame, 但是不用檢查回圈的那一個
                if (scaleStartadder + (frameSizeInWord - 1) * 2 < data.Length &&
                    !CheckFrame(data, scaleStartadder)) {
                    // 回傳error訊息
                    int wordAddr = scaleStartadder / 2;
                    ec.AddError(new RomLocationMessage(scaleStartadder, MessageCode.E13018,
                        string.Format("0x{0:X}", wordAddr)));
                    return false;
                }
                scaleStartadder += frameSizeInWord * 2;
            }

            return true;
        }

        #endregion

        private bool CheckFrame(byte[] data, int frameStartAddr) {
            UInt16 scaleVal = (ushort) (BitConverter.ToUInt16(data, frameStartAddr) & highBitMask);
            UInt16 flagVal = (ushort) (BitConverter.ToUInt16(data, frameStartAddr + 2) & highBitMask);
            // The loop steps 4 bytes, one scale/flag word pair, at a time, and starts at the
            // second pair because the first pair is the reference.
            for (int i = 4; i < frameSizeInWord * 2; i += 4) {
                UInt16 scaleval = (ushort) (BitConverter.ToUInt16(data, frameStartAddr + i) & highBitMask);
                UInt16 flagval = (ushort) (BitConverter.ToUInt16(data, frameStartAddr + i + 2) & highBitMask);

                if (scaleval != scaleVal) {
                    return false;
                }

                if (flagval != flagVal) {
                    return false;
                }
            }
            return true;
        }
    }
}
