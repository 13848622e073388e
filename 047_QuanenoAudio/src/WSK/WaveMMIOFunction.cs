using System;
using System.Runtime.InteropServices;

namespace Quaneno.Audio.WSK {
    /// <summary>
    /// wav文件的函数结构
    /// </summary>
    public class WaveMMIOFunction {
        /// <summary>
        /// Read a WAV format chunk of a resource file.
        /// </summary>
        /// <param name="hmmio">unsigned integer handle</param>
        /// <param name="format">wav file format</param>
        /// <param name="cch">format size int type</param>
        /// <returns>If the function succeeds, return Byte-count.</returns>
        /// <remarks>
        /// "mmioRead" Retrieves format information about a WAVE file. 
        /// [Microsoft Windows Multimedia]
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/multimed/htm/_win32_mmioread.asp
        /// </remarks> 
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadWaveFormat(IntPtr hmmio, ref WAVEFORMATEX format, int cch);

        /// <summary>
        /// Read a Cue chunk of a resource file.
        /// </summary>
        /// <param name="hmmio">unsigned integer handle</param> 
        /// <param name="format">wav file format point</param>
        /// <param name="cch">format size int type</param> 
        /// <returns>If the function succeeds, return Byte-count.</returns>
        /// <remarks>
        /// "mmioRead" Retrieves Data information about a WAVE file. 
        /// [Microsoft Windows Multimedia]
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/multimed/htm/_win32_mmioread.asp
        /// </remarks>
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadCuePoint(IntPtr hmmio, ref CUEPOINT format, int cch);

        /// <summary>
        /// Read Label Chunk
        /// </summary>
        /// <param name="hmmio">handle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadText(IntPtr hmmio, ref TEXTSUBCHUNK format, int cch);

        /// <summary>
        /// Read Mute Chunk
        /// </summary>
        /// <param name="hmmio">handle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadMuteChunk(IntPtr hmmio, ref MUTECHUNK format, int cch);

        /// <summary>
        /// Read Segment Chunk
        /// </summary>
        /// <param name="hmmio">handle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadSegmentChunk(IntPtr hmmio, ref SEGMENT format, int cch);

        /// <summary>
        /// Read Section Chunk
        /// </summary>
        /// <param name="hmmio">handle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadSectionChunk(IntPtr hmmio, ref SECTION format, int cch);

        /// <summary>
        /// Write a WAV format chunk of a resource file.
        /// </summary>
        /// <param name="hmmio">unsigned integer handle</param>
        /// <param name="format">wav file format</param>
        /// <param name="cch">format size int type</param>
        /// <returns>If the function succeeds, return Byte-count.</returns>
        /// <remarks>
        /// "mmioWrite" Writes the specified number of bytes from a buffer to the open file. 
        /// [Microsoft Windows Multimedia]
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/multimed/htm/_win32_mmiowrite.asp
        /// </remarks>
        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteWaveFormat(IntPtr hmmio, ref WAVEFORMATEX format, int cch);

        /// <summary>
        /// Writes the cue point.
        /// </summary>
        /// <param name="hmmio">handle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>If the function succeeds, return Byte-count.</returns>
        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteCuePoint(IntPtr hmmio, ref CUEPOINT format, int cch);

        /// <summary>
        /// Write Label Chunk of a resource file.
        /// </summary>
        /// <param name="hmmio">unsigned integer handle</param>
        /// <param name="format">label structs</param>
        /// <param name="cch">label sizes</param> 
        /// <returns>If the function succeeds, return Byte-count.</returns>
        /// <remarks>
        /// "mmioWrite" Writes the specified number of bytes from a buffer to the open file. 
        /// [Microsoft Windows Multimedia]
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/multimed/htm/_win32_mmiowrite.asp
        /// </remarks>
        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteText(IntPtr hmmio, ref TEXTSUBCHUNK format, int cch);

        /// <summary>
        /// Write Mute Chunk
        /// </summary>
        /// <param name="hmmio">handle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteMuteChunk(IntPtr hmmio, ref MUTECHUNK format, int cch);

