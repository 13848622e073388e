/*
 * Turns an encrypted RIFF-style audio container into separate WAV files, one per distinct voice
 * section, plus timing entries for silent sections, listed in the order the segment table uses
 * them. NywFileReader decrypts the input into a temporary file and walks its chunk tree to fill
 * format, info, envelope, section and segment data, and can then cut the data chunk into WAVs
 * itself. SplitService does the same kind of cut from a SplitFile into a fresh temporary
 * directory. Both keep a running fractional remainder in trimCount, so mute durations rounded down
 * to multiples of 8192 microseconds do not drift over many sections. The temporary files and
 * folders stay in place until Dispose deletes them.
 */
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WaveFormat = NAudio.Wave.WaveFormat;
using WaveFileWriter = NAudio.Wave.WaveFileWriter;

namespace Quaneno.Audio.Split
{
    /// <summary>
    /// Each Split call points directoryPath at a new folder, so Dispose deletes only the folder
    /// made by the most recent Split.
    /// </summary>
    public class SplitService : IDisposable
    {
        /// <summary>
        /// Stays empty until a Split runs, and Dispose takes the empty value to mean that no folder
        /// was created.
        /// </summary>
        private string directoryPath = string.Empty;
        /// <summary>
        /// Collects the sub-timeBase microsecond remainders of the mute sections within one Split
        /// call, so that they can be carried into a later mute entry.
        /// </summary>
        private float trimCount;
        /// <summary>
        /// Mute durations returned by GetMuteTime are always whole multiples of this many
        /// microseconds.
        /// </summary>
        private const int timeBase = 8192;

