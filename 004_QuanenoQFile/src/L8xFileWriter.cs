/*
 * Writes an l8x RIFF file whose contents are committed only on Dispose. It writes an "xinf" chunk
 * holding a fresh L8xFileInfo, then an "xdat" chunk with Datas when that is not null.
 */
using System;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public sealed class L8xFileWriter : QuanenoRiffFileWriter
    {
        public byte[] Datas { get; set; }

        #region - constructor -

        /// <summary>
        /// One header description shared by every instance and handed to the base writer.
        /// </summary>
        private static readonly QuanenoRiffFileInfo _info
            = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.L8X),
                true, 1, 1);

        /// <summary>
        /// If setup throws, the stream is closed and the exception is not passed on.
        /// </summary>
        public L8xFileWriter(System.IO.Stream outStream, byte[] bytes)
            : base(outStream, _info)
        {
            try
            {
                Initialization();

                Datas = bytes;
            }
            catch
            {
                Close();
            }
        }

        #endregion

        #region - methods -

        private void Initialization()
        {
            Datas = null;
        }

        /// <summary>
        /// base.Dispose runs in finally, so the underlying writer is released even when a chunk
        /// fails. Errors other than format errors are reported as a FormatException with a generic
        /// message.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                WriteChunkBy("xinf", new L8xFileInfo());

                // With Datas left null the file holds only the info chunk.
                if (Datas != null)
                {
                    WriteDataChunk(new QuanenoRiffBytes(Datas));
                }
            }
            catch (FormatException ex)
            {
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno l8x file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable bytes)
        {
            WriteChunkBy("xdat", bytes);
        }

        #endregion
    }
}