        /// <summary>
        /// Write Segment Chunk
        /// </summary>
        /// <param name="hmmio">hanle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteSegmentChunk(IntPtr hmmio, ref SEGMENT format, int cch);

        /// <summary>
        /// Write Section Chunk
        /// </summary>
        /// <param name="hmmio">hanle</param>
        /// <param name="format">format</param>
        /// <param name="cch">cch</param>
        /// <returns>
        /// If the function succeeds, return Byte-count.
        /// </returns>
        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteSectionChunk(IntPtr hmmio, ref SECTION format, int cch);

        /// <summary>
        /// WAV File Cue Point
        /// </summary>
        /// <remarks>
        /// [Usage]
        /// int size = Marshal.SizeOf(CUEPOINT);
        /// 
        /// [MSDN]
        /// http://msdn.microsoft.com/library/en-us/multimed/htm/_win32_cue_point_chunk.asp
        /// </remarks>
        public struct CUEPOINT {
            /// <summary>
            /// Every import here maps to mmioRead or mmioWrite with the struct passed by ref and
            /// its marshalled size as the count. So each struct's field order and sizes are exactly
            /// the bytes moved. CUEPOINT is six 4-byte ints, 24 bytes.
            /// </summary>
            public int ID;
            public int Position;
            public int DataChunkID;
            public int ChunkStart;
            public int BlockStart;
            public int SampleOffset;
        }

        /// <summary>
        /// WAV File Mute Chunk
        /// </summary>
        /// <remarks>
        /// [Usage]
        /// int size = Marshal.SizeOf(MUTECHUNK);
        /// </remarks>
        public struct MUTECHUNK {
            /// <summary>
            /// Two ints, 8 bytes: Volume, then Time.
            /// </summary>
            public int Volume;
            public int Time;
        }

        /// <summary>
        /// WAV File Section Chunk
        /// </summary>
        /// <remarks>
        /// [Usage]
        /// int size = Marshal.SizeOf(SECTION);
        /// </remarks>
        public struct SECTION {
            /// <summary>
            /// With default sequential layout, the int after this short is aligned to 4 bytes.
            /// Marshal.SizeOf is therefore 16, not 14, and reads and writes include two padding
            /// bytes after SountType.
            /// </summary>
            public short SountType;
            public int Size;
            public int Offset;
            public int Length;
        }

        /// <summary>
        /// WAV File Segment Chunk
        /// </summary>
        /// <remarks>
        /// [Usage]
        /// int size = Marshal.SizeOf(SEGMENT);
        /// </remarks>
        public struct SEGMENT {
            /// <summary>
            /// A single int, so each read or write moves 4 bytes.
            /// </summary>
            public int Length;
        }

        /// <summary>
        /// WAV File Text Sub Chunk struct（Label）
        /// </summary>
        /// <remarks>
        /// [Usage]
        /// int size = Marshal.SizeOf(TEXTSUBCHUNK);
        /// 
        /// [MSDN]
        /// http://msdn.microsoft.com/library/en-us/multimed/htm/_win32_the_cue_ltxt__lbl__note__and_file_subchunks.asp
        /// </remarks>
        public struct TEXTSUBCHUNK {
            /// <summary>
            /// Only the fixed 12-byte header: ID, Size, CuePoint. Any text after it is not part of
            /// this struct and has to be read separately.
            /// </summary>
            public int ID;
            public int Size;
            public int CuePoint;
        }

        /// <summary>
        /// WAV File Struct
        /// </summary>
        /// <remarks>
        /// [Usage]
        /// int size = Marshal.SizeOf(WAVEFORMATEX);
        /// 
        /// [MSDN]
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/multimed/htm/_win32_waveformatex.asp
        /// </remarks>
        public struct WAVEFORMATEX {
            /// <summary>
            /// 2+2+4+4+2+2 = 16 bytes with no padding. No field follows wBitsPerSample, so exactly
            /// 16 bytes of the format chunk are read or written.
            /// </summary>
            public short wFormatTag;
            public short nChannels;
            public int nSamplesPerSec;
            public int nAvgBytesPerSec;
            public short nBlockAlign;
            public short wBitsPerSample;
        }
    }
}
