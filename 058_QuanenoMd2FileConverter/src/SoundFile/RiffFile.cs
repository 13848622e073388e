/*
 * Base for RIFF readers built on the Windows multimedia I/O API. Open stores the path and opens an
 * mmio handle, returning false if mmioOpen fails, then goes through SoundFile.Open to the
 * overridden Read. Read calls VerifyFormat and then ReadChunk, both supplied by subclasses, and
 * closes the handle if either fails; on success the handle stays in hMmio. Progress is passed down
 * through RangeProgressHandler wrappers over 0 to 99, and 100 is reported in finally blocks even
 * when reading fails or throws.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Md2FileConverter.SoundFile
{
    public abstract class RiffFile : SoundFile
    {
        /// <summary>
        /// Holds the mmioOpen handle; it is IntPtr.Zero before opening and after Close.
        /// </summary>
        protected IntPtr hMmio = IntPtr.Zero;

        protected abstract bool VerifyFormat();
        protected abstract bool ReadChunk(IProgressHandler handler = null, CancellationToken cancellationToken = default);

        protected string FilePath { get; set; }

        public override bool Open(string filePath, IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            FilePath = filePath;
            if ((hMmio = MMIO.mmioOpen(filePath, IntPtr.Zero, 0)) == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                return base.Open(filePath, handler == null ? null : new RangeProgressHandler(handler, 0, 99), cancellationToken);
            }
            catch (FaultException<string> ex)
            {
                throw ex;
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }

        protected override bool Read(IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            try
            {
                if (VerifyFormat() == false)
                {
                    Close();

                    return false;
                }
                if (ReadChunk(handler == null ? null : new RangeProgressHandler(handler, 0, 99), cancellationToken) == false)
                {
                    Close();

                    return false;
                }
                return true;
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }


        protected override void Close()
        {
            MMIO.mmioClose(hMmio, 0);
            hMmio = IntPtr.Zero;
        }
    }
}
