/*
 * Turns action levels and lengths into a byte stream made of two-byte pairs: a value byte followed
 * by a tag byte, which is 0x00, 0x01, 0x02 or 0x03 in this code. Initialize must run first,
 * because it sets the static time base, period flag, settings and shift offsets that every encoder
 * reads, and it clears the counters. The level encoders (DutyOn, DutyOff, VdxDutyCycle) convert
 * one length into tick-count pairs, or into a period form for long full-level spans. The DutySlice
 * variants pack pin states into port-state frames and interleave them with segments from those
 * encoders, and they add mark pairs where marks fall. End writes the closing flag pair and, in one
 * overload, version and file-type bytes; the counters keep growing until the next Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Action.Core;

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// All state is static, so one time base, one set of offsets and one set of counters is shared
    /// by every caller. timeBase divides every length, so it must be set to a nonzero value before
    /// any encoder runs.
    /// </summary>
    static class NY4BinaryCode
    {
        /// <summary>
        /// Divisor that turns a length into ticks: each length is multiplied by 1000 and divided by
        /// this value. It is also the key into minimumPeriodLengthes.
        /// </summary>
        private static int timeBase;
        /// <summary>
        /// Largest tick count one pair carries; a longer span is split into 0xFF pairs plus one
        /// remainder pair.
        /// </summary>
        private static readonly int maximumGap = 255;
        /// <summary>
        /// Added to the remainder pair on the plain path of DutyOn and VdxDutyCycle, with the
        /// result clamped to at least 1; only the integer overload of Initialize sets it.
        /// </summary>
        private static int shiftDutyOnOffset = 0;
        /// <summary>
        /// Added to the remainder pair on the plain path of DutyOff and the DutySlice method; only
        /// the integer overload of Initialize sets it.
        /// </summary>
        private static int shiftDutyOffOffset = 0;
        /// <summary>
        /// Counters of emitted pairs by kind. Encoders increment them and ResetDebugInformation
        /// zeroes them, so they cover everything written since the last Initialize.
        /// </summary>
        private static int dutyOnCount = 0;
        private static int dutyOffCount = 0;
        /// <summary>
        /// Maps a timeBase to the length above which the period form is used. Each value is a
        /// quarter of its key, and every encoder falls back to 64 when timeBase is not a key or the
        /// table is null.
        /// </summary>
        private static Dictionary<int, int> minimumPeriodLengthes;
        private static int actionMarkCount = 0;
        private static int periodCount = 0;
        private static int specialCount = 0;
        private static int outputTimeCount = 0;
        private static int portStateCount = 0;
        public static int DutyOnCount { get { return dutyOnCount; } }
        public static int DutyOffCount { get { return dutyOffCount; } }
        public static int ActionMarkCount { get { return actionMarkCount; } }
        public static int SpecialCount { get { return specialCount; } set { specialCount = value; } }
        public static int PeriodCount { get { return periodCount; } }
        public static int PortStateCount { get { return portStateCount; } }
        /// <summary>
        /// Written as a single byte by End(bool, int), so it must stay in 0..255 or Convert.ToByte
        /// throws an OverflowException.
        /// </summary>
        private static int version = 4;
        public static int Version { get { return version; } set { version=value;} }
        /// <summary>
        /// When true, spans at full level (or zero level for DutyOff) that are longer than the
        /// threshold are written in period form instead of plain tick pairs.
        /// </summary>
        private static bool period = false;
        public static bool Period { get { return period; } set { period = value; } }
        /// <summary>
        /// Read only by End(bool, int), which picks the trailing file-type byte from settings.Type;
        /// when it is null, 0 is written.
        /// </summary>
        private static ConvertSettings settings = null;
        public static ConvertSettings Settings { get { return settings; } set { settings = value; } }

        /// <summary>
        /// Zeroes every counter; both Initialize overloads call it so that counts start fresh for
        /// each conversion.
        /// </summary>
        private static void ResetDebugInformation()
        {
            dutyOnCount = 0;
            dutyOffCount = 0;
            actionMarkCount = 0;
            periodCount = 0;
            specialCount = 0;
            outputTimeCount = 0;
            portStateCount = 0;
        }

        /// <summary>
        /// Sets the time base and both shift offsets directly; the period flag and settings keep
        /// whatever values they already had.
        /// </summary>
        public static void Initialize(int timeBase2, int shiftDutyOnOffset2, int shiftDutyOffOffset2)
        {
            NY4BinaryCode.timeBase = timeBase2;
            NY4BinaryCode.shiftDutyOnOffset = shiftDutyOnOffset2;
            NY4BinaryCode.shiftDutyOffOffset = shiftDutyOffOffset2;
            // A new table is built on each call, because Dictionary.Add throws on a duplicate key
            // and would fail if the existing table were refilled.
            NY4BinaryCode.minimumPeriodLengthes = new Dictionary<int, int>();
            NY4BinaryCode.minimumPeriodLengthes.Add(256, 64);
            NY4BinaryCode.minimumPeriodLengthes.Add(512, 128);
            NY4BinaryCode.minimumPeriodLengthes.Add(1024, 256);
            NY4BinaryCode.minimumPeriodLengthes.Add(2048, 512);
            NY4BinaryCode.minimumPeriodLengthes.Add(4096, 1024);
            ResetDebugInformation();
        }

        /// <summary>
        /// Takes the time base from the settings, multiplies it by 1000 and truncates it to int, so
        /// any fractional remainder is dropped. It also copies the period flag, but it leaves both
        /// shift offsets at their previous values, which are zero unless the other overload set
        /// them.
        /// </summary>
        public static void Initialize(ConvertSettings Settings)
        {
            NY4BinaryCode.settings = Settings;
            timeBase = (int)(settings.TimeBase * 1000);
            period = settings.Period;
            NY4BinaryCode.minimumPeriodLengthes = new Dictionary<int, int>();
            NY4BinaryCode.minimumPeriodLengthes.Add(256, 64);
            NY4BinaryCode.minimumPeriodLengthes.Add(512, 128);
            NY4BinaryCode.minimumPeriodLengthes.Add(1024, 256);
            NY4BinaryCode.minimumPeriodLengthes.Add(2048, 512);
            NY4BinaryCode.minimumPeriodLengthes.Add(4096, 1024);
            ResetDebugInformation();
        }

        /// <summary>
        /// Encodes an on-span. Level only decides whether the period form is used (exactly 100 with
        /// period set and a length above the threshold). The first pair and every plain pair carry
        /// tag 0x01, and period pairs carry tag 0x03.
        /// </summary>
        public static Data DutyOn(double level, double length)
        {
            Data data = new Data();

            int minimumPeriodLength = 64;
            if (minimumPeriodLengthes != null && minimumPeriodLengthes.ContainsKey(timeBase))
                minimumPeriodLength = minimumPeriodLengthes[timeBase];

            // The threshold is compared with the raw length, before scaling by 1000 and timeBase.
            if (period && level == 100 && length > minimumPeriodLength)
            {
                // Counts whole blocks of timeBase*256 in the scaled length and truncates the
                // count. Trace with timeBase 256 and length 100: 100000 / 65536 = 1.52, which
                // truncates to 1 block.
                double periodLength = length * 1000 / (timeBase * 256);

                periodLength = (int)periodLength;

                // Part of the scaled length left over after the whole blocks; it is always less
                // than timeBase*256, so dividing it by timeBase gives less than 256. Trace: 100000
                // - 65536 = 34464.
                double firstDutyOnLength = length * 1000 - periodLength * (timeBase * 256);

                int firstTimeCount = 0;
                // Rounds the leftover up to whole ticks. Trace: 34464 / 256 = 134 with remainder
                // 160, so the count is 135. Rounding up can reach 256, which is why only this
                // branch clamps to 255.
                if (firstDutyOnLength % timeBase == 0)
                {
                    firstTimeCount = (int)(firstDutyOnLength / timeBase);
                }
                else
                {
                    firstTimeCount = (int)(firstDutyOnLength / timeBase) + 1;
                    if (firstTimeCount > 255)
                        firstTimeCount = 255;
                }
                // Convert.ToByte would throw for values above 255, and the clamp above prevents
                // that. A leftover of exactly zero still writes a [0, 0x01] pair.
                data.Add(Convert.ToByte(firstTimeCount));
                data.Add((byte)0x01);
                dutyOnCount++;

                // Trace with periodLength 32: 32 / 15 = 2 full groups written as 0x2F pairs, and
                // 32 % 15 = 2 left over.
                int periodTimeCount = (int)(periodLength / 15);
                int periodTimeCountExtra = (int)(periodLength % 15);
                if (periodTimeCount > 0)
                {
                    for (int i = 0; i < periodTimeCount; i++)
                    {
                        data.Add((byte)0x2F);
                        data.Add((byte)0x03);

                        specialCount++;
                        periodCount++;
                    }
                }
                // The leftover 1..14 is padded to four binary digits and placed under the prefix
                // 0010. Trace: 2 gives "00100010" = 0x22, and 14 gives 0x2E.
                if (periodTimeCountExtra > 0)
                {
                    string P = "0010";
                    string extra = Convert.ToString(periodTimeCountExtra, 2);
                    if (extra.Length < 4)
                    {
                        while (extra.Length < 4)
                        {
                            extra = "0" + extra;
                        }
                    }

                    string s = P + extra;
                    int dec = Convert.ToInt32(s, 2);
                    data.Add(Convert.ToByte(dec));
                    data.Add((byte)0x03);
                }

                // Counted once per call whether or not any remainder pair was written, including
                // when periodLength truncated to zero and no period pair was written at all.
                specialCount++;
                periodCount++;
            }
            else
            {
                // Converts the length to ticks and rounds up. Trace with timeBase 1000 and length
                // 600: 600 ticks.
                length = length * 1000 / timeBase;
                length = (float)Math.Ceiling(double.Parse(length.ToString()));

                // The count is taken before the zero fixup, so a zero length gives count 0 and a
                // single [1, 0x01] pair.
                int count = (int)(length / maximumGap);
                if (length == 0)
                    length = 1;
                // A tick count that is an exact multiple of 255 writes only 0xFF pairs. Trace: 600
                // ticks leave 600 - 510 = 90, so the method writes [90, 0x01] followed by two
                // [0xFF, 0x01] pairs.
                if (length % maximumGap != 0)
                {
                    // The clamp stops a negative shift from producing zero or a negative value,
                    // which the byte cast would wrap around.
                    int firstOffset = (int)(length - maximumGap * count) + shiftDutyOnOffset;
                    if (firstOffset < 1)
                        firstOffset = 1;
                    data.Add((byte)firstOffset);
                    data.Add((byte)0x01);
                    dutyOnCount++;
                }

                // The full 255-tick pairs always follow the remainder pair.
                for (int i = 0; i < count; i++)
                {
                    data.Add((byte)0xFF);
                    data.Add((byte)0x01);
                    dutyOnCount++;
                }
            }

            return data;
        }

        /// <summary>
        /// Mirror of DutyOn for off-spans. Pairs carry tag 0x00, the period form needs level
        /// exactly 0, and the plain path uses shiftDutyOffOffset.
        /// </summary>
        public static Data DutyOff(double level, double length)
        {
            dutyOffCount++;

            Data data = new Data();

            int minimumPeriodLength = 64;
            if (minimumPeriodLengthes != null && minimumPeriodLengthes.ContainsKey(timeBase))
                minimumPeriodLength = minimumPeriodLengthes[timeBase];

            if (period && level == 0 && length > minimumPeriodLength)
            {
                // Same block and leftover arithmetic as DutyOn; for example, timeBase 512 and
                // length 200 give 200000 / 131072 = 1 block.
                double periodLength = length * 1000 / (timeBase * 256);

                periodLength = (int)periodLength;

                double firstDutyOnLength = length * 1000 - periodLength * (timeBase * 256);

                int firstTimeCount = 0;
                if (firstDutyOnLength % timeBase == 0)
                {
                    firstTimeCount = (int)(firstDutyOnLength / timeBase);
                }
                else
                {
                    firstTimeCount = (int)(firstDutyOnLength / timeBase) + 1;
                    if (firstTimeCount > 255)
                        firstTimeCount = 255;
                }
                data.Add(Convert.ToByte(firstTimeCount));
                data.Add((byte)0x00);
                dutyOffCount++;

                // This path groups periods by 15 as well, matching the low nibble of 0x2F.
                int periodTimeCount = (int)(periodLength / 15);
                int periodTimeCountExtra = (int)(periodLength % 15);
                if (periodTimeCount > 0)
                {
                    for (int i = 0; i < periodTimeCount; i++)
                    {
                        data.Add((byte)0x2F);
                        data.Add((byte)0x03);

                        specialCount++;
                        periodCount++;
                    }
                }
                if (periodTimeCountExtra > 0)
                {
                    string P = "0010";
                    string extra = Convert.ToString(periodTimeCountExtra, 2);
                    if (extra.Length < 4)
                    {
                        while (extra.Length < 4)
                        {
                            extra = "0" + extra;
                        }
                    }

                    string s = P + extra;
                    int dec = Convert.ToInt32(s, 2);
                    data.Add(Convert.ToByte(dec));
                    data.Add((byte)0x03);
                }

                specialCount++;
                periodCount++;
            }
            else
            {
                // Plain path: ticks are rounded up, remainder pair first, then 0xFF pairs, all
                // tagged 0x00.
                length = length * 1000 / timeBase;
                length = (float)Math.Ceiling(double.Parse(length.ToString()));

                int count = (int)(length / maximumGap);
                if (length == 0)
                    length = 1;
                if (length % maximumGap != 0)
                {
                    int firstOffset = (int)(length - maximumGap * count) + shiftDutyOffOffset;
                    if (firstOffset < 1)
                        firstOffset = 1;
                    data.Add((byte)firstOffset);
                    data.Add((byte)0x00);
                    dutyOffCount++;
                }

                for (int i = 0; i < count; i++)
                {
                    data.Add((byte)0xFF);
                    data.Add((byte)0x00);
                    dutyOffCount++;
                }
            }

            return data;
        }

        /// <summary>
        /// Writes the single pair [0x10, 0x03] and counts it as a special pair.
        /// </summary>
        public static Data Extension()
        {
            specialCount++;

            Data data = new Data();

            data.Add((byte)0x10);
            data.Add((byte)0x03);

            return data;
        }

        /// <summary>
        /// Three-way comparison that uses exact double equality, so levels such as 33.3 and
        /// 33.30000001 are reported as different.
        /// </summary>
        private static int CompareLevel(double level1, double level2)
        {
            if (level1 == level2)
                return 0;
            else if (level1 < level2)
                return -1;
            else
                return 1;
        }

        /// <summary>
        /// Encodes one slice of several channels. Each port-state frame is followed by the span
        /// during which that frame holds. Channels switch off in ascending level order, so a
        /// channel at level p stays on for p percent of length. All pairs are tagged 0x00, and
        /// dutyOnCount counts them.
        /// </summary>
        public static Data DutySlice(PortsState portsState, double time, double length, Dictionary<string, double> changedLevels)
        {
            // Invalid input returns null rather than an empty Data, so callers must check for null
            // before appending the result.
            Data data = null;
            
            if (portsState == null || portsState.Ports.Count == 0)
                return data;
            if (length <= 0)
                return data;
            if (changedLevels == null || changedLevels.Count == 0)
                return data;

            int minimumPeriodLength = 64;
            if (minimumPeriodLengthes != null && minimumPeriodLengthes.ContainsKey(timeBase))
                minimumPeriodLength = minimumPeriodLengthes[timeBase];

            // Keeps only channels with a positive level; which of the two branches below runs
            // depends on whether any are left.
            Dictionary<string, double> _changedLevels = new Dictionary<string, double>();
            foreach (var changedLevel in changedLevels)
            {
                if (changedLevel.Value > 0)
                    _changedLevels.Add(changedLevel.Key, changedLevel.Value);
            }

            data = new Data();

            // No channel is positive: one all-off frame is written, followed by the whole length
            // as a single span.
            if (_changedLevels.Count == 0)
            {
                Data portStateData = new Data();
                int portStateCount = 0;

                // Bit value per label: 1 for a positive level, otherwise 0. A label is only added
                // once, so later duplicates are ignored.
                Dictionary<string, int> portStates = new Dictionary<string, int>();
                foreach (var changedLevel in changedLevels)
                {
                    int val = 0;
                    if (changedLevel.Value > 0)
                        val = 1;
                    if (!portStates.ContainsKey(changedLevel.Key))
                        portStates.Add(changedLevel.Key, val);
                }

                // One bit per pin, walking ports and their pins in list order. A pin takes its
                // label's bit, or 1 only when changedLevels holds exactly 100 for it, otherwise 0.
                List<int> stateItems = new List<int>();
                foreach (Port port in portsState.Ports)
                {
                    foreach (Pin pin in port.Pins)
                    {
                        if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                            stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                        else
                        {
                            if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                            {
                                double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                if (dbLevel == 100)
                                    stateItems.Add(1);
                                else
                                    stateItems.Add(0);
                            }
                            else
                                stateItems.Add(0);
                        }
                    }
                }
                // Pads with zero bits to a multiple of 8. Trace: 10 pins get 6 padding bits, which
                // makes 2 bytes.
                if (stateItems.Count % 8 != 0)
                {
                    int AN = 8 - stateItems.Count % 8;
                    for (int i = 0; i < AN; i++)
                    {
                        stateItems.Add(0);
                    }
                }

                // Each character is prepended, so the first pin of a group of eight becomes the
                // lowest bit. Trace: bits 1,1,0,0,0,0,0,0 give "00000011" = 0x03.
                for (int i = 0; i < stateItems.Count; i += 8)
                {
                    string eightBits1 = "";
                    for (int j = 0; j < 8; j++)
                    {
                        int stateItem1 = stateItems[i + j];
                        eightBits1 = stateItem1 + eightBits1;
                    }
                    byte d1 = Convert.ToByte(eightBits1, 2);

                    // Every frame byte is written as a [byte, 0x01] pair, one pair per eight pins.
                    portStateData.Add(d1);
                    portStateData.Add((byte)0x01);

                    portStateCount++;
                }

                double L = 1;
                double L1 = length * L;

                data.AddRange(portStateData);
                // Adds the number of frame bytes, not the number of frames, to the static counter.
                NY4BinaryCode.portStateCount += portStateCount;

                // In this all-off branch the period form depends only on the length, not on any
                // level.
                if (period && L1 > minimumPeriodLength)
                {
                    double periodLength = L1 * 1000 / (timeBase * 256);

                    periodLength = (int)periodLength;

                    double firstDutyOnLength = L1 * 1000 - periodLength * (timeBase * 256);

                    int firstTimeCount = 0;
                    if (firstDutyOnLength % timeBase == 0)
                    {
                        firstTimeCount = (int)(firstDutyOnLength / timeBase);
                    }
                    else
                    {
                        firstTimeCount = (int)(firstDutyOnLength / timeBase) + 1;
                        if (firstTimeCount > 255)
                            firstTimeCount = 255;
                    }
                    data.Add(Convert.ToByte(firstTimeCount));
                    data.Add((byte)0x00);
                    dutyOnCount++;

                    int periodTimeCount = (int)(periodLength / 15);
                    int periodTimeCountExtra = (int)(periodLength % 15);
                    if (periodTimeCount > 0)
                    {
                        for (int i = 0; i < periodTimeCount; i++)
                        {
                            data.Add((byte)0x2F);
                            data.Add((byte)0x03);

                            specialCount++;
                            periodCount++;
                        }
                    }
                    if (periodTimeCountExtra > 0)
                    {
                        string P = "0010";
                        string extra = Convert.ToString(periodTimeCountExtra, 2);
                        if (extra.Length < 4)
                        {
                            while (extra.Length < 4)
                            {
                                extra = "0" + extra;
                            }
                        }

                        string s = P + extra;
                        int dec = Convert.ToInt32(s, 2);
                        data.Add(Convert.ToByte(dec));
                        data.Add((byte)0x03);
                    }

                    specialCount++;
                    periodCount++;
                }
                else
                {
                    L1 = L1 * 1000 / timeBase;
                    L1 = (float)Math.Ceiling(double.Parse(L1.ToString()));

                    int count = (int)(L1 / maximumGap);
                    if (L1 == 0)
                        L1 = 1;
                    if (L1 % maximumGap != 0)
                    {
                        int firstOffset = (int)(L1 - maximumGap * count) + shiftDutyOffOffset;
                        if (firstOffset < 1)
                            firstOffset = 1;
                        data.Add((byte)firstOffset);
                        data.Add((byte)0x00);
                        dutyOnCount++;
                    }

                    for (int i = 0; i < count; i++)
                    {
                        data.Add((byte)0xFF);
                        data.Add((byte)0x00);
                        dutyOnCount++;
                    }
                }
            }
            else
            {
                // Sorts ascending so that the lowest level ends first; List.Sort is not stable, so
                // channels with equal levels may come out in either order.
                var listChanges = new List<KeyValuePair<string, double>>(_changedLevels);
                listChanges.Sort((firstPair, nextPair) =>
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });

                Data portStateData = new Data();
                int portStateCount = 0;

                // The first frame has every positive channel on.
                Dictionary<string, int> portStates = new Dictionary<string, int>();
                foreach (var changedLevel in changedLevels)
                {
                    int val = 0;
                    if (changedLevel.Value > 0)
                        val = 1;
                    if (!portStates.ContainsKey(changedLevel.Key))
                        portStates.Add(changedLevel.Key, val);
                }

                List<int> stateItems = new List<int>();
                foreach (Port port in portsState.Ports)
                {
                    foreach (Pin pin in port.Pins)
                    {
                        if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                            stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                        else
                        {
                            if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                            {
                                double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                if (dbLevel == 100)
                                    stateItems.Add(1);
                                else 
                                    stateItems.Add(0);
                            }
                            else
                                stateItems.Add(0);
                        }
                    }
                }
                if (stateItems.Count % 8 != 0)
                {
                    int AN = 8 - stateItems.Count % 8;
                    for (int i = 0; i < AN; i++)
                    {
                        stateItems.Add(0);
                    }
                }

                for (int i = 0; i < stateItems.Count; i += 8)
                {
                    string eightBits1 = "";
                    for (int j = 0; j < 8; j++)
                    {
                        int stateItem1 = stateItems[i + j];
                        eightBits1 = stateItem1 + eightBits1;
                    }
                    byte d1 = Convert.ToByte(eightBits1, 2);

                    portStateData.Add(d1);
                    portStateData.Add((byte)0x01);

                    portStateCount++;
                }

                // The first span lasts until the lowest level ends. Trace with A=30, B=70 and
                // length 1000: 300 with both on.
                double L = listChanges[0].Value / 100;
                double L1 = length * L;

                data.AddRange(portStateData);
                NY4BinaryCode.portStateCount += portStateCount;

                // Because the list is sorted, the lowest level is 100 only when every positive
                // level is 100.
                if (period && listChanges[0].Value == 100 && L1 > minimumPeriodLength)
                {
                    double periodLength = L1 * 1000 / (timeBase * 256);

                    periodLength = (int)periodLength;

                    double firstDutyOnLength = L1 * 1000 - periodLength * (timeBase * 256);

                    int firstTimeCount = 0;
                    if (firstDutyOnLength % timeBase == 0)
                    {
                        firstTimeCount = (int)(firstDutyOnLength / timeBase);
                    }
                    else
                    {
                        firstTimeCount = (int)(firstDutyOnLength / timeBase) + 1;
                        if (firstTimeCount > 255)
                            firstTimeCount = 255;
                    }
                    data.Add(Convert.ToByte(firstTimeCount));
                    data.Add((byte)0x00);
                    dutyOnCount++;

                    int periodTimeCount = (int)(periodLength / 15);
                    int periodTimeCountExtra = (int)(periodLength % 15);
                    if (periodTimeCount > 0)
                    {
                        for (int i = 0; i < periodTimeCount; i++)
                        {
                            data.Add((byte)0x2F);
                            data.Add((byte)0x03);

                            specialCount++;
                            periodCount++;
                        }
                    }
                    if (periodTimeCountExtra > 0)
                    {
                        string P = "0010";
                        string extra = Convert.ToString(periodTimeCountExtra, 2);
                        if (extra.Length < 4)
                        {
                            while (extra.Length < 4)
                            {
                                extra = "0" + extra;
                            }
                        }

                        string s = P + extra;
                        int dec = Convert.ToInt32(s, 2);
                        data.Add(Convert.ToByte(dec));
                        data.Add((byte)0x03);
                    }

                    specialCount++;
                    periodCount++;
                }
                else
                {
                    L1 = L1 * 1000 / timeBase;
                    L1 = (float)Math.Ceiling(double.Parse(L1.ToString()));

                    int count = (int)(L1 / maximumGap);
                    if (L1 == 0)
                        L1 = 1;
                    if (L1 % maximumGap != 0)
                    {
                        int firstOffset = (int)(L1 - maximumGap * count) + shiftDutyOffOffset;
                        if (firstOffset < 1)
                            firstOffset = 1;
                        data.Add((byte)firstOffset);
                        data.Add((byte)0x00);
                        dutyOnCount++;
                    }
                    
                    for (int i = 0; i < count; i++)
                    {
                        data.Add((byte)0xFF);
                        data.Add((byte)0x00);
                        dutyOnCount++;
                    }
                }

                // Checks whether every positive level is identical; one pair that differs ends
                // both loops.
                bool exist = true;
                for (int i = 0; i < listChanges.Count; i++)
                {
                    KeyValuePair<string, double> firstPair = listChanges[i];
                    double firstLevel = firstPair.Value;
                    for (int j = 0; j < listChanges.Count; j++)
                    {
                        if (j != i)
                        {
                            KeyValuePair<string, double> nextPair = listChanges[j];
                            double nextLevel = nextPair.Value;
                            if (nextLevel != firstLevel)
                            {
                                exist = false;
                                break;
                            }
                        }
                    }
                    if (!exist)
                        break;
                }

                // When all levels are equal, only one entry is kept, so the loop below writes one
                // closing span instead of a zero-length span between equal levels. Trace with
                // A=50, B=50: a 500 span with both on, then the frame with both off followed by
                // (100 - 50)% of length = 500. Without this step the loop would also write a span
                // of length 0 between the two equal levels, and the plain path would still turn it
                // into a one-tick [1, 0x00] pair.
                if (exist)
                    listChanges.RemoveRange(1, listChanges.Count - 1);

                // Each step writes the frame that holds after the i-th lowest channel ends. Trace
                // with A=30, B=70: i=0 writes A off and B on for 400, then i=1 writes both off for
                // 300, for a total of 1000.
                for (int i = 0; i < listChanges.Count; i++)
                {
                    double currentLevel = listChanges[i].Value;
                    // A last channel at 100 leaves no time after it ends, so nothing more is
                    // written.
                    if (i == listChanges.Count - 1 && currentLevel == 100)
                        break;

                    Data portStateData2 = new Data();
                    int portStateCount2 = 0;

                    Dictionary<string, int> portStates2 = new Dictionary<string, int>();
                    for (int j = 0; j < listChanges.Count; j++)
                    {
                        string actionLabel = listChanges[j].Key;
                        double dbLevel = listChanges[j].Value;
                        int val = 0;
                        // Channels below i are already off, channels above i stay on while
                        // positive, and channel i itself stays on only at exactly 100.
                        if (actionLabel != listChanges[i].Key)
                        {
                            if (j < i)
                                val = 0;
                            else if (j > i)
                            {
                                if (dbLevel > 0)
                                    val = 1;
                                else
                                    val = 0;
                            }
                        }
                        else
                        {
                            if(dbLevel != 100)
                                val = 0;
                            else
                                val = 1;
                        }
                        if (!portStates2.ContainsKey(actionLabel))
                            portStates2.Add(actionLabel, val);
                        else
                            portStates2[actionLabel] = val;
                    }
                    
                    List<int> stateItems2 = new List<int>();
                    foreach(Port port in portsState.Ports)
                    {
                        foreach(Pin pin in port.Pins)
                        {
                            if(portStates2.ContainsKey(pin.CorrespondingActionLabel))
                                stateItems2.Add(portStates2[pin.CorrespondingActionLabel]);
                            else
                            {
                                // Labels missing from listChanges (levels that are not positive,
                                // or entries removed by the collapse) are on only at exactly 100.
                                if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                                {
                                    double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                    if (dbLevel == 100)
                                        stateItems2.Add(1);
                                    else
                                        stateItems2.Add(0);
                                }
                                else
                                    stateItems2.Add(0);
                            }
                        }
                    }
                    if (stateItems2.Count % 8 != 0)
                    {
                        int AN = 8 - stateItems2.Count % 8;
                        for (int j = 0; j < AN; j++)
                        {
                            stateItems2.Add(0);
                        }
                    }

                    for (int j = 0; j < stateItems2.Count; j += 8)
                    {
                        string eightBits2 = "";
                        for (int k = 0; k < 8; k++)
                        {
                            int stateItem2 = stateItems2[j + k];
                            eightBits2 = stateItem2 + eightBits2;
                        }
                        byte d2 = Convert.ToByte(eightBits2, 2);

                        portStateData2.Add(d2);
                        portStateData2.Add((byte)0x01);

                        portStateCount2++;
                    }

                    // The span lasts from this level to the next one, or to 100 for the last
                    // entry, as a fraction of length.
                    if (i + 1 < listChanges.Count)
                    {
                        double nextLevel = listChanges[i + 1].Value;
                        L = (nextLevel - currentLevel) / 100;
                    }
                    else
                    {
                            L = (100 - currentLevel) / 100;
                    }

                    L1 = length * L;

                    data.AddRange(portStateData2);
                    NY4BinaryCode.portStateCount += portStateCount2;

                    if (period && currentLevel == 100 && L1 > minimumPeriodLength)
                    {
                        double periodLength = L1 * 1000 / (timeBase * 256);

                        periodLength = (int)periodLength;

                        double firstDutyOnLength = L1 * 1000 - periodLength * (timeBase * 256);

                        int firstTimeCount = 0;
                        if (firstDutyOnLength % timeBase == 0)
                        {
                            firstTimeCount = (int)(firstDutyOnLength / timeBase);
                        }
                        else
                        {
                            firstTimeCount = (int)(firstDutyOnLength / timeBase) + 1;
                            if (firstTimeCount > 255)
                                firstTimeCount = 255;
                        }
                        data.Add(Convert.ToByte(firstTimeCount));
                        data.Add((byte)0x00);
                        dutyOnCount++;

                        int periodTimeCount = (int)(periodLength / 15);
                        int periodTimeCountExtra = (int)(periodLength % 15);
                        if (periodTimeCount > 0)
                        {
                            for (int j = 0; j < periodTimeCount; j++)
                            {
                                data.Add((byte)0x2F);
                                data.Add((byte)0x03);

                                specialCount++;
                                periodCount++;
                            }
                        }
                        if (periodTimeCountExtra > 0)
                        {
                            string P = "0010";
                            string extra = Convert.ToString(periodTimeCountExtra, 2);
                            if (extra.Length < 4)
                            {
                                while (extra.Length < 4)
                                {
                                    extra = "0" + extra;
                                }
                            }

                            string s = P + extra;
                            int dec = Convert.ToInt32(s, 2);
                            data.Add(Convert.ToByte(dec));
                            data.Add((byte)0x03);
                        }

                        specialCount++;
                        periodCount++;
                    }
                    else
                    {
                        L1 = L1 * 1000 / timeBase;
                        L1 = (float)Math.Ceiling(double.Parse(L1.ToString()));

                        int count = (int)(L1 / maximumGap);
                        if (L1 == 0)
                            L1 = 1;
                        if (L1 % maximumGap != 0)
                        {
                            int firstOffset = (int)(L1 - maximumGap * count) + shiftDutyOffOffset;
                            if (firstOffset < 1)
                                firstOffset = 1;
                            data.Add((byte)firstOffset);
                            data.Add((byte)0x00);
                            dutyOnCount++;
                        }

                        for (int j = 0; j < count; j++)
                        {
                            data.Add((byte)0xFF);
                            data.Add((byte)0x00);
                            dutyOnCount++;
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Same encoding as DutyOn, except that every duty and plain pair is tagged 0x00. Level
        /// only selects the period form at exactly 100. The DutySlice2, DutySlice3 and DutySlice4
        /// methods call it for every span they write.
        /// </summary>
        public static Data VdxDutyCycle(double level, double length)
        {
            Data data = new Data();

            int minimumPeriodLength = 64;
            if (minimumPeriodLengthes != null && minimumPeriodLengthes.ContainsKey(timeBase))
                minimumPeriodLength = minimumPeriodLengthes[timeBase];

            if (period && level == 100 && length > minimumPeriodLength)
            {
                double periodLength = length * 1000 / (timeBase * 256);

                periodLength = (int)periodLength;

                double firstDutyOnLength = length * 1000 - periodLength * (timeBase * 256);

                int firstTimeCount = 0;
                if (firstDutyOnLength % timeBase == 0)
                {
                    firstTimeCount = (int)(firstDutyOnLength / timeBase);
                }
                else
                {
                    firstTimeCount = (int)(firstDutyOnLength / timeBase) + 1;
                    if (firstTimeCount > 255)
                        firstTimeCount = 255;
                }
                data.Add(Convert.ToByte(firstTimeCount));
                data.Add((byte)0x00);
                dutyOnCount++;

                int periodTimeCount = (int)(periodLength / 15);
                int periodTimeCountExtra = (int)(periodLength % 15);
                // Builds the prefix 0010 used for both the full-group byte 0x2F and the leftover
                // bytes.
                string P = "001";
                P += "0";
                if (periodTimeCount > 0)
                {
                    string B = "1111";
                    string a = P + B;
                    int go = Convert.ToInt32(a, 2);
                    byte goByte = Convert.ToByte(go);

                    for (int i = 0; i < periodTimeCount; i++)
                    {
                        data.Add(goByte);
                        data.Add((byte)0x03);

                        specialCount++;
                        periodCount++;
                    }
                }
                if (periodTimeCountExtra > 0)
                {
                    string extra = Convert.ToString(periodTimeCountExtra, 2);
                    if (extra.Length < 4)
                    {
                        while (extra.Length < 4)
                        {
                            extra = "0" + extra;
                        }
                    }

                    string s = P + extra;
                    int dec = Convert.ToInt32(s, 2);
                    data.Add(Convert.ToByte(dec));
                    data.Add((byte)0x03);
                }

                specialCount++;
                periodCount++;
            }
            else
            {
                length = length * 1000 / timeBase;
                length = (float)Math.Ceiling(double.Parse(length.ToString()));

                int count = (int)(length / maximumGap);
                if (length == 0)
                    length = 1;
                if (length % maximumGap != 0)
                {
                    int firstOffset = (int)(length - maximumGap * count) + shiftDutyOnOffset;
                    if (firstOffset < 1)
                        firstOffset = 1;
                    data.Add((byte)firstOffset);
                    data.Add((byte)0x00);
                    dutyOnCount++;
                }

                for (int i = 0; i < count; i++)
                {
                    data.Add((byte)0xFF);
                    data.Add((byte)0x00);
                    dutyOnCount++;
                }
            }

            return data;
        }

        /// <summary>
        /// Writes one frame and span per distinct level rise, then clears that channel's bit.
        /// Segment lengths are the differences between consecutive sorted levels, so they add up to
        /// the top level; a tail fills the rest up to 100. Zero-level channels are included in the
        /// sort.
        /// </summary>
        public static Data DutySlice2(PortsState portsState, double time, double length, Dictionary<string, double> changedLevels)
        {
            Data data = null;

            if (portsState == null || portsState.Ports.Count == 0)
                return data;
            if (length <= 0)
                return data;
            if (changedLevels == null || changedLevels.Count == 0)
                return data;

            int minimumPeriodLength = 64;
            if (minimumPeriodLengthes != null && minimumPeriodLengthes.ContainsKey(timeBase))
                minimumPeriodLength = minimumPeriodLengthes[timeBase];

            // All channels, including those at 0, are sorted ascending. Ties come out in an order
            // List.Sort does not define.
            var listChanges = new List<KeyValuePair<string, double>>(changedLevels);
            listChanges.Sort((firstPair, nextPair) =>
            {
                return firstPair.Value.CompareTo(nextPair.Value);
            });

            data = new Data();

            Data portStateData = new Data();
            Dictionary<string, int> portStates = new Dictionary<string, int>();
            List<int> stateItems = new List<int>();

            double L = 1;
            double L1 = 0;

            portStateData.Clear();
            portStates.Clear();
            // The initial frame has a bit set for every channel whose level is above zero.
            foreach (var changedLevel in changedLevels)
            {
                int val = 0;
                if (changedLevel.Value > 0)
                    val = 1;
                if (!portStates.ContainsKey(changedLevel.Key))
                    portStates.Add(changedLevel.Key, val);
            }
            stateItems.Clear();
            foreach (Port port in portsState.Ports)
            {
                foreach (Pin pin in port.Pins)
                {
                    if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                        stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                    else
                    {
                        if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                        {
                            double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                            if(dbLevel > 0)
                                stateItems.Add(1);
                            else
                                stateItems.Add(0);
                        }
                        else
                            stateItems.Add(0);
                    }
                }
            }
            if (stateItems.Count % 8 != 0)
            {
                int AN = 8 - stateItems.Count % 8;
                for (int j = 0; j < AN; j++)
                {
                    stateItems.Add(0);
                }
            }
            for (int i = 0; i < stateItems.Count; i += 8)
            {
                string eightBits1 = "";
                for (int j = 0; j < 8; j++)
                {
                    int stateItem1 = stateItems[i + j];
                    eightBits1 = stateItem1 + eightBits1;
                }
                byte d1 = Convert.ToByte(eightBits1, 2);
                portStateData.Add(d1);
                portStateData.Add((byte)0x01);
            }
            
            // Trace with A=20, B=60 and length 1000: A and B on for 200, then B on for 400, then
            // the tail writes the empty frame for 400.
            for (int i = 0; i < listChanges.Count; i++)
            {
                bool equal = false;
                if (i + 1 < listChanges.Count)
                {
                    // A step writes nothing when its level is 0 and the next level is also 0, or
                    // when it equals the previous level; the time it shares with that neighbour is
                    // covered by the neighbour's span. Trace with A=0, B=0, C=50: A and B only
                    // clear their bits, and C writes 500 with only C on.
                    if (listChanges[i].Value == 0 && listChanges[i].Value == listChanges[i + 1].Value)
                        equal = true;
                }
                if (i > 0)
                {
                    if (listChanges[i].Value == listChanges[i - 1].Value)
                        equal = true;
                }

                if(equal)
                {
                    portStateData.Clear();
                    // The dictionary is changed inside foreach and the loop breaks at once, so the
                    // enumerator is never advanced over the changed collection, which would throw
                    // InvalidOperationException. Removing the entry and adding it back amounts to
                    // setting its bit to 0.
                    foreach (var portState in portStates)
                    {
                        if (listChanges[i].Key == portState.Key)
                        {
                            string key = portState.Key;
                            portStates.Remove(portState.Key);
                            portStates.Add(key, 0);
                            break;
                        }
                    }
                    stateItems.Clear();
                    foreach (Port port in portsState.Ports)
                    {
                        foreach (Pin pin in port.Pins)
                        {
                            if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                                stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                            else
                            {
                                if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                                {
                                    double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                    if (dbLevel > 0)
                                        stateItems.Add(1);
                                    else
                                        stateItems.Add(0);
                                }
                                else
                                    stateItems.Add(0);
                            }
                        }
                    }
                    if (stateItems.Count % 8 != 0)
                    {
                        int AN = 8 - stateItems.Count % 8;
                        for (int j = 0; j < AN; j++)
                        {
                            stateItems.Add(0);
                        }
                    }
                    for (int j = 0; j < stateItems.Count; j += 8)
                    {
                        string eightBits1 = "";
                        for (int k = 0; k < 8; k++)
                        {
                            int stateItem1 = stateItems[j + k];
                            eightBits1 = stateItem1 + eightBits1;
                        }
                        byte d1 = Convert.ToByte(eightBits1, 2);
                        portStateData.Add(d1);
                        portStateData.Add((byte)0x01);
                    }
                }
                else
                {
                    // portStateCount grows by one per frame written here, whatever the frame's
                    // byte count.
                    data.AddRange(portStateData);
                    NY4BinaryCode.portStateCount++;
                    double currentLevel = listChanges[i].Value;
                    // The first step spans from 0 to its level, and later steps span the rise from
                    // the previous level. A lone channel at 0 gives a zero span, which
                    // VdxDutyCycle still writes as one [1, 0x00] pair.
                    if (i == 0)
                        L = listChanges[i].Value / 100;
                    else
                    {
                        double previousLevel = listChanges[i - 1].Value;
                        L = (currentLevel - previousLevel) / 100;
                    }
                    L1 = length * L;

                    Data dutyData = VdxDutyCycle(currentLevel, L1);
                    data.AddRange(dutyData);

                    portStateData.Clear();
                    foreach (var portState in portStates)
                    {
                        if (listChanges[i].Key == portState.Key)
                        {
                            string key = portState.Key;
                            portStates.Remove(portState.Key);
                            portStates.Add(key, 0);
                            break;
                        }
                    }
                    stateItems.Clear();
                    foreach (Port port in portsState.Ports)
                    {
                        foreach (Pin pin in port.Pins)
                        {
                            if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                                stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                            else
                            {
                                if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                                {
                                    double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                    if (dbLevel > 0)
                                        stateItems.Add(1);
                                    else
                                        stateItems.Add(0);
                                }
                                else
                                    stateItems.Add(0);
                            }
                        }
                    }
                    if (stateItems.Count % 8 != 0)
                    {
                        int AN = 8 - stateItems.Count % 8;
                        for (int j = 0; j < AN; j++)
                        {
                            stateItems.Add(0);
                        }
                    }
                    for (int j = 0; j < stateItems.Count; j += 8)
                    {
                        string eightBits1 = "";
                        for (int k = 0; k < 8; k++)
                        {
                            int stateItem1 = stateItems[j + k];
                            eightBits1 = stateItem1 + eightBits1;
                        }
                        byte d1 = Convert.ToByte(eightBits1, 2);
                        portStateData.Add(d1);
                        portStateData.Add((byte)0x01);
                    }
                }
            }

            // The time between the top level and 100 is written with the final frame, in which
            // every channel that took a step is off.
            if(listChanges.Count > 0 && listChanges[listChanges.Count - 1].Value < 100)
            {
                data.AddRange(portStateData);
                NY4BinaryCode.portStateCount++;
                L = (100 - listChanges[listChanges.Count - 1].Value) / 100;
                L1 = length * L;

                double currentLevel = listChanges[listChanges.Count - 1].Value;
                Data dutyData = VdxDutyCycle(currentLevel, L1);
                data.AddRange(dutyData);
            }

            return data;
        }

        /// <summary>
        /// Orders key/value pairs by value. Two A-prefixed or two M-prefixed keys tie as -1. For
        /// mixed prefixes with equal values, the result is -1 when the first key starts with M and
        /// 1 otherwise. It never returns 0, even for identical pairs.
        /// </summary>
        static int CompareKeyPairValue(KeyValuePair<string, double> firstPair, KeyValuePair<string, double> nextPair)
        {
            int ret = -1;
            if (firstPair.Key == nextPair.Key && firstPair.Value == nextPair.Value)
                ret = -1;
            else if ((firstPair.Key.StartsWith("A") && nextPair.Key.StartsWith("A")) || (firstPair.Key.StartsWith("M") && nextPair.Key.StartsWith("M")))
            {
                if (firstPair.Value == nextPair.Value)
                    ret = -1;
                else
                {
                    if (firstPair.Value < nextPair.Value)
                        ret = -1;
                    else
                        ret = 1;
                }
            }
            else
            {
                if (firstPair.Value != nextPair.Value)
                {
                    if (firstPair.Value < nextPair.Value)
                        ret = -1;
                    else
                        ret = 1;
                }
                else
                {
                    if (firstPair.Key.StartsWith("M"))
                        ret = -1;
                    else
                        ret = 1;
                }
            }
                

            return ret;
        }

        /// <summary>
        /// Like DutySlice2, but it also places marks inside the slice. Channel positions are
        /// fractions of length, and marks are placed by their offset relative to startOffset -
        /// length. The entries are walked in position order: each channel writes the span since the
        /// previous entry, and each mark writes a [number, 0x02] pair after any pending span.
        /// </summary>
        public static Data DutySlice3(PortsState portsState, double startOffset, double length, Dictionary<string, double> changedLevels, List<IMark> marks)
        {
            Data data = new Data();

            // Returns an empty Data, not null, for invalid input.
            if (portsState == null || length <= 0 || changedLevels.Count == 0)
                return data;
            
            data = new Data();

            // Removes marks that share an offset and restarts the scan after each removal, so the
            // first mark at each offset in list order is kept. Trace: offsets 10, 20, 10 become
            // 10, 20. This changes the caller's list.
            if (marks != null)
            {
                for (int i = 0; i < marks.Count; i++)
                {
                    IMark firstMark = marks[i];
                    for (int j = 0; j < marks.Count; j++)
                    {
                        IMark nextMark = marks[j];
                        if (i != j)
                        {
                            if (firstMark.Offset == nextMark.Offset)
                            {
                                marks.RemoveAt(j);
                                i = -1;
                                break;
                            }
                        }
                    }
                }
            }

            // Each channel's position is the fraction of length given by its level. Trace: 40 with
            // length 1000 gives 400.
            List<KeyValuePair<string, double>> ordered = new List<KeyValuePair<string, double>>();
            foreach (var item1 in changedLevels)
            {
                double level = length * item1.Value / 100;
                ordered.Add(new KeyValuePair<string, double>(item1.Key, level));
            }

            if (marks != null)
            {
                foreach(IMark mark in marks)
                {
                    // Trace with startOffset 2000, length 1000 and a mark at 1500: position 500.
                    // The text is stored in the key behind an M prefix.
                    ordered.Add(new KeyValuePair<string, double>("M" + mark.Text, mark.Offset - (startOffset - length)));
                }
            }

            ordered.Sort((firstPair, nextPair) =>
            {
                return firstPair.Value.CompareTo(nextPair.Value);
            });

            // The first mark whose predecessor has a key starting with A and the same position is
            // moved ahead of it, and the break then ends the scan, so at most one mark is moved
            // per call.
            for (int i = 0; i < ordered.Count; i++)
            {
                KeyValuePair<string, double> current = ordered[i];
                if (current.Key.StartsWith("M"))
                {
                    int idx = ordered.IndexOf(current);
                    if (idx - 1 >= 0)
                    {
                        KeyValuePair<string, double> before = ordered[idx - 1];
                        if (before.Key.StartsWith("A") && before.Value == current.Value)
                        {
                            ordered.RemoveAt(i);
                            ordered.Insert(idx - 1, current);
                            i = -1;
                            break;
                        }
                    }
                }
            }

            // The initial frame has every positive channel on; pins without a label in
            // changedLevels are 0.
            Data portStateData = new Data();
            Dictionary<string, int> portStates = new Dictionary<string, int>();
            List<int> stateItems = new List<int>();

            portStateData.Clear();
            portStates.Clear();
            foreach (var changedLevel in changedLevels)
            {
                int val = 0;
                if (changedLevel.Value > 0)
                    val = 1;
                if (!portStates.ContainsKey(changedLevel.Key))
                    portStates.Add(changedLevel.Key, val);
            }
            
            stateItems.Clear();
            foreach (Port port in portsState.Ports)
            {
                foreach (Pin pin in port.Pins)
                {
                    if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                        stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                    else
                    {
                        if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                        {
                            double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                            if (dbLevel > 0)
                                stateItems.Add(1);
                            else
                                stateItems.Add(0);
                        }
                        else
                            stateItems.Add(0);
                    }
                }
            }
            if (stateItems.Count % 8 != 0)
            {
                int AN = 8 - stateItems.Count % 8;
                for (int j = 0; j < AN; j++)
                {
                    stateItems.Add(0);
                }
            }
            for (int i = 0; i < stateItems.Count; i += 8)
            {
                string eightBits1 = "";
                for (int j = 0; j < 8; j++)
                {
                    int stateItem1 = stateItems[i + j];
                    eightBits1 = stateItem1 + eightBits1;
                }
                byte d1 = Convert.ToByte(eightBits1, 2);
                portStateData.Add(d1);
                portStateData.Add((byte)0x01);
            }

            // beforeLevel is the position of the previous entry, and beforeStateLevel is the level
            // of the last channel that wrote a span; a mark's span uses that level.
            double beforeLevel = 0;
            double beforeStateLevel = 0;
            for(int i = 0; i < ordered.Count; i++)
            {
                KeyValuePair<string, double> currentPair = ordered[i];
               
                Data markData = null;
                Data dutyData = null;
                if (currentPair.Key.StartsWith("M"))
                {
                    if (i > 0)
                    {
                        // A mark at index 0 writes no span before itself.
                        dutyData = VdxDutyCycle(beforeStateLevel, currentPair.Value - beforeLevel);
                    }
                    // Every M is removed and the rest is parsed, so mark text must be an integer
                    // in 0..255; otherwise Convert throws FormatException or OverflowException.
                    int m = Convert.ToInt32(currentPair.Key.Replace("M", ""));
                    byte am = Convert.ToByte(m);
                    markData = new Data();
                    markData.Add(am);
                    markData.Add((byte)0x02);
                    actionMarkCount++;
                }
                else
                {
                    // Same skip rules as DutySlice2. Because the neighbour may be a mark, whose
                    // level stays -1, a channel next to a mark is never skipped on that side.
                    bool skip = false;
                    if (i + 1 < ordered.Count)
                    {
                        KeyValuePair<string, double> nextPair = ordered[i + 1];
                        double levelCurrent = -1;
                        double levelNext = -1;
                        foreach (var changedLevel in changedLevels)
                        {
                            if (changedLevel.Key == currentPair.Key)
                                levelCurrent = changedLevel.Value;
                            else if (changedLevel.Key == nextPair.Key)
                                levelNext = changedLevel.Value;
                        }
                        if (levelCurrent == 0 && levelCurrent == levelNext)
                            skip = true;
                    }
                     if (i > 0)
                    {
                        KeyValuePair<string, double> previousPair = ordered[i - 1];
                        double levelCurrent = -1;
                        double levelPrevious = -1;
                        foreach (var changedLevel in changedLevels)
                        {
                            if (changedLevel.Key == currentPair.Key)
                                levelCurrent = changedLevel.Value;
                            else if (changedLevel.Key == previousPair.Key)
                                levelPrevious = changedLevel.Value;
                        }
                        if ((levelCurrent == levelPrevious))
                            skip = true;
                    }

                    // The span runs from the previous entry's position to this one and is written
                    // at the channel's own level. Trace with A=40, B=100: A writes 400 at level 40
                    // with both on, then B writes 600 at level 100 with only B on.
                    if (!skip)
                    {
                        foreach (var changedLevel in changedLevels)
                        {
                            if (changedLevel.Key == currentPair.Key)
                            {
                                double markOffset = currentPair.Value;
                                double level = changedLevel.Value;
                                dutyData = VdxDutyCycle(level, markOffset - beforeLevel);
                                beforeStateLevel = changedLevel.Value;
                                break;
                            }
                        }
                    }
                }
                

                // A mark with a pending span repeats the same frame before both the span and the
                // mark pair.
                if (markData != null)
                {
                    if (dutyData != null)
                    {
                        data.AddRange(portStateData);
                        data.AddRange(dutyData);
                        portStateCount++;
                    }
                    data.AddRange(portStateData);
                    data.AddRange(markData);
                    portStateCount++;
                }
                else if (dutyData != null)
                {
                    data.AddRange(portStateData);
                    data.AddRange(dutyData);
                    portStateCount++;
                }
                
                // The channel's bit is cleared for the following entries; mark keys are not in
                // portStates, so after a mark the frame is only rebuilt unchanged.
                portStateData.Clear();
                foreach (var portState in portStates)
                {
                    if (currentPair.Key == portState.Key)
                    {
                        string key = portState.Key;
                        portStates.Remove(portState.Key);
                        portStates.Add(key, 0);
                        break;
                    }
                }
                stateItems.Clear();
                foreach (Port port in portsState.Ports)
                {
                    foreach (Pin pin in port.Pins)
                    {
                        if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                            stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                        else
                        {
                            if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                            {
                                double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                if (dbLevel > 0)
                                    stateItems.Add(1);
                                else
                                    stateItems.Add(0);
                            }
                            else
                                stateItems.Add(0);
                        }
                    }
                }
                if (stateItems.Count % 8 != 0)
                {
                    int AN = 8 - stateItems.Count % 8;
                    for (int j = 0; j < AN; j++)
                    {
                        stateItems.Add(0);
                    }
                }
                for (int j = 0; j < stateItems.Count; j += 8)
                {
                    string eightBits1 = "";
                    for (int k = 0; k < 8; k++)
                    {
                        int stateItem1 = stateItems[j + k];
                        eightBits1 = stateItem1 + eightBits1;
                    }
                    byte d1 = Convert.ToByte(eightBits1, 2);
                    portStateData.Add(d1);
                    portStateData.Add((byte)0x01);
                }

                // beforeLevel advances on every entry, marks and skipped channels included.
                beforeLevel = currentPair.Value;
            }

            // Looks only at the last channel entry. If its level is below 100, the time from the
            // last entry's position to length is written with the final frame.
            if(ordered.Count > 0)
            {
                for (int i = ordered.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<string, double> endPair = ordered[i];
                    if (!endPair.Key.StartsWith("M"))
                    {
                        foreach (var changedLevel in changedLevels)
                        {
                            if (endPair.Key == changedLevel.Key)
                            {
                                double endLevel = changedLevel.Value;
                                if (endLevel < 100)
                                {
                                    Data endDutyData = VdxDutyCycle(endLevel, length - beforeLevel);
                                    if (endDutyData != null)
                                    {
                                        data.AddRange(portStateData);
                                        data.AddRange(endDutyData);
                                        portStateCount++;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Handles a slice by absolute time. Channel change points are startTime plus their level's
        /// share of timeLength, and marks are gathered from the channels within the slice. The
        /// merged list is walked as in DutySlice3, and every span and mark pair is preceded by the
        /// current frame. isEnd makes the slice's end offset inclusive for marks.
        /// </summary>
        public static Data DutySlice4(PortsState portsState, double startTime, double timeLength, Dictionary<string, double> changedLevels, List<IChannel> channels, bool isEnd)
        {
            Data data = null;

            // Any failed check leaves data null. changedLevels and channels must have the same
            // count, although their labels are not checked against each other.
            bool valid = true;
            if (startTime < 0 || timeLength <= 0)
                valid = false;
            else if (channels == null || channels.Count <= 0)
                valid = false;
            else if (portsState == null || portsState.Ports.Count <= 0)
                valid = false;
            else if (changedLevels == null || changedLevels.Count <= 0 || changedLevels.Count != channels.Count)
                valid = false;

            if (valid)
            {
                data = new Data();

                var listChanges = new List<KeyValuePair<string, double>>(changedLevels);
                listChanges.Sort((firstPair, nextPair) =>
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });

                // Reorders the caller's channel list to follow the sorted levels by matching
                // labels. This order decides which mark is kept when several channels have marks
                // at the same offset.
                for (int i = 0; i < listChanges.Count; i++)
                {
                    KeyValuePair<string, double> firstPair = listChanges[i];
                    for (int j = 0; j < channels.Count; j++)
                    {
                        IChannel firstChannel = channels[j];

                        if (firstPair.Key == firstChannel.Label)
                        {
                            if (i != j)
                            {
                                channels.RemoveAt(j);
                                channels.Insert(i, firstChannel);
                            }
                            break;
                        }
                    }
                }

                List<KeyValuePair<string, double>> orderedPairs = new List<KeyValuePair<string, double>>();

                foreach (var item1 in listChanges)
                {
                    // Absolute change point. Trace with startTime 0, timeLength 1000 and level 30:
                    // 300.
                    double itemOffset = startTime + timeLength * item1.Value / 100;
                    KeyValuePair<string, double> pair = new KeyValuePair<string, double>(item1.Key, itemOffset);

                    orderedPairs.Add(pair);
                }

                List<IMark> listMarks = new List<IMark>();
                foreach (IChannel channel in channels)
                {
                    foreach (IMark mark in channel.Marks)
                    {
                        if (isEnd == false)
                        {
                            // Only marks in [startTime, startTime + timeLength) are kept; the
                            // isEnd branch below also includes the end offset.
                            if (startTime <= mark.Offset && mark.Offset < (startTime + timeLength))
                            {
                                if (listMarks.Count == 0)
                                    listMarks.Add(mark);
                                else
                                {
                                    // Insertion into the offset-ordered list: a mark goes after
                                    // the last entry at or below its offset, a mark with an equal
                                    // offset is dropped, and a mark below every entry goes to the
                                    // front.
                                    for (int i = listMarks.Count - 1; i >= 0; i--)
                                    {
                                        if (listMarks[i].Offset <= mark.Offset)
                                        {
                                            if (listMarks[i].Offset != mark.Offset)
                                                listMarks.Insert(i + 1, mark);
                                            break;
                                        }
                                    }
                                    if (mark.Offset < listMarks[0].Offset)
                                        listMarks.Insert(0, mark);
                                }
                            }
                        }
                        else
                        {
                            if (startTime <= mark.Offset && mark.Offset <= (startTime + timeLength))
                            {
                                if (listMarks.Count == 0)
                                    listMarks.Add(mark);
                                else
                                {
                                    for (int i = listMarks.Count - 1; i >= 0; i--)
                                    {
                                        if (listMarks[i].Offset <= mark.Offset)
                                        {
                                            if (listMarks[i].Offset != mark.Offset)
                                                listMarks.Insert(i + 1, mark);
                                            break;
                                        }
                                    }
                                    if (mark.Offset < listMarks[0].Offset)
                                        listMarks.Insert(0, mark);
                                }
                            }
                        }
                    }
                }
                // Each mark goes after the last pair at or before its offset, so a mark at a
                // channel's change point follows that channel. Marks are handled in ascending
                // order, so several marks keep their order.
                foreach (IMark mark in listMarks)
                {
                    KeyValuePair<string, double> markPair = new KeyValuePair<string, double>("M" + mark.Text, mark.Offset);
                    bool added = false;
                    for (int i = orderedPairs.Count - 1; i >= 0; i--)
                    {
                        KeyValuePair<string, double> item1 = orderedPairs[i];
                        if (mark.Offset >= item1.Value)
                        {
                            added = true;
                            orderedPairs.Insert(i + 1, markPair);
                            break;
                        }
                    }
                    if (!added)
                        orderedPairs.Insert(0, markPair);
                }
                Data portStateData = new Data();
                Dictionary<string, int> portStates = new Dictionary<string, int>();
                List<int> stateItems = new List<int>();
                portStateData.Clear();
                portStates.Clear();
                foreach (var changedLevel in changedLevels)
                {
                    int val = 0;
                    if (changedLevel.Value > 0)
                        val = 1;
                    if (!portStates.ContainsKey(changedLevel.Key))
                        portStates.Add(changedLevel.Key, val);
                }

                stateItems.Clear();
                foreach (Port port in portsState.Ports)
                {
                    foreach (Pin pin in port.Pins)
                    {
                        if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                            stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                        else
                        {
                            if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                            {
                                double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                if (dbLevel > 0)
                                    stateItems.Add(1);
                                else
                                    stateItems.Add(0);
                            }
                            else
                                stateItems.Add(0);
                        }
                    }
                }
                if (stateItems.Count % 8 != 0)
                {
                    int AN = 8 - stateItems.Count % 8;
                    for (int j = 0; j < AN; j++)
                    {
                        stateItems.Add(0);
                    }
                }
                for (int i = 0; i < stateItems.Count; i += 8)
                {
                    string eightBits1 = "";
                    for (int j = 0; j < 8; j++)
                    {
                        int stateItem1 = stateItems[i + j];
                        eightBits1 = stateItem1 + eightBits1;
                    }
                    byte d1 = Convert.ToByte(eightBits1, 2);
                    portStateData.Add(d1);
                    portStateData.Add((byte)0x01);
                }

                double beforeOffset = startTime;
                for (int i = 0; i < orderedPairs.Count; i++)
                {
                    KeyValuePair<string, double> nowPair = orderedPairs[i];

                    double dbDiff = nowPair.Value - beforeOffset;

                    if (nowPair.Key.StartsWith("M"))
                    {
                        if (dbDiff > 0)
                        {
                            // The span before a mark uses the level of the first channel, in
                            // ascending order, whose change point is at or after the mark, or 0 if
                            // there is none. Trace with A=30, B=80 and a mark at 500: span 500 -
                            // 300 = 200 at level 80. B then writes 800 - 500 = 300.
                            double dbDirtyLevel = -1;
                            foreach (KeyValuePair<string, double> p1 in listChanges)
                            {
                                double dbDirtyLength = timeLength * p1.Value / 100;
                                double dbDirtyActualOffset = nowPair.Value - startTime;
                                if (dbDirtyActualOffset <= dbDirtyLength)
                                {
                                    dbDirtyLevel = p1.Value;
                                    break;
                                }
                            }
                            if (dbDirtyLevel == -1)
                                dbDirtyLevel = 0;
                            Data dirtyData = VdxDutyCycle(dbDirtyLevel, dbDiff);
                            if (dirtyData != null)
                            {
                                data.AddRange(portStateData);
                                data.AddRange(dirtyData);
                                portStateCount++;
                            }
                        }
                        // The mark pair is written even when no span precedes it; mark text must
                        // parse to 0..255.
                        int mm = Convert.ToInt32(nowPair.Key.Replace("M", ""));
                        byte am = Convert.ToByte(mm);
                        Data markData = new Data();
                        markData.Add(am);
                        markData.Add((byte)0x02);
                        data.AddRange(portStateData);
                        data.AddRange(markData);
                        portStateCount++;
                        actionMarkCount++;
                    }
                    else
                    {
                        // Same neighbour skip rules as DutySlice3. A mark neighbour has level -1
                        // and never causes a skip.
                        bool skip = false;
                        if (i + 1 < orderedPairs.Count)
                        {
                            KeyValuePair<string, double> nowPair1 = orderedPairs[i + 1];
                            double levelCurrent = -1;
                            double levelNext = -1;
                            foreach (var changedLevel in changedLevels)
                            {
                                if (changedLevel.Key == nowPair.Key)
                                    levelCurrent = changedLevel.Value;
                                else if (changedLevel.Key == nowPair1.Key)
                                    levelNext = changedLevel.Value;
                            }
                            if (levelCurrent == 0 && levelCurrent == levelNext)
                                skip = true;
                        }

                        if (i > 0)
                        {
                            KeyValuePair<string, double> beforePair = orderedPairs[i - 1];
                            double levelCurrent = -1;
                            double levelBefore = -1;
                            foreach (var changedLevel in changedLevels)
                            {
                                if (changedLevel.Key == nowPair.Key)
                                    levelCurrent = changedLevel.Value;
                                else if (changedLevel.Key == beforePair.Key)
                                    levelBefore = changedLevel.Value;
                            }
                            if (levelCurrent == levelBefore)
                                skip = true;
                        }
                        if (!skip)
                        {
                            foreach (var changedLevel in changedLevels)
                            {
                                if (changedLevel.Key == nowPair.Key)
                                {
                                    double markOffset = nowPair.Value;
                                    double level = changedLevel.Value;
                                    Data dutyData = VdxDutyCycle(level, markOffset - beforeOffset);
                                    if (dutyData != null)
                                    {
                                        data.AddRange(portStateData);
                                        data.AddRange(dutyData);
                                        portStateCount++;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // Clears the current channel's bit and rebuilds the frame for later entries; a
                    // mark key leaves the bits unchanged.
                    portStateData.Clear();
                    foreach (var portState in portStates)
                    {
                        if (nowPair.Key == portState.Key)
                        {
                            string key = portState.Key;
                            portStates.Remove(portState.Key);
                            portStates.Add(key, 0);
                            break;
                        }
                    }
                    stateItems.Clear();
                    foreach (Port port in portsState.Ports)
                    {
                        foreach (Pin pin in port.Pins)
                        {
                            if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                                stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                            else
                            {
                                if (changedLevels.ContainsKey(pin.CorrespondingActionLabel))
                                {
                                    double dbLevel = changedLevels[pin.CorrespondingActionLabel];
                                    if (dbLevel > 0)
                                        stateItems.Add(1);
                                    else
                                        stateItems.Add(0);
                                }
                                else
                                    stateItems.Add(0);
                            }
                        }
                    }
                    if (stateItems.Count % 8 != 0)
                    {
                        int AN = 8 - stateItems.Count % 8;
                        for (int j = 0; j < AN; j++)
                        {
                            stateItems.Add(0);
                        }
                    }
                    for (int j = 0; j < stateItems.Count; j += 8)
                    {
                        string eightBits1 = "";
                        for (int k = 0; k < 8; k++)
                        {
                            int stateItem1 = stateItems[j + k];
                            eightBits1 = stateItem1 + eightBits1;
                        }
                        byte d1 = Convert.ToByte(eightBits1, 2);
                        portStateData.Add(d1);
                        portStateData.Add((byte)0x01);
                    }

                    beforeOffset = nowPair.Value;
                }

                // For the last channel entry below 100, the time left until startTime + timeLength
                // is written, but only if any remains after the last entry.
                if (orderedPairs.Count > 0)
                {
                    for (int i = orderedPairs.Count - 1; i >= 0; i--)
                    {
                        KeyValuePair<string, double> endPair = orderedPairs[i];
                        if (!endPair.Key.StartsWith("M"))
                        {
                            foreach (var changedLevel in changedLevels)
                            {
                                if (endPair.Key == changedLevel.Key)
                                {
                                    double endLevel = changedLevel.Value;
                                    if (endLevel < 100)
                                    {
                                        if (beforeOffset < startTime + timeLength)
                                        {
                                            Data endDutyData = VdxDutyCycle(endLevel, startTime + timeLength - beforeOffset);
                                            if (endDutyData != null)
                                            {
                                                data.AddRange(portStateData);
                                                data.AddRange(endDutyData);
                                                portStateCount++;
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            
            return data;
        }

        /// <summary>
        /// Builds one frame in which a pin is on only when its label's level is exactly 100. When
        /// every level is 0, or changedLevels is empty, an all-zero frame of the same byte count is
        /// written instead.
        /// </summary>
        public static Data DutySliceEndPortState(PortsState portsState, Dictionary<string, double> changedLevels)
        {
            Data data = new Data();
            
            Data portStateData = new Data();
            Data portStateData2 = new Data();

            int portStateCount = 0;
            Dictionary<string, int> portStates = new Dictionary<string, int>();
            foreach (var changedLevel in changedLevels)
            {
                string actionLabel = changedLevel.Key;
                double dbLevel = changedLevel.Value;
                int val = 0;
                if (dbLevel == 100)
                    val = 1;
                if (!portStates.ContainsKey(actionLabel))
                    portStates.Add(actionLabel, val);
                else
                    portStates[actionLabel] = val;
            }

            List<int> stateItems = new List<int>();
            foreach (Port port in portsState.Ports)
            {
                foreach (Pin pin in port.Pins)
                {
                    if (portStates.ContainsKey(pin.CorrespondingActionLabel))
                        stateItems.Add(portStates[pin.CorrespondingActionLabel]);
                    else
                        stateItems.Add(0);
                }
            }
            if (stateItems.Count % 8 != 0)
            {
                int AN = 8 - stateItems.Count % 8;
                for (int i = 0; i < AN; i++)
                {
                    stateItems.Add(0);
                }
            }

            for (int i = 0; i < stateItems.Count; i += 8)
            {
                string eightBits1 = "";
                for (int j = 0; j < 8; j++)
                {
                    int stateItem1 = stateItems[i + j];
                    eightBits1 = stateItem1 + eightBits1;
                }
                byte d1 = Convert.ToByte(eightBits1, 2);

                portStateData.Add(d1);
                portStateData.Add((byte)0x01);

                // The zero frame gets one [0x00, 0x01] pair for each frame byte, so both frames
                // have the same length.
                portStateData2.Add((byte)0x00);
                portStateData2.Add((byte)0x01);
                
                portStateCount++;
            }

            List<double> levels = new List<double>();
            foreach (var changedLevel in changedLevels)
            {
                levels.Add(changedLevel.Value);
            }
            bool zeroValue = true;
            foreach (double level in levels)
            {
                if (level != 0)
                {
                    zeroValue = false;
                    break;
                }
            }
            if (zeroValue)
                data.AddRange(portStateData2);
            else
                data.AddRange(portStateData);

            return data;
        }

        /// <summary>
        /// Writes the pair [number, 0x02]. Number must be 0..255 or Convert.ToByte throws.
        /// </summary>
        public static Data ActionMark(int number)
        {
            Data data = new Data();
            byte b = Convert.ToByte(number);
            data.Add(b);
            data.Add((byte)0x02);

            actionMarkCount++;

            return data;
        }

        /// <summary>
        /// The flag byte is built from bits 1, lastLevel==100, 0, isInvert, 0000, most significant
        /// bit first. Trace: lastLevel 100 without inversion gives 0xC0, and lastLevel 50 with
        /// inversion gives 0x90. The pair [flag, 0x03] is followed by the version byte and a
        /// file-type byte.
        /// </summary>
        public static Data End(bool isInvert, int lastLevel)
        {
            Data data = new Data();
            string s = "1";
            if (lastLevel == 100)
                s += "1";
            else
                s += "0";
            s += "0";
            if (isInvert)
                s += "1";
            else
                s += "0";
            s += "0000";
            int dec = Convert.ToInt32(s, 2);
            byte b = Convert.ToByte(dec);
            data.Add(b);
            data.Add((byte)0x03);

            specialCount++;

            data.Add(Convert.ToByte(NY4BinaryCode.version));
            if (settings != null)
            {
                // vix writes 0 and vdx writes 1; any other type has no case, so no type byte
                // follows the version.
                switch (settings.Type)
                {
                    case ConvertFileType.vix:
                        data.Add(0);
                        break;
                    case ConvertFileType.vdx:
                        data.Add(1);
                        break;
                }
            }
            else
                data.Add(0);

            return data;
        }

        /// <summary>
        /// Always writes [0x80, 0x03], the flag byte with only its top bit set, and counts it as a
        /// special pair. No version or type byte follows.
        /// </summary>
        public static Data End(ConvertSettings settings)
        {
            Data data = new Data();
            string s = "1";
            s += "0";
            s += "0";
            s += "0";
            s += "0000";
            int dec = Convert.ToInt32(s, 2);
            byte b = Convert.ToByte(dec);
            data.Add(b);
            data.Add((byte)0x03);

            specialCount++;

            return data;
        }
    }
}
