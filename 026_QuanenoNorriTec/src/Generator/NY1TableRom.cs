/*
 * Encodes the steps of each pin's sentences into 8-byte table records. It also records, in a
 * static map shared by every instance, the step index at which each sentence begins. GetBinaryCode
 * walks pins and sentence groups and emits steps only for groups whose pin is configured to use
 * them. For the other groups it stores an offset looked up from sentences already recorded.
 * GetStepCount repeats the same walk without encoding, to compute the table's byte size and fill
 * the same map. Each record holds a start/length word, an output-disable mask, a flag byte and
 * 0xFF, and each section's size is kept in SectionJumpRomSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.NorriTec.Core;
using Quaneno.Action.Core;

namespace Quaneno.NorriTec.Generator
{
    public class NY1TableRom : AbstractTableRom
    {
        /// <summary>
        /// Same base and record size as the start table; GetStepCount returns 512 plus 8 bytes per
        /// step.
        /// </summary>
        private const int startAddress = 512;
        private const int bytesPerStep = 8;
        // variable
        private static readonly Dictionary<string, int> sentenceOffset = new Dictionary<string, int>();
        private readonly Dictionary<string, AbstractDataInfo> sectionAddress = new Dictionary<string, AbstractDataInfo>();
        private List<bool> disOutputs = new List<bool>();
        /// <summary>
        /// Number of pins whose output is not disabled, fixed at construction; it scales mute
        /// lengths in GetStepBinaryCode.
        /// </summary>
        private readonly int outputCount;
        private readonly List<IScript> pins = new List<IScript>();
        private readonly NY1OptionInfo ny1Options;
        /// <summary>
        /// Names of pins set as inputs; stays null when no options are given.
        /// </summary>
        private List<string> inputPinNames;

        /// <summary>
        /// Set to the group's EndSentenceName when that parses as a number, or to 0 when it does
        /// not. It keeps its previous value when no matching group is processed.
        /// </summary>
        public int OkyPage0SentenceNumber { get; private set; }

        public int OkyPage1SentenceNumber { get; private set; }

        public int Oky2Page0SentenceNumber { get; private set; }

        public int Oky2Page1SentenceNumber { get; private set; }

        /// <summary>
        /// Exposes the static map, keyed Group_N (for example OKY_Page0_3) with step indexes as
        /// values. Because the map is static, every instance and GetStepCount clear and refill the
        /// same dictionary, so the last call decides its contents.
        /// </summary>
        public Dictionary<string, int> SentenceOffset => sentenceOffset;

        /// <summary>
        /// Half of each section's rounded length, stored the first time a step uses that section.
        /// Later steps that use the same section are not checked against the chip limit again.
        /// </summary>
        internal Dictionary<string, long> SectionJumpRomSize { get; } = new Dictionary<string, long>();

        public NY1TableRom(Dictionary<string, AbstractDataInfo> sectionAddress, List<IScript> pins, NY1OptionInfo ny1Options)
        {
            this.sectionAddress = sectionAddress;
            this.pins = pins;
            this.ny1Options = ny1Options;
            // inputPinNames is set only when options are given. GetEnableOutputsCode reads it, and
            // that call is reached only after GetBinaryCode's own null-options check.
            if (ny1Options != null) this.inputPinNames = this.GetInputPinNames(ny1Options);
            this.outputCount = this.GetOutputCount();
        }

        public override bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            data = new List<byte>();
            // Cleared first because entries left from an earlier build would block new ones
            // through the ContainsKey checks below.
            sentenceOffset.Clear();
            // Counts steps, not bytes: each emitted step adds one, and sentence offsets are stored
            // in these units.
            int address = 0;

            if (ny1Options == null) return false;

            // get pin binary code
            foreach (IScript pin in pins)
            {
                foreach (ISentenceGroup sentenceGroup in pin.SentenceGroup)
                {
                    // In normal mode Page1 groups are left out, matching the single-page layout of
                    // the start table.
                    if (ny1Options.Io5.IsNormalMode && sentenceGroup.Name.Contains("Page1")) continue;

                    if (ny1Options.Oky2OptionInfo.IsInput && sentenceGroup.Name.Contains("OKY2"))
                    {
                        // The end sentence name is read as a number here; text that does not parse
                        // gives 0.
                        if (!Int32.TryParse(sentenceGroup.EndSentenceName, out var sentenceNumber)) sentenceNumber = 0;
                        if (sentenceGroup.Name.Contains("Page0")) Oky2Page0SentenceNumber = sentenceNumber;
                        else if (sentenceGroup.Name.Contains("Page1")) Oky2Page1SentenceNumber = sentenceNumber;

                        foreach (ISentence sentence in sentenceGroup.Sentences)
                        {
                            // Keys use the 1-based position in the group, so the third sentence of
                            // OKY2_Page0 is OKY2_Page0_3. Sentences without steps get no key, and
                            // the first offset recorded for a key is kept.
                            var key = $"{sentenceGroup.Name}_{sentenceGroup.Sentences.IndexOf(sentence) + 1}";
                            if (!SentenceOffset.ContainsKey(key) && sentence.Steps.Count != 0) SentenceOffset[key] = address;

                            foreach (IStep step in sentence.Steps)
                            {
                                var stepBinaryCode = this.GetStepBinaryCode(step, projectFile);
                                // An empty encoding means a missing section or a size over the
                                // chip limit. The whole build then fails, and data holds only the
                                // records emitted so far.
                                if (stepBinaryCode.Count() == 0) return false;

                                data.AddRange(stepBinaryCode);
                                address++;
                            }
                        }
                    }
                    else if ((ny1Options.Oky1OptionInfo.IsInput || ny1Options.EnPowerOnPlay || ny1Options.Oky1OptionInfo.IsInput || ny1Options.Oky1OptionInfo.IsLowActive) && sentenceGroup.Name.Contains("OKY") && !sentenceGroup.Name.Contains("OKY2"))
                    {
                        if (!Int32.TryParse(sentenceGroup.EndSentenceName, out var sentenceNumber)) sentenceNumber = 0;
                        if (sentenceGroup.Name.Contains("Page0")) OkyPage0SentenceNumber = sentenceNumber;
                        else if (sentenceGroup.Name.Contains("Page1")) OkyPage1SentenceNumber = sentenceNumber;

                        foreach (ISentence sentence in sentenceGroup.Sentences)
                        {
                            var key = $"{sentenceGroup.Name}_{sentenceGroup.Sentences.IndexOf(sentence) + 1}";
                            if (!SentenceOffset.ContainsKey(key) && sentence.Steps.Count != 0) SentenceOffset[key] = address;

                            foreach (IStep step in sentence.Steps)
                            {
                                var stepBinaryCode = this.GetStepBinaryCode(step, projectFile);
                                if (stepBinaryCode.Count() == 0) return false;

                                data.AddRange(stepBinaryCode);
                                address++;
                            }
                        }
                    }
                    else if (ny1Options.Io3.IsInput && sentenceGroup.Name.Contains("IO1"))
                    {
                        // An IO1 end sentence that names an already recorded sentence reuses its
                        // offset, so no steps are emitted. For example, EndSentenceName "2 (OKY2)"
                        // on IO1_Page0 looks up OKY2_Page0_2.
                        var offset = GetSentenceOffset(sentenceGroup.Name, sentenceGroup.EndSentenceName);
                        // Steps are emitted only when no match was found and the end name is not
                        // "0". A "0" with no match stores -1 under the _1 key.
                        if (offset == -1 && sentenceGroup.EndSentenceName != "0")
                        {
                            foreach (ISentence sentence in sentenceGroup.Sentences)
                            {
                                var key = $"{sentenceGroup.Name}_{sentenceGroup.Sentences.IndexOf(sentence) + 1}";
                                if (!SentenceOffset.ContainsKey(key) && sentence.Steps.Count != 0) SentenceOffset[key] = address;

                                foreach (IStep step in sentence.Steps)
                                {
                                    var stepBinaryCode = this.GetStepBinaryCode(step, projectFile);
                                    if (stepBinaryCode.Count() == 0) return false;

                                    data.AddRange(stepBinaryCode);
                                    address++;
                                }
                            }
                        }
                        else
                        {
                            var key = sentenceGroup.Name + "_1";
                            if (!SentenceOffset.ContainsKey(key)) SentenceOffset[key] = offset;
                        }
                    }
                    else
                    {
                        // Every other group, including those for pins not set as inputs, emits
                        // nothing and stores the looked-up offset (possibly -1) under its _1 key.
                        // The start table's prefix lookups can pick this key up.
                        var key = sentenceGroup.Name + "_1";
                        if (!SentenceOffset.ContainsKey(key)) SentenceOffset[key] = GetSentenceOffset(sentenceGroup.Name, sentenceGroup.EndSentenceName);
                    }
                }
            }

            // Stores the byte size of the encoded records in the inherited length field.
            length = data.Count;
            return true;
        }

        /// <summary>
        /// Walks groups in the same order and under the same conditions as GetBinaryCode, but only
        /// counts steps. It therefore fills the static offset map without section data or a project
        /// file. It returns 512 + 8 * stepCount, so 10 steps give 592. With null options it returns
        /// 0, after the map has already been cleared.
        /// </summary>
        public static int GetStepCount(List<IScript> pins, NY1OptionInfo ny1Options)
        {
            sentenceOffset.Clear();
            int address = 0;
            int stepCount = 0;

            if (ny1Options == null) return 0;

            // get pin binary code
            foreach (IScript pin in pins)
            {
                foreach (ISentenceGroup sentenceGroup in pin.SentenceGroup)
                {
                    if (ny1Options.Io5.IsNormalMode && sentenceGroup.Name.Contains("Page1")) continue;

                    if (ny1Options.Oky2OptionInfo.IsInput && sentenceGroup.Name.Contains("OKY2"))
                    {
                        foreach (ISentence sentence in sentenceGroup.Sentences)
                        {
                            var key = $"{sentenceGroup.Name}_{sentenceGroup.Sentences.IndexOf(sentence) + 1}";
                            if (!sentenceOffset.ContainsKey(key) && sentence.Steps.Count != 0) sentenceOffset[key] = address;
                            // address advances by the whole sentence at once, matching the
                            // per-step increments in GetBinaryCode.
                            address += sentence.Steps.Count;
                            stepCount += sentence.Steps.Count;
                        }
                    }
                    else if ((ny1Options.Oky1OptionInfo.IsInput || ny1Options.EnPowerOnPlay || ny1Options.Oky1OptionInfo.IsInput || ny1Options.Oky1OptionInfo.IsLowActive) && sentenceGroup.Name.Contains("OKY") && !sentenceGroup.Name.Contains("OKY2"))
                    {
                        foreach (ISentence sentence in sentenceGroup.Sentences)
                        {
                            var key = $"{sentenceGroup.Name}_{sentenceGroup.Sentences.IndexOf(sentence) + 1}";
                            if (!sentenceOffset.ContainsKey(key) && sentence.Steps.Count != 0) sentenceOffset[key] = address;

                            address += sentence.Steps.Count;
                            stepCount += sentence.Steps.Count;
                        }
                    }
                    else if (ny1Options.Io3.IsInput && sentenceGroup.Name.Contains("IO1"))
                    {
                        var offset = GetSentenceOffset(sentenceGroup.Name, sentenceGroup.EndSentenceName);
                        if (offset == -1 && sentenceGroup.EndSentenceName != "0")
                        {
                            foreach (ISentence sentence in sentenceGroup.Sentences)
                            {
                                var key = $"{sentenceGroup.Name}_{sentenceGroup.Sentences.IndexOf(sentence) + 1}";
                                if (!sentenceOffset.ContainsKey(key) && sentence.Steps.Count != 0) sentenceOffset[key] = address;

                                address += sentence.Steps.Count;
                                stepCount += sentence.Steps.Count;
                            }
                        }
                        else
                        {
                            var key = sentenceGroup.Name + "_1";
                            if (!sentenceOffset.ContainsKey(key)) sentenceOffset[key] = offset;
                        }
                    }
                    else
                    {
                        var key = sentenceGroup.Name + "_1";
                        if (!sentenceOffset.ContainsKey(key)) sentenceOffset[key] = GetSentenceOffset(sentenceGroup.Name, sentenceGroup.EndSentenceName);
                    }
                }
            }
            return startAddress + stepCount * bytesPerStep;
        }

        /// <summary>
        /// Resolves an end sentence name to a stored step index, looking only at keys recorded
        /// earlier in the walk. The page is the part of the group name after the first underscore.
        /// A two-word value such as "3 (OKY2)" on IO1_Page1 looks for OKY2_Page1_3, and a single
        /// number such as "5" looks for OKY_Page1_5. Matching ignores case; unparsable or unmatched
        /// names give -1.
        /// </summary>
        private static int GetSentenceOffset(string sentenceName, string endSentenceName)
        {
            var split = endSentenceName.Split(' ');
            var targetSentence = sentenceName.Split('_')[1];

            if (split.Length == 2)
            {
                if (Int32.TryParse(split[0], out int sentenceNumber))
                {
                    var targetName = $"{split[1].Trim('(', ')')}_{targetSentence}_{sentenceNumber}";
                    foreach (var key in sentenceOffset.Keys.Where(key => String.Compare(targetName, key, StringComparison.OrdinalIgnoreCase) == 0)) return sentenceOffset[key];
                    return -1;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (Int32.TryParse(endSentenceName, out int sentenceNumber))
                {
                    var targetName = $"OKY_{targetSentence}_{sentenceNumber}";
                    foreach (var key in sentenceOffset.Keys.Where(key => String.Compare(targetName, key, StringComparison.OrdinalIgnoreCase) == 0)) return sentenceOffset[key];
                    return -1;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Builds the 8-byte record for one step, or returns an empty sequence, which the caller
        /// treats as failure.
        /// </summary>
        private IEnumerable<byte> GetStepBinaryCode(IStep step, NY1ProjectFile projectFile)
        {
            var bytes = new List<byte>();
            int startAddress;
            int length;
            if (step.IsMute)
            {
                startAddress = 0;
                // A mute step has no section data. Its length is MuteLength divided by 62.5, times
                // the number of active outputs, plus one. Example: 500 with 3 outputs gives 8 * 3
                // + 1 = 25, and a cached size of 12.
                length = (int)((step.MuteLength / 62.5) * this.outputCount);
                length += 1;
                if (!this.SectionJumpRomSize.ContainsKey(step.SectionName))
                {
                    int romSize = length >> 1;
                    if (projectFile.IcName == IcSeries.NY1B105A || projectFile.IcName == IcSeries.NY1B107A || projectFile.IcName == IcSeries.NY1B207A)
                    {
                        if (romSize > 4094)
                        {
                            return bytes;
                        }
                    }

                    this.SectionJumpRomSize.Add(step.SectionName, romSize);
                }
            }
            else
            {
                if (!sectionAddress.ContainsKey(step.SectionName)) return bytes;

                // StartAddress and Length are converted through their string form, so they must
                // print as plain integers or Parse throws.
                startAddress = Int32.Parse(sectionAddress[step.SectionName].StartAddress.ToString());
                // One is added and the result rounded up to even: a section length of 9 becomes
                // 10, and a length of 10 becomes 12.
                length = Int32.Parse(sectionAddress[step.SectionName].Length.ToString()) + 1;

                if ((length % 2) != 0)
                {
                    length += 1;
                }

                // these OTP chips support jump commands up to 4094 only
                if (!this.SectionJumpRomSize.ContainsKey(step.SectionName))
                {
                    // Half the even length, so a length of 12 gives 6; this value is both compared
                    // with the limit and cached.
                    int romSize = length >> 1;
                    if (projectFile.IcName == IcSeries.NY1B105A || projectFile.IcName == IcSeries.NY1B107A || projectFile.IcName == IcSeries.NY1B207A)
                    {
                        if (romSize > 4094)
                        {
                            return bytes;
                        }
                    }

                    this.SectionJumpRomSize.Add(step.SectionName, romSize);
                }
            }

            // start and length bits
            bytes.AddRange(this.GetStartAndLengthCode(startAddress, length));
            // disable ouput
            bytes.AddRange(this.GetEnableOutputsCode(step.EnableOutputs));
            // mute extension
            var b4 = (byte)(0xF0 + ((Convert.ToInt16(!step.IsMute) & 0x01) << 3));
            // extension and end bits
            b4 = (byte)(b4 + ((Convert.ToInt16(step.Extension) & 0x03) << 1) + ((Convert.ToInt16(step.IsEnd) & 0x01)));
            // Flag byte layout: the top nibble is 0xF, bit 3 is set for a non-mute step, bits 1-2
            // hold the extension and bit 0 is the end flag. A non-mute end step with extension 2
            // gives 0xF0 + 8 + 4 + 1 = 0xFD.
            bytes.Add(b4);
            // Completes the 8-byte record: 4 start/length bytes, 2 mask bytes, the flag byte and
            // this pad byte.
            bytes.Add(0xFF);

            return bytes;
        }

        /// <summary>
        /// Counts how many of the fifteen listed pins have DisOutput false, giving 0 to 15. With no
        /// options the count is 0, and mute steps then get a length of 1.
        /// </summary>
        private int GetOutputCount()
        {
            var count = 0;
            if (this.ny1Options != null)
            {
                if (!this.ny1Options.Oky1OptionInfo.DisOutput) count += 1;

                if (!this.ny1Options.Oky2OptionInfo.DisOutput) count += 1;

                if (!this.ny1Options.Io3.DisOutput) count += 1;

                if (!this.ny1Options.Io4.DisOutput) count += 1;

                if (!this.ny1Options.Io5.DisOutput) count += 1;

                if (!this.ny1Options.Io6.DisOutput) count += 1;

                if (!this.ny1Options.Io7.DisOutput) count += 1;

                if (!this.ny1Options.Io8.DisOutput) count += 1;

                if (!this.ny1Options.Io9.DisOutput) count += 1;

                if (!this.ny1Options.Io10.DisOutput) count += 1;

                if (!this.ny1Options.Io11.DisOutput) count += 1;

                if (!this.ny1Options.Io12.DisOutput) count += 1;

                if (!this.ny1Options.Io13.DisOutput) count += 1;

                if (!this.ny1Options.Io14.DisOutput) count += 1;

                if (!this.ny1Options.Io15.DisOutput) count += 1;
            }
            return count;
        }

        /// <summary>
        /// Places half the length from bit 0 and the start address divided by 8 from bit 17, then
        /// splits the int into 4 bytes in the machine's byte order. Example: start 256 and length
        /// 12 give 6 | (32 &lt;&lt; 17) = 0x00400006.
        /// </summary>
        private IEnumerable<byte> GetStartAndLengthCode(int startAddress, int length)
        {
            // NY1 series
            return BitConverter.GetBytes((length >> 1) | ((startAddress >> 3) << 17));
        }

        /// <summary>
        /// Rewrites the caller's array in place. Each byte becomes the next byte shifted left by
        /// one, ORed with the current byte shifted right by one, truncated to 8 bits. The last byte
        /// becomes 0x80 plus itself shifted right by one. Example: {0x03, 0x01} becomes {0x03,
        /// 0x80}.
        /// </summary>
        private IEnumerable<byte> GetLengthCode(byte[] lengthBytes)
        {
            for (int i = 0; i < lengthBytes.Length; i++)
            {
                if (i + 1 < lengthBytes.Length)
                {
                    lengthBytes[i] = (byte)((lengthBytes[i + 1] << 1) | (lengthBytes[i] >> 1));
                }
                else if (i == lengthBytes.Length - 1)
                {
                    lengthBytes[i] = (byte)(0x80 + (lengthBytes[i] >> 1));
                }
            }
            return lengthBytes;
        }

        /// <summary>
        /// The same in-place rewrite with a four-bit step. Each byte becomes the next byte shifted
        /// left by four plus the current byte shifted right by four, truncated to 8 bits, and the
        /// last byte becomes 0xF0 plus its high nibble. Example: {0x12, 0x34} becomes {0x41, 0xF3}.
        /// </summary>
        private IEnumerable<byte> GetStartAddressCode(byte[] lengthBytes)
        {
            for (int i = 0; i < lengthBytes.Length; i++)
            {
                if (i + 1 < lengthBytes.Length)
                {
                    lengthBytes[i] = (byte)((lengthBytes[i + 1] << 4) + (lengthBytes[i] >> 4));
                }
                else if (i == lengthBytes.Length - 1)
                {
                    lengthBytes[i] = (byte)(0xF0 + (lengthBytes[i] >> 4));
                }
            }
            return lengthBytes;
        }

        /// <summary>
        /// Lists the pins configured as inputs, plus O3 whenever Io5 is not in normal mode;
        /// GetEnableOutputsCode forces these pins' outputs off.
        /// </summary>
        private List<string> GetInputPinNames(NY1OptionInfo ny1Options)
        {
            var result = new List<string>();
            if (ny1Options != null)
            {
                if (ny1Options.Oky1OptionInfo.IsInput) result.Add("OKY");

                if (ny1Options.Oky2OptionInfo.IsInput) result.Add("OKY2");

                if (ny1Options.Io3.IsInput) result.Add("IO1");

                if (ny1Options.Io4.IsInput) result.Add("IO2");

                if (!ny1Options.Io5.IsNormalMode) result.Add("O3");
            }
            return result;
        }

        /// <summary>
        /// Builds a 16-bit mask with one bit per entry, in the dictionary's enumeration order. A
        /// bit is set when that output is disabled or the pin is in the input list. Example: three
        /// entries that are enabled, disabled and enabled set only bit 1, giving 0x0002 before the
        /// top bit is added.
        /// </summary>
        private IEnumerable<byte> GetEnableOutputsCode(Dictionary<string, bool> enableOutputs)
        {
            short result = 0x00;
            var index = 0;
            foreach (var pinName in enableOutputs.Keys)
            {
                var isEnable = enableOutputs[pinName];
                if (inputPinNames.Count > 0 && inputPinNames.Contains(pinName)) isEnable = false;
                result += (short)(Math.Pow(2, index) * Convert.ToInt16(!isEnable));
                index++;
            }
            result += (short)Math.Pow(2, 15);
            return BitConverter.GetBytes(result);
        }
    }
}
