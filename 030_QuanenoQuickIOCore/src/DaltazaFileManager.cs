/*
 * Reads a lighting-control audio file. The whole file is loaded into memory, and its audio is
 * decoded through AudioManager as a Telrevan raw source. The code then finds the RIFF chunk tagged
 * "WIOD" and decrypts it one byte at a time with an XOR keystream from UltraIO_Decrypt and
 * UltraIO_Subdecrypt. The keys and temps arrays created in Read carry the keystream state, and
 * both helpers change them in place, so bytes must be handled in order. The decrypted data is
 * parsed into per-signal actions and group actions. Each non-empty signal's actions fill a
 * TelrevanSync, stored in the WioFile under that signal number, and sync groups share a group
 * number. Any failure returns false with a default file.
 */
using Quaneno.Core;
using Quaneno.Audio;
using System;
using System.IO;
using System.Linq;
using static Quaneno.Quick_IO.Core.DaltazaFileManager;
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 努沃頓燈控檔管理者
    /// </summary>
    public static class DaltazaFileManager
    {
        /// <summary>
        /// 讀取檔案
        /// </summary>
        /// <param name="filePath">檔案位置</param>
        /// <returns></returns>
        public static Tuple<bool, WioFile> Read(string filePath)
        {
            // Any exception thrown while reading, decoding, parsing or computing is caught below
            // and turned into a (false, default) result.
            try
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The file's bytes are held in this memory stream. Copies made with ToArray
                    // feed the audio reader and the RIFF header reader, and the stream itself is
                    // read later for the chunk payload.
                    MemoryStream fs = new MemoryStream();
                    long fileLength = fileStream.Length;
                    byte[] buffer = new byte[fileLength];
                    fileStream.Read(buffer, 0, (int)fileLength);
                    fs.Write(buffer, 0, (int)fileLength);
                    fs.Position = 0;
                    // The audio is decoded with the Telrevan file type forced. Only a raw audio
                    // source from a successful read is accepted.
                    AudioSourceResult result = AudioManager.Read(new MemoryStream(fs.ToArray()), new AudioReadConfigure(null, default) { FileType = Quaneno.Core.FileType.Telrevan });
                    if (!(result.AudioSource is IRawAudioSource source) || result.IsReadOk == false)
                        return new Tuple<bool, WioFile>(false, default);
                    WioFile file = new WioFile(source);
                    // The read fails unless the RIFF header parses and at least one chunk has the
                    // identifier "WIOD".
                    if (!RiffFileManager.TryGetRiffFileHeader(new MemoryStream(fs.ToArray()), out RiffFileHeader header) || header.Chunks.All((chunk) => chunk.IdentifierAsString != "WIOD"))
                        return new Tuple<bool, WioFile>(false, default);
                    // When several chunks carry that identifier, only the first one is used.
                    RiffChunk wio_chunk = header.Chunks.FirstOrDefault((chunk) => chunk.IdentifierAsString == "WIOD");
                    using (BinaryReader reader = new BinaryReader(fs))
                    {
                        // Seeks to the chunk's stream position and reads Length bytes. Disposing
                        // this reader at the end of the block also disposes fs.
                        reader.BaseStream.Position = wio_chunk.StreamPosition;
                        byte[] buffer2 = reader.ReadBytes(wio_chunk.Length);
                        // The 16 keys and 2 temps form the keystream state. UltraIO_Decrypt
                        // updates temps, and this loop updates keys, so each byte depends on every
                        // byte before it.
                        int[] keys = new int[16]; // key placeholder
                        int[] temps = new int[2];
                        for (var i = 0; i < buffer2.Length; i++)
                        {
                            int result2 = UltraIO_Decrypt(keys, temps);
                            // Each byte is XORed with the low byte of the keystream word XORed
                            // with its upper bits. For example, a word of 0x1234 gives 0x34 ^ 0x12
                            // = 0x26.
                            buffer2[i] = (byte)(buffer2[i] ^ ((result2 & 0xff) ^ (result2 >> 8)));
                            // After a byte is decrypted, every key is XORed with that plain byte,
                            // both taken as signed bytes, so the keystream follows the decrypted
                            // content.
                            for (var j = 0; j < keys.Length; j++)
                                keys[j] = ((sbyte)keys[j]) ^ ((sbyte)buffer2[i]);
                        }
                        // The first 288 decrypted bytes are skipped, and the rest is parsed as
                        // records. A payload shorter than 288 bytes gives a negative array size,
                        // which throws and is caught as a failure.
                        byte[] wioReference = new byte[buffer2.Length - 288];
                        Buffer.BlockCopy(buffer2, 288, wioReference, 0, wioReference.Length);
                        // Action ids map to parser instances, and id 255 is the fallback for any
                        // id not listed. One instance is reused for every record with its id.
                        Dictionary<byte, IDaltazaAction> action_keyPairs = new Dictionary<byte, IDaltazaAction>()
                        {
                            { 1, new LevelControlDaltazaAction() },
                            { 2, new FlashingDaltazaAction() },
                            { 3, new RampDaltazaAction() },
                            { 9, new SinCurveDaltazaAction() },
                            { 10, new TriangleCurveDaltazaAction() },
                            { 12, new EnergyCurveDaltazaAction() },
                            { 129, new ColorFlyerDaltazaAction() },
                            { 255, new UnknownDaltazaAction() }
                        };
                        // Group records have their own id table, where only id 1 is known and
                        // anything else falls back to UnknownDaltazaAction.
                        Dictionary<byte, IDaltazaAction> action_group_keyPairs = new Dictionary<byte, IDaltazaAction>()
                        {
                            { 1, new ColorFlyerDaltazaGroupAction() },
                            { 255, new UnknownDaltazaAction() }
                        };
                        // The block state only moves forward. Header bytes are First until one has
                        // the high bit set, which makes them Second. The first byte after that
                        // without the high bit switches to Third, where every remaining record is
                        // a group record.
                        DaltazaActionBlockState status = DaltazaActionBlockState.First;
                        Dictionary<byte, List<IDaltazaAction>> actions = new Dictionary<byte, List<IDaltazaAction>>();
                        List<IDaltazaAction> group_actions = new List<IDaltazaAction>();
                        using (BinaryReader wioReader = new BinaryReader(new MemoryStream(wioReference)))
                        {
                            // Records are read until the decrypted data ends. A record that runs
                            // past the end throws, and the whole read fails.
                            while (wioReader.BaseStream.Position < wioReader.BaseStream.Length)
                            {
                                byte header2 = wioReader.ReadByte();
                                if (status == DaltazaActionBlockState.First && (header2 & 0x80) == 0x80)
                                    status = DaltazaActionBlockState.Second;
                                if (status == DaltazaActionBlockState.Second && (header2 & 0x80) != 0x80)
                                    status = DaltazaActionBlockState.Third;
                                if (status != DaltazaActionBlockState.Third)
                                {
                                    // In the signal blocks, the header byte is the signal number
                                    // and is followed by a 16-bit action count.
                                    byte signal_number = header2;
                                    ushort action_count = wioReader.ReadUInt16();
                                    List<IDaltazaAction> signal_actions = new List<IDaltazaAction>();
                                    for (var i = 0; i < action_count; i++)
                                    {
                                        // An action record is an id byte, then a 16-bit size
                                        // counted from that id byte, then the action's fields.
                                        // Whatever Serialize leaves unread inside that size is
                                        // skipped, so the next record starts at position + size.
                                        // For example, with size 12, if Serialize consumes 6 bytes
                                        // after the 3-byte prefix, 3 more are skipped.
                                        long position = wioReader.BaseStream.Position;
                                        byte id = wioReader.ReadByte();
                                        ushort size = wioReader.ReadUInt16();
                                        IDaltazaAction action = action_keyPairs[action_keyPairs.ContainsKey(id) ? id : (byte)255];
                                        action.Serialize(wioReader);
                                        wioReader.ReadBytes((int)(size - (wioReader.BaseStream.Position - position)));
                                        // The action stored is the Clone of the shared table
                                        // instance, because that instance is refilled by the next
                                        // record with the same id.
                                        signal_actions.Add(action.Clone());
                                    }
                                    // Only First-block signals are kept. Second-block signals are
                                    // read only to keep the stream aligned.
                                    if (status == DaltazaActionBlockState.First)
                                    {
                                        if (signal_actions.Count > 0)
                                        {
                                            List<int> removeIndexs = new List<int>();
                                            // Walking from the last action back to the first, an
                                            // action whose whole address range is already covered
                                            // by later actions is marked for removal; otherwise
                                            // its range joins the covered set. For example, with
                                            // [0,10] followed by [2,5], both are kept; with [2,5]
                                            // followed by [0,10], the [2,5] action is removed.
                                            List<Tuple<int, int>> addresses = new List<Tuple<int, int>>() { new Tuple<int, int>(signal_actions[signal_actions.Count - 1].StartAddress, signal_actions[signal_actions.Count - 1].EndAddress) };
                                            for (var i = signal_actions.Count - 2; i >= 0; i--)
                                            {
                                                bool flag = true;
                                                for (int address = signal_actions[i].StartAddress; address <= signal_actions[i].EndAddress; address++)
                                                    if (!addresses.Any(item => address >= item.Item1 && address <= item.Item2))
                                                    {
                                                        flag = false;
                                                        break;
                                                    }
                                                if (!flag)
                                                    addresses.Add(new Tuple<int, int>(signal_actions[i].StartAddress, signal_actions[i].EndAddress));
                                                else
                                                    removeIndexs.Add(i);
                                            }
                                            // removeIndexs was filled in descending order, so
                                            // removing in that order leaves the indexes still to
                                            // be removed valid.
                                            foreach (var index in removeIndexs)
                                                signal_actions.RemoveAt(index);
                                        }
                                        // A signal number that appears twice makes Add throw, and
                                        // the read fails.
                                        actions.Add(signal_number, signal_actions);
                                    }
                                }
                                else
                                {
                                    // In the Third block, the header byte is the group action id.
                                    // The position is moved back one byte so the record size
                                    // counts from that id, as in signal records.
                                    long position = wioReader.BaseStream.Position - 1;
                                    byte id = header2;
                                    ushort size = wioReader.ReadUInt16();
                                    IDaltazaAction action = action_group_keyPairs[action_group_keyPairs.ContainsKey(id) ? id : (byte)255];
                                    action.Serialize(wioReader);
                                    wioReader.ReadBytes((int)(size - (wioReader.BaseStream.Position - position)));
                                    group_actions.Add(action.Clone());
                                }
                            }
                        }
                        // The read fails if any kept signal still contains an action parsed by the
                        // Unknown fallback.
                        if (actions.Where(signal => signal.Value.Count > 0).Any(signal => signal.Value.Any(data => data.Type == DaltazaActionType.Unknown)))
                            return new Tuple<bool, WioFile>(false, default);
                        List<byte[]> syncGroups = new List<byte[]>();
                        foreach (var actionPair in actions.Where((signal) => signal.Value.Count > 0))
                        {
                            // Each non-empty signal gets one sync sized to the source's sample
                            // count and rate. Each of its actions writes into that sync, given the
                            // samples, the group actions and syncGroups.
                            TelrevanSync sync = new TelrevanSync(source.Format.SampleCount, source.Format.SamplesPerSecond);
                            foreach (var action in actionPair.Value)
                                action.CalculateSignal(source.SampleDatas, source.Format.SamplesPerSecond, sync, actionPair.Key, group_actions, syncGroups);
                            file.Syncs.Add(actionPair.Key, sync);
                        }
                        // Each entry of syncGroups is treated as a list of signal numbers. A group
                        // is accepted only if no two of its signals that have syncs share the same
                        // ARGB color.
                        if (syncGroups.Count != 0)
                        {
                            foreach (var group in syncGroups)
                            {
                                bool usable = true;
                                for (var i = 0; i < group.Length - 1 && usable; i++)
                                {
                                    if (file.Syncs.ContainsKey(group[i]))
                                        for (var j = i + 1; j < group.Length && usable; j++)
                                        {
                                            if (file.Syncs.ContainsKey(group[j]))
                                                if (file.Syncs[group[i]].Color.ToArgb() == file.Syncs[group[j]].Color.ToArgb())
                                                {
                                                    usable = false;
                                                    break;
                                                }
                                        }
                                }
                                if (usable)
                                {
                                    // An accepted group takes the smallest number from 1 to 11
                                    // that no sync outside the group holds as its Group text; "-"
                                    // and non-integer text are ignored. If other syncs hold "1"
                                    // and "3", the group gets "2". If all 11 numbers are taken,
                                    // the group's syncs are left unchanged.
                                    for (int i = 1; i <= 11; i++)
                                    {
                                        usable = true;
                                        foreach (var sync in file.Syncs.Where(item => item.Value.Group != "-" && !group.ToList().Contains((byte)item.Key)))
                                            if (int.TryParse(sync.Value.Group, out int value))
                                                if (value == i)
                                                {
                                                    usable = false;
                                                    break;
                                                }
                                        if (usable)
                                        {
                                            foreach (var index in group.Where(item => file.Syncs.ContainsKey(item)))
                                                file.Syncs[index].Group = $"{i}";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return new Tuple<bool, WioFile>(true, file);
                }
            }
            catch
            {
                return new Tuple<bool, WioFile>(false, default);
            }
        }

        /// <summary>
        /// Produces one keystream word from 8 key pairs, each read as keys[2i]*256 + keys[2i+1].
        /// Each pair is XORed with the key from the previous round before that round runs. Round
        /// 0's result is saved, rounds 1 to 6 are XORed into it, and round 7's result XORed with
        /// that total is returned.
        /// </summary>
        private static int UltraIO_Decrypt(int[] keys, int[] temps)
        {
            int result = 0;
            int key = 0;
            int result2 = 0;
            for (int i = 0; i < 8; i++)
            {
                int value = (keys[i * 2] * 256) + keys[(i * 2) + 1];
                key = i != 0 ? value ^ key : value;
                Tuple<int, int> result3 = UltraIO_Subdecrypt(i, key, temps);
                result = result3.Item1;
                key = result3.Item2;
                if (i == 0)
                    result2 = result;
                else if (i == 7)
                    result ^= result2;
                else
                    result2 ^= result;
            }
            return result;
        }

        /// <summary>
        /// One round combines the round offset and temps[1] with the key through fixed multipliers,
        /// reducing everything to 16 bits. It updates both temps for the next round and the next
        /// byte. It returns the output word and the key for the following round.
        /// </summary>
        private static Tuple<int, int> UltraIO_Subdecrypt(int offset, int key, int[] temps)
        {
            int result = temps[1] + offset;

            // A zero sum stays zero; any other sum is multiplied and masked to 16 bits.
            if (result != 0)
                result = (result * 20021) & UInt16.MaxValue;

            int value = result & UInt16.MaxValue;
            int value1 = (key * 20021 + 1) & UInt16.MaxValue;

            result = (key * 346) & UInt16.MaxValue;
            value = (value + result) & UInt16.MaxValue;
            int temp = temps[0] + value;
            // temps[0] keeps the key product and temps[1] keeps the masked sum, so the state
            // carried forward depends on every round so far.
            temps[0] = result & UInt16.MaxValue;
            temps[1] = temp & UInt16.MaxValue;
            return new Tuple<int, int>((temp ^ value1) & UInt16.MaxValue, value1 & UInt16.MaxValue);
        }

        /// <summary>
        /// 努沃頓謢行動區塊之狀態
        /// </summary>
        private enum DaltazaActionBlockState
        {
            /// <summary>
            /// 首部
            /// </summary>
            First,
            /// <summary>
            /// 中部
            /// </summary>
            Second,
            /// <summary>
            /// 尾部
            /// </summary>
            Third
        }
    }
}
