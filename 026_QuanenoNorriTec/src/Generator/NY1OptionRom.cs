/*
 * Packs an NY1OptionInfo and four page counts into a 256-byte option image for an NY1-series chip.
 * The constructor stores the option object and the counts, and GetBinaryCode then appends bytes in
 * a fixed order. Boolean flags take one bit each, current percentages take two-bit fields, and
 * page counts take five-bit fields at set byte positions. Several bytes depend on the static
 * ChipSpecification.ChipInfo.Name, so that chip must be selected before the call, and NY1C007A and
 * NY1P047A get their own encodings. Unused positions and the tail are filled with 0xff up to 256
 * bytes.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Generator
{
    /// <summary>
    /// Option ROM builder whose GetBinaryCode output is a flat byte list, with the meaning of each
    /// byte decided by its position.
    /// </summary>
    public class NY1OptionRom : Quaneno.NorriTec.Core.AbstractOptionRom
    {
        /// <summary>
        /// Page counts as the caller passes them; each is written as count minus one in the low
        /// five bits of one byte, so 1..32 encodes as 0..31.
        /// </summary>
        private readonly int oky1Page0Count;
        private readonly int oky2Page0Count;
        private readonly int oky1Page1Count;
        private readonly int oky2Page1Count;

        /// <summary>
        /// Final size of the image; GetBinaryCode pads with 0xff until the list reaches this count.
        /// </summary>
        private const int optionDataLength = 256;

        /// <summary>
        /// The object made by this initializer is replaced in the constructor by the argument, so
        /// every byte reflects the caller's option object.
        /// </summary>
        private readonly Quaneno.NorriTec.Core.NY1OptionInfo optionInfo = new Quaneno.NorriTec.Core.NY1OptionInfo();
        /// <summary>
        /// Stores the same option object in this class and in the base class, along with the four
        /// counts; it does no validation.
        /// </summary>
        public NY1OptionRom(Quaneno.NorriTec.Core.NY1OptionInfo optionInfo, int oky1Page0Count, int oky2Page0Count, int oky1Page1Count, int oky2Page1Count) : base(optionInfo)
        {
            this.optionInfo = optionInfo;
            this.oky1Page0Count = oky1Page0Count;
            this.oky2Page0Count = oky2Page0Count;
            this.oky1Page1Count = oky1Page1Count;
            this.oky2Page1Count = oky2Page1Count;
        }

        /// <summary>
        /// Builds the option bytes in order: 13 flag bytes, page-count and output bytes, drive,
        /// half-frequency and current-percentage bytes, the trim byte, the chip-specific
        /// constant-current and reset bytes, then 0xff filler. The result holds 47 bytes before
        /// padding (48 on NY1P047A), padded to 256. Each flag is converted to a number, masked to
        /// its lowest bit and shifted to its position, so bit 7 is the first term of each
        /// expression.
        /// </summary>
        public override bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            // A new list is made on every call, so earlier output is never appended to.
            data = new List<byte>();
            // Byte 0: bits 0-4 are Oky1 input, pull-low, low-latch disable, low-active and "only
            // Oky2"; bits 5-7 are Oky2 input, pull-low and low-latch disable.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Oky2OptionInfo.DisLowLatch) & 1) << 7) |
                                      ((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsPullLow) & 1) << 6) |
                                      ((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsInput) & 1) << 5) |
                                      ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsOnlyOky2) & 1) << 4) |
                                      ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsLowActive) & 1) << 3) |
                                      ((Convert.ToInt16(optionInfo.Oky1OptionInfo.DisLowLatch) & 1) << 2) |
                                      ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsPullLow) & 1) << 1) |
                                      (Convert.ToInt16(optionInfo.Oky1OptionInfo.IsInput) & 1)));

            // Byte 1: Io3 in bits 0-3, Io4 input, pull-low and low-latch disable in bits 4-6, Io5
            // pull-low in bit 7.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io5.IsPullLow) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Io4.DisLowLatch) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Io4.IsPullLow) & 1) << 5) |
                                        ((Convert.ToInt16(optionInfo.Io4.IsInput) & 1) << 4) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsLowActive) & 1) << 3) |
                                        ((Convert.ToInt16(optionInfo.Io3.DisLowLatch) & 1) << 2) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsPullLow) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Io3.IsInput) & 1)));

            // Byte 2 carries on from byte 1: Io5 low-latch disable and normal mode in bits 0-1,
            // the Oky1 trigger flags (edge, hold, irretrigger, fast) in bits 2-5, and Oky2 edge
            // and hold in bits 6-7.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsHold) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsEdge) & 1) << 6) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsFast) & 1) << 5) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsIrretrigger) & 1) << 4) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsHold) & 1) << 3) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsEdge) & 1) << 2) |
                                       ((Convert.ToInt16(optionInfo.Io5.IsNormalMode) & 1) << 1) |
                                       (Convert.ToInt16(optionInfo.Io5.DisLowLatch) & 1)));

            // Byte 3 finishes the Oky2 trigger flags in bits 0-1, holds the Io3 trigger flags in
            // bits 2-5 and starts Io4 with edge and hold in bits 6-7.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io4.IsHold) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Io4.IsEdge) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsFast) & 1) << 5) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsIrretrigger) & 1) << 4) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsHold) & 1) << 3) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsEdge) & 1) << 2) |
                                        ((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsFast) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Oky2OptionInfo.IsIrretrigger) & 1)));

            // Defaults for bits 5-2 of byte 4; every chip except NY1C007A writes these four bits
            // as 1.
            int val1 = 1;
            int val2 = 1;
            int val3 = 1;
            int val4 = 1;
            // On NY1C007A bit 5 is cleared and bits 4-2 take the second pull-low flag of Io4, Io3
            // and Oky1 in that order.
            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1C007A)
            {
                val1 = (Convert.ToInt16(0) & 1);
                val2 = (Convert.ToInt16(optionInfo.Io4.IsPullLow2) & 1);
                val3 = Convert.ToInt16(optionInfo.Io3.IsPullLow2) & 1;
                val4 = Convert.ToInt16(optionInfo.Oky1OptionInfo.IsPullLow2) & 1;
            }
            // Byte 4: bits 0-1 finish the Io4 first trigger mode, bits 2-5 come from val1..val4,
            // and bits 6-7 start the Oky1 second trigger mode.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Oky1OptionInfo.TriggerMode2.IsHold) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Oky1OptionInfo.TriggerMode2.IsEdge) & 1) << 6) |
                                        (val1 << 5) |
                                        (val2 << 4) |
                                        (val3 << 3) |
                                        (val4 << 2) |
                                        ((Convert.ToInt16(optionInfo.Io4.IsFast) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Io4.IsIrretrigger) & 1)));

            // Byte 5 carries the second trigger modes on: Oky1 fast and irretrigger, all four Oky2
            // flags, then Io3 edge and hold.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io3.TriggerMode2.IsHold) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.Io3.TriggerMode2.IsEdge) & 1) << 6) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.TriggerMode2.IsFast) & 1) << 5) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.TriggerMode2.IsIrretrigger) & 1) << 4) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.TriggerMode2.IsHold) & 1) << 3) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.TriggerMode2.IsEdge) & 1) << 2) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.TriggerMode2.IsFast) & 1) << 1) |
                                       (Convert.ToInt16(optionInfo.Oky1OptionInfo.TriggerMode2.IsIrretrigger) & 1)));

            // Byte 6 finishes Io3 and holds all of Io4's second trigger mode, with two power-on
            // flags in bits 6-7.
            data.Add((byte)(((Convert.ToInt16(optionInfo.EnPowerOnRepeat) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.EnPowerOnOkySentence1) & 1) << 6) |
                                       ((Convert.ToInt16(optionInfo.Io4.TriggerMode2.IsFast) & 1) << 5) |
                                       ((Convert.ToInt16(optionInfo.Io4.TriggerMode2.IsIrretrigger) & 1) << 4) |
                                       ((Convert.ToInt16(optionInfo.Io4.TriggerMode2.IsHold) & 1) << 3) |
                                       ((Convert.ToInt16(optionInfo.Io4.TriggerMode2.IsEdge) & 1) << 2) |
                                       ((Convert.ToInt16(optionInfo.Io3.TriggerMode2.IsFast) & 1) << 1) |
                                       (Convert.ToInt16(optionInfo.Io3.TriggerMode2.IsIrretrigger) & 1)));

            // Byte 7: power-on, pause, toggle and the hold flag shown as IsHoldSqClk, one bit
            // each.
            data.Add((byte)(((Convert.ToInt16(optionInfo.IsHoldSqClk) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.EnToggle) & 1) << 6) |
                                       ((Convert.ToInt16(optionInfo.EnPowerOnLoop) & 1) << 5) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.DisPause) & 1) << 4) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.DisPause) & 1) << 3) |
                                       ((Convert.ToInt16(optionInfo.EnPowerOnPlay) & 1) << 2) |
                                       ((Convert.ToInt16(optionInfo.EnOky1StopFun) & 1) << 1) |
                                       ((Convert.ToInt16(optionInfo.EnPowerOnForOky1) & 1))));

            // Byte 8: the two current-control disables for the keys plus the global DisCc in bits
            // 5-7, with loop, repeat and toggle enables below them.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Oky2OptionInfo.DisCc) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.DisCc) & 1) << 6) |
                                       ((Convert.ToInt16(optionInfo.DisCc) & 1) << 5) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.EnEdgeLoop) & 1) << 4) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.EnRepeatPlayStop) & 1) << 3) |
                                       ((Convert.ToInt16(optionInfo.Oky2OptionInfo.EnToggle) & 1) << 2) |
                                       ((Convert.ToInt16(optionInfo.Oky1OptionInfo.EnEdgeLoop) & 1) << 1) |
                                       (Convert.ToInt16(optionInfo.Oky1OptionInfo.EnRepeatPlayStop) & 1)));

            // Byte 9: one current-control disable bit per pin, Io3 in bit 0 through Io10 in bit 7;
            // byte 10 carries Io11..Io15 on in bits 0-4.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io10.DisCc) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Io9.DisCc) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Io8.DisCc) & 1) << 5) |
                                        ((Convert.ToInt16(optionInfo.Io7.DisCc) & 1) << 4) |
                                        ((Convert.ToInt16(optionInfo.Io6.DisCc) & 1) << 3) |
                                        ((Convert.ToInt16(optionInfo.Io5.DisCc) & 1) << 2) |
                                        ((Convert.ToInt16(optionInfo.Io4.DisCc) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Io3.DisCc) & 1)));

            data.Add((byte)(((Convert.ToInt16(optionInfo.Oky1OptionInfo.EnRandom) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.EnPopLevelSequential) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.DisLongStop) & 1) << 5) |
                                        ((Convert.ToInt16(optionInfo.Io15.DisCc) & 1) << 4) |
                                        ((Convert.ToInt16(optionInfo.Io14.DisCc) & 1) << 3) |
                                        ((Convert.ToInt16(optionInfo.Io13.DisCc) & 1) << 2) |
                                        ((Convert.ToInt16(optionInfo.Io12.DisCc) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Io11.DisCc) & 1)));

            // Byte 11: Oky1 flags in bits 0-2, EnIo1Ps2 in bit 3 and Oky2 flags in bits 4-7.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsSqOff) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Oky2OptionInfo.Reset) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Oky2OptionInfo.EnLevelSequential) & 1) << 5) |
                                        ((Convert.ToInt16(optionInfo.Oky2OptionInfo.EnRandom) & 1) << 4) |
                                        ((Convert.ToInt16(optionInfo.EnIo1Ps2) & 1) << 3) |
                                        ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsSqOff) & 1) << 2) |
                                        ((Convert.ToInt16(optionInfo.Oky1OptionInfo.Reset) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Oky1OptionInfo.EnLevelSequential) & 1)));

            // Byte 12: bit 7 is always 1, with the two reset flags in bits 6-5 and the Oky1 page-0
            // count minus one in bits 4-0. Since & binds tighter than |, the mask applies only to
            // the count. Example: a count of 8 gives 7, and with both flags off the byte is 0x87.
            // A count of 0 gives -1, which the mask turns into 31.
            data.Add((byte)((0x80) |
                                        ((Convert.ToInt16(optionInfo.DisLowVoltageReset) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.IsStrongReset) & 1) << 5) |
                                        Convert.ToInt16(oky1Page0Count - 1) & 0x1f));
            // Byte 13. On NY1P047A bits 6-5 are always 11 (0x60); on other chips they hold the
            // two-bit LowVoltageReset. That same value selects byte 30 on NY1P047A.
            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                // When Io5 is in normal mode the Oky1 page-1 count field is written as 0x1f and
                // oky1Page1Count is ignored. Example: IsPlayPopSentence true gives 0x80 | 0x60 |
                // 0x1f = 0xFF.
                if (optionInfo.Io5.IsNormalMode)
                {
                    data.Add((byte)(((Convert.ToInt16(optionInfo.IsPlayPopSentence) & 1) << 7) |
                                       (Convert.ToByte(0x3) << 5) |
                                        0x1f));
                }
                else
                {
                    data.Add((byte)(((Convert.ToInt16(optionInfo.IsPlayPopSentence) & 1) << 7) |
                                        (Convert.ToByte(0x3) << 5) |
                                        (Convert.ToInt16(oky1Page1Count - 1) & 0x1f)));
                }

            }
            else
            {
                // Example: IsPlayPopSentence false, LowVoltageReset 2 and oky1Page1Count 4 outside
                // normal mode give (2 << 5) | 3 = 0x43.
                if (optionInfo.Io5.IsNormalMode)
                {
                    data.Add((byte)(((Convert.ToInt16(optionInfo.IsPlayPopSentence) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.LowVoltageReset) & 3) << 5) |
                                        0x1f));
                }
                else
                {
                    data.Add((byte)(((Convert.ToInt16(optionInfo.IsPlayPopSentence) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.LowVoltageReset) & 3) << 5) |
                                        (Convert.ToInt16(oky1Page1Count - 1) & 0x1f)));
                }

            }

            // Byte 14: output-disable flags for Io3, Oky2 and Oky1 in bits 7-5, with the Oky2
            // page-0 count minus one in bits 4-0.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io3.DisOutput) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Oky2OptionInfo.DisOutput) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Oky1OptionInfo.DisOutput) & 1) << 5) |
                                        Convert.ToInt16(oky2Page0Count - 1) & 0x1f));

            // Byte 15: the Oky2 page-1 count follows the same normal-mode rule as byte 13, being
            // 0x1f when Io5.IsNormalMode is set.
            if (optionInfo.Io5.IsNormalMode)
            {
                data.Add((byte)(((Convert.ToInt16(optionInfo.Io6.DisOutput) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Io5.DisOutput) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Io4.DisOutput) & 1) << 5) |
                                        0x1f));
            }
            else
            {
                data.Add((byte)(((Convert.ToInt16(optionInfo.Io6.DisOutput) & 1) << 7) |
                                      ((Convert.ToInt16(optionInfo.Io5.DisOutput) & 1) << 6) |
                                      ((Convert.ToInt16(optionInfo.Io4.DisOutput) & 1) << 5) |
                                      Convert.ToInt16(oky2Page1Count - 1) & 0x1f));
            }

            // Byte 16 holds the output disables for Io7..Io14; Io15's bit is bit 0 of byte 17,
            // below the drive flags of Oky1 through Io7.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io14.DisOutput) & 1) << 7) |
                                       ((Convert.ToInt16(optionInfo.Io13.DisOutput) & 1) << 6) |
                                       ((Convert.ToInt16(optionInfo.Io12.DisOutput) & 1) << 5) |
                                       ((Convert.ToInt16(optionInfo.Io11.DisOutput) & 1) << 4) |
                                       ((Convert.ToInt16(optionInfo.Io10.DisOutput) & 1) << 3) |
                                       ((Convert.ToInt16(optionInfo.Io9.DisOutput) & 1) << 2) |
                                       ((Convert.ToInt16(optionInfo.Io8.DisOutput) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Io7.DisOutput) & 1)));

            data.Add((byte)(((Convert.ToInt16(optionInfo.Io7.IsDrive) & 1) << 7) |
                                        ((Convert.ToInt16(optionInfo.Io6.IsDrive) & 1) << 6) |
                                        ((Convert.ToInt16(optionInfo.Io5.IsDrive) & 1) << 5) |
                                        ((Convert.ToInt16(optionInfo.Io4.IsDrive) & 1) << 4) |
                                        ((Convert.ToInt16(optionInfo.Io3.IsDrive) & 1) << 3) |
                                        ((Convert.ToInt16(optionInfo.Oky2OptionInfo.IsDrive) & 1) << 2) |
                                        ((Convert.ToInt16(optionInfo.Oky1OptionInfo.IsDrive) & 1) << 1) |
                                        (Convert.ToInt16(optionInfo.Io15.DisOutput) & 1)));
            // Byte 18 holds the drive flags for Io8..Io15, so every pin's drive bit is spread over
            // bytes 17 and 18.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io15.IsDrive) & 1) << 7) |
                                      ((Convert.ToInt16(optionInfo.Io14.IsDrive) & 1) << 6) |
                                      ((Convert.ToInt16(optionInfo.Io13.IsDrive) & 1) << 5) |
                                      ((Convert.ToInt16(optionInfo.Io12.IsDrive) & 1) << 4) |
                                      ((Convert.ToInt16(optionInfo.Io11.IsDrive) & 1) << 3) |
                                      ((Convert.ToInt16(optionInfo.Io10.IsDrive) & 1) << 2) |
                                      ((Convert.ToInt16(optionInfo.Io9.IsDrive) & 1) << 1) |
                                      (Convert.ToInt16(optionInfo.Io8.IsDrive) & 1)));
            // Byte 19 is fixed at 0xff.
            data.Add(0xff);
            // Byte 20: the upper seven bits are forced to 1, and only bit 0 comes from
            // DisHalfFrequence, giving 0xFE or 0xFF for a flag of 0 or 1.
            data.Add((byte)(Convert.ToInt16(optionInfo.DisHalfFrequence) | 0xfe));
            // Bytes 21-24 hold two-bit PercentCc fields, four per byte, from Oky1 in the lowest
            // bits up to Io15. Example: Oky1 = 2, Oky2 = 1 and the rest 0 gives 0x02 | 0x04 =
            // 0x06.
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io4.PercentCc) & 3) << 6) |
                                      ((Convert.ToInt16(optionInfo.Io3.PercentCc) & 3) << 4) |
                                      ((Convert.ToInt16(optionInfo.Oky2OptionInfo.PercentCc) & 3) << 2) |
                                      (Convert.ToInt16(optionInfo.Oky1OptionInfo.PercentCc) & 3)));
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io8.PercentCc) & 3) << 6) |
                                      ((Convert.ToInt16(optionInfo.Io7.PercentCc) & 3) << 4) |
                                      ((Convert.ToInt16(optionInfo.Io6.PercentCc) & 3) << 2) |
                                       (Convert.ToInt16(optionInfo.Io5.PercentCc) & 3)));
            data.Add((byte)(((Convert.ToInt16(optionInfo.Io12.PercentCc) & 3) << 6) |
                                  ((Convert.ToInt16(optionInfo.Io11.PercentCc) & 3) << 4) |
                                  ((Convert.ToInt16(optionInfo.Io10.PercentCc) & 3) << 2) |
                                   (Convert.ToInt16(optionInfo.Io9.PercentCc) & 3)));
            // Byte 24 has only three fields (Io13..Io15), so its top two bits are fixed at 1 by
            // 0xc0.
            data.Add((byte)(0xc0 |
                                        ((Convert.ToInt16(optionInfo.Io15.PercentCc) & 3) << 4) |
                                        ((Convert.ToInt16(optionInfo.Io14.PercentCc) & 3) << 2) |
                                        (Convert.ToInt16(optionInfo.Io13.PercentCc) & 3)));
            // Bytes 25 and 26 are fixed at 0xff.
            data.Add(0xff);
            data.Add(0xff);
            // NY1P047A always writes BJT enabled and register disabled; other chips take both
            // flags from the options.
            bool enBjt = true;
            bool enRegister = optionInfo.EnRegister;
            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name != Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                enBjt = optionInfo.EnBjt;
            }

            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                enRegister = false;
            }

           
            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                // On NY1P047A the trim is stored inverted as 15 minus the setting and is not
                // masked, so only settings 0..15 keep it within bits 4-1. Example: CurrentTrim 3
                // gives 12, which shifts to 0x18.
                var currentTrim = 15 - optionInfo.CurrentTrim;
                data.Add((byte)(((Convert.ToInt16(optionInfo.EnPopTogglePause) & 1) << 7) |
                                         ((Convert.ToInt16(enBjt) & 1) << 6) |
                                         ((Convert.ToInt16(enRegister) & 1) << 5) |
                                         (Convert.ToInt16(currentTrim) << 1) |
                                         (Convert.ToInt16(optionInfo.PolPlusLoopOnOff) & 1)));
            }
            else
            {
                // Byte 27 on other chips: the trim goes into bits 4-1 as is, masked to four bits,
                // between the enable flags in bits 7-5 and PolPlusLoopOnOff in bit 0.
                data.Add((byte)(((Convert.ToInt16(optionInfo.EnPopTogglePause) & 1) << 7) |
                                         ((Convert.ToInt16(enBjt) & 1) << 6) |
                                         ((Convert.ToInt16(enRegister) & 1) << 5) |
                                         ((Convert.ToInt16(optionInfo.CurrentTrim) & 15) << 1) |
                                         (Convert.ToInt16(optionInfo.PolPlusLoopOnOff) & 1)));
            }

            // Byte 28: the listed chips store a constant-current setting here; any other chip gets
            // 0xfe.
            if ((Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1A003A)
              || (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1A103A)
              || (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1A003B)
              || (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1A103B)
              || (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1C007A)
              || (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A))
            {
                if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1C007A)
                {
                    // NY1C007A builds byte 28 as the text of a binary number, laid out as 0, the
                    // Io5 second pull-low bit, two trim bits, then "100" followed by the index.
                    string reservedData = System.Convert.ToInt32(optionInfo.Io5.IsPullLow2) + "";

                    // Writes 3 minus VoutTrimIndex in two binary digits, so indexes 0..3 map to
                    // 11, 10, 01 and 00.
                    string bitMode = System.Convert.ToString(3 - optionInfo.VoutTrimIndex, 2).PadLeft(2, '0');
                    // Appends the index's text after "100"; the result is four binary digits only
                    // when the index prints as a single 0 or 1.
                    string converterIndex = "100" + (optionInfo.ConstantCurrentIndex);
                    // Parses the eight-digit string in base 2. Example: IsPullLow2 true,
                    // VoutTrimIndex 1 and ConstantCurrentIndex 1 give "01101001", which is 0x69. A
                    // digit other than 0 or 1 makes Convert.ToInt32 throw.
                    int add = Convert.ToInt32("0" + reservedData + bitMode + converterIndex, 2);
                    data.Add(Convert.ToByte(add));
                }
                else
                {
                    // The other listed chips store the index value directly as the whole byte.
                    data.Add((byte)Convert.ToInt16(optionInfo.ConstantCurrentIndex));
                }

            }
            else
            {
                data.Add(0xfe);
            }

            // Byte 29 is 0xff on every chip.
            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                data.Add(0xff);
            }
            else
            {
                data.Add(0xff);
            }

            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                // Byte 30 on NY1P047A is chosen from a fixed table keyed by LowVoltageReset, the
                // same value whose bits byte 13 uses on other chips. A value outside 0..3 adds no
                // byte here, which moves every later byte one position earlier before padding.
                switch (optionInfo.LowVoltageReset)
                {
                    case 0:
                        data.Add((byte)0x33);
                        break;
                    case 1:
                        data.Add((byte)0xff);
                        break;
                    case 2:
                        data.Add((byte)0x13);
                        break;
                    case 3:
                        data.Add((byte)0x07);
                        break;
                }
            }
            else
            {
                // Other chips write byte 30 as 0xff.
                data.Add(0xff);
            }

            // Bytes 31-46 are filler at 0xff.
            for (int i = 0; i < 16; i++)
            {
                data.Add(0xff);
            }

            // NY1P047A gets one more 0xff at byte 47, so its content is one byte longer before
            // padding.
            if (Quaneno.NorriTec.Core.ChipSpecification.ChipInfo.Name == Quaneno.NorriTec.Core.IcSeries.NY1P047A)
            {
                data.Add(0xff);
            }

            // The count is taken before the loop because data.Count grows while padding is added.
            int length = data.Count;

            // Pads with 0xff up to 256 bytes. Example: 47 bytes of content get 209 padding bytes,
            // and 48 bytes on NY1P047A get 208.
            for (int i = 0; i < optionDataLength - length; i++)
            {
                data.Add(0xff);
            }

            // Every path reaches this line, so the method returns true.
            return true;
        }
    }
}