        public SplitSectionInfo[] Split(string path)
        {
            try
            {
                SplitFile splitFile = new SplitFile(path);
                return Split(splitFile);
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// The report is built from the same parsed SplitFile and the section infos just produced,
        /// so both describe a single read of the source.
        /// </summary>
        public SplitSectionInfo[] SplitWithReport(string path, string extension, string quanenoProductName, string reportFilePath)
        {
            SplitFile splitFile = new SplitFile(path);
            var secs = Split(splitFile);
            ReportFactory.WriteReport(splitFile, secs, extension, quanenoProductName, reportFilePath);
            return secs;
        }

        /// <summary>
        /// Copies the SplitFile's Data bytes unchanged into one WAV in the file's own format, with
        /// no splitting and no temporary folder.
        /// </summary>
        public void Decoder(string sourcePath, string destinationPath)
        {
            try
            {
                SplitFile splitFile = new SplitFile(sourcePath);
                using (var writer = new WaveFileWriter(destinationPath, splitFile.Format))
                {
                    writer.WriteData(splitFile.Data, 0, splitFile.Data.Length);
                }
            }
            catch (Exception e) { throw e; }
        }

        /// <param name="file">読んだファイール</param>
        /// <returns>情報</returns>
        private SplitSectionInfo[] Split(SplitFile file)
        {
            // Reset so that rounding remainders carry only across the mute sections of this file.
            trimCount = 0;
            // Holds one entry per segment, in segment order, so a section referenced by three
            // segments yields three entries.
            SplitSectionInfo[] returnFile = new SplitSectionInfo[file.Segment.Count];
            // Maps a voice section name to the WAV path already written for it, so each name is
            // written to disk only once even when several segments reference it.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // The folder is named after the source file without its extension, so two sources with
            // the same base name share one folder.
            directoryPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileNameWithoutExtension(file.FilePath));
            // Deletes any existing folder of that name and recreates it, so WAVs from an earlier
            // run are not mixed with this one.
            GetDirectory();

            for (int i = 0; i < file.Segment.Count; i++)
            {
                // Segment entries are indexes into Sections; a section whose type is neither Mute
                // nor Voice leaves returnFile[i] null.
                int secNumber = file.Segment[i];
                var sec = file.Sections[secNumber];
                if (sec.SectionType == Nyw.NywSection.SectionType.Mute)
                {
                    returnFile[i] = new SplitSectionInfo(Nyw.NywSection.SectionType.Mute, sec.Length, GetMuteTime(sec.Length, file.Format));
                }
                else if (sec.SectionType == Nyw.NywSection.SectionType.Voice)
                {
                    if (!dic.ContainsKey(sec.SectionName))
                    {
                        string path = System.IO.Path.Combine(directoryPath, string.Format("{0}.wav", sec.SectionName));
                        // Section names come from the file, so this throws FormatException before
                        // any write when a name resolves outside the folder.
                        EnsureWithinDirectory(directoryPath, path);
                        using (var writer = new WaveFileWriter(path, file.Format))
                        {
                            // Takes Length samples starting at SampleOffset; each int is cast to
                            // short, so values outside the Int16 range wrap, and it is written as
                            // two bytes.
                            foreach (int sample in file.Samples.GetRange(sec.SampleOffset, sec.Length))
                            {
                                writer.WriteData(BitConverter.GetBytes((short)sample), 0, sizeof(Int16));
                            }
                        }
                        dic[sec.SectionName] = path;
                    }

                    // Voice entries always carry a mute time of 0.
                    returnFile[i] = new SplitSectionInfo(Nyw.NywSection.SectionType.Voice, sec.Length, dic[sec.SectionName], 0L);

                    // When segment i points at a section other than the one at position i, the
                    // name of the section at position i is recorded; for example, Segment [0, 0]
                    // gives entry 1 a ReplacePath of Sections[1].SectionName.
                    if (secNumber != i)
                    {
                        returnFile[i].ReplacePath = file.Sections[i].SectionName;
                    }
                }
            }

            return returnFile;
        }

        /// <summary>
        /// Converts a sample count to microseconds rounded down to a multiple of timeBase and adds
        /// the lost remainder to trimCount. Example at 44100 Hz with 44100 samples: 1000000 / 8192
        /// = 122 and the remainder is 576, so it returns 122 * 8192 = 999424. After 15 such calls
        /// trimCount reaches 8640, one extra unit is added (123 * 8192 = 1007616), and 448 is
        /// carried forward.
        /// </summary>
        private long GetMuteTime(int sampleCount, WaveFormat format)
        {
            // Calculate Microsecond.
            long microsecond = sampleCount * 1000000L / format.SampleRate / (long)timeBase;
            // The float remainder of the exact microsecond value modulo timeBase, which is always
            // below timeBase.
            trimCount += sampleCount * 1000000.0f / format.SampleRate % timeBase;

            // th counts the whole timeBase units gathered in trimCount; once one exists it is
            // added to this section, and only the leftover is kept.
            int th = (int)Math.Floor(trimCount / timeBase);
            if (th > 0)
            {
                microsecond += th;
                trimCount %= timeBase;
            }

            return microsecond * timeBase;
        }

        /// <summary>
        /// Throws FormatException unless path, once resolved by GetFullPath (which also collapses
        /// ".." segments), lies under baseDirectory. For example, a section name of "..\x" resolves
        /// to the parent folder and is rejected.
        /// </summary>
        private static void EnsureWithinDirectory(string baseDirectory, string path)
        {
            string basePath = System.IO.Path.GetFullPath(baseDirectory);
            // The trailing separator keeps a sibling such as "...\song2" from matching the base
            // "...\song" as a plain string prefix.
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(path);
            // The comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("Invalid section name");
            }
        }

        /// <summary>
        /// Recreates directoryPath as an empty folder, recursively deleting anything already there.
        /// </summary>
        private void GetDirectory()
        {
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(directoryPath);
            if (info.Exists)
            {
                info.Delete(true);
            }
            info.Create();
        }

        /// <summary>
        /// Does nothing if Split never ran; otherwise deletes the temporary folder and every WAV
        /// written into it.
        /// </summary>
        public void Dispose()
        {
            if (string.IsNullOrEmpty(directoryPath))
            {
                return;
            }
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(directoryPath);
            if (info.Exists)
            {
                info.Delete(true);
            }
        }
    }
}

