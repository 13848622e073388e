/*
 * Builds a T9x file in two stages. The constructor only collects the payloads, and nothing reaches
 * the stream until Dispose. Dispose writes the info chunk, then each data, setting, OTP and GUI
 * chunk that was supplied. The evData and otpData arrays each get an eight-byte header before they
 * are stored, while the main data array is kept as passed. Callers must dispose the writer, for
 * example with a using block, or the stream gets no content.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.QFile
{
    public sealed class T9xFileWriter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// Written as the minor format version of the xinf chunk. A version of 9 passes every
        /// early-return branch in T9xGuiInfo's reading constructor, which matches the full layout
        /// that T9xGuiInfo.Serialize always writes.
        /// </summary>
        private const int CurrentT9XFileVersion = 9;

        private const int CurrentEvDataVersion = 0;
        private const int CurrentOtpDataVersion = 0;
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(
        new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.T9x),
        true,
        1,
        1);

        public byte[] Datas { get; set; }
        public byte[] EvDatas { get; set; }
        public byte[] OtpDatas { get; set; }
        public T9xGuiInfo GuiInfo { get; set; }

        public T9xFileWriter(Stream outStream, byte[] bytes, byte[] evData,byte[] otpData, T9xGuiInfo guiInfo)
            : base(outStream, _info)
        {
            try
            {
                Initialization();
                Datas = bytes;

                if (evData != null)
                {
                    // Builds an eight-byte header in front of the payload: four zero bytes, then
                    // the payload length as a little-endian 32-bit value. For a 300-byte payload
                    // the header is 00 00 00 00 2C 01 00 00, and the stored array is 308 bytes
                    // long.
                    var elen = evData.Length;
                    var offset = 8;
                    var data = new byte[elen + offset];
                    data[0] = 0;
                    data[1] = 0;
                    data[2] = 0;
                    data[3] = 0;
                    data[4] = (byte)(elen & 0xFF);
                    data[5] = (byte)((elen >> 8) & 0xFF);
                    data[6] = (byte)((elen >> 16) & 0xFF);
                    data[7] = (byte)((elen >> 24) & 0xFF);

                    for (var i = 0; i < elen; i++)
                    {
                        data[offset++] = evData[i];
                    }
                    EvDatas = data;
                }

                if (otpData != null)
                {
                    // Uses the same header layout as evData, so an empty array is stored as the
                    // eight header bytes alone.
                    var elen = otpData.Length;
                    var offset = 8;
                    var data = new byte[elen + offset];
                    data[0] = 0;
                    data[1] = 0;
                    data[2] = 0;
                    data[3] = 0;
                    data[4] = (byte)(elen & 0xFF);
                    data[5] = (byte)((elen >> 8) & 0xFF);
                    data[6] = (byte)((elen >> 16) & 0xFF);
                    data[7] = (byte)((elen >> 24) & 0xFF);

                    for (var i = 0; i < elen; i++)
                    {
                        data[offset++] = otpData[i];
                    }
                    OtpDatas = data;
                }
                GuiInfo = guiInfo;
            }
            catch
            {
                this.Close();
            }
        }

        private void Initialization()
        {
            Datas = null;
            EvDatas = null;
            OtpDatas = null;
            GuiInfo = null;
        }

        public override void Dispose()
        {
            try
            {
                // Chunk order is fixed: the info chunk first, then xdat, xset, xsot and the GUI
                // chunk. Each of the last four is written only when its value is not null.
                WriteChunkBy("xinf",
                             new T9xFileInfo { FormatVersion = { Minor = CurrentT9XFileVersion } });

                if (Datas != null)
                {
                    WriteDataChunk(new QuanenoRiffBytes(Datas));
                }
                if (EvDatas != null)
                {
                    WriteEvDataChunk(new QuanenoRiffBytes(EvDatas));
                }
                if (OtpDatas != null)
                {
                    WriteOtpDataChunk(new QuanenoRiffBytes(OtpDatas));
                }
                if (GuiInfo != null)
                {
                    WriteGuiInfoChunk(GuiInfo);
                }

            }
            catch (FormatException fe)
            {
                // A FormatException keeps its message. Any other failure during writing is
                // reported as a FormatException with a fixed text.
                throw new FormatException(fe.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno t9x file format.");
            }
            finally
            {
                // Runs even when a write throws, so the base writer is disposed in every case.
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable bytes)
        {
            WriteChunkBy("xdat", bytes);
        }
        private void WriteEvDataChunk(IRiffFormatSerializable datas)
        {
            WriteChunkBy("xset", datas);
        }

        private void WriteOtpDataChunk(IRiffFormatSerializable datas)
        {
            WriteChunkBy("xsot", datas);
        }


        private void WriteGuiInfoChunk(IRiffFormatSerializable data)
        {
            WriteChunkBy(" tif", data);
        }
    }
}
