/*
 * Rewrites an event buffer for output, all inside Execute. It builds EvBuffer from the view file's
 * buffer. For some chip series it toggles fixed bits at 0x2100–0x2103, and for NY2410A with a self
 * mode switch it fills a pin-dependent set of bytes with 0xFF. For NY2410H, when the tone and
 * channel options are present, it keeps the first 0x2400 bytes and re-encodes each MIDI and mute
 * section behind them. It then pads each section, patches the matching step-table entries with the
 * new start offsets, and copies the rebuilt image back into EvBuffer.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    class NY2EvModify : absEvModify
    {
        public NY2EvModify(IBinFile binFile)
            : base(binFile)
        {
        }

        /// <summary>
        /// Execute reads EvBuffer, version and options through this cast, so BinFile must be an
        /// NY2ViewBinFile; otherwise the as yields null and the first access throws
        /// NullReferenceException.
        /// </summary>
        private NY2ViewBinFile ViewBinFile => BinFile as NY2ViewBinFile;

        /// <summary>
        /// Edits EvBuffer in place; the NY2410H branch may also swap EvBuffer for a larger buffer
        /// that holds the rebuilt image.
        /// </summary>
        internal override void Execute()
        {
            // Every edit and section read below goes through this EvBuffer, which is rebuilt from
            // the view file's buffer each time Execute runs.
            EvBuffer = new ByteBuffer(ViewBinFile.EvBuffer, 1);
            byte evCode;
            Option<PatchSettingType> opt_tone1;
            Option<PatchSettingType> opt_tone2;
            Option<ChannelModeType> opt_uni;
            switch (BinFile.Chip.ChipSeries)
            {
                case ChipSeries.NY2311A:
                case ChipSeries.NY2311H:
                case ChipSeries.NY2511G:
                case ChipSeries.NY2511S:
                case ChipSeries.NY2511Y:
                    // XOR toggles bits rather than setting them: 0x2100 gets 0x04 and 0x80 flipped
                    // (net XOR 0x84), so 0x00 becomes 0x84 and 0x84 becomes 0x00.
                    evCode = (byte)(EvBuffer[0x2100] ^ 0x04);
                    evCode = (byte)(evCode ^ 0x80);
                    EvBuffer[0x2100] = evCode;

                    evCode = (byte)(EvBuffer[0x2101] ^ 0x04);
                    EvBuffer[0x2101] = evCode;

                    // Only revision B also toggles bit 0 of 0x2103; other revisions leave that
                    // byte as read.
                    if (Revision == ChipRevision.B)
                        EvBuffer[0x2103] = (byte)(EvBuffer[0x2103] ^ 0x01);
                    break;
                case ChipSeries.NY2410A:
                    // Net toggles for this series: 0x2100 by 0x42, 0x2101 by 0x88, 0x2102 by 0x10,
                    // and 0x2103 by 0x08 (0x09 on revision B); e.g. 0x2101 = 0x0F becomes 0x87.
                    evCode = (byte)(EvBuffer[0x2100] ^ 0x02);
                    evCode = (byte)(evCode ^ 0x40);
                    EvBuffer[0x2100] = evCode;

                    evCode = (byte)(EvBuffer[0x2101] ^ 0x08);
                    evCode = (byte)(evCode ^ 0x80);
                    EvBuffer[0x2101] = evCode;

                    EvBuffer[0x2102] = (byte)(EvBuffer[0x2102] ^ 0x10);
                    evCode = (byte)(EvBuffer[0x2103] ^ 0x08);

                    if (Revision == ChipRevision.B)
                        evCode = (byte)(evCode ^ 0x01);

                    EvBuffer[0x2103] = evCode;

                    #region 针对 NY2440AD 系列, Option 更动
                    // Runs only when the application version is from 1.50 to 1.76 inclusive and
                    // both mode-switch options exist; otherwise these bytes keep their values.
                    if ((ViewBinFile.ApplicationVersion.CompareTo(1, 50) >= 0) &&
                       (ViewBinFile.ApplicationVersion.CompareTo(1, 76) <= 0) &&
                       BinFile.TryGetOption<SwitchType>(OptionItem.ModeSwitch, out var opt_ms) &&
                       BinFile.TryGetOption<PinType>(OptionItem.ModeSwitchKey, out var opt_ms_pin))
                    {
                        if (opt_ms.Value == SwitchType.Self)
                        {
                            // IO2 selects 0x2238/0x2239 and 0x2278/0x2279, and any other pin
                            // selects 0x223C/0x223D and 0x227C/0x227D; in each case the second
                            // pair sits 0x40 above the first.
                            if (opt_ms_pin.Value == PinType.IO2)
                            {
                                EvBuffer[0x2238] = 0xFF;
                                EvBuffer[0x2239] = 0xFF;
                                EvBuffer[0x2278] = 0xFF;
                                EvBuffer[0x2279] = 0xFF;
                            }
                            else
                            {
                                EvBuffer[0x223C] = 0xFF;
                                EvBuffer[0x223D] = 0xFF;
                                EvBuffer[0x227C] = 0xFF;
                                EvBuffer[0x227D] = 0xFF;
                            }
                        }
                    }
                    #endregion
                    break;
                default:
                    break;
            }

            // NY2410H has no case in the switch above, so its bytes 0x2100–0x2103 stay as read;
            // the rebuild below needs all three options to be readable.
            if (BinFile.Chip.ChipSeries == ChipSeries.NY2410H &&
                ViewBinFile.TryGetOption(OptionItem.Tone1PatchSetting, out opt_tone1) &&
                ViewBinFile.TryGetOption(OptionItem.Tone2PatchSetting, out opt_tone2) &&
                ViewBinFile.TryGetOption(OptionItem.ChannelCount, out opt_uni))
            {
                // A mask value of -1 falls back to _90AA, so -1 is never passed to GetBody.
                var mask = BinFile.Chip.IsMaskChip ? BinFile.Chip.MaskPN : BinFileManager.RecommendedMask(BinFile);

                if ((int)mask == -1)
                    mask = MaskRomId._90AA;

                var body = MaskRomManager.GetBody(mask) as NY2MaskRom;

                // Padding unit in bytes for each rebuilt section: half the mask ROM's
                // VoiceAlignment, or 1 (no extra padding) when the body is not an NY2MaskRom; e.g.
                // VoiceAlignment 64 gives align 32.
                var align = 1;

                if (body != null)
                    align = body.VoiceAlignment / 2;

                var midiSections = ViewBinFile.GetSections<MidiSection>();
                var muteSections = ViewBinFile.GetSections<NY2MuteSection>();
                // Step table whose entries get new section addresses; entry n is written starting
                // at byte n*8 of the copied header.
                var steps = ViewBinFile.GetSentences<NY2AAStep>()[SentencesModeType.First][StepTableType.OKY1];

                // New image: the first 0x2400 bytes of EvBuffer are copied unchanged, and every
                // rebuilt section is appended after them, MIDI sections first and then mute
                // sections, so the first one starts at 0x2400.
                var tMs = new BinaryWriter(new MemoryStream());
                for (var i = 0; i < 0x2400; i++)
                {
                    tMs.Write(EvBuffer[i]);
                }

                // In single-channel mode every event is written twice: once with tone 1's octave
                // rule and once with tone 2's octave rule below. The result is twice
                // as long as the source.
                if (opt_uni.Value == ChannelModeType.Single)
                {
                    // count is the section's index within its own list and is matched against
                    // step.SectionIndex.
                    var count = 0;;
                    #region Midi
                    foreach (var section in midiSections)
                    {
                        var offset = section.StartAddress;
                        // Only the first RomSize/2 bytes of the section are taken, and they are
                        // read as little-endian 16-bit words, so an odd last byte is never read.
                        var buffer = new byte[section.RomSize / 2];

                        for (long i = 0; i < section.RomSize / 2; i++)
                        {
                            buffer[i] = EvBuffer[offset + i];
                        }

                        var tBW = new BinaryWriter(new MemoryStream());
                        var tBR = new BinaryReader(new MemoryStream(buffer));

                        for (var j = 0; j < (buffer.Length / 2); j++)
                        {
                            var evts = tBR.ReadUInt16();

                            // 0xFFFF ends the event list and later words are dropped; one 0xFFFF
                            // is written after the loop whether or not the source had one.
                            if (evts == 0xFFFF)
                            {
                                break;
                            }

                            // Bits 4–6 hold the octave field; the mask 0xFF8F clears just those
                            // bits before the new value is or-ed in.
                            var octave = (ushort)((evts >> 4) & 0x0007);


                            // Advance lowers the octave by one, and 0 stays 0; e.g. 0x1234 has
                            // octave 3 and becomes 0x1224. Other settings write the word
                            // unchanged.
                            if (opt_tone1.Value == PatchSettingType.Advance)
                            {
                                if (octave == 0) octave = 1;
                                octave--;
                                octave <<= 4;

                                var writeBytes = (ushort)(evts & 0xFF8F);
                                writeBytes |= octave;

                                tBW.Write(writeBytes);
                            }
                            else
                            {
                                tBW.Write(evts);
                            }

                            // The tone 2 copy is recomputed from the untouched event, so tone 1's
                            // change does not carry over; when tone 2 is not Advance the field is
                            // put back as it was.
                            octave = (ushort)((evts >> 4) & 0x0007);

                            if (opt_tone2.Value == PatchSettingType.Advance)
                            {
                                if (octave == 0) octave = 1;
                                octave--;
                            }

                            octave <<= 4;
                            evts &= 0xFF8F;
                            evts |= octave;

                            tBW.Write(evts);
                        }
                        tBW.Write((ushort)0xFFFF);

                        var tByte = new byte[tBW.BaseStream.Length];
                        tBW.BaseStream.Position = 0;
                        tBW.BaseStream.Read(tByte, 0, tByte.Length);
                        var newBytes = new List<byte>(tByte);

                        // Pads with 0xFF to a multiple of 16 bytes and then to a multiple of
                        // align; e.g. 22 bytes become 32, which already suits align 32.
                        while ((newBytes.Count % 16) != 0)
                            newBytes.Add(0xFF);

                        // Fixed fill for the step entry: with 0xFFF0, bytes 0 and 5 become 0xFF,
                        // byte 1 gets low nibble 0xF and byte 4 gets high nibble 0xF.
                        var type3 = 0xFFF0;

                        while (newBytes.Count % align != 0)
                            newBytes.Add(0xFF);

                        // offset becomes this section's byte address in the rebuilt image, taken
                        // before the section is appended.
                        offset = tMs.BaseStream.Length;
                        tMs.BaseStream.Position = offset;
                        tMs.Write(newBytes.ToArray());

                        foreach (var step in steps)
                        {
                            // Patches each step that points at this MIDI section (type 1, same
                            // index) at the slot given by steps.IndexOf.
                            if ((step.SectionType == 1) && (step.SectionIndex == count))
                            {
                                tMs.BaseStream.Position = steps.IndexOf(step) * 8;
                                tMs.Write((byte)((type3 >> 4) & 0xFF));
                                // Byte 1's high nibble takes bits 5–8 of the byte offset and byte
                                // 2 takes bits 9–16; bits 0–4 are not stored. E.g. offset 0x2400
                                // writes 0xFF, 0x0F, 0x12.
                                tMs.Write((byte)((((offset >> 1) & 0xF0) | ((type3 >> 12) & 0x0F))));
                                tMs.Write((byte)((offset >> 9) & 0xFF));
                                // Byte 3 is skipped and byte 4 is read so that its low nibble
                                // survives; the position then steps back to overwrite byte 4.
                                // Bytes 6 and 7 are not touched.
                                tMs.BaseStream.Position++;
                                evCode = (byte)tMs.BaseStream.ReadByte();
                                tMs.BaseStream.Position--;
                                tMs.Write((byte)((type3 & 0xF0) | (evCode & 0x0F)));
                                tMs.Write((byte)((type3 >> 8) & 0xFF));
                            }
                        }
                        count += 1;
                    }
                    #endregion

                    count = 0; ;
                    #region Melody
                    // Mute sections in single mode write each word twice, unchanged: 0x1234 0xFFFF
                    // gives 0x1234 0x1234 0xFFFF. Padding and step patching follow the MIDI loop,
                    // using step type 2.
                    foreach (var section in muteSections)
                    {
                        var offset = section.StartAddress;
                        var buffer = new byte[section.RomSize / 2];

                        for (long i = 0; i < section.RomSize / 2; i++)
                        {
                            buffer[i] = EvBuffer[offset + i];
                        }

                        var tBW = new BinaryWriter(new MemoryStream());
                        var tBR = new BinaryReader(new MemoryStream(buffer));

                        for (var j = 0; j < (buffer.Length / 2); j++)
                        {
                            var evts = tBR.ReadUInt16();

                            if (evts == 0xFFFF)
                            {
                                break;
                            }
                            tBW.Write(evts);
                            tBW.Write(evts);
                        }
                        tBW.Write((ushort)0xFFFF);

                        var tByte = new byte[tBW.BaseStream.Length];
                        tBW.BaseStream.Position = 0;
                        tBW.BaseStream.Read(tByte, 0, tByte.Length);
                        var newBytes = new List<byte>(tByte);

                        while ((newBytes.Count % 16) != 0)
                            newBytes.Add(0xFF);

                        var type3 = 0xFFF0;

                        while (newBytes.Count % align != 0)
                            newBytes.Add(0xFF);

                        offset = tMs.BaseStream.Length;
                        tMs.BaseStream.Position = offset;
                        tMs.Write(newBytes.ToArray());

                        foreach (var step in steps)
                        {
                            if ((step.SectionType == 2) && (step.SectionIndex == count))
                            {
                                tMs.BaseStream.Position = steps.IndexOf(step) * 8;
                                tMs.Write((byte)((type3 >> 4) & 0xFF));
                                tMs.Write((byte)((((offset >> 1) & 0xF0) | ((type3 >> 12) & 0x0F))));
                                tMs.Write((byte)((offset >> 9) & 0xFF));
                                tMs.BaseStream.Position++;
                                evCode = (byte)tMs.BaseStream.ReadByte();
                                tMs.BaseStream.Position--;
                                tMs.Write((byte)((type3 & 0xF0) | (evCode & 0x0F)));
                                tMs.Write((byte)((type3 >> 8) & 0xFF));
                            }
                        }
                        count += 1;
                    }
                    #endregion
                }
                else
                {
                    // Weight added to the current track per event, keyed by bits 8–10 of the word.
                    // Only 0–6 are keys, so a 7 there makes the indexer throw
                    // KeyNotFoundException.
                    var dict_oct_cnt = new Dictionary<byte, uint>()
                                       {
                                           [0x00] = 16,
                                           [0x01] = 8,
                                           [0x02] = 4,
                                           [0x03] = 2,
                                           [0x04] = 1,
                                           [0x05] = 64,
                                           [0x06] = 32
                                       };

                    // Declared outside the section loop, so track choice and weights carry over
                    // from one MIDI section to the next.
                    var isIoPhase1Track = true;
                    var track_evts_cnt = new uint[2];
                    var count = 0;

                    #region Midi
                    foreach (var section in midiSections)
                    {
                        var offset = section.StartAddress;
                        var buffer = new byte[section.RomSize / 2];

                        for (long i = 0; i < section.RomSize / 2; i++)
                        {
                            buffer[i] = EvBuffer[offset + i];
                        }

                        var tBW = new BinaryWriter(new MemoryStream());
                        var tBR = new BinaryReader(new MemoryStream(buffer));

                        for (var j = 0; j < (buffer.Length / 2); j++)
                        {
                            var evts = tBR.ReadUInt16();

                            if (evts == 0xFFFF)
                            {
                                break;
                            }

                            // e.g. 0x0423 gives command 4 and weight 1, while 0x0023 gives 0 and
                            // weight 16.
                            var cmd = (byte)((evts >> 8) & 0x07);

                            // Each event keeps its place and is written once; the flag only
                            // chooses whose octave rule applies. Track 1 hands over when its
                            // weight exceeds track 2's, and track 2 hands back once it reaches
                            // track 1's. E.g. commands 0,4,4: the first goes to track 1 (16 > 0,
                            // switch), and the next two go to track 2 (1, then 2, both below 16).
                            if (isIoPhase1Track)
                            {
                                track_evts_cnt[0] += dict_oct_cnt[cmd];

                                if (opt_tone1.Value == PatchSettingType.Advance)
                                {
                                    var octave = (ushort)((evts >> 4) & 0x0007);
                                    if (octave == 0) octave = 1;
                                    octave--;
                                    octave <<= 4;

                                    evts &= 0xFF8F;
                                    evts |= octave;
                                }

                                tBW.Write(evts);

                                if (track_evts_cnt[0] > track_evts_cnt[1])
                                    isIoPhase1Track = !isIoPhase1Track;
                                continue;
                            }

                            track_evts_cnt[1] += dict_oct_cnt[cmd];

                            if (opt_tone2.Value == PatchSettingType.Advance)
                            {
                                var octave = (ushort)((evts >> 4) & 0x0007);
                                if (octave == 0) octave = 1;
                                octave--;
                                octave <<= 4;

                                evts &= 0xFF8F;
                                evts |= octave;
                            }

                            tBW.Write(evts);

                            if (track_evts_cnt[1] >= track_evts_cnt[0])
                                isIoPhase1Track = !isIoPhase1Track;
                        }
                        // Output length equals the events kept plus this terminator, before
                        // padding, since each event is written once.
                        tBW.Write((ushort)0xFFFF);

                        var tByte = new byte[tBW.BaseStream.Length];
                        tBW.BaseStream.Position = 0;
                        tBW.BaseStream.Read(tByte, 0, tByte.Length);
                        var newBytes = new List<byte>(tByte);

                        while ((newBytes.Count % 16) != 0)
                            newBytes.Add(0xFF);

                        var type3 = 0xFFF0;

                        while (newBytes.Count % align != 0)
                            newBytes.Add(0xFF);

                        offset = tMs.BaseStream.Length;
                        tMs.BaseStream.Position = offset;
                        tMs.Write(newBytes.ToArray());

                        // Same step patching as in single mode, using this section's address in
                        // the rebuilt image.
                        foreach (var step in steps)
                        {
                            if ((step.SectionType == 1) && (step.SectionIndex == count))
                            {
                                tMs.BaseStream.Position = steps.IndexOf(step) * 8;
                                tMs.Write((byte)((type3 >> 4) & 0xFF));
                                tMs.Write((byte)((((offset >> 1) & 0xF0) | ((type3 >> 12) & 0x0F))));
                                tMs.Write((byte)((offset >> 9) & 0xFF));
                                tMs.BaseStream.Position++;
                                evCode = (byte)tMs.BaseStream.ReadByte();
                                tMs.BaseStream.Position--;
                                tMs.Write((byte)((type3 & 0xF0) | (evCode & 0x0F)));
                                tMs.Write((byte)((type3 >> 8) & 0xFF));
                            }
                        }
                        count += 1;
                    }
                    #endregion

                    count = 0;
                    #region Melody
                    // Outside single mode, mute words are copied as they are, two per pass,
                    // stopping at the first 0xFFFF.
                    foreach (var section in muteSections)
                    {
                        var offset = section.StartAddress;
                        var buffer = new byte[section.RomSize / 2];

                        for (long i = 0; i < section.RomSize / 2; i++)
                        {
                            buffer[i] = EvBuffer[offset + i];
                        }

                        var tBW = new BinaryWriter(new MemoryStream());
                        var tBR = new BinaryReader(new MemoryStream(buffer));

                        for (var j = 0; j < (buffer.Length / 2); j++)
                        {
                            var evts = tBR.ReadUInt16();

                            if (evts == 0xFFFF)
                            {
                                break;
                            }
                            tBW.Write(evts);

                            evts = tBR.ReadUInt16();

                            if (evts == 0xFFFF)
                            {
                                break;
                            }

                            tBW.Write(evts);
                        }
                        tBW.Write((ushort)0xFFFF);

                        var tByte = new byte[tBW.BaseStream.Length];
                        tBW.BaseStream.Position = 0;
                        tBW.BaseStream.Read(tByte, 0, tByte.Length);
                        var newBytes = new List<byte>(tByte);

                        while ((newBytes.Count % 16) != 0)
                            newBytes.Add(0xFF);

                        var type3 = 0xFFF0;

                        while (newBytes.Count % align != 0)
                            newBytes.Add(0xFF);

                        offset = tMs.BaseStream.Length;
                        tMs.BaseStream.Position = offset;
                        tMs.Write(newBytes.ToArray());

                        foreach (var step in steps)
                        {
                            if ((step.SectionType == 2) && (step.SectionIndex == count))
                            {
                                tMs.BaseStream.Position = steps.IndexOf(step) * 8;
                                tMs.Write((byte)((type3 >> 4) & 0xFF));
                                tMs.Write((byte)((((offset >> 1) & 0xF0) | ((type3 >> 12) & 0x0F))));
                                tMs.Write((byte)((offset >> 9) & 0xFF));
                                tMs.BaseStream.Position++;
                                evCode = (byte)tMs.BaseStream.ReadByte();
                                tMs.BaseStream.Position--;
                                tMs.Write((byte)((type3 & 0xF0) | (evCode & 0x0F)));
                                tMs.Write((byte)((type3 >> 8) & 0xFF));
                            }
                        }
                        count += 1;
                    }
                    #endregion
                }
                // Rewinds so the copy below reads the rebuilt image from its first byte.
                tMs.BaseStream.Position = 0;

                // EvBuffer is replaced only when it is too small; if it is longer, bytes past the
                // rebuilt image keep their old values.
                if (EvBuffer.Length < tMs.BaseStream.Length)
                    EvBuffer = new ByteBuffer(tMs.BaseStream.Length);

                for (var i = 0; i < tMs.BaseStream.Length; i++)
                {
                    EvBuffer[i] = (byte)tMs.BaseStream.ReadByte();
                }
            }
        }
    }
}