namespace Quaneno.Audio.Nyw
{
    /// <summary>
    /// Exposed to COM with an automatically generated dual class interface, so the public members
    /// are callable from COM clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class NywFileReader : IDisposable
    {
        readonly string fileName;
        /// <summary>
        /// The decrypted copy that is actually parsed; Dispose deletes it.
        /// </summary>
        internal string tempFileName;
        /// <summary>
        /// Stays null when the file has no "cue " chunk.
        /// </summary>
        WaveCueChunk cue;
        protected Stream inStream;
        /// <summary>
        /// Byte offset of the data chunk body in the decrypted stream, set when ReadChunks meets
        /// the "data" chunk; Read measures offsets from here.
        /// </summary>
        long dataChunkPosition;
        /// <summary>
        /// The top-level chunk list; list chunks hold their children, and the identifier stored for
        /// a list is its list type.
        /// </summary>
        readonly List<RiffChunk> chunks;
        /// <summary>
        /// The mute rounding remainder for Split, with the same role as in SplitService.
        /// </summary>
        private float trimCount;

        internal List<RiffChunk> Chunks { get { return chunks; } }
        /// <summary>
        /// The order matters: defaults are set first, the file is decrypted to a temporary path (a
        /// failed decryption throws FieldAccessException), the header and chunk tree are parsed,
        /// and the info values are applied.
        /// </summary>
        public NywFileReader(string fileName)
        {
            this.TimeBase = 8192;
            this.QInfo = new NywInfo();
            this.Format = new NywFormat();
            this.fileName = fileName;
            this.tempFileName = TempFileManager.RequestTempFilePath("tmp");
            if(!Quaneno.Core.Cryptor.DecryptFile(fileName, tempFileName)) throw new FieldAccessException("");

            inStream = File.OpenRead(tempFileName);
            // Passing the chunks field as out means the field already refers to the list being
            // filled while the nested chunk readers run.
            ReadHeader(inStream, out chunks);
            BinaryReader bw = new BinaryReader(inStream);
            // This runs ReadInfoChunk again on the finished top-level list, then applies the
            // defaults.
            ReadChunks(bw, chunks);
        }

        /// <summary>
        /// フォーマット情報
        /// </summary>
        public NywFormat Format { get; private set; }

        /// <summary>
        /// NYWの情報
        /// </summary>
        public NywInfo QInfo { get; private set; }

        /// <summary>
        /// Returns null when no cue chunk was read.
        /// </summary>
        public WaveCuePoint[] CuePoints
        {
            get { return cue == null ? null : cue.CuePoints; }
            set { this.cue.CuePoints = value; }
        }

        /// <summary>
        /// Byte length of the data chunk, taken from its header.
        /// </summary>
        public long Length { get; private set; }

        /// <summary>
        /// Whole blocks in the data chunk; for example, 88200 bytes with a BlockAlign of 4 gives
        /// 22050.
        /// </summary>
        public int SampleCount { get { return (int)(this.Length / this.Format.BlockAlign); } }

        /// <summary>
        /// Here offset is a byte offset into the data chunk, not into array; bytes are always
        /// stored from array[0]. A count that is not a multiple of BlockAlign throws, for example
        /// 10 with a BlockAlign of 4.
        /// </summary>
        public int Read(byte[] array, int offset, int count)
        {
            if (count % Format.BlockAlign != 0)
            {
                throw new ApplicationException("Must read complete blocks");
            }

            var position = inStream.Position;
            inStream.Position = dataChunkPosition + offset;
            var read = inStream.Read(array, 0, count);
            // Restores the previous position so this random-access read does not disturb other
            // users of inStream.
            inStream.Position = position;

            return read;
        }

        /// <summary>
        /// Checks the RIFF magic and the fmt chunk id, reads the format, and then reads the chunk
        /// tree that follows. An empty stream throws FormatException.
        /// </summary>
        private void ReadHeader(Stream stream, out List<RiffChunk> chunks)
        {
            // ヘッダに情報があること    Checks (Section01)
            if (stream.Length <= 0)
            {
                throw new FormatException("Content of The file is empty");
            }

            BinaryReader br = new BinaryReader(stream);
            int form = br.ReadInt32();

            // Riffであること    Checks (Section04)    Format(Section07)
            if (form != WaveInterop.mmioStringToFOURCC("RIFF", 0))
            {
                throw new FormatException("Not a Nyw file - no RIFF header");
            }

            // RIFFのサイズ　　　使われない    Checks (Section05)
            br.ReadUInt32(); // Riff size impossible

            int format = br.ReadInt32();    // Nyw Format

            // NYWであること    Checks (Section08)
            if (format != WaveInterop.mmioStringToFOURCC("NYW ", 0))
            {
                // A form type other than "NYW " is not rejected; it is overwritten and parsing
                // continues.
                format = WaveInterop.mmioStringToFOURCC("NYW ", 0);
            }

            // IDCheck（fmt）が一致するか    Checks (Section09)
            if (br.ReadInt32() != WaveInterop.mmioStringToFOURCC("fmt ", 0))
            {
                throw new FormatException("Not a Nyw file - no fmt header");
            }

            // Read Format
            // チェックはReadFormat側に
            ReadFormat(br);

            // A local value equal to the total stream length; the chunk walk stops 8 bytes before
            // the end, so a trailing area shorter than a chunk header is never read.
            long dataChunkPosition = stream.Length;
            // Read Chunks
            chunks = new List<RiffChunk>();
            ReadChunks(br, dataChunkPosition - 8, out chunks);    // 最後の８バイト分キツイ エラー出る
        }

        /// <summary>
        /// Walks chunk headers (identifier and length) until endPos and records each chunk with the
        /// position of its body. It recurses into LIST chunks and, after each level, runs the
        /// envelope, info, section and segment readers on that level's list.
        /// </summary>
        private void ReadChunks(BinaryReader br, long endPos, out List<RiffChunk> chunks)
        {
            int data = WaveInterop.mmioStringToFOURCC("data", 0);
            int cueStr = WaveInterop.mmioStringToFOURCC("cue ", 0);
            Stream stream = br.BaseStream;
            chunks = new List<RiffChunk>();
            while (stream.Position < endPos)
            {
                int chunkIdentifier = br.ReadInt32();
                int chunkLength = br.ReadInt32();

                // The four identifier bytes are decoded as ASCII and compared without case, so
                // "LIST" is detected.
                if (string.Compare(System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes((Int32)chunkIdentifier)), "List", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    int listTypeIdentifier = br.ReadInt32();
                    // The list type word was already read, so 4 is subtracted to leave the length
                    // of the child chunks.
                    chunkLength = chunkLength - 4;

                    long pos = stream.Position;
                    List<RiffChunk> childChunks = new List<RiffChunk>();
                    ReadChunks(br, pos + chunkLength, out childChunks);
                    chunks.Add(new RiffChunk(listTypeIdentifier, chunkLength, pos, childChunks, true));
                    // Seeks to the end of the list whatever the recursion consumed, so the next
                    // sibling header is read at the right position.
                    stream.Position = pos + chunkLength;
                }
                else
                {
                    if (chunkIdentifier == data)
                    {
                        // Recorded before the body is skipped, so Read and Length refer to the
                        // sample bytes.
                        dataChunkPosition = stream.Position;
                        this.Length = chunkLength;
                    }

                    chunks.Add(new RiffChunk(chunkIdentifier, chunkLength, stream.Position, false));

                    if (chunkIdentifier == cueStr)
                    {
                        // For the cue chunk, the position after parsing is left to WaveCueChunk
                        // instead of being advanced by chunkLength.
                        cue = new WaveCueChunk(br);
                    }
                    else
                    {
                        stream.Position += chunkLength;    // 別のチャンクへ移動
                    }
                }
            }

            // Envelope points are read before the info chunk, so the PlayMode default in
            // SetDefaultValueFunction sees the filled EnvList.
            ReadEnvListChunk(br, chunks);
            ReadInfoChunk(br, chunks);
            ReadSectionChunk(br, chunks);
            ReadSegmentChunk(br, chunks);
        }

        private void ReadChunks(BinaryReader br, IEnumerable<RiffChunk> chunks)
        {
            ReadInfoChunk(br, chunks);
        }

        /// <summary>
        /// fmtチャンクを読む
        /// </summary>
        /// <param name="br"></param>
        private void ReadFormat(BinaryReader br)
        {
            // The fmt chunk size must be at least 16; the next 16 bytes are read as the standard
            // PCM fields, and the encoding tag is discarded.
            if (br.ReadInt32() < 16) // fmt chunk
            {
                throw new FormatException("Invalid Nyw Structure");
            }

            br.ReadUInt16(); // encoding
            Format.Channels = br.ReadInt16();
            Format.SampleRate = br.ReadInt32();
            Format.AverageBytesPerSecond = br.ReadInt32(); // AverageBytesPerSecond

            Format.BlockAlign = br.ReadInt16();
            Format.BitsPerSample = br.ReadInt16();
        }

        /// <summary>
        /// Loads the "elst" chunk into QInfo.EnvList as integer point pairs, then restores the
        /// stream position.
        /// </summary>
        private void ReadEnvListChunk(BinaryReader br, IEnumerable<RiffChunk> chunks)
        {
            RiffChunk envlstChunk;
            if(FindChunk(chunks, "elst", out envlstChunk))
            {
                var readerStreamPosition = inStream.Position;

                // The body starts at StreamPosition, so seeking 4 bytes back re-reads the chunk's
                // length word, which is then discarded before the count.
                br.BaseStream.Position = envlstChunk.StreamPosition - 4;
                // Identifier
                br.ReadInt32();

                int count = br.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    QInfo.EnvList.Add(
                        new PointF(
                            br.ReadInt32(),
                            br.ReadInt32())
                        );
                }
                inStream.Position = readerStreamPosition;
            }
        }

