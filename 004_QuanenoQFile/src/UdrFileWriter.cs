/*
 * Writes a udr file. The constructor only stores the data and the optional embedded-flash
 * information; every chunk is written in Dispose, so nothing reaches the stream until the writer
 * is disposed. Chunks are written in order: xinf with the default format version, then xdat if
 * data is present, then xeft if embedded-flash information is present.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;

using Array = System.Array;

namespace Quaneno.QFile
{
    public sealed class UdrFileWriter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// One RIFF file description for the UDR type, shared by every writer instance.
        /// </summary>
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(
                                                                                        FileType.UDR),
                                                                                    true, 1, 1);

        public byte[] Data { get; private set; }
        public IRiffFormatSerializable EmbeddedFlashUserDefinedDataTransferInformation { get; private set; }
        public UdrFileInfo FileInformation { get; private set; } = new UdrFileInfo();

        public UdrFileWriter(Stream stream, byte[] data, IRiffFormatSerializable embeddedFlashUserDefinedDataTransferInformation)
            : base(stream, _info)
        {
            try
            {
                Data = data;
                EmbeddedFlashUserDefinedDataTransferInformation = embeddedFlashUserDefinedDataTransferInformation;
            }
            catch
            {
                Close();
            }
        }
        /// <summary>
        /// Null data or null embedded-flash information is skipped. A FormatException is rethrown
        /// with only its message, and any other failure becomes a generic FormatException. The
        /// finally block makes base.Dispose run even when a chunk write fails.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                WriteChunkBy("xinf", FileInformation);
                if (Data != null)
                {
                    WriteChunkBy("xdat", new QuanenoRiffBytes(Data));
                }
                if (EmbeddedFlashUserDefinedDataTransferInformation != null)
                {
                    WriteChunkBy("xeft", EmbeddedFlashUserDefinedDataTransferInformation);
                }
            }
            catch (FormatException ex)
            {
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno udr file format.");
            }
            finally
            {
                base.Dispose();
            }
        }
    }
}
