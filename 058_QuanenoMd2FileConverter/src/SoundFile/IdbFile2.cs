/*
 * Loads an instrument database from a RIFF file into Patches and Drums, and writes those two lists
 * back in the same layout. Reading first collects every chunk's bytes by id and parses each table
 * into a record list. It then resolves the index links: each instrument or drum header points at a
 * pbag range of synt entries, and each synt points at a sample header, an optional envelope range
 * and a slice of the sample bytes. Writing flattens the lists the other way, handing out indices
 * in append order, then emits the chunks and back-fills the RIFF size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Md2FileConverter.SoundFile
{
    //eBag子集
    internal class eBag_Subset_IdbFile2
    {
        /// <summary>
        /// First index into the envp table. Together with Env_EndIndex it forms an inclusive range,
        /// so a one-point envelope has equal ends.
        /// </summary>
        public int Env_StartIndex { get; set; }
        public int Env_EndIndex { get; set; }
    }

    //包络文件使用类型
    internal class EnvpPoint_IdbFile2
    {
        /// <summary>
        /// Written from a PointF's X and Y truncated to int, and read back as whole-number floats.
        /// </summary>
        public int Position { get; set; }
        public int Level { get; set; }
    }

    //包络信息索引子集 
    internal class Gnlh_Subset_IdbFile2
    {
        public string Name { get; set; }
        /// <summary>
        /// Written from Patch.ID when that parses as an integer, otherwise -1, and read back as the
        /// ID text.
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Index into the pbag table. Write gives every instrument and drum header its own new pbag
        /// entry, so both kinds share one index space.
        /// </summary>
        public int pBagIndex { get; set; }
    }

    //chunk1
    internal class Chunk_1_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public string Chunk_Data;
    }

    //chunk2
    internal class Chunk_2_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public byte[] Chunk_Data;
    }

    //chunk3
    internal class Chunk_3_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<EnvpPoint_IdbFile2> Chunk_Data;
    }

    //chunk4
    internal class Chunk_4_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<Gnlh_Subset_IdbFile2> Chunk_Data;
    }

    //chunk5
    internal class Chunk_5_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<SampleHeader_Subset_IdbFile2> Chunk_Data;
    }

    //chunk6
    internal class Chunk_6_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<pBag_Subset_IdbFile2> Chunk_Data;
    }

    //chunk7
    internal class Chunk_7_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<eBag_Subset_IdbFile2> Chunk_Data;
    }

    //chunk8
    internal class Chunk_8_IdbFile2
    {
        public string Chunk_ID;
        public int Chunk_Size;
        public List<Synt_Subset_IdbFile2> Chunk_Data;
    }
    /// <summary>
    /// A legacy instrument database (.idb): a RIFF file of form "IDB " whose chunks hold tables of
    /// little-endian 32-bit values, each name taking 20 bytes of UTF-8 padded with zeros:
    /// "smpl" the sample bytes of every audio piece, back to back;
    /// "envp" envelope points (position, level);
    /// "gnlh" instruments and "drmh" drums (name, number, pbag index);
    /// "shdr" sample headers (name, sample rate, base pitch, min pitch, max pitch, bits per sample,
    /// audio piece count, then for each piece its name, offset and length in "smpl");
    /// "pbag" synthesis ranges (first and last synt index);
    /// "ebag" envelope ranges (first and last envp index);
    /// "synt" synthesis entries (shdr index, ebag index or -1, interval, step, mode, tempo, rom size,
    /// factor).
    /// The synt entries of an instrument that share a sample header form one sub patch, the n-th of
    /// them playing the header's n-th audio piece; each synt entry of a drum is one patch data.
    /// </summary>
    internal class IdbFile2 : RiffFile
    {
        /// <summary>
        /// Ids are read as exactly four bytes, so every id written must be four ASCII characters
        /// long, as these two are.
        /// </summary>
        private const string RiffId = "RIFF";
        private const string FormType = "IDB ";
        /// <summary>
        /// Every name field on disk takes exactly this many bytes, whatever the length of the name.
        /// </summary>
        private const int NameLength = 20;

        /// <summary>
        /// ReadChunk appends one Patch here per instrument header, in header order, and Write reads
        /// from this list.
        /// </summary>
        public List<Patch> Patches { get; } = new List<Patch>();

        /// <summary>
        /// Drum patches keep their patch data flat rather than grouped into sub patches.
        /// </summary>
        public List<Patch> Drums { get; } = new List<Patch>();

        protected override bool VerifyFormat()
        {
            Stream stream = MMIO.GetStream(hMmio);
            // Twelve bytes hold the RIFF id, the size and the form type. The size must be at least
            // 4 because the form type counts in it.
            if (stream.Length < 12)
            {
                return false;
            }
            // Reads from the start whatever the stream's current position.
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            return ReadId(reader) == RiffId && reader.ReadInt32() >= 4 && ReadId(reader) == FormType;
        }

        protected override bool ReadChunk(IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            Stream stream = MMIO.GetStream(hMmio);
            var reader = new BinaryReader(stream);
            var chunks = new Dictionary<string, byte[]>();
            // Skips the 12-byte RIFF id, size and form type.
            stream.Position = 12;
            // Each chunk starts with an 8-byte id and size. If fewer trailing bytes than that
            // remain, the loop ends and those bytes are ignored.
            while (stream.Position + 8 <= stream.Length)
            {
                string id = ReadId(reader);
                int size = reader.ReadInt32();
                // A negative size, or one running past the end, rejects the whole file instead of
                // reading a short chunk.
                if (size < 0 || stream.Position + size > stream.Length)
                {
                    return false;
                }
                // If an id repeats, only the last chunk with that id is kept.
                chunks[id] = reader.ReadBytes(size);
                // A chunk of odd size is followed by a pad byte.
                if ((size & 1) != 0 && stream.Position < stream.Length)
                {
                    stream.Position++;
                }
            }

            try
            {
                // A missing chunk reads as empty and gives an empty table rather than a failure.
                // Index lookups into that table then throw and are caught below.
                byte[] samples = GetChunk(chunks, "smpl");
                var points = ReadRecords(GetChunk(chunks, "envp"), r => new EnvpPoint_IdbFile2 { Position = r.ReadInt32(), Level = r.ReadInt32() });
                var instruments = ReadRecords(GetChunk(chunks, "gnlh"), ReadPatchHeader);
                var drums = ReadRecords(GetChunk(chunks, "drmh"), ReadPatchHeader);
                var sampleHeaders = ReadRecords(GetChunk(chunks, "shdr"), ReadSampleHeader);
                var pBags = ReadRecords(GetChunk(chunks, "pbag"), r => new pBag_Subset_IdbFile2 { Syn_StartIndex = r.ReadInt32(), Syn_EndIndex = r.ReadInt32() });
                var eBags = ReadRecords(GetChunk(chunks, "ebag"), r => new eBag_Subset_IdbFile2 { Env_StartIndex = r.ReadInt32(), Env_EndIndex = r.ReadInt32() });
                var synts = ReadRecords(GetChunk(chunks, "synt"), ReadSynt);

                // Max keeps the divisor at least 1 when there are no headers. Example: 3
                // instruments and 1 drum report 25, 50, 75 and 100.
                int total = Math.Max(1, instruments.Count + drums.Count);
                int done = 0;
                foreach (var header in instruments)
                {
                    // Cancellation throws OperationCanceledException, which the catch filter below
                    // does not match, so it reaches the caller instead of a false return.
                    cancellationToken.ThrowIfCancellationRequested();
                    var patch = new Patch { ID = header.Number.ToString(), Name = header.Name };
                    var subPatches = new Dictionary<int, SubPatch>();
                    // Synt entries that share a sample header are grouped into one sub patch,
                    // created at the first such entry. SubPatchs therefore follow the order in
                    // which the headers first appear.
                    foreach (var synt in SyntsOf(header, pBags, synts))
                    {
                        if (!subPatches.TryGetValue(synt.shdrSubsetIndex, out var subPatch))
                        {
                            subPatch = new SubPatch { Name = sampleHeaders[synt.shdrSubsetIndex].Name };
                            subPatches.Add(synt.shdrSubsetIndex, subPatch);
                            patch.SubPatchs.Add(subPatch);
                        }
                        // The sub patch's current data count serves as the piece index, so the
                        // first entry for a header plays piece 0, the next plays piece 1, and so
                        // on.
                        subPatch.PatchDatas.Add(CreatePatchData(synt, subPatch.PatchDatas.Count, sampleHeaders, eBags, points, samples));
                    }
                    Patches.Add(patch);
                    handler?.ProgressChange(++done * 100 / total);
                }
                foreach (var header in drums)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var patch = new Patch { ID = header.Number.ToString(), Name = header.Name };
                    // Counts how many entries of this drum have used each sample header so far,
                    // which gives the same piece numbering as instruments without the grouping.
                    // Example: headers 4, 4, 7 give pieces 0, 1, 0.
                    var used = new Dictionary<int, int>();
                    foreach (var synt in SyntsOf(header, pBags, synts))
                    {
                        used.TryGetValue(synt.shdrSubsetIndex, out int piece);
                        used[synt.shdrSubsetIndex] = piece + 1;
                        patch.PatchDatas.Add(CreatePatchData(synt, piece, sampleHeaders, eBags, points, samples));
                    }
                    Drums.Add(patch);
                    handler?.ProgressChange(++done * 100 / total);
                }
            }
            catch (Exception ex) when (ex is EndOfStreamException || ex is ArgumentException || ex is IndexOutOfRangeException)
            {
                // An index or a table that does not fit the file.
                return false;
            }

            // Everything is in memory now, so the file is released.
            Close();
            return true;
        }

        /// <summary>
        /// Builds every table in memory first, so the file is not touched until all indices are
        /// known. Only IO and access errors become false; other exceptions propagate.
        /// </summary>
        public override bool Write(string outFilePath)
        {
            var samples = new MemoryStream();
            var points = new List<EnvpPoint_IdbFile2>();
            var sampleHeaders = new List<SampleHeader_Subset_IdbFile2>();
            var pBags = new List<pBag_Subset_IdbFile2>();
            var eBags = new List<eBag_Subset_IdbFile2>();
            var synts = new List<Synt_Subset_IdbFile2>();
            var instruments = new List<Gnlh_Subset_IdbFile2>();
            var drums = new List<Gnlh_Subset_IdbFile2>();

            // Shared by the instrument and drum loops. The indices it stores are counts taken just
            // before appending, so they point at the entries it adds.
            void AddSynt(int sampleHeaderIndex, PatchData info)
            {
                int eBagIndex = -1;
                // An empty envelope writes no ebag and stores -1, which CreatePatchData reads as
                // no envelope. Example: with 5 points stored and 3 new ones, the ebag spans 5 to 7
                // and points grows to 8.
                if (info.EnvList.Count > 0)
                {
                    eBagIndex = eBags.Count;
                    eBags.Add(new eBag_Subset_IdbFile2 { Env_StartIndex = points.Count, Env_EndIndex = points.Count + info.EnvList.Count - 1 });
                    points.AddRange(info.EnvList.Select(point => new EnvpPoint_IdbFile2 { Position = (int)point.X, Level = (int)point.Y }));
                }
                synts.Add(new Synt_Subset_IdbFile2
                {
                    shdrSubsetIndex = sampleHeaderIndex,
                    eBagIndex = eBagIndex,
                    Interval = info.Interval,
                    Step = info.Step,
                    Mode = info.Mode,
                    Tempo = info.Tempo,
                    Rom_Size = info.RomSize,
                    Factor = info.Factor
                });
            }

            int AddSampleHeader(string name, IList<NYWPatch> datas)
            {
                // Sample rate, pitch range and bit depth come from the first data only. An empty
                // list gets a default PatchData's values and no audio pieces.
                PatchData info = datas.Count > 0 ? datas[0].Info : new PatchData();
                var header = new SampleHeader_Subset_IdbFile2
                {
                    Name = name,
                    SampleRate = info.SampleRate,
                    Base_Pitch = info.BasePitch,
                    Min_Pitch = info.MinPitch,
                    Max_Pitch = info.MaxPitch,
                    BitPerSample = info.BitPerSample
                };
                foreach (var data in datas)
                {
                    header.AudioName.Add(data.FileName);
                    // The offset is the sample stream's length before this write. Example: a
                    // 100-byte wave and then a 60-byte wave get offsets 0 and 100.
                    header.AudioIndex.Add(new List<int> { (int)samples.Length, data.Info.WaveInfo.Count });
                    samples.Write(data.Info.WaveInfo.ToArray(), 0, data.Info.WaveInfo.Count);
                }
                sampleHeaders.Add(header);
                return sampleHeaders.Count - 1;
            }

            foreach (var patch in Patches)
            {
                // Remembered so the pbag spans exactly the synts this patch adds. A patch that
                // adds none gets an end one below its start, which reads back as no entries.
                int first = synts.Count;
                foreach (var subPatch in patch.SubPatchs)
                {
                    // One sample header per sub patch and one synt per data, which is the grouping
                    // that ReadChunk rebuilds.
                    int sampleHeaderIndex = AddSampleHeader(subPatch.Name, subPatch.PatchDatas);
                    foreach (var data in subPatch.PatchDatas)
                    {
                        AddSynt(sampleHeaderIndex, data.Info);
                    }
                }
                instruments.Add(new Gnlh_Subset_IdbFile2 { Name = patch.Name, Number = int.TryParse(patch.ID, out int number) ? number : -1, pBagIndex = pBags.Count });
                pBags.Add(new pBag_Subset_IdbFile2 { Syn_StartIndex = first, Syn_EndIndex = synts.Count - 1 });
            }
            foreach (var patch in Drums)
            {
                int first = synts.Count;
                foreach (var data in patch.PatchDatas)
                {
                    // Each drum data gets its own sample header, named after its file name and
                    // holding just that one piece.
                    AddSynt(AddSampleHeader(data.FileName, new[] { data }), data.Info);
                }
                drums.Add(new Gnlh_Subset_IdbFile2 { Name = patch.Name, Number = int.TryParse(patch.ID, out int number) ? number : -1, pBagIndex = pBags.Count });
                pBags.Add(new pBag_Subset_IdbFile2 { Syn_StartIndex = first, Syn_EndIndex = synts.Count - 1 });
            }

            try
            {
                using (var writer = new BinaryWriter(new FileStream(outFilePath, FileMode.Create, FileAccess.Write)))
                {
                    WriteId(writer, RiffId);
                    // Placeholder size, back-filled once the length is known.
                    writer.Write(0);
                    WriteId(writer, FormType);
                    // Chunks go out in a fixed order. ReadChunk looks chunks up by id, so reading
                    // does not depend on this order.
                    WriteChunk(writer, "smpl", samples.ToArray());
                    WriteChunk(writer, "envp", Records(points, (w, point) => { w.Write(point.Position); w.Write(point.Level); }));
                    WriteChunk(writer, "gnlh", Records(instruments, WritePatchHeader));
                    WriteChunk(writer, "drmh", Records(drums, WritePatchHeader));
                    WriteChunk(writer, "shdr", Records(sampleHeaders, WriteSampleHeader));
                    WriteChunk(writer, "pbag", Records(pBags, (w, bag) => { w.Write(bag.Syn_StartIndex); w.Write(bag.Syn_EndIndex); }));
                    WriteChunk(writer, "ebag", Records(eBags, (w, bag) => { w.Write(bag.Env_StartIndex); w.Write(bag.Env_EndIndex); }));
                    WriteChunk(writer, "synt", Records(synts, WriteSynt));
                    // The RIFF size counts everything after the size field.
                    writer.Seek(4, SeekOrigin.Begin);
                    // Example: a 1000-byte file stores 992.
                    writer.Write((int)writer.BaseStream.Length - 8);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Yields synts lazily over the inclusive pbag range, so a bad index throws while ReadChunk
        /// enumerates, inside its try.
        /// </summary>
        private static IEnumerable<Synt_Subset_IdbFile2> SyntsOf(Gnlh_Subset_IdbFile2 header, List<pBag_Subset_IdbFile2> pBags, List<Synt_Subset_IdbFile2> synts)
        {
            var bag = pBags[header.pBagIndex];
            for (int i = bag.Syn_StartIndex; i <= bag.Syn_EndIndex; i++)
            {
                yield return synts[i];
            }
        }

        /// <summary>
        /// The piece argument picks both the audio name and the offset and length pair from the
        /// sample header. The wave bytes are copied out of samples into a new list, and
        /// ArraySegment throws an ArgumentException when the pair runs past the sample chunk.
        /// </summary>
        private static NYWPatch CreatePatchData(Synt_Subset_IdbFile2 synt, int piece, List<SampleHeader_Subset_IdbFile2> sampleHeaders,
            List<eBag_Subset_IdbFile2> eBags, List<EnvpPoint_IdbFile2> points, byte[] samples)
        {
            var header = sampleHeaders[synt.shdrSubsetIndex];
            var audioIndex = header.AudioIndex[piece];
            var info = new PatchData
            {
                Mode = synt.Mode,
                SampleRate = header.SampleRate,
                BasePitch = header.Base_Pitch,
                MinPitch = header.Min_Pitch,
                MaxPitch = header.Max_Pitch,
                BitPerSample = header.BitPerSample,
                RomSize = synt.Rom_Size,
                Step = synt.Step,
                Interval = synt.Interval,
                Tempo = synt.Tempo,
                Factor = synt.Factor,
                WaveInfo = new ArraySegment<byte>(samples, audioIndex[0], audioIndex[1]).ToList()
            };
            // -1 marks a synt without an envelope. The ebag range is inclusive at both ends.
            if (synt.eBagIndex >= 0)
            {
                var bag = eBags[synt.eBagIndex];
                for (int i = bag.Env_StartIndex; i <= bag.Env_EndIndex; i++)
                {
                    info.EnvList.Add(new PointF(points[i].Position, points[i].Level));
                }
            }
            return new NYWPatch { FileName = header.AudioName[piece], Info = info };
        }

        private static Gnlh_Subset_IdbFile2 ReadPatchHeader(BinaryReader reader)
        {
            return new Gnlh_Subset_IdbFile2 { Name = ReadName(reader), Number = reader.ReadInt32(), pBagIndex = reader.ReadInt32() };
        }

        private static void WritePatchHeader(BinaryWriter writer, Gnlh_Subset_IdbFile2 header)
        {
            WriteName(writer, header.Name);
            writer.Write(header.Number);
            writer.Write(header.pBagIndex);
        }

        private static SampleHeader_Subset_IdbFile2 ReadSampleHeader(BinaryReader reader)
        {
            var header = new SampleHeader_Subset_IdbFile2
            {
                Name = ReadName(reader),
                SampleRate = reader.ReadInt32(),
                Base_Pitch = reader.ReadInt32(),
                Min_Pitch = reader.ReadInt32(),
                Max_Pitch = reader.ReadInt32(),
                BitPerSample = reader.ReadInt32()
            };
            // The piece count comes from the file and drives the loop. Each piece takes 28 bytes:
            // a name and two ints.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                header.AudioName.Add(ReadName(reader));
                header.AudioIndex.Add(new List<int> { reader.ReadInt32(), reader.ReadInt32() });
            }
            return header;
        }

        private static void WriteSampleHeader(BinaryWriter writer, SampleHeader_Subset_IdbFile2 header)
        {
            WriteName(writer, header.Name);
            writer.Write(header.SampleRate);
            writer.Write(header.Base_Pitch);
            writer.Write(header.Min_Pitch);
            writer.Write(header.Max_Pitch);
            writer.Write(header.BitPerSample);
            // Pieces are counted by AudioName, so AudioIndex needs at least as many entries. Only
            // the first two values of each entry are written.
            writer.Write(header.AudioName.Count);
            for (int i = 0; i < header.AudioName.Count; i++)
            {
                WriteName(writer, header.AudioName[i]);
                writer.Write(header.AudioIndex[i][0]);
                writer.Write(header.AudioIndex[i][1]);
            }
        }

        /// <summary>
        /// The field order must match WriteSynt exactly. Each synt is eight ints, 32 bytes in all.
        /// </summary>
        private static Synt_Subset_IdbFile2 ReadSynt(BinaryReader reader)
        {
            return new Synt_Subset_IdbFile2
            {
                shdrSubsetIndex = reader.ReadInt32(),
                eBagIndex = reader.ReadInt32(),
                Interval = reader.ReadInt32(),
                Step = reader.ReadInt32(),
                Mode = reader.ReadInt32(),
                Tempo = reader.ReadInt32(),
                Rom_Size = reader.ReadInt32(),
                Factor = reader.ReadInt32()
            };
        }

        private static void WriteSynt(BinaryWriter writer, Synt_Subset_IdbFile2 synt)
        {
            writer.Write(synt.shdrSubsetIndex);
            writer.Write(synt.eBagIndex);
            writer.Write(synt.Interval);
            writer.Write(synt.Step);
            writer.Write(synt.Mode);
            writer.Write(synt.Tempo);
            writer.Write(synt.Rom_Size);
            writer.Write(synt.Factor);
        }

        /// <summary>
        /// A missing id yields an empty array, which ReadRecords turns into an empty list.
        /// </summary>
        private static byte[] GetChunk(Dictionary<string, byte[]> chunks, string id)
        {
            return chunks.TryGetValue(id, out var data) ? data : new byte[0];
        }

        /// <summary>
        /// Reads records until the data is used up. A trailing partial record makes the reader
        /// throw EndOfStreamException, which ReadChunk turns into a false return.
        /// </summary>
        private static List<T> ReadRecords<T>(byte[] data, Func<BinaryReader, T> read)
        {
            var records = new List<T>();
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    records.Add(read(reader));
                }
            }
            return records;
        }

        private static byte[] Records<T>(IEnumerable<T> records, Action<BinaryWriter, T> write)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                foreach (var record in records)
                {
                    write(writer, record);
                }
                // Flushing before ToArray makes sure no buffered bytes are left out.
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The size written leaves out the pad byte. Every table record is a multiple of 4 bytes,
        /// so only smpl can have odd length, and its pad matches the skip in ReadChunk.
        /// </summary>
        private static void WriteChunk(BinaryWriter writer, string id, byte[] data)
        {
            WriteId(writer, id);
            writer.Write(data.Length);
            writer.Write(data);
            if ((data.Length & 1) != 0)
            {
                writer.Write((byte)0);
            }
        }

        private static string ReadId(BinaryReader reader)
        {
            // A short read at the end gives fewer than four characters, so any comparison against
            // a four-character id fails.
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        private static void WriteId(BinaryWriter writer, string id)
        {
            writer.Write(Encoding.ASCII.GetBytes(id));
        }

        private static string ReadName(BinaryReader reader)
        {
            byte[] bytes = reader.ReadBytes(NameLength);
            if (bytes.Length != NameLength)
            {
                throw new EndOfStreamException();
            }
            // The text ends at the first zero byte. If there is none, all 20 bytes are decoded.
            int length = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, length < 0 ? NameLength : length);
        }

        /// <summary>
        /// A name longer than 20 bytes is cut at a whole character.
        /// </summary>
        private static void WriteName(BinaryWriter writer, string name)
        {
            // A null name is written as 20 zero bytes.
            string text = name ?? string.Empty;
            // Drops one character at a time from the end until the UTF-8 form fits. The unused
            // bytes of the new array stay zero as padding.
            while (Encoding.UTF8.GetByteCount(text) > NameLength)
            {
                text = text.Substring(0, text.Length - 1);
            }
            byte[] bytes = new byte[NameLength];
            Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0);
            writer.Write(bytes);
        }
    }
}
