using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Quaneno.Md2FileConverter.SoundFile
{
    /// <summary>
    /// Multimedia file I/O for the readers of this folder, over managed file streams so that it
    /// runs on every platform: a handle stands for an open file stream.
    /// </summary>
    internal static class MMIO
    {
        /// <summary>
        /// Opens the file for reading; IntPtr.Zero when it cannot be opened.
        /// </summary>
        public static IntPtr mmioOpen(string szFileName, IntPtr lpmmioinfo, int dwOpenFlags)
        {
            try
            {
                var stream = new FileStream(szFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                return GCHandle.ToIntPtr(GCHandle.Alloc(stream));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Closes the file of the handle; a zero handle is left alone and gives a non-zero result.
        /// </summary>
        public static int mmioClose(IntPtr hmmio, int wFlags)
        {
            if (hmmio == IntPtr.Zero)
            {
                return -1;
            }
            GCHandle handle = GCHandle.FromIntPtr(hmmio);
            ((Stream)handle.Target).Dispose();
            handle.Free();
            return (int)MMIO_Enum.MMSYSERR_NOERROR;
        }

        /// <summary>
        /// The stream of an open handle.
        /// </summary>
        internal static Stream GetStream(IntPtr hmmio)
        {
            return (Stream)GCHandle.FromIntPtr(hmmio).Target;
        }
    }
}
