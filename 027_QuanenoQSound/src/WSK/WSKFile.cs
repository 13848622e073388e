/*
 * Reads and writes an encrypted RIFF/WAVE container that adds mute, cue, section and segment
 * chunks to PCM audio. Open decrypts to a temporary file and lets the base RiffFile call
 * VerifyFormat and ReadChunk. ReadChunk parses fmt, mute and section chunks at once and records
 * the offset and size of every other chunk in chunkitems, so ReadData, ReadCue and ReadSegment can
 * seek to them later. For saving, ModifyWriteData supplies the payload, then Write emits every
 * chunk to a temporary file in a fixed order and encrypts it to the target path. CombineWaveData
 * and CombineDataToWave build a plain RIFF/WAVE/fmt/data file from the current format.
 */
using Quaneno.Core;
using Quaneno.QSound.WSK.Chunk;
using RiffChunk = Quaneno.QSound.WSK.Chunk.RiffChunk;
using Quaneno.QSound.WSK.Collection;
using Quaneno.QSound.WSK.Core;
using Quaneno.QSound.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Quaneno.Audio.Nyw;

namespace Quaneno.QSound.WSK
{
    /// <summary>
    /// Only pure PCM WAV file is supported
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class WSKFile : RiffFile
    {
        /// <summary>
        /// Sample bytes to save, set only by ModifyWriteData; reading size_DataChunk can grow this
        /// array by one zero byte to make its length even.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Cue points to save; Write returns false while this is null.
        /// </summary>
        private CuePointCollection cuePoints;
        /// <summary>
        /// Segments to save; WriteRIFFChunk reads its Count without a null check, so
        /// ModifyWriteData must be given a non-null collection before Write.
        /// </summary>
        private SegmentCollection segments;
        /// <summary>
        /// Chunks that ReadChunk does not parse, keyed by type, with the size and header offset
        /// needed to read them later; a second chunk of the same type replaces the first.
        /// </summary>
        private readonly Dictionary<ChunkType, RiffChunk> chunkitems = new Dictionary<ChunkType, RiffChunk>();
        /// <summary>
        /// RIFF header values: ID and WavID come from the loaded file, and Size is recomputed by
        /// WriteRIFFChunk on every save.
        /// </summary>
        private readonly HeadChunk chunk_Head = new HeadChunk();
        /// <summary>
        /// Format values shared by the readers, the writers and the derived-format properties; a
        /// Size of 0 means no fmt chunk was read.
        /// </summary>
        private readonly FormatChunk chunk_Format = new FormatChunk();
 
        #region constructors


        /// <summary>
        /// size_MutChunk is 8 because the mute body is two ints, Volume and Time.
        /// </summary>
        public WSKFile()
        {
            Sections = new SectionCollection();
            size_MutChunk = 8;
        }
        /// <summary>
        /// Opens and parses the file right away, so every Open failure surfaces from the
        /// constructor.
        /// </summary>
        public WSKFile(string Path)
        {
            Sections = new SectionCollection();
            size_MutChunk = 8;
            this.Open(Path);
        }


        #endregion


        #region override methods

        #region open
        /// <summary>
        /// Works on a decrypted temporary copy; the original file is only read by the decryptor.
        /// </summary>
        public override sealed bool Open(string fileName)
        {
            // Recorded before decryption, so WSKPath names the input file even when parsing fails.
            WSKPath = fileName;
            {
                string tempPath = TempFileManager.RequestTempFilePath("tmp");

                // base.Open, which drives VerifyFormat and ReadChunk, parses this temporary plain
                // copy and not fileName.
                Cryptor.DecryptFile(fileName, tempPath, null);

                try
                {
                    return base.Open(tempPath);
                }
                catch (Exception)
                {
                    // Any failure during parsing, whatever its type, is reported as NotWSKFile.
                    throw ExceptionFactory.FileExceptions(FileExceptionType.NotWSKFile);
                }
               
            }
        }

        /// <summary>
        /// Deletes the file that FilePath currently names; the encrypted WSK file is not touched by
        /// this call.
        /// </summary>
        public void Close()
        {
            FileUtil.Delete(this.FilePath);
        }

        #endregion

        #region GetData

        /// <summary>
        /// Splits Data into frames of BlockAlign bytes and turns each frame into one integer
        /// through WaveConverter using BitPerSample. Example: BlockAlign 4 and 8 bytes give two
        /// values. Data.Length should be a whole multiple of BlockAlign, otherwise the copy of the
        /// last, shorter frame throws.
        /// </summary>
        public SampleCollection AnalysisData(byte[] Data)
        {
            SampleCollection samples = new SampleCollection();
            for (int i = 0; i < Data.Length; i += this.BlockAlign)
            {
                byte[] amp_byte = new byte[this.BlockAlign];
                Array.Copy(Data, i, amp_byte, 0, this.BlockAlign);
                int value = WaveConverter.ConverToValue(amp_byte, this.BitPerSample);
                samples.Add(value);
            }
            return samples;
        }

        /// <summary>
        /// Set to the input path by Open and to the output path by a successful Write.
        /// </summary>
        public string WSKPath { get; set; }

        #region format

        /// <summary>
        /// Average bits of per second.
        /// </summary>
        public int AverageBitsPerSecond
        {
            // Returns the fmt byte rate, the number of bytes per second.
            get
            {
                return chunk_Format.ByteRate;
            }
            set
            {
                chunk_Format.ByteRate = value;
            }
        }

        /// <summary>
        /// Sample rate of wav file.
        /// </summary>
        public int SampleRate
        {
            get
            {
                return chunk_Format.SampleRate;
            }
            // Keeps ByteRate consistent with the new rate, e.g. 44100 Hz with BlockAlign 4 gives
            // 176400.
            set
            {
                chunk_Format.SampleRate = value;
                chunk_Format.ByteRate = value * this.BlockAlign;
            }
        }

        /// <summary>
        /// Compress code.
        /// If CompressCode = 1, it's PCM data.
        /// </summary>
        public int CompressCode
        {
            get
            {
                return chunk_Format.Audiofmt;
            }
            set
            {
                chunk_Format.Audiofmt = (short)value;
            }
        }

        /// <summary>
        /// Bit per sample
        /// </summary>
        public int BitPerSample
        {
            get
            {
                return chunk_Format.BitsPerSample;
            }
            // Recomputes BlockAlign from the current Channel, then ByteRate from SampleRate, e.g.
            // 16 bits with 2 channels gives BlockAlign 4.
            set
            {
                chunk_Format.BitsPerSample = value;
                chunk_Format.BlockAlign = value / 8 * this.Channel;
                chunk_Format.ByteRate = this.SampleRate * this.BlockAlign;
            }
        }

        /// <summary>
        /// Channel of the data
        /// </summary>
        public int Channel
        {
            get
            {
                return chunk_Format.ChannelNum;
            }
            // Same derivation as BitPerSample but driven by the channel count, e.g. 16 bits with 1
            // channel gives BlockAlign 2.
            set
            {
                chunk_Format.ChannelNum = value;
                chunk_Format.BlockAlign = this.BitPerSample / 8 * value;
                chunk_Format.ByteRate = this.SampleRate * this.BlockAlign;
            }
        }

        /// <summary>
        /// Block align = Bit Per Sample / 8 * Channel
        /// </summary>
        public int BlockAlign
        {
            get
            {
                return chunk_Format.BlockAlign;
            }
            // Stores the value as given; ByteRate is not recomputed here.
            set
            {
                chunk_Format.BlockAlign = value;
            }
        }
        #endregion

        #region data
        public int DataSize
        {
            get
            {
                // 0 means no data chunk has been seen.
                if (chunkitems.ContainsKey(ChunkType.Data))
                {
                    return chunkitems[ChunkType.Data].Size;
                }
                return 0;
            }
            set
            {
                if (chunkitems.ContainsKey(ChunkType.Data))
                {
                    chunkitems[ChunkType.Data].Size = value;
                }
                else
                {
                    // A chunk created here has offset -1, which ReadData treats as absent, so it
                    // then returns null.
                    chunkitems[ChunkType.Data] =
                        new RiffChunk(ChunkFactory.GetString(ChunkType.Data), value, -1);
                }
            }
        }

        public int SampleCount
        {
            get
            {
                if (chunkitems.ContainsKey(ChunkType.Data))
                {
                    // Whole frames in the data chunk, e.g. 1000 bytes with BlockAlign 4 give 250;
                    // BlockAlign must be non-zero.
                    return chunkitems[ChunkType.Data].Size / this.BlockAlign;
                }
                return 0;
            }
        }

        /// <summary>
        /// Filled by ReadMuteChunk on load; WriteMuteChunk dereferences it, so it must be non-null
        /// before Write.
        /// </summary>
        public MuteData MuteSetting { get; set; }

        /// <summary>
        /// Replaced by ReadSection on load; segments refer to these entries by index.
        /// </summary>
        public SectionCollection Sections { get; set; }

        #endregion

        #endregion
        #endregion

        #region Read Chunks

        #region Read raw data


        /// <summary>
        /// Copies the fmt fields from the native WAVEFORMATEX into chunk_Format and keeps the
        /// chunk's declared size, which CheckFile uses to tell whether any fmt chunk was read.
        /// </summary>
        private void ReadfmtChunk()
        {
            WaveMMIOFunction.WAVEFORMATEX staWavFormat = new WaveMMIOFunction.WAVEFORMATEX();
            if (ReadfmtChunk(ref staWavFormat))
            {
                chunk_Format.Size = mmckSubChunkIn.ckSize;
                chunk_Format.Audiofmt = staWavFormat.wFormatTag;
                chunk_Format.ChannelNum = staWavFormat.nChannels;
                chunk_Format.SampleRate = staWavFormat.nSamplesPerSec;
                chunk_Format.ByteRate = staWavFormat.nAvgBytesPerSec;
                chunk_Format.BitsPerSample = staWavFormat.wBitsPerSample;
                chunk_Format.BlockAlign = staWavFormat.nBlockAlign;
            }
            else
            {
                // The MMIO handle is closed before the error is reported.
                this.MMIOClose();
                this.FileExceptions(FileExceptionType.CannotReadFormat);
            }
        }

        /// <summary>
        /// Read Data Chunk, it's so simple.
        /// IT's looke like the same as read chunk without "mmioDescend" and "mmioAscent" funcations.
        /// </summary>
        /// <returns></returns>
        public byte[] ReadData()
        {
            // Returns null when no data chunk was recorded or positioning fails, and the raw bytes
            // of the recorded size otherwise.
            int dataoff = -1;
            if (chunkitems.ContainsKey(ChunkType.Data))
            {
                dataoff = chunkitems[ChunkType.Data].Offset;
            }
            byte[] data = null;
            if (dataoff != -1 && (this.MMIOReady(dataoff)))
            {
                data = this.MMIORead(chunkitems[ChunkType.Data].Size);
                // Each reader closes the handle when it is done, so every Read call must start by
                // repositioning with MMIOReady.
                this.MMIOClose();
                if (data == null)
                {
                    this.FileExceptions(FileExceptionType.CannotReadData);
                }
            }
            return data;
        }

        /// <summary>
        /// Read Cue point.
        /// </summary>
        /// <returns></returns>
        public CuePointCollection ReadCue()
        {
            // The cue body is a 4-byte count followed by that many 24-byte CUEPOINT records.
            int dataoff = -1;
            if (chunkitems.ContainsKey(ChunkType.Cue))
            {
                dataoff = chunkitems[ChunkType.Cue].Offset;
            }
            CuePointCollection cues = new CuePointCollection();
            if (dataoff != -1 && (this.MMIOReady(dataoff)))
            {
                byte[] cueSize = this.MMIORead(4);
                if (cueSize != null)
                {
                    int Size = WaveConverter.ConverToInt32(cueSize);
                    // The count is checked against the chunk size in 64-bit arithmetic so a huge
                    // count cannot overflow, e.g. a chunk size of 76 allows at most 3 points,
                    // since 3 × 24 = 72 ≤ 72.
                    if (Size < 0 || (long)Size * 24 > (long)chunkitems[ChunkType.Cue].Size - 4)
                    {
                        this.MMIOClose();
                        this.FileExceptions(FileExceptionType.CannotReadCueChunk);
                        return cues;
                    }
                    for (int i = 0; i < Size; i++)
                    {
                        WaveMMIOFunction.CUEPOINT staCuePoint = new WaveMMIOFunction.CUEPOINT();
                        if (this.ReadCuePoint(ref staCuePoint))
                        {
                            CuePoint cue = new CuePoint
                            {
                                ID = staCuePoint.ID,
                                Position = staCuePoint.Position,
                                DataChunkID = WaveConverter.ConverToString(staCuePoint.DataChunkID),
                                ChunkStart = staCuePoint.ChunkStart,
                                BlockStart = staCuePoint.BlockStart,
                                SampleOffset = staCuePoint.SampleOffset
                            };
                            // Entries are keyed by cue ID, so duplicate IDs overwrite earlier ones
                            // and the result can hold fewer points than the count.
                            cues[staCuePoint.ID] = cue;
                        }
                        else
                        {
                            this.MMIOClose();
                            this.FileExceptions(FileExceptionType.CannotReadCuePoint);
                        }
                    }
                    this.MMIOClose();
                }
                else
                {
                    this.MMIOClose();
                    this.FileExceptions(FileExceptionType.CannotReadCueChunk);
                }
            }
            return cues;
        }

        /// <summary>
        /// Builds MuteData from whatever BitsPerSample chunk_Format holds at this point, so it
        /// depends on the fmt chunk coming before the mute chunk in the file.
        /// </summary>
        protected void ReadMuteChunk()
        {
            WaveMMIOFunction.MUTECHUNK staMute = new WaveMMIOFunction.MUTECHUNK();
            if (ReadMuteChunk(ref staMute))
            {
                this.MuteSetting = new MuteData(chunk_Format.BitsPerSample, staMute.Volume, staMute.Time);
            }
            else
            {
                this.FileExceptions(FileExceptionType.CannotReadFormat);
            }

        }

        /// <summary>
        /// Segment body: a 4-byte segment count, then for each segment a 4-byte length followed by
        /// that many 4-byte indices into Sections. Sections must already be loaded, which ReadChunk
        /// does during Open.
        /// </summary>
        public SegmentCollection ReadSegment()
        {
            int dataoff = -1;
            if (chunkitems.ContainsKey(ChunkType.Segment))
            {
                dataoff = chunkitems[ChunkType.Segment].Offset;
            }
            SegmentCollection segments = new SegmentCollection();
            if (dataoff != -1 && (this.MMIOReady(dataoff)))
            {
                byte[] segSize = this.MMIORead(4);
                if (segSize != null)
                {
                    int Size = WaveConverter.ConverToInt32(segSize);
                    int segChunkSize = chunkitems[ChunkType.Segment].Size;
                    // Each segment needs at least its 4-byte length field, hence count × 4 must
                    // fit in the chunk after the count field.
                    if (Size < 0 || (long)Size * 4 > (long)segChunkSize - 4)
                    {
                        this.MMIOClose();
                        this.FileExceptions(FileExceptionType.CannotReadCueChunk);
                        return segments;
                    }
                    for (int i = 0; i < Size; i++)
                    {
                        WaveMMIOFunction.SEGMENT staSegment = new WaveMMIOFunction.SEGMENT();
                        if (this.ReadSegmentChunk(ref staSegment))
                        {
                            // A segment cannot list more 4-byte indices than the whole chunk could
                            // hold.
                            if (staSegment.Length < 0 || (long)staSegment.Length * 4 > segChunkSize)
                            {
                                this.MMIOClose();
                                this.FileExceptions(FileExceptionType.CannotReadCuePoint);
                                return segments;
                            }
                            Segment seg = new Segment();
                            List<Section> list = new List<Section>();
                            for (int j = 0; j < staSegment.Length; j++)
                            {
                                // Indices outside Sections are silently skipped, so a segment may
                                // hold fewer entries than its declared length.
                                int index = WaveConverter.ConverToInt32(this.MMIORead(4));
                                if (index >= 0 && index < this.Sections.Count)
                                {
                                    list.Add(Sections[index]);
                                }
                                
                            }
                            seg.Data = list.ToArray();
                            segments.Add(seg);
                        }
                        else
                        {
                            this.MMIOClose();
                            this.FileExceptions(FileExceptionType.CannotReadCuePoint);
                        }
                    }
                    this.MMIOClose();
                }
                else
                {
                    this.MMIOClose();
                    this.FileExceptions(FileExceptionType.CannotReadCueChunk);
                }
            }
            return segments;
        }

        /// <summary>
        /// Parses the section chunk the MMIO handle is currently inside, using that sub-chunk's
        /// size for the bounds; each record is followed by a UTF-8 file name.
        /// </summary>
        protected void ReadSection()
        {
            Sections = new SectionCollection();
            byte[] secSize = this.MMIORead(4);
            if (secSize != null)
            {
                int Size = WaveConverter.ConverToInt32(secSize);
                int secChunkSize = this.mmckSubChunkIn.ckSize;
                // Allows at most (chunk size − 4) / 12 records, checked in 64-bit arithmetic.
                if (Size < 0 || (long)Size * 12 > (long)secChunkSize - 4)
                {
                    this.MMIOClose();
                    this.FileExceptions(FileExceptionType.CannotReadSectionData);
                    return;
                }
                for (int i = 0; i < Size; i++)
                {
                    WaveMMIOFunction.SECTION staSection = new WaveMMIOFunction.SECTION();
                    if (this.ReadSectionChunk(ref staSection))
                    {
                        Section sec = new Section()
                        {
                            Type = (Quaneno.Audio.Nyw.SectionType)staSection.SountType,
                            Offset = staSection.Offset,
                            Length = staSection.Length
                        };
                        // The record's Size covers 8 fixed bytes plus the name, so Size 13 means a
                        // 5-byte name.
                        int fileNameLen = staSection.Size - 8;
                        if (fileNameLen < 0 || fileNameLen > secChunkSize)
                        {
                            this.MMIOClose();
                            this.FileExceptions(FileExceptionType.CannotReadSectionData);
                            return;
                        }
                        byte[] name = this.MMIORead(fileNameLen);
                        if (name == null)
                        {
                            this.MMIOClose();
                            this.FileExceptions(FileExceptionType.CannotReadSectionData);
                            return;
                        }
                        sec.FileName = Encoding.UTF8.GetString(name);
                        this.Sections.Add(sec);
                    }
                    else
                    {
                        this.MMIOClose();
                        this.FileExceptions(FileExceptionType.CannotReadSectionData);
                    }
                }
            }
            else
            {
                this.MMIOClose();
                this.FileExceptions(FileExceptionType.CannotReadSectionData);
            }
        }
        #endregion
        #endregion

        #region override methods

        #region ReadChunk
        /// <summary>
        /// Descends into the RIFF chunk whose form type is WAVE and keeps its ID, size and form
        /// type for later writing.
        /// </summary>
        protected override bool VerifyFormat()
        {
            mmckInfoParent.fccType = MMIO.mmioStringToFOURCC("WAVE", 0);
            if (MMIO.mmioDescendParent(hMmio, ref this.mmckInfoParent, 0, MMIO.MMIO_FINDRIFF) != 0)
            {
                this.MMIOAscent();
                this.FileExceptions(FileExceptionType.NotWSKFile);
            }
            chunk_Head.ID = WaveConverter.ConverToString(this.mmckInfoParent.ckid);
            chunk_Head.Size = this.mmckInfoParent.ckSize;
            chunk_Head.WavID = WaveConverter.ConverToString(this.mmckInfoParent.fccType);
            return true;
        }

        /// <summary>
        /// Walks every sub-chunk: fmt, mute and section are parsed in place, unknown IDs are
        /// skipped, and any other known type is only indexed. MMIOAscent after each one moves to
        /// the next sub-chunk no matter how much of the body was read.
        /// </summary>
        protected override bool ReadChunk()
        {
            while (MMIODescend())
            {
                string strChunkID = WaveConverter.ConverToString(mmckSubChunkIn.ckid);
                ChunkType type = ChunkFactory.GetChunkType(strChunkID);
                switch (type)
                {
                    case ChunkType.Format:
                        ReadfmtChunk();
                        break;
                    case ChunkType.Mute:
                        ReadMuteChunk();
                        break;
                    case ChunkType.Section:
                        ReadSection();
                        break;
                    case ChunkType.None:
                        break;
                    default:
                        // The offset is the current position minus 8, the start of the chunk's ID
                        // and size header.
                        chunkitems[type] = new RiffChunk(strChunkID, this.mmckSubChunkIn.ckSize, MMIOCurrentSeek() - 8);
                        break;
                }
                MMIOAscent();
            }
            return CheckFile(); ;
        }

        /// <summary>
        /// Returns false only when no fmt chunk was read. Otherwise it requires PCM (format tag 1)
        /// and non-zero channels, rate, byte rate, bits and block align, reporting the first
        /// failing field as FileFormateError.
        /// </summary>
        private bool CheckFile()
        {
            if (chunk_Format.Size == 0)
            {
                return false;
            }
            if (chunk_Format.Audiofmt != 1)
            {
                FileExceptions(FileExceptionType.FileFormateError);
            }
            else if (chunk_Format.ChannelNum == 0)
            {
                FileExceptions(FileExceptionType.FileFormateError);
            }
            else if (chunk_Format.SampleRate == 0)
            {
                FileExceptions(FileExceptionType.FileFormateError);
            }
            else if (chunk_Format.ByteRate == 0)
            {
                FileExceptions(FileExceptionType.FileFormateError);
            }
            else if (chunk_Format.BitsPerSample == 0)
            {
                FileExceptions(FileExceptionType.FileFormateError);
            }
            else if (chunk_Format.BlockAlign == 0)
            {
                FileExceptions(FileExceptionType.FileFormateError);
            }
            return true;
        }

        #endregion

        #endregion

        #region Write Chunks

        #region Size
        /// <summary>
        /// Body size: 4-byte count plus 24 bytes per point, e.g. 3 points give 76; 0 when empty,
        /// matching WriteCueChunk, which then writes nothing.
        /// </summary>
        private int size_CueChunk
        {
            get
            {
                if (this.cuePoints.Count > 0)
                {
                    return this.cuePoints.Count * 24 + 4;
                }
                return 0;
                
            }
        }

        private int size_MutChunk { get; set; }

        /// <summary>
        /// Rounds the data length up to even and pads the array to match, e.g. 1001 bytes become
        /// 1002 with a trailing zero; this getter therefore changes data.
        /// </summary>
        private int size_DataChunk
        {
            get
            {
                if (this.data != null)
                {
                    int padding = this.data.Length + this.data.Length % 2;
                    if (padding != this.data.Length)
                    {
                        Array.Resize(ref data, padding);
                    }
                    return padding;
                }
                return 0;
            }
        }

        /// <summary>
        /// 4-byte count plus, per segment, a 4-byte length and 4 bytes per index, e.g. segments of
        /// 2 and 3 sections give 4 + 12 + 16 = 32.
        /// </summary>
        private int size_SegmentChunk
        {
            get
            {
                int seg = 4 + segments.Sum(s=> s.Data.Length * 4 + 4);
                return seg;
            }
        }

        /// <summary>
        /// 4-byte count plus 12 bytes and the UTF-8 name per section, rounded up to even, e.g.
        /// names of 5 and 6 bytes give 4 + 17 + 18 = 39, padded to 40.
        /// </summary>
        private int size_SectionChunk
        {
            get
            {
                int result = 4;
                foreach (Section sec in this.Sections)
                {
                    result += 12;
                    int tmplength = Encoding.UTF8.GetBytes(sec.FileName).Length;
                    result += tmplength;
                }
                int padding = result % 2;
                result += padding;
                return result;

            }
        }

        #endregion

        #region Write raw data

        /// <summary>
        /// The RIFF size written first must equal the sum of the chunks that follow, so this order
        /// and the conditions in each writer must match WriteRIFFChunk.
        /// </summary>
        protected bool WriteAllChunk()
        {
            this.WriteRIFFChunk();
            this.WritefmtChunk();
            this.WriteDataChunk();
            this.WriteCueChunk();
            this.WriteMuteChunk();
            this.WriteSegmentChunk();
            this.WriteSectionChunk();
            return true;
        }


        private void WriteRIFFChunk()
        {
            // 4 for the WAVE form type plus 8-byte headers and bodies; each optional chunk is
            // counted only when its writer will emit it, while the mute chunk is always counted.
            chunk_Head.Size = 4 + chunk_Format.Size + 8;
            if (this.data != null)
            {
                chunk_Head.Size += this.size_DataChunk + 8;
            }
            if (this.cuePoints.Count > 0)
            {
                chunk_Head.Size += 8 + size_CueChunk;
            }
            chunk_Head.Size += 8 + size_MutChunk;

            if (this.Sections.Count > 0)
            {
                chunk_Head.Size += 8 + size_SectionChunk;
            }
            if (this.segments.Count > 0)
            {
                chunk_Head.Size += 8 + size_SegmentChunk;
            }

            WriteChunkHead(this.chunk_Head.ID, this.chunk_Head.Size);
            byte[] wavetype = WaveConverter.ConverToByte(this.chunk_Head.WavID);
            this.MMIOWrite(wavetype);

        }

        /// <summary>
        /// Writes an 8-byte chunk header: the ID followed by the size as produced by WaveConverter.
        /// </summary>
        protected void WriteChunkHead(string ChunkID, int ChunkSize)
        {
            //确保第一个ChunkID占用4个字节
            byte[] fileType = WaveConverter.ConverToByte(ChunkID);

            //确保第二个ChunkSize占用4个字节
            byte[] fileSize = WaveConverter.ConverToByte(ChunkSize);

            //写入ChunkID和ChunkSize
            byte[] chunkData = new byte[fileType.Length + fileSize.Length];
            Array.ConstrainedCopy(fileType, 0, chunkData, 0, fileType.Length);
            Array.ConstrainedCopy(fileSize, 0, chunkData, fileType.Length, fileSize.Length);
            MMIOWrite(chunkData);
        }


        #region format

        /// <summary>
        /// The header size is the fmt size kept from loading, and the struct is filled from
        /// chunk_Format after converting to 16-bit fields.
        /// </summary>
        private void WritefmtChunk()
        {
            this.WriteChunkHead(chunk_Format.ID, chunk_Format.Size);
            WaveMMIOFunction.WAVEFORMATEX staWaveFormat = new WaveMMIOFunction.WAVEFORMATEX()
            {
                wFormatTag = chunk_Format.Audiofmt,
                nChannels = Convert.ToInt16(chunk_Format.ChannelNum),
                nSamplesPerSec = chunk_Format.SampleRate,
                nAvgBytesPerSec = chunk_Format.ByteRate,
                wBitsPerSample = Convert.ToInt16(chunk_Format.BitsPerSample),
                nBlockAlign = Convert.ToInt16(chunk_Format.BlockAlign)
            };
            WritefmtChunk(ref staWaveFormat);
        }

        #endregion

        private void WriteDataChunk()
        {
            if (this.data == null)
            {
                return;
            }
            // size_DataChunk is read before data is written, so the array already carries its
            // padding byte when it is written.
            this.WriteChunkHead(ChunkFactory.GetString(ChunkType.Data), size_DataChunk);
            this.MMIOWrite(this.data);
        }

        /// <summary>
        /// Skipped when there are no cue points, matching size_CueChunk and WriteRIFFChunk.
        /// </summary>
        private void WriteCueChunk()
        {
            if (this.cuePoints.Count <= 0)
            {
                return;
            }
            this.WriteChunkHead(ChunkFactory.GetString(ChunkType.Cue), size_CueChunk);

            byte[] cueSize = WaveConverter.ConverToByte(cuePoints.Count);
            this.MMIOWrite(cueSize);

            // Writes in the collection's key order; each record is the 24-byte CUEPOINT.
            foreach (int key in cuePoints.Keys)
            {
                WaveMMIOFunction.CUEPOINT staCue = new WaveMMIOFunction.CUEPOINT
                {
                    ID = cuePoints[key].ID,
                    Position = cuePoints[key].Position,
                    DataChunkID = WaveConverter.ConverToInt32(cuePoints[key].DataChunkID),
                    ChunkStart = cuePoints[key].ChunkStart,
                    BlockStart = cuePoints[key].BlockStart,
                    SampleOffset = cuePoints[key].SampleOffset
                };
                this.WriteCuePoint(ref staCue);
            }
        }

        /// <summary>
        /// Always written, with a size of size_MutChunk (8) and MuteSetting's DB and Time.
        /// </summary>
        protected bool WriteMuteChunk()
        {

            this.WriteChunkHead(ChunkFactory.GetString(ChunkType.Mute), size_MutChunk);

            WaveMMIOFunction.MUTECHUNK staMute = new WaveMMIOFunction.MUTECHUNK()
            {
                Volume = this.MuteSetting.DB,
                Time = this.MuteSetting.Time
            };
            
            return this.WriteMuteChunk(ref staMute);
        }

        /// <summary>
        /// Each record is followed by its UTF-8 name, and its Size field stores name length + 8,
        /// which ReadSection reverses.
        /// </summary>
        protected bool WriteSectionChunk()
        {
            if (this.Sections.Count <= 0)
            {
                return true;
            }
            this.WriteChunkHead(ChunkFactory.GetString(ChunkType.Section), size_SectionChunk);
            byte[] secSize = WaveConverter.ConverToByte(Sections.Count);

            this.MMIOWrite(secSize);
            int length = 0;
            foreach (var sec in Sections)
            {
                byte[] name = Encoding.UTF8.GetBytes(sec.FileName);
                WaveMMIOFunction.SECTION staSec = new WaveMMIOFunction.SECTION()
                {
                    SountType = Convert.ToInt16(sec.Type),
                    Size = name.Length + 8,
                    Length = sec.Length,
                    Offset = sec.Offset
                };
                this.WriteSectionChunk(ref staSec);
                this.MMIOWrite(name);
                length += staSec.Size;
            }
            // The sum of Size fields has the same parity as size_SectionChunk, so this single zero
            // byte brings the written body to the padded size.
            if (length % 2 > 0)
            {
                byte[] tmp = new byte[1];
                this.MMIOWrite(tmp);
            }

            return true;
        }

        /// <summary>
        /// Writes the segment count, then for each segment its length followed by the 4-byte index
        /// of every section, found through Sections.GetID.
        /// </summary>
        protected bool WriteSegmentChunk()
        {
            if (this.segments.Count <= 0)
            {
                return true;
            }
            this.WriteChunkHead(ChunkFactory.GetString(ChunkType.Segment), size_SegmentChunk);

            byte[] segSize = WaveConverter.ConverToByte(segments.Count);
            this.MMIOWrite(segSize);

            foreach (Segment seg in this.segments)
            {
                WaveMMIOFunction.SEGMENT staSeg = new WaveMMIOFunction.SEGMENT()
                {
                    Length = seg.Data.Length
                };
                this.WriteSegmentChunk(ref staSeg);
                foreach (byte[] index in seg.Data.Select(sec => WaveConverter.ConverToByte(Sections.GetID(sec))))
                {
                    this.MMIOWrite(index);
                }
            }
            return true;
        }

        /// <summary>
        /// 设置要写入的音频数据、Cue点和分段。
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="CuePoints"></param>
        /// <param name="Segments"></param>
        public void ModifyWriteData(byte[] Data, CuePointCollection CuePoints, SegmentCollection Segments)
        {
            // Stores the references as given; Write uses them as they are when it runs.
            this.data = Data;
            this.cuePoints = CuePoints;
            this.segments = Segments;
        }

        /// <summary>
        /// Write all chunks and save them encrypted to the output path.
        /// </summary>
        /// <returns></returns>
        public override bool Write(string outFilePath)
        {
            // Saving needs both sample data and cue points.
            if (this.data == null || this.cuePoints == null)
            {
                return false;
            }
            string path = TempFileManager.RequestTempFilePath("tmp");
            // A zero handle means the temporary file could not be opened; it is then removed and
            // false returned.
            hMmio = MMIO.mmioOpen(path, IntPtr.Zero, 0x1001);
            if (hMmio == IntPtr.Zero)
            {
                FileUtil.Delete(path);
                return false;
            }
            this.WriteAllChunk();
            this.MMIOClose();
            this.WSKPath = outFilePath;

            // Only the encrypted copy lands at outFilePath; the plain temporary file is deleted
            // afterwards.
            Cryptor.EncryptFile(path, outFilePath);

            FileUtil.Delete(path);
            return true;

        }


        /// <summary>
        /// Builds a plain WAV image in memory: RIFF header, fmt chunk from chunk_Format, then a
        /// data chunk with Data as given.
        /// </summary>
        public byte[] CombineWaveData(byte[] Data)
        {
            List<byte> list = WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Riff)).ToList();
            // RIFF size = data + its 8-byte header + fmt body + its 8-byte header + 4 for WAVE,
            // e.g. 1000 data bytes with a 16-byte fmt give 1036.
            list.AddRange(WaveConverter.ConverToByte(Data.Length + 8 + chunk_Format.Size + 8 + 4));
            list.AddRange(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Wave)));
            list.AddRange(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Format)));
            list.AddRange(WaveConverter.ConverToByte(chunk_Format.Size));
            list.AddRange(WaveConverter.ConverToByte(chunk_Format.Audiofmt));
            list.AddRange(WaveConverter.ConverToByte(Convert.ToInt16(chunk_Format.ChannelNum)));
            list.AddRange(WaveConverter.ConverToByte(chunk_Format.SampleRate));
            list.AddRange(WaveConverter.ConverToByte(chunk_Format.ByteRate));
            list.AddRange(WaveConverter.ConverToByte(Convert.ToInt16(chunk_Format.BlockAlign)));
            list.AddRange(WaveConverter.ConverToByte(Convert.ToInt16(chunk_Format.BitsPerSample))); ;
            // The fmt fields above fill 16 bytes; any larger stored fmt size is made up with
            // zeros, e.g. size 18 adds 2.
            list.AddRange(new byte[Math.Max(0, chunk_Format.Size - 16)]);
            list.AddRange(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Data)));
            list.AddRange(WaveConverter.ConverToByte(Data.Length));
            list.AddRange(Data);
            return list.ToArray();
        }

        /// <summary>
        /// Writes the same plain WAV layout as CombineWaveData straight to FilePath through its own
        /// MMIO handle, leaving hMmio untouched.
        /// </summary>
        public void CombineDataToWave(byte[] data, string FilePath)
        {
            IntPtr mhmmio = MMIO.mmioOpen(FilePath, IntPtr.Zero, 0x1001);
            int waveFileSize = 4 + chunk_Format.Size + 8 + data.Length + 8;
            this.WriteRIFFChunk(mhmmio, waveFileSize);
            this.WritefmtChunk(mhmmio);
            this.WriteDataChunk(mhmmio, data);
            MMIO.mmioClose(mhmmio, 0);
        }

        /// <summary>
        /// The byte arrays are pinned so their addresses can go to the native mmioWrite, and
        /// exactly 4 bytes of each are written.
        /// </summary>
        private void WriteChunkHead(IntPtr mmio, string ChunkID, int ChunkSize)
        {
            //确保第一个ChunkID占用4个字节
            var fileID = GCHandle.Alloc(WaveConverter.ConverToByte(ChunkID), GCHandleType.Pinned);
            IntPtr fileType = fileID.AddrOfPinnedObject();
            //确保第二个ChunkSize占用4个字节
            var fileSizeSingle = GCHandle.Alloc(WaveConverter.ConverToByte(ChunkSize), GCHandleType.Pinned);
            IntPtr fileSize = fileSizeSingle.AddrOfPinnedObject();

            //写入ChunkID和ChunkSize
            MMIO.mmioWrite(mmio, fileType, 4);
            MMIO.mmioWrite(mmio, fileSize, 4);
            if (fileID.IsAllocated)
            {
                fileID.Free();
            }
            if (fileSizeSingle.IsAllocated)
            {
                fileSizeSingle.Free();
            }
        }

        /// <summary>
        /// Writes the RIFF header with the given total size, then the 4-byte WAVE form type.
        /// </summary>
        private void WriteRIFFChunk(IntPtr mmio, int WaveFileSize)
        {
            this.WriteChunkHead(mmio, ChunkFactory.GetString(ChunkType.Riff), WaveFileSize);
            var wavetypeSingle = GCHandle.Alloc(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Wave)), GCHandleType.Pinned);
            IntPtr wavetype = wavetypeSingle.AddrOfPinnedObject();
            MMIO.mmioWrite(mmio, wavetype, 4);
            if (wavetypeSingle.IsAllocated)
            {
                wavetypeSingle.Free();
            }
        }

        /// <summary>
        /// The native write receives chunk_Format.Size as its byte count together with the struct.
        /// </summary>
        private void WritefmtChunk(IntPtr mmio)
        {
            this.WriteChunkHead(mmio, ChunkFactory.GetString(ChunkType.Format), chunk_Format.Size);
            WaveMMIOFunction.WAVEFORMATEX staWaveFormat = new WaveMMIOFunction.WAVEFORMATEX()
            {
                wFormatTag = chunk_Format.Audiofmt,
                nChannels = Convert.ToInt16(chunk_Format.ChannelNum),
                nSamplesPerSec = chunk_Format.SampleRate,
                nAvgBytesPerSec = chunk_Format.ByteRate,
                wBitsPerSample = Convert.ToInt16(chunk_Format.BitsPerSample),
                nBlockAlign = Convert.ToInt16(chunk_Format.BlockAlign)
            };
            WaveMMIOFunction.WriteWaveFormat(mmio, ref staWaveFormat, chunk_Format.Size);
        }

        /// <summary>
        /// The data bytes are pinned for the duration of the single native write and released
        /// afterwards.
        /// </summary>
        private void WriteDataChunk(IntPtr mmio, byte[] WaveData)
        {
            this.WriteChunkHead(mmio, ChunkFactory.GetString(ChunkType.Data), WaveData.Length);
            var waveDataSingle = GCHandle.Alloc(WaveData, GCHandleType.Pinned);
            IntPtr lpData = waveDataSingle.AddrOfPinnedObject();
            MMIO.mmioWrite(mmio, lpData, WaveData.Length);
            if (waveDataSingle.IsAllocated)
            {
                waveDataSingle.Free();
            }
        }
        #endregion
        #endregion
    }

}