        /// <summary>
        /// Parses the "sect" chunk into QInfo.Sections and restores the stream position; without
        /// the chunk, Sections is left untouched.
        /// </summary>
        private void ReadSectionChunk(BinaryReader br, IEnumerable<RiffChunk> chunks)
        {
            RiffChunk sectionChunk = null;
            if(FindChunk(chunks, "sect", out sectionChunk))
            {
                // セクション情報《ヘッダ》参考：セグメント情報
                var readerStreamPosition = inStream.Position;
                br.BaseStream.Position = sectionChunk.StreamPosition;
                NywSection.SectionChunk section = new NywSection.SectionChunk(br);
                inStream.Position = readerStreamPosition;
                this.QInfo.Sections = section.Sections;
            }
        }

        private void ReadSegmentChunk(BinaryReader br, IEnumerable<RiffChunk> chunks)
        {
            RiffChunk segmentChunk = null;
            // Searches the top-level Chunks list rather than the chunks argument, so a "segt"
            // chunk is looked up at the top level even during recursion.
            if (FindChunk(this.Chunks, "segt", out segmentChunk))
            {
                var readerStreamPosition = inStream.Position;
                br.BaseStream.Position = segmentChunk.StreamPosition;
                NywSegment.SegmentChunk segment = new NywSegment.SegmentChunk(br);
                inStream.Position = readerStreamPosition;
                this.QInfo.SegmentInfo = segment.Indexs;
            }
        }

