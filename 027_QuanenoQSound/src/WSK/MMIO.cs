/*
 * Declares the winmm multimedia file I/O entry points together with the chunk header structure
 * they fill. Callers open a file with mmioOpen, walk its chunks with the descend and ascend calls,
 * move with mmioSeek and move data with mmioRead and mmioWrite, then release the handle with
 * mmioClose. The int constants give the MMIO_Enum values as plain ints so they can be passed
 * straight to these imports.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaneno.QSound.WSK
{
    /// <summary>
    /// Multimedia file I/O functions of winmm that RiffFile and WSKFile read and write through.
    /// </summary>
    public static class MMIO
    {
        /// <summary>
        /// Plain int copies of the enum values, because every import takes its flags and origins as
        /// int.
        /// </summary>
        internal const int MMSYSERR_NOERROR = (int)MMIO_Enum.MMSYSERR_NOERROR;
        internal const int MMIO_FINDRIFF = (int)MMIO_Enum.MMIO_FINDRIFF;
        internal const int SEEK_SET = (int)MMIO_Enum.SEEK_SET;
        internal const int SEEK_CUR = (int)MMIO_Enum.SEEK_CUR;

        /// <summary>
        /// Chunk header as mmioDescend fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MMCKINFO
        {
            /// <summary>
            /// The five fields must keep this order and width, since the native call writes into
            /// the struct by position under sequential layout.
            /// </summary>
            public int ckid;
            public int ckSize;
            public int fccType;
            public int dwDataOffset;
            public int dwFlags;
        }

        /// <summary>
        /// The file name is marshalled as an ANSI string; the handle comes back as an IntPtr that
        /// later calls take as hmmio.
        /// </summary>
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

        /// <summary>
        /// Both chunk headers go by reference, so the native call can fill lpck while it reads the
        /// parent's bounds from lpckParent.
        /// </summary>
        [DllImport("winmm")]
        internal static extern int mmioDescend(IntPtr hmmio, ref MMCKINFO lpck, ref MMCKINFO lpckParent, int wFlags);

        /// <summary>
        /// mmioDescend without a parent chunk (lpckParent is 0), for the RIFF chunk itself.
        /// </summary>
        [DllImport("winmm", EntryPoint = "mmioDescend")]
        internal static extern int mmioDescendParent(IntPtr hmmio, ref MMCKINFO lpck, int lpckParent, int wFlags);

        /// <summary>
        /// Leaves the chunk that lpck describes, which needs the header filled by the earlier
        /// descend.
        /// </summary>
        [DllImport("winmm")]
        internal static extern int mmioAscend(IntPtr hmmio, ref MMCKINFO lpck, int wFlags);

        /// <summary>
        /// Turns a short ANSI string into the four-character code that the ckid and fccType fields
        /// hold.
        /// </summary>
        [DllImport("winmm", CharSet = CharSet.Ansi)]
        internal static extern int mmioStringToFOURCC(string sz, int wFlags);
    }
}
