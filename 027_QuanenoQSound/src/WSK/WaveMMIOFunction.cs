/*
 * Declares sequential-layout structs that match the fixed records of the WSK chunks and binds the
 * native winmm mmioRead and mmioWrite functions under typed names. Several externs share one entry
 * point so each struct type can be passed by reference and the native side reads or writes its
 * bytes in place; cch is the byte count.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaneno.QSound.WSK
{
    public class WaveMMIOFunction
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct WAVEFORMATEX
        {
            public short wFormatTag;
            public short nChannels;
            public int nSamplesPerSec;
            public int nAvgBytesPerSec;
            public short nBlockAlign;
            public short wBitsPerSample;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CUEPOINT
        {
            public int ID;
            public int Position;            // Cue的Position
            public int DataChunkID;			// dccy = Cue所在的chunk名称
            public int ChunkStart;			// dwChunkStart = 最近一段Wav Cue 符合的文件位移
            public int BlockStart;			// dwBlockStart = 包含该Cue Sample的Data区间
            public int SampleOffset;		// dwSampleOffset = 实际Cue的Sample Offset
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TEXTSUBCHUNK
        {
            public int ID;
            public int Size;
            public int CuePoint;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MUTECHUNK
        {
            public int Volume;
            public int Time;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SEGMENT
        {
            public int Length;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SECTION
        {
            public short SountType;
            public int Size;
            public int Offset;
            public int Length;
        }


        /// <summary>
        /// Each binding below targets the same native function; only the type of the buffer passed
        /// by reference differs.
        /// </summary>
        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadWaveFormat(IntPtr hmmio, ref WAVEFORMATEX format, int cch);

        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadCuePoint(IntPtr hmmio, ref CUEPOINT format, int cch);

        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadText(IntPtr hmmio, ref TEXTSUBCHUNK format, int cch);

        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadMuteChunk(IntPtr hmmio, ref MUTECHUNK format, int cch);

        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadSegmentChunk(IntPtr hmmio, ref SEGMENT format, int cch);

        [DllImport("winmm", EntryPoint = "mmioRead")]
        internal static extern int ReadSectionChunk(IntPtr hmmio, ref SECTION format, int cch);


        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteWaveFormat(IntPtr hmmio, ref WAVEFORMATEX format, int cch);

        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteCuePoint(IntPtr hmmio, ref CUEPOINT format, int cch);

        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteText(IntPtr hmmio, ref TEXTSUBCHUNK format, int cch);

        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteMuteChunk(IntPtr hmmio, ref MUTECHUNK format, int cch);

        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteSegmentChunk(IntPtr hmmio, ref SEGMENT format, int cch);

        [DllImport("winmm", EntryPoint = "mmioWrite")]
        internal static extern int WriteSectionChunk(IntPtr hmmio, ref SECTION format, int cch);
    }
}
