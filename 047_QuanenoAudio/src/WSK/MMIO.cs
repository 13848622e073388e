using System;
using System.Runtime.InteropServices;

namespace Quaneno.Audio.WSK
{
    /// <summary>
    /// Multimedia file I/O functions of winmm used by the RIFF readers and writers of this folder.
    /// </summary>
    public static class MMIO
    {
        internal const int MMIOERR_NOERROR = 0;
        internal const int MMIO_FINDCHUNK = 0x0010;
        internal const int MMIO_FINDRIFF = 0x0020;
        internal const int SEEK_SET = 0;
        internal const int SEEK_CUR = 1;

        /// <summary>
        /// Chunk header as mmioDescend fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MMCKINFO
        {
            public int ckid;
            public int ckSize;
            public int fccType;
            public int dwDataOffset;
            public int dwFlags;
        }

        [DllImport("winmm", CharSet = CharSet.Ansi)]
        internal static extern IntPtr mmioOpen(string szFileName, IntPtr lpmmioinfo, int dwOpenFlags);

        [DllImport("winmm")]
        internal static extern int mmioClose(IntPtr hmmio, int wFlags);

        [DllImport("winmm")]
        internal static extern int mmioRead(IntPtr hmmio, IntPtr pch, int cch);

        [DllImport("winmm")]
        internal static extern int mmioWrite(IntPtr hmmio, IntPtr pch, int cch);

        [DllImport("winmm")]
        internal static extern int mmioSeek(IntPtr hmmio, int lOffset, int iOrigin);

        [DllImport("winmm")]
        internal static extern int mmioDescend(IntPtr hmmio, ref MMCKINFO lpck, ref MMCKINFO lpckParent, int wFlags);

        /// <summary>
        /// mmioDescend without a parent chunk (lpckParent is 0), for the RIFF chunk itself.
        /// </summary>
        [DllImport("winmm", EntryPoint = "mmioDescend")]
        internal static extern int mmioDescendParent(IntPtr hmmio, ref MMCKINFO lpck, int lpckParent, int wFlags);

        [DllImport("winmm")]
        internal static extern int mmioAscend(IntPtr hmmio, ref MMCKINFO lpck, int wFlags);

        [DllImport("winmm", CharSet = CharSet.Ansi)]
        internal static extern int mmioStringToFOURCC(string sz, int wFlags);
    }
}