        private void ReadConfigureChunk(BinaryReader br, IEnumerable<RiffChunk> chunks)
        {
            RiffChunk segmentChunk = null;
            if (FindChunk(this.Chunks, "segt", out segmentChunk))
            {
                var readerStreamPosition = inStream.Position;
                br.BaseStream.Position = segmentChunk.StreamPosition;
                NywSegment.SegmentChunk segment = new NywSegment.SegmentChunk(br);
                inStream.Position = readerStreamPosition;
            }
        }

        /// <summary>
        /// Each child of the "info" list holds one Int32 at its body; the lowercase identifier
        /// selects the field, and unknown identifiers are ignored.
        /// </summary>
        private void ReadInfoChunk(BinaryReader br, IEnumerable<RiffChunk> chunks)
        {
            RiffChunk infoChunk;
            if(FindListChunk(chunks, "info", out infoChunk))
            {
                br.BaseStream.Position = infoChunk.StreamPosition;
                foreach(var c in infoChunk.Chunks)
                {
                    br.BaseStream.Position = c.StreamPosition;
                    var key = c.IdentifierAsString.ToLower();
                    int val = br.ReadInt32();
                    switch (key)
                    {
                        case "iver": 
                            Format.Version = val; 
                            break;
                        case "bapc": 
                            QInfo.BasePitch = val; 
                            break;
                        case "mxpc": 
                            QInfo.MaxPitch = val; 
                            break;
                        case "mnpc": 
                            QInfo.MinPitch = val; 
                            break;
                        case "fact": 
                            QInfo.Facotr = val; 
                            break;
                        case "tmpo": 
                            QInfo.Tempo = val; 
                            break;
                        case "step": 
                            QInfo.Step = val; 
                            break;
                        case "itvl": 
                            QInfo.Interval = val; 
                            break;
                        case "pmod": 
                            QInfo.PlayMode = val; 
                            break;
                        default:
                            break;
                    }
                }
            }

            // Runs even when no info list exists, so every field that was never read gets its
            // default.
            this.SetDefaultValueFunction();
        }

