/*
 * Rewrites a stream of 16-bit note words that ends with 0xFFFF into a new word stream, changing
 * the patch field in bits 4–6. One-channel input gives two output words per input word, each with
 * its own patch offset. Two-channel input keeps one word per input word. For each word, the
 * running note durations decide whether tone 1's or tone 2's patch setting applies. When the
 * channel count is 1 or 2, the output ends with 0xFFFF; for any other count the result is an empty
 * array.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.MIDIConverter.NY2
{
    internal class ConvertToOtpData
    {
        internal static byte[] Convert(byte[] datas, int channelCount, PatchSettingType tone1PatchSetting, PatchSettingType tone2PatchSetting)
        {
            BinaryWriter writer = new BinaryWriter(new MemoryStream());
            BinaryReader reader = new BinaryReader(new MemoryStream(datas));

            byte[] returns;
            if (channelCount == 1)
            {
                // Reads at most Length/2 words, so a trailing odd byte is ignored. Input without
                // 0xFFFF is read to its end.
                for (int i = 0; i < datas.Length / sizeof(short); i++)
                {
                    ushort data = reader.ReadUInt16();
                    if (data == 0xFFFF)
                        break;

                    // Bits 4–6 hold the patch field, and the mask 0xff8f clears exactly those bits
                    // before the new value is ORed in. Under Multiple, field 3 in 0x0130 becomes
                    // 2, giving 0x0120, while a field of 0 stays 0.
                    ushort value = (ushort)((data >> 4) & 0x07);
                    if (tone1PatchSetting == PatchSettingType.Multiple)
                    {
                        if (value == 0x00)
                            value = 0x01;
                        value--;
                        value <<= 4;
                        ushort data1 = (ushort)(data & 0xff8f);
                        data1 |= value;
                        writer.Write(data1);
                    }
                    else
                        writer.Write(data);

                    // The second output word is recomputed from the unmodified input. Multiple
                    // lowers the field by 2, with 0 and 1 both giving 0; otherwise it lowers the
                    // field by 1, with 0 giving 0. For 0x0130 this writes 0x0110 under Multiple or
                    // 0x0120 otherwise.
                    value = (ushort)((data >> 4) & 0x07);
                    if (tone1PatchSetting == PatchSettingType.Multiple)
                    {
                        if (value == 0x00 || value == 0x01)
                            value = 0x02;
                        value -= 2;
                    }
                    else
                    {
                        if (value == 0x00)
                            value = 0x01;
                        value--;
                    }

                    value <<= 4;
                    data &= 0xff8f;
                    data |= value;
                    writer.Write(data);
                }
                writer.Write((ushort)0xFFFF);
            }
            if (channelCount == 2)
            {
                // Maps the note field in bits 8–10 to a duration. A field of 7 has no entry, so
                // the lookup throws KeyNotFoundException.
                Dictionary<byte, uint> notes = new Dictionary<byte, uint>
                {
                    { 0x00, 0x10 },
                    { 0x01, 0x08 },
                    { 0x02, 0x04 },
                    { 0x03, 0x02 },
                    { 0x04, 0x01 },
                    { 0x05, 0x40 },
                    { 0x06, 0x20 },
                };

                // Words go to tone 1 until its total duration passes tone 2's, then to tone 2
                // until tone 2's total reaches tone 1's. Example: a note-0 word (16) on tone 1
                // makes 16 > 0, so the next two note-1 words (8 each) go to tone 2. The second of
                // these brings tone 2 to 16 >= 16 and switches back to tone 1.
                bool c1 = true;
                uint[] times = new uint[] { 0x00, 0x00 };
                for (int i = 0; i < datas.Length / sizeof(short); i++)
                {
                    ushort data = reader.ReadUInt16();
                    if (data == 0xFFFF)
                        break;

                    byte value = (byte)((data >> 8) & 0x07);   // 音符
                    if (c1)
                    {
                        times[0] += notes[value];
                        if (tone1PatchSetting == PatchSettingType.Multiple)
                        {
                            ushort data1 = (ushort)((data >> 4) & 0x07);
                            if (data1 == 0x00)
                                data1 = 0x01;
                            data1--;
                            data1 <<= 4;
                            data &= 0xff8f;
                            data |= data1;
                        }
                        writer.Write(data);
                        if (times[0] > times[1])
                            c1 = false;
                    }
                    else
                    {
                        times[1] += notes[value];
                        if (tone2PatchSetting == PatchSettingType.Multiple)
                        {
                            ushort data1 = (ushort)((data >> 4) & 0x07);
                            if (data1 == 0x00)
                                data1 = 0x01;
                            data1--;
                            data1 <<= 4;
                            data &= 0xff8f;
                            data |= data1;
                        }
                        writer.Write(data);
                        if (times[1] >= times[0])
                            c1 = true;
                    }
                }
                writer.Write((ushort)0xFFFF);
            }

            // Rewinds the writer's stream before reading, so the whole written content is copied
            // into the result.
            returns = new byte[writer.BaseStream.Length];
            writer.BaseStream.Position = 0;
            writer.BaseStream.Read(returns, 0, returns.Length);

            return returns;
        }
    }
}
