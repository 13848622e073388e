/*
 * Loads and saves WSK audio files, which hold a RIFF/WAVE structure that is encrypted on disk.
 * Open decrypts the file to a temp copy and parses it through base.Open. ReadChunk parses the
 * format, mute and section chunks in place and records the offsets of the other chunks in
 * chunkitems, which ReadData, ReadCue and ReadSegment later seek back to. The format properties
 * write through to chunk_Format and recompute the dependent block align and byte rate. To save,
 * call ModifyWriteData to supply data, cue points and segments, then call Write, which emits every
 * chunk to a temp file through MMIO and encrypts it to the output path. A separate group of
 * methods builds plain WAVE output from raw sample bytes, either in memory or into a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.WSK.Chunk;
using Quaneno.Audio.WSK.Collection;
using Quaneno.Audio.WSK.Core;
using NywSection = Quaneno.Audio.Nyw.NywSection;
using RiffChunk = Quaneno.Audio.WSK.Chunk.RiffChunk;

namespace Quaneno.Audio.WSK
{
    ///<summary>
    ///Represents a Specify Disc file(WSK)
    ///<para>It use to store Audio data and relative information</para>
    ///</summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class WSKFile : RiffFile
    {
        /// <summary>
        /// Sample bytes to be written, set by ModifyWriteData. size_DataChunk may replace this
        /// array with a copy padded to an even length.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Holds the chunks met while reading that are not format, mute or section chunks, keyed by
        /// type, with their size and header offset so the readers can seek back to them. A later
        /// chunk of the same type replaces an earlier one.
        /// </summary>
        private Dictionary<ChunkType, RiffChunk> chunkitems = new Dictionary<ChunkType,RiffChunk>();
        /// <summary>
        /// ID and WavID are taken from the file by VerifyFormat and written back out by
        /// WriteRIFFChunk. Size is recomputed on every write.
        /// </summary>
        private HeadChunk chunk_Head = new HeadChunk();
        /// <summary>
        /// Backing store for every format property. ReadfmtChunk fills it, and CheckFile and the
        /// writers read it.
        /// </summary>
        private FormatChunk chunk_Format = new FormatChunk();
        /// <summary>
        /// Stays null until ModifyWriteData sets it. The write path reads its Count.
        /// </summary>
        private CuePointCollection cuePoints;
        /// <summary>
        /// Stays null until ModifyWriteData sets it. WriteRIFFChunk and WriteSegmentChunk read its
        /// Count during Write.
        /// </summary>
        private SegmentCollection segments;

        #region "Constructor"
        public WSKFile() 
        {
            this.Sections = new SectionCollection();
            // The mute chunk body is always declared as 8 bytes, both in the RIFF total and in the
            // chunk header.
            this.size_MutChunk = 8;
        }

        public WSKFile(string Path)
        {
            this.Sections = new SectionCollection();
            this.size_MutChunk = 8;
            // Opening here means decryption and parse errors surface from the constructor.
            this.Open(Path);
        }
        #endregion

        #region "File Operator"
        public override sealed bool Open(string fileName)
        {
            // WSKPath keeps the encrypted source path, while base.Open works on the decrypted temp
            // copy.
            this.WSKPath = fileName;
            string tempFilePath = TempFileManager.RequestTempFilePath("tmp");
            // Decryption runs outside the try, so its failures propagate unchanged.
            Cryptor.DecryptFile(fileName, tempFilePath);
            try
            {
                return base.Open(tempFilePath);
            }
            catch (Exception) 
            {
                // Any exception from parsing, including the specific ones the readers raise, is
                // replaced by a NotWSKFile exception.
                throw ExceptionFactory.FileExceptions(FileExceptionType.NotWSKFile);
            }
            

        }

        /// <summary>
        /// Deletes the file named by FilePath, which is the file ReadData measures. WSKPath is not
        /// touched.
        /// </summary>
        public void Close()
        {
            if (this.FilePath != null)
            {
                System.IO.File.Delete(this.FilePath);
            }
        }

        /// <summary>
        /// Splits the bytes into frames of BlockAlign bytes and turns each frame into one integer
        /// with BitPerSample. For example, 16-bit stereo has BlockAlign 4, so 400 bytes give 100
        /// values. The length should be a multiple of BlockAlign, because a trailing partial frame
        /// makes Array.Copy throw.
        /// </summary>
        public SampleCollection AnalysisData(byte[] Data)
        {
            SampleCollection sample = new SampleCollection();
            for (int i = 0; i < Data.Length; i+=this.BlockAlign )
            {
                byte[] m_sample = new byte[this.BlockAlign];
                Array.Copy(Data, i, m_sample, 0, this.BlockAlign);
                int tVolume = WaveConverter.ConverToValue(m_sample, this.BitPerSample);
                sample.Add(tVolume);
            }
            return sample;
        }
        #endregion

        #region "Get/Set values"
        /// <summary>
        /// Path of the encrypted file last opened or written. It is not the temp file.
        /// </summary>
        public string WSKPath
        {
            get;
            set;
        }
        public int AverageBitsPerSecond
        {
            get
            {
                // Maps straight to the byte rate and does not recompute any other format field.
                return this.chunk_Format.ByteRate;
            }
            set
            {
                this.chunk_Format.ByteRate = value;
            }
        }

         public int SampleRate
        {
            get
            {
                return this.chunk_Format.SampleRate;
            }
            set
            {
                this.chunk_Format.SampleRate = value;
                // The byte rate is rebuilt from the current BlockAlign. For example, 44100 Hz at
                // BlockAlign 4 gives 176400.
                this.chunk_Format.ByteRate = value * this.BlockAlign;
            }
        }

         public int CompressCode
        {
            get
            {
                return this.chunk_Format.Audiofmt;
            }
            set
            {
                // The value is narrowed to short. When a file is read, CheckFile accepts only tag
                // 1.
                this.chunk_Format.Audiofmt = (short)value;
            }
        }

         public int BitPerSample
        {
            get
            {
                return this.chunk_Format.BitsPerSample;
            }
            set
            {
                this.chunk_Format.BitsPerSample = value;
                // Integer division means 12-bit audio counts as 1 byte per channel. For example,
                // 24-bit stereo gives BlockAlign 6 and, at 48000 Hz, a ByteRate of 288000.
                // SampleRate, BitPerSample and Channel each rebuild ByteRate from current values,
                // so they can be set in any order.
                this.chunk_Format.BlockAlign = value / 8 * this.Channel;
                this.chunk_Format.ByteRate = this.SampleRate * this.BlockAlign;
            }
        }
         public int Channel
        {
            get
            {
                return this.chunk_Format.ChannelNum;
            }
            set
            {
                this.chunk_Format.ChannelNum = value;
                // Mirrors BitPerSample: 16-bit at 6 channels gives BlockAlign 12.
                this.chunk_Format.BlockAlign = this.BitPerSample / 8 * value;
                this.chunk_Format.ByteRate = this.SampleRate * this.BlockAlign;
            }
        }
         public int BlockAlign
        {
            get
            {
                return this.chunk_Format.BlockAlign;
            }
            set
            {
                // Only this field changes, so ByteRate keeps its old value until SampleRate,
                // BitPerSample or Channel is set.
                this.chunk_Format.BlockAlign = value;
            }
        }
         public int DataSize
         {
             get
             {
                 // Returns the declared size of the data chunk, or 0 when the file has no data
                 // chunk.
                 if (this.chunkitems.ContainsKey(ChunkType.Data))
                     return this.chunkitems[ChunkType.Data].Size;
                 return 0;
             }
             set
             {
                 // When no data chunk exists, a placeholder with offset -1 is created. ReadData
                 // treats that placeholder as absent and returns null.
                 if (this.chunkitems.ContainsKey(ChunkType.Data))
                     this.chunkitems[ChunkType.Data].Size = value;
                 else
                     this.chunkitems[ChunkType.Data] = new RiffChunk(ChunkFactory.GetString(ChunkType.Data), value, -1);              
             }
         }

         public int SampleCount
         {
             get 
             {
                 // Counts whole frames, so 176400 bytes at BlockAlign 4 give 44100 and any
                 // trailing partial frame is dropped.
                 if (this.chunkitems.ContainsKey(ChunkType.Data))
                     return this.chunkitems[ChunkType.Data].Size / this.BlockAlign;
                 return 0;
             }
         }

         /// <summary>
         /// Filled by ReadMuteChunk. WriteMuteChunk dereferences it, so it must be set before
         /// Write.
         /// </summary>
         public MuteData MuteSetting { get; set; }

         /// <summary>
         /// ReadSection replaces the whole collection. Segments refer to sections by index into it,
         /// both when reading and when writing through GetID.
         /// </summary>
         public SectionCollection Sections { get; set; } 
        #endregion

        #region Reader Function
        
        ///<summary>
        ///Read fortmat chunk from WSK
        ///</summary>
        private void ReadfmtChunk()
        {
            WaveMMIOFunction.WAVEFORMATEX waveFormat = new WaveMMIOFunction.WAVEFORMATEX();
            // Size is taken from the sub-chunk header rather than the structure. CheckFile reads a
            // Size of 0 as meaning no format chunk was parsed.
            if (this.ReadfmtChunk(ref waveFormat))
            {
                this.chunk_Format.Size = this.mmckSubChunkIn.ckSize;
                this.chunk_Format.Audiofmt = waveFormat.wFormatTag;
                this.chunk_Format.ChannelNum = waveFormat.nChannels;
                this.chunk_Format.SampleRate = waveFormat.nSamplesPerSec;
                this.chunk_Format.ByteRate = waveFormat.nAvgBytesPerSec;
                this.chunk_Format.BitsPerSample = waveFormat.wBitsPerSample;
                this.chunk_Format.BlockAlign = waveFormat.nBlockAlign;
            }
            else
            {
                // The MMIO handle is closed before the error is raised.
                this.MMIOClose();
                this.FileExceptions(FileExceptionType.CannotReadFormat);
            }
        }

        ///<summary>
        ///Read Data from WSK
        ///</summary>
        ///<returns>the binary data</returns>
        public byte[] ReadData()
        {
            // offset stays -1 when there is no data chunk, or only the placeholder from the
            // DataSize setter. In that case null is returned with no error.
            int offset = -1;
            if (this.chunkitems.ContainsKey(ChunkType.Data))
                offset = chunkitems[ChunkType.Data].Offset;
            byte[] buffer = null;
            if (offset != -1 && MMIOReady(offset))
            {
                int size = chunkitems[ChunkType.Data].Size;
                // The declared size must fit between the end of the 8-byte header and the end of
                // the file. For example, in a 1000-byte file with the header at offset 44, at most
                // 948 bytes are allowed.
                if (size < 0 || size > new System.IO.FileInfo(this.FilePath).Length - offset - 8)
                {
                    this.MMIOClose();
                    this.FileExceptions(FileExceptionType.CannotReadData);
                    return null;
                }
                buffer = MMIORead(size);
                // The handle is closed before the result is checked, so it is released whether or
                // not the read succeeded.
                this.MMIOClose();
                if (buffer == null)
                    this.FileExceptions(FileExceptionType.CannotReadData);
            }
            return buffer;
        }

        ///<summary>
        ///Read cue chunk from WSK
        ///</summary>
        ///<returns>Information which contain by cue chunk</returns>
        public CuePointCollection ReadCue()
        {
            // With no cue chunk, an empty collection is returned.
            int offset = -1;
            if (this.chunkitems.ContainsKey(ChunkType.Cue))
                offset = chunkitems[ChunkType.Cue].Offset;
            CuePointCollection cuPointCol = new CuePointCollection();
            if (offset != -1 && MMIOReady(offset))
            {
                // The chunk starts with a 4-byte point count, followed by one CUEPOINT record per
                // point.
                byte[] cuePointCtBuf = MMIORead(4);
                if (cuePointCtBuf != null)
                {
                    int cuePointCt = WaveConverter.ConverToInt32(cuePointCtBuf);
                    for (int i = 0; i < cuePointCt; i++)
                    {
                        WaveMMIOFunction.CUEPOINT cuePoint = new WaveMMIOFunction.CUEPOINT();
                        if (ReadCuePoint(ref cuePoint))
                        {

                            CuePoint point = new CuePoint()
                            {
                                ID = cuePoint.ID,
                                Position = cuePoint.Position,
                                DataChunkID = WaveConverter.ConverToString(cuePoint.DataChunkID),
                                ChunkStart = cuePoint.ChunkStart,
                                BlockStart = cuePoint.BlockStart,
                                SampleOffset = cuePoint.SampleOffset
                            };
                            // Points are keyed by cue ID, so a repeated ID overwrites the earlier
                            // point and the collection can end up smaller than the stored count.
                            cuPointCol[cuePoint.ID] = point;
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
            return cuPointCol;
        }

        ///<summary>
        ///Read mute chunk from WSK
        ///</summary>
        protected void ReadMuteChunk()
        {
            // MuteData takes BitsPerSample as read so far. The format chunk must therefore come
            // before the mute chunk, or BitsPerSample is still 0 here.
            WaveMMIOFunction.MUTECHUNK mutChunk = new WaveMMIOFunction.MUTECHUNK();
            if (ReadMuteChunk(ref mutChunk))
            {
                this.MuteSetting = new MuteData(this.chunk_Format.BitsPerSample,
                    mutChunk.Volume,
                    mutChunk.Time);
            }
            else
            {
                this.FileExceptions(FileExceptionType.CannotReadFormat);
            }
        }

        public SegmentCollection ReadSegment()
        {
            // The layout is a 4-byte count, then for each segment a SEGMENT record whose Length is
            // the number of 4-byte section indices that follow.
            int offset = -1;
            if (this.chunkitems.ContainsKey(ChunkType.Segment))
                offset = chunkitems[ChunkType.Segment].Offset;
            var segCol = new SegmentCollection();
            if (offset != -1 && MMIOReady(offset))
            {
                byte[] segCountBytes = MMIORead(4);
                if (segCountBytes != null)
                {
                    int segCount = WaveConverter.ConverToInt32(segCountBytes);
                    for (int i = 0; i < segCount; i++)
                    {
                        WaveMMIOFunction.SEGMENT seg = new WaveMMIOFunction.SEGMENT();
                        if (ReadSegmentChunk(ref seg))
                        {
                            var segInfo = new Segment();
                            var sections = new List<Section>();
                            // Indices are resolved against Sections, which ReadChunk has already
                            // loaded. For example, with 3 sections the stored ids 0, 5 and 2 keep
                            // sections 0 and 2, and 5 is dropped silently.
                            for (int j = 0; j < seg.Length; j++)
                            {
                                var sectionBytes = MMIORead(4);
                                if (sectionBytes == null)
                                {
                                    this.MMIOClose();
                                    this.FileExceptions(FileExceptionType.CannotReadCuePoint);
                                    // On a short read, the segments gathered so far are returned.
                                    return segCol;
                                }
                                int sectionID = WaveConverter.ConverToInt32(sectionBytes);
                                if (sectionID >= 0 && sectionID < this.Sections.Count)
                                    sections.Add(this.Sections[sectionID]); 
                            }
                            segInfo.Data = sections.ToArray();
                            segCol.Add(segInfo);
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
            return segCol;
        }

        /// <summary>
        /// Runs inside ReadChunk while positioned at the start of the section chunk body, so it
        /// reads in sequence without seeking. The layout is a count, then SECTION records, each
        /// followed by a UTF-8 file name.
        /// </summary>
        protected void ReadSection()
        {
            this.Sections = new SectionCollection();
            var segCountBytes = MMIORead(4);
            if (segCountBytes != null)
            {
                int segCount = WaveConverter.ConverToInt32(segCountBytes);
                for (int i = 0; i < segCount; i++)
                {
                    WaveMMIOFunction.SECTION sec = new WaveMMIOFunction.SECTION();
                    if (ReadSectionChunk(ref sec))
                    {
                        var section = new Section()
                        {
                            Type=(NywSection.SectionType)sec.SountType,
                            Offset=sec.Offset,
                            Length=sec.Length
                        };
                        // sec.Size covers two Int32 fields plus the name bytes, so Size 20 means a
                        // 12-byte name. A negative length, or one larger than the whole chunk, is
                        // rejected.
                        int strlen = sec.Size - sizeof(Int32) * 2;
                        if (strlen < 0 || strlen > this.mmckSubChunkIn.ckSize)
                        {
                            MMIOClose();
                            this.FileExceptions(FileExceptionType.CannotReadSectionData);
                            return;
                        }
                        var strBytes = MMIORead(strlen);
                        if (strBytes == null)
                        {
                            MMIOClose();
                            this.FileExceptions(FileExceptionType.CannotReadSectionData);
                            return;
                        }
                        // Names are UTF-8, the same encoding WriteSectionChunk uses.
                        section.FileName = System.Text.Encoding.UTF8.GetString(strBytes);
                        this.Sections.Add(section);
                    }
                    else
                    {
                        MMIOClose();
                        this.FileExceptions(FileExceptionType.CannotReadSectionData);
                    }
                }
            }
            else
            {
                MMIOClose();
                this.FileExceptions(FileExceptionType.CannotReadSectionData);
            }
        }
        #endregion

        #region OverrideFucntions
        ///<summary>
        ///Called by "fileName" constructor and "Open" function to open
        ///and verify file.
        ///</summary>
        ///<returns>
        ///   <c>true</c> if Successful; otherwise, <c>false</c>.
        ///</returns>
        protected override bool VerifyFormat()
        {
            // Looks for a RIFF chunk whose form type is WAVE. A nonzero result means none was
            // found.
            mmckInfoParent.fccType = MMIO.mmioStringToFOURCC("WAVE",0);
            //  Descend and verify the wave parent chunk from the current buffer
            int i = MMIO.mmioDescendParent(base.hMmio, ref base.mmckInfoParent,0, MMIO.MMIO_FINDRIFF);
            if (i != 0)
            {
                MMIOAscent();
                this.FileExceptions(FileExceptionType.NotWSKFile);
            }
            // The header fields are kept so Write can reproduce the original ID and form type.
            chunk_Head.ID = WaveConverter.ConverToString(this.mmckInfoParent.ckid);
            chunk_Head.Size = this.mmckInfoParent.ckSize;
            chunk_Head.WavID = WaveConverter.ConverToString(this.mmckInfoParent.fccType); ;
            return true;
        }

        ///<summary>
        ///Called by "Open" function to read the chunk of WSK file
        ///</summary>
        ///<returns>
        ///   <c>true</c> if Successful; otherwise, <c>false</c>.
        ///</returns>
        protected override bool ReadChunk()
        {
            //  Descend through all chunks in this RIFF
            while (this.MMIODescend())
            {
                // The four-character ID of each sub-chunk picks a handler. Format, mute and
                // section chunks are parsed while the position is inside them, ChunkType.None is
                // skipped, and every other type is only recorded.
                string chunkName = WaveConverter.ConverToString(this.mmckSubChunkIn.ckid);
                ChunkType ckType = ChunkFactory.GetChunkType(chunkName);
                switch (ckType)
                {
                    case ChunkType.Format:
                        this.ReadfmtChunk();
                        break;
                    case ChunkType.Mute:
                        this.ReadMuteChunk();
                        break;
                    case ChunkType.Section:
                        this.ReadSection();
                        break;
                    case ChunkType.None:
                        break;
                    default:
                        // After descending, the position sits just past the 8-byte ID and size, so
                        // subtracting 8 stores the header offset. For example, position 44 stores
                        // 36, and ReadData's size check subtracts those 8 bytes again.
                        RiffChunk riff = new RiffChunk(chunkName, mmckSubChunkIn.ckSize, MMIOCurrentSeek() - 8);
                        this.chunkitems[ckType] = riff;
                        break;
                }
                //  Ascend out of the chunk, back to the RIFF level
                this.MMIOAscent(); 
            }
            // The overall result is decided only after every chunk has been visited.
            return this.CheckFile();
        }

        ///<summary>
        /// verify the WSK file
        ///</summary>
        ///<returns>
        ///   <c>true</c> if Successful; otherwise, <c>false</c>.
        ///</returns>
        private bool CheckFile()
        {
            // A format Size of 0 means no format chunk was parsed. Otherwise only PCM (tag 1) with
            // nonzero channels, rate, byte rate, bits and block align passes, and only the first
            // failing check is reported.
            if (this.chunk_Format.Size == 0)
                return false;
            if (this.chunk_Format.Audiofmt != 1)
                this.FileExceptions(FileExceptionType.FileFormateError);
            else if (this.chunk_Format.ChannelNum == 0)
                this.FileExceptions(FileExceptionType.FileFormateError);
            else if (this.chunk_Format.SampleRate == 0)
                this.FileExceptions(FileExceptionType.FileFormateError);
            else if (this.chunk_Format.ByteRate == 0)
                this.FileExceptions(FileExceptionType.FileFormateError);
            else if (this.chunk_Format.BitsPerSample == 0)
                this.FileExceptions(FileExceptionType.FileFormateError);
            else if (this.chunk_Format.BlockAlign == 0)
                this.FileExceptions(FileExceptionType.FileFormateError);
            return true;
        }

        #endregion

        #region "Write Function & override"

        #region "override function"

        private int size_CueChunk
        {
            get
            {
                // For example, 3 points need 3 × 24 + 4 = 76 bytes. With no points the size is 0
                // and the chunk is left out.
                if (this.cuePoints.Count > 0)
                    //4 bytes(PointCount) + n count * 24 bytes(PointData)
                    return this.cuePoints.Count * 24 + 4;
                else
                    return 0;
            }
        }

        private int size_MutChunk
        {
            get;
            set;
        }

        private int size_DataChunk
        {
            get
            {
                if (this.data != null)
                {
                    // An odd length is padded to even with one zero byte, since RIFF chunk bodies
                    // are word-aligned, so 1001 becomes 1002. Reading this property replaces data
                    // with the padded copy.
                    int size= this.data.Length +  this.data.Length % 2;
                    if (size != this.data.Length)
                        Array.Resize(ref this.data, size);
                    return size;
                }
                else
                    return 0;
            }
        }

        private int size_SegmentChunk
        {
            get
            {
                // Counts 4 bytes for the count, then 4 per segment record plus 4 per section
                // index. For example, segments of 3 and 1 sections give 4 + 16 + 8 = 28.
                return 4 + this.segments.Sum(seg => seg.Data.Length * sizeof(Int32) + sizeof(Int32));
            }
        }

        /// <summary>
        /// get size of the section chunk
        /// </summary>
        private int size_SectionChunk
        {
            get
            {
                // Counts 4 bytes for the count, 12 per section and the UTF-8 name bytes, then pads
                // to even. For example, names of 5 and 4 bytes give 37, which pads to 38.
                int size = sizeof(Int32);
                foreach (Section sec in Sections)
                {
                    size += 12; //sizeof(Int32) * 3
                    size += System.Text.Encoding.UTF8.GetBytes(sec.FileName).Length;
                }
                    size += size % 2;
                return size;
            }
        }

        /// <summary>
        /// Write all chunk to temp file and encrypt it to ouput file.
        /// </summary>
        /// <returns>True if success ,
        /// false if failed.</returns>
        protected bool WriteAllChunk()
        {
            // The RIFF header goes first because its size field covers every chunk after it. Data,
            // cue, segment and section chunks skip themselves when empty, while format and mute
            // are always written.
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
            // Each included chunk adds its body plus an 8-byte header to the 4-byte WAVE ID. For
            // example, fmt 16, data 1000 and mute 8 give 4 + 24 + 1008 + 16 = 1052. The conditions
            // mirror the skip rules in the writers, so the total matches the bytes actually
            // written.
            this.chunk_Head.Size = 4 +//Wav ID Length
                this.chunk_Format.Size + 8;
            // Reading size_DataChunk here pads data before WriteDataChunk writes it, so the size
            // and the bytes agree.
            if (this.data != null)
                this.chunk_Head.Size += this.size_DataChunk + 8;
            if (this.cuePoints.Count > 0)
                this.chunk_Head.Size += 8 + this.size_CueChunk;
            this.chunk_Head.Size += 8 + this.size_MutChunk;
            if (this.Sections.Count > 0)
                this.chunk_Head.Size += 8 + this.size_SectionChunk;
            if (this.segments.Count > 0)
                this.chunk_Head.Size += 8 + this.size_SegmentChunk;
            this.WriteChunkHead(this.chunk_Head.ID, chunk_Head.Size);
            byte[] wavidBuf = WaveConverter.ConverToByte(this.chunk_Head.WavID);
            this.MMIOWrite(wavidBuf);
        }

        protected void WriteChunkHead(string ChunkID,int ChunkSize)
        {
            // The ID bytes and the size bytes are joined into one buffer and written with a single
            // MMIOWrite.
            byte[] IDBytes = WaveConverter.ConverToByte(ChunkID);
            byte[] SizeBytes = WaveConverter.ConverToByte(ChunkSize);
            byte[] writeIntBytes = new byte[IDBytes.Length + SizeBytes.Length];
            Array.ConstrainedCopy(IDBytes, 0, writeIntBytes, 0, IDBytes.Length);
            Array.ConstrainedCopy(SizeBytes, 0, writeIntBytes, IDBytes.Length, SizeBytes.Length);
            this.MMIOWrite(writeIntBytes);
        }

        private void WritefmtChunk()
        {
            this.WriteChunkHead(chunk_Format.ID, this.chunk_Format.Size);

            WaveMMIOFunction.WAVEFORMATEX format = new WaveMMIOFunction.WAVEFORMATEX()
            {
                wFormatTag = this.chunk_Format.Audiofmt,
                nChannels = Convert.ToInt16(this.chunk_Format.ChannelNum),
                nSamplesPerSec = this.chunk_Format.SampleRate,
                nAvgBytesPerSec = this.chunk_Format.ByteRate,
                wBitsPerSample= Convert.ToInt16(this.chunk_Format.BitsPerSample),
                nBlockAlign = Convert.ToInt16(this.chunk_Format.BlockAlign)
            };
            this.WritefmtChunk(ref format);
        }

        private void WriteDataChunk()
        {
            if (this.data == null)
                return;
            // Writes the padded data, including the pad byte counted in the header size.
            WriteChunkHead(ChunkFactory.GetString(ChunkType.Data), size_DataChunk);
            this.MMIOWrite(this.data);
        }

        private void WriteCueChunk()
        {
            if (this.cuePoints.Count > 0)
            {
                WriteChunkHead(ChunkFactory.GetString(ChunkType.Cue), size_CueChunk);
                byte[] cuipct = WaveConverter.ConverToByte(this.cuePoints.Count);
                this.MMIOWrite(cuipct);
                // Points are written in the order cuePoints.Keys enumerates them.
                foreach (int cuepoint in cuePoints.Keys)
                {
                    WaveMMIOFunction.CUEPOINT cp = new WaveMMIOFunction.CUEPOINT()
                    {
                        ID = this.cuePoints[cuepoint].ID,
                        Position = this.cuePoints[cuepoint].Position,
                        DataChunkID = WaveConverter.ConverToInt32(this.cuePoints[cuepoint].DataChunkID),
                        ChunkStart = this.cuePoints[cuepoint].ChunkStart,
                        BlockStart = this.cuePoints[cuepoint].BlockStart,
                        SampleOffset = this.cuePoints[cuepoint].SampleOffset 
                    };
                    this.WriteCuePoint(ref cp);
                }
            }
        }

        protected bool WriteMuteChunk()
        {
            // The declared size comes from size_MutChunk, which both constructors set to 8.
            WriteChunkHead(ChunkFactory.GetString(ChunkType.Mute),this.size_MutChunk);
            WaveMMIOFunction.MUTECHUNK mute = new WaveMMIOFunction.MUTECHUNK()
            {
                Volume = this.MuteSetting.DB,
                Time = this.MuteSetting.Time
            };
            return this.WriteMuteChunk(ref mute);
        }

        /// <summary>
        /// Write the Section Chunk of WSK File
        /// </summary>
        /// <returns>True if success, false if failed</returns>
        protected bool WriteSectionChunk()
        {
            if (this.Sections.Count > 0)
            {
                WriteChunkHead(ChunkFactory.GetString(ChunkType.Section), this.size_SectionChunk);
                byte[] ctBytes = WaveConverter.ConverToByte(this.Sections.Count);
                this.MMIOWrite(ctBytes);
                // writeByte adds name + 8 for each section, while size_SectionChunk adds name +
                // 12. Both sums have the same parity, so the single pad byte here matches the one
                // counted there. For example, names of 5 and 4 bytes give 25 here and 37 there,
                // and both pad once.
                int writeByte = 0;
                foreach (Section section in Sections)
                {
                    byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(section.FileName);
                    WaveMMIOFunction.SECTION sec = new WaveMMIOFunction.SECTION()
                    {
                        SountType = Convert.ToInt16(section.Type),
                        Size = strBytes.Length + sizeof(Int32) * 2,
                        Length = section.Length,
                        Offset = section.Offset
                    };
                    this.WriteSectionChunk(ref sec);
                    this.MMIOWrite(strBytes);
                    writeByte += sec.Size;
                }
                if(writeByte % 2 > 0)
                    this.MMIOWrite(new byte[1]);
            }
            return true;
        }

        protected bool WriteSegmentChunk()
        {
            if (this.segments.Count > 0)
            {
                WriteChunkHead(ChunkFactory.GetString(ChunkType.Segment), this.size_SegmentChunk);
                byte[] ctBytes = WaveConverter.ConverToByte(this.segments.Count);
                this.MMIOWrite(ctBytes);
                foreach (Segment segment in segments)
                {
                    WaveMMIOFunction.SEGMENT seg = new WaveMMIOFunction.SEGMENT()
                    {
                        Length = segment.Data.Length
                    };
                    this.WriteSegmentChunk(ref seg);
                    // Each section is stored as its index from Sections.GetID, the same form
                    // ReadSegment resolves back through Sections.
                    foreach (var buff in segment.Data.Select(sec =>
                        WaveConverter.ConverToByte(this.Sections.GetID(sec))))
                        this.MMIOWrite(buff);
                }
            }
            return true;
        }
        
       #endregion

        public void ModifyWriteData(byte[] Data, CuePointCollection CuePoints,SegmentCollection Segments)
        {
            // Only references are stored. Padding in size_DataChunk assigns a resized copy to this
            // field and leaves the caller's array unchanged.
            this.data = Data;
            this.cuePoints = CuePoints;
            this.segments = Segments;
        }

        public override bool Write(string outFilePath)
        {
            // Data and cue points must be set. WriteAllChunk also reads segments.Count and
            // MuteSetting, so those must be non-null as well.
            if (this.data == null || this.cuePoints == null)
                return false;
            string tmpWriteFile = TempFileManager.RequestTempFilePath("tmp");
            //  Attempt to create and open the specified file for saving the new 
            //  WSK data (MMIO_CREATE | MMIO_WRITE)
            this.hMmio = MMIO.mmioOpen(tmpWriteFile, IntPtr.Zero, 0x1001);

            //  if the file couldn't be created then die.
            if (this.hMmio == IntPtr.Zero)
            {
                System.IO.File.Delete(tmpWriteFile);
                return false;
            }
            //  Write all chunk information
            this.WriteAllChunk();

            //  OK - close the file now
            this.MMIOClose();
            // WSKPath follows the new encrypted output, and the plain temp file is deleted once it
            // has been encrypted.
            this.WSKPath = outFilePath;
            Cryptor.EncryptFile(tmpWriteFile, outFilePath);
            System.IO.File.Delete(tmpWriteFile);
            return true;
        }
        #endregion

        #region "Combine/Write Quaneno.Audio.WSK to Wave file"
        public byte[] CombineWaveData(byte[] Data)
        {
            List<byte> m_data = WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Riff)).ToList();
            // The RIFF size counts the WAVE ID, the fmt chunk and the data chunk with their 8-byte
            // headers. For example, fmt 16 and data 1000 give 1036, so the whole array is 1044
            // bytes. No pad byte is added for odd data.
            m_data.AddRange(WaveConverter.ConverToByte(Data.Length + 8 + this.chunk_Format.Size + 8  + 4));
            m_data.AddRange(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Wave)));
            m_data.AddRange(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Format)));
            m_data.AddRange(WaveConverter.ConverToByte(this.chunk_Format.Size));
            m_data.AddRange(WaveConverter.ConverToByte(this.chunk_Format.Audiofmt));
            // The fmt fields follow WAVEFORMATEX order, with channels, block align and bits
            // narrowed to Int16.
            m_data.AddRange(WaveConverter.ConverToByte(Convert.ToInt16(this.chunk_Format.ChannelNum)));
            m_data.AddRange(WaveConverter.ConverToByte(this.chunk_Format.SampleRate));
            m_data.AddRange(WaveConverter.ConverToByte(this.chunk_Format.ByteRate));
            m_data.AddRange(WaveConverter.ConverToByte(Convert.ToInt16(this.chunk_Format.BlockAlign)));
            m_data.AddRange(WaveConverter.ConverToByte(Convert.ToInt16(this.chunk_Format.BitsPerSample)));
            m_data.AddRange(WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Data)));
            m_data.AddRange(WaveConverter.ConverToByte(Data.Length));
            m_data.AddRange(Data);
            return m_data.ToArray();
        }

        /// <summary>
        /// Combine wav file
        /// </summary>
        /// <param name="data">bytes wave data without wav header</param>
        /// <param name="FilePath">file path</param>
        public void CombineDataToWave(byte[] data,string FilePath)
        {
            // The size has the same meaning as in CombineWaveData: WAVE ID, fmt chunk with header
            // and data chunk with header.
            IntPtr mmio = MMIO.mmioOpen(FilePath, IntPtr.Zero, 0x1001);
            int size = sizeof(Int32) + this.chunk_Format.Size + sizeof(Int32) * 2 + data.Length + sizeof(Int32) * 2;
            WriteRIFFChunk(mmio, size);
            this.WritefmtChunk(mmio);
            WriteDataChunk(mmio, data);
            MMIO.mmioClose(mmio, 0);
        }

        private void WriteChunkHead(IntPtr mmio, string ChunkID, int ChunkSize)
        {
            // Each buffer is pinned so mmioWrite gets a stable address, then freed right after the
            // write. Exactly 4 bytes are written for the ID and 4 for the size.
            GCHandle gch = GCHandle.Alloc(WaveConverter.ConverToByte(ChunkID), GCHandleType.Pinned);
            IntPtr pch = gch.AddrOfPinnedObject();
            MMIO.mmioWrite(mmio, pch, sizeof(Int32));
            if (gch.IsAllocated)
                gch.Free();
            gch = GCHandle.Alloc(WaveConverter.ConverToByte(ChunkSize), GCHandleType.Pinned);
            pch = gch.AddrOfPinnedObject();
            MMIO.mmioWrite(mmio, pch, sizeof(Int32));
            if (gch.IsAllocated)
                gch.Free();
        }

        private void WriteRIFFChunk(IntPtr mmio, int WaveFileSize)
        {
            WriteChunkHead(mmio, ChunkFactory.GetString(ChunkType.Riff), WaveFileSize);
            GCHandle gch = GCHandle.Alloc(
                WaveConverter.ConverToByte(ChunkFactory.GetString(ChunkType.Wave))
                , GCHandleType.Pinned);
            IntPtr pch = gch.AddrOfPinnedObject();
            // The WAVE form type follows the RIFF ID and size.
            MMIO.mmioWrite(mmio, pch, sizeof(Int32));
            if (gch.IsAllocated)
                gch.Free();
        }
        

        private void WritefmtChunk(IntPtr mmio)
        {
            this.WriteChunkHead(mmio, ChunkFactory.GetString(ChunkType.Format), this.chunk_Format.Size);
            WaveMMIOFunction.WAVEFORMATEX format = new WaveMMIOFunction.WAVEFORMATEX(){
                wFormatTag = this.chunk_Format.Audiofmt,
                nChannels = Convert.ToInt16(this.chunk_Format.ChannelNum),
                nSamplesPerSec = this.chunk_Format.SampleRate,
                nAvgBytesPerSec = this.chunk_Format.ByteRate,
                wBitsPerSample= Convert.ToInt16(this.chunk_Format.BitsPerSample),
                nBlockAlign = Convert.ToInt16(this.chunk_Format.BlockAlign)
            };
            // The format is written with the declared fmt chunk size.
            WaveMMIOFunction.WriteWaveFormat(mmio, ref format, this.chunk_Format.Size);
        }

        private void WriteDataChunk(IntPtr mmio, byte[] WaveData)
        {
            WriteChunkHead(mmio,ChunkFactory.GetString(ChunkType.Data), WaveData.Length);
            // The whole array is pinned for one write of its full length.
            GCHandle gch = GCHandle.Alloc(WaveData, GCHandleType.Pinned);
            IntPtr pch = gch.AddrOfPinnedObject();
            MMIO.mmioWrite(mmio, pch, WaveData.Length);
            if (gch.IsAllocated)
                gch.Free();
        }

       

        #endregion
    }
    
}