        /// <summary>
        /// 読まなかった場合のデフォルト値を設定する。
        /// </summary>
        private void SetDefaultValueFunction()
        {
            if (QInfo.BasePitch == -1)
                QInfo.BasePitch = 60;
            if (QInfo.MaxPitch == -1) 
                QInfo.MaxPitch = 119;
            if (QInfo.MinPitch == -1) 
                QInfo.MinPitch = 24;
            if (QInfo.Facotr == -1) 
                QInfo.Facotr = 12;
            if (QInfo.Tempo == -1) 
                QInfo.Tempo = 120;
            if (QInfo.Step == -1) 
                QInfo.Step = 256;
            if (QInfo.Interval == -1) 
                QInfo.Interval = 4;
            // The PlayMode default depends on the envelope: 1 when EnvList is empty, 0 when it
            // holds points.
            if (QInfo.PlayMode == -1) QInfo.PlayMode = QInfo.EnvList.Count == 0 ? 1 : 0;
        }

        /// <summary>
        /// Matches only list chunks, by list type and without case, and returns the first match.
        /// </summary>
        internal bool FindListChunk(IEnumerable<RiffChunk> chunks, string findListId, out RiffChunk outChunk)
        {
            outChunk = null;
            foreach(RiffChunk chunk in chunks)
            {
                if (chunk.IsListChunk && string.Compare(chunk.IdentifierAsString, findListId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    outChunk = chunk;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first chunk of any kind whose identifier matches without case; outChunk is
        /// null when nothing matches.
        /// </summary>
        internal bool FindChunk(IEnumerable<RiffChunk> chunks, string findId, out RiffChunk outChunk)
        {
            outChunk = null;
            foreach (RiffChunk chunk in chunks.Where(chunk =>
                string.Compare(chunk.IdentifierAsString, findId, StringComparison.OrdinalIgnoreCase) == 0))
            {
                outChunk = chunk;
                return true;
            }
            return false;
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// The finalizer goes through Close to Dispose(true), so the stream is closed and the
        /// temporary file deleted on this path too; any exception is swallowed.
        /// </summary>
        ~NywFileReader()
        {
            try
            {
                this.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closing the stream before deleting tempFileName is required, because an open handle
        /// would block the delete; setting inStream to null makes a second Dispose do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (inStream != null)
                {
                    if (inStream.CanSeek) inStream.Flush();
                    inStream.Close();
                    File.Delete(tempFileName);
                    inStream = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public int TimeBase { get; set; }

        /// <summary>
        /// Sums the lengths of distinct voice sections named in the segment table; for example,
        /// segments [0,1,0] with section 0 Voice 1000 and section 1 Mute 500 give 1000. Without
        /// segment or section data it returns the total block count.
        /// </summary>
        public int GetSplitLength()
        {
            if(this.QInfo.SegmentInfo == null
                || this.QInfo.SegmentInfo.Length < 1
                || this.QInfo.Sections == null
                || this.QInfo.Sections.Length < 1)
            {
                return (int)(this.Length / this.Format.BlockAlign);
            }
            int count = 0;
            List<int> indexs = new List<int>();

            for (int i = 0; i < this.QInfo.SegmentInfo.Length; i++)
            {
                int secNumber = this.QInfo.SegmentInfo[i];
                if (!indexs.Contains(secNumber))
                {
                    var sec = this.QInfo.Sections[secNumber];
                    if (sec.SectionType == Nyw.NywSection.SectionType.Voice)
                    {
                        count += sec.Length;
                    }
                    indexs.Add(secNumber);
                }
            }
            return count;
        }

        /// <summary>
        /// With fewer than two segments or sections, the whole file becomes a single voice WAV.
        /// Otherwise there is one entry per segment: voice sections are written to the temporary
        /// path, mute sections get a rounded duration, and repeated section numbers reuse the first
        /// entry's values.
        /// </summary>
        public Audio.Split.SplitSectionInfo[] Split()
        {
            if (this.QInfo.SegmentInfo == null 
                || this.QInfo.SegmentInfo.Length < 2
                || this.QInfo.Sections == null
                || this.QInfo.Sections.Length < 2)
            {
                var path = TempFileManager.RequestTempFilePath("wav");
                ((Quaneno.Audio.Core.IRawAudioSource)AudioManager.Read(this.fileName, false).AudioSource).ToWaveFile(path);
                return new Audio.Split.SplitSectionInfo[] { new Audio.Split.SplitSectionInfo(Nyw.NywSection.SectionType.Voice, (int)(this.Length / this.Format.BlockAlign), path, 0) };
            }
            // Reset so mute rounding carries only within this call.
            trimCount = 0;
            List<Audio.Split.SplitSectionInfo> returnFile = new List<Audio.Split.SplitSectionInfo>();
            Dictionary<int, Audio.Split.SplitSectionInfo> dic = new Dictionary<int, Audio.Split.SplitSectionInfo>();
            for(int i = 0; i < this.QInfo.SegmentInfo.Length; i++)
            {
                int secNumber = this.QInfo.SegmentInfo[i];
                var sec = this.QInfo.Sections[secNumber];
                Audio.Split.SplitSectionInfo info;
                // A section number seen before gets a copy of its earlier entry, keeping the same
                // WAV path and mute time instead of writing again.
                if (dic.ContainsKey(secNumber))
                {
                    var temp = dic[secNumber];
                    info = new Audio.Split.SplitSectionInfo(temp.Type, temp.SampleCount, temp.FilePath, temp.Mute);
                }
                else if (sec.SectionType == Nyw.NywSection.SectionType.Voice)
                {
                    if (dic.ContainsKey(secNumber))
                    {
                        var temp = dic[secNumber];
                        info = new Audio.Split.SplitSectionInfo(temp.Type, temp.SampleCount, temp.FilePath, 0);
                    }
                    else
                    {
                        // The WAV goes straight into the system temp folder, named after the
                        // section.
                        var filePath = Path.GetTempPath() + Path.DirectorySeparatorChar + string.Format("{0}.wav", sec.SectionName);
                        EnsureWithinDirectory(Path.GetTempPath(), filePath);
                        info = new Audio.Split.SplitSectionInfo(Nyw.NywSection.SectionType.Voice, sec.Length, filePath, 0);

                        // The NAudio WaveFormat(rate, channels) constructor describes 16-bit PCM.
                        using (var writer = new WaveFileWriter(info.FilePath, new WaveFormat(this.Format.SampleRate, this.Format.Channels)))
                        {
                            // SampleOffset and Length count blocks and are scaled to bytes; with a
                            // BlockAlign of 4, offset 100 and length 50 read 200 bytes starting
                            // 400 bytes into the data.
                            byte[] buffer = new byte[sec.Length * this.Format.BlockAlign];
                            this.Read(buffer, sec.SampleOffset * this.Format.BlockAlign, sec.Length * this.Format.BlockAlign);
                            writer.WriteData(buffer, 0, buffer.Length);
                        }
                    }
                }
                else
                {
                    // Only Mute carries a duration, which also advances trimCount for later mute
                    // entries.
                    info = new Audio.Split.SplitSectionInfo(Nyw.NywSection.SectionType.Mute, sec.Length, 0L) { Mute = this.GetMuteTime(sec.Length) };
                }
                if(secNumber != i)
                {
                    var replaceSec = this.QInfo.Sections[i];
                    if (replaceSec.SectionType == Nyw.NywSection.SectionType.Voice)
                    {
                        // Resolved against the process's current directory, not the temp folder.
                        info.ReplacePath = Path.GetFullPath(replaceSec.SectionName + ".wav");
                    }
                    else
                    {
                        // Microseconds, then rounded milliseconds; 22050 samples at 44100 Hz give
                        // 500000 µs, shown as "Mute (500ms)".
                        var data = replaceSec.Length * 1000000L / this.Format.SampleRate;
                        info.ReplacePath = string.Format("Mute ({0}ms)", (int)((data / 1000d) + 0.5));
                    }
                }

                returnFile.Add(info);
                // Stores the entry so that later segments with the same section number copy it.
                dic[secNumber] = info;
            }
            return returnFile.ToArray();
        }

        private static void EnsureWithinDirectory(string baseDirectory, string path)
        {
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("Invalid section name");
            }
        }

        /// <summary>
        /// Uses the same rounding and carry as SplitService.GetMuteTime, but with the TimeBase
        /// property and this.Format.SampleRate.
        /// </summary>
        private long GetMuteTime(int sampleCount)
        {
            // Calculate Microsecond.
            long microsecond = sampleCount * 1000000L / this.Format.SampleRate / TimeBase;
            trimCount += sampleCount * 1000000.0f / this.Format.SampleRate % TimeBase;

            int th = (int)Math.Floor(trimCount / TimeBase);
            if(th > 0)
            {
                microsecond += th;
                trimCount = trimCount % TimeBase;
            }

            return microsecond * TimeBase;
        }
    }
}

namespace Quaneno.Audio.Nyw
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual), System.Runtime.InteropServices.ComVisible(true)]
	public class NywFormat
	{
		/// <summary>
		/// Backing field for BlockAlign; the parameterless constructor leaves it 0 until set.
		/// </summary>
		private int blockAlign;

		/// <summary>
		/// NYWFormat
		/// </summary>
		public NywFormat()
		{
			this.Version = 200;
		}
		/// <summary>
		/// Derives blockAlign from channels and bits; 44100 Hz, 16 bits and 2 channels give 4 and
		/// 176400 bytes per second. Integer division means 12 bits counts as 1 byte. Channels below
		/// 1 throw.
		/// </summary>
		public NywFormat(int rate, int bits, int channels)
		{
			this.Version = 200;
			if (channels < 1)
			{
				throw new ArgumentOutOfRangeException("Channels must be 1 or greater", "channels");
			}
			this.Channels = channels;
			this.SampleRate = rate;
			this.BitsPerSample = bits;
			this.blockAlign = channels * (bits / 8);
			this.AverageBytesPerSecond = this.SampleRate * this.blockAlign;
		}
		public int Version { get; set; }
		/// <summary>
		/// Always reports 1, whatever was read from the file.
		/// </summary>
		public int Encoding
		{
			get
			{
				return 1;
			}
		}
		public int Channels { get; set; }
		public int SampleRate { get; set; }
		public int AverageBytesPerSecond { get; set; }
		/// <summary>
		/// Virtual so that derived formats can compute it differently.
		/// </summary>
		public virtual int BlockAlign
		{
			get
			{
				return this.blockAlign;
			}
			set
			{
				this.blockAlign = value;
			}
		}
		public int BitsPerSample { get; set; }
    }
}
