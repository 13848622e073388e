/*
 * Reads a RIFF wave file. A reader opens the file for raw access, takes its format fields and data
 * chunk position from a separate wave header parser, and then serves 16-bit stereo frames, raw
 * data bytes, a whole 16-bit sample vector, or a length-prefixed trailer block from the end of the
 * file. The abstract manager base holds the shared format fields, positions and stream, and owns
 * disposal: Dispose runs Cleanup once under a lock, and the reader's Cleanup closes its
 * BinaryReader before the base closes the stream. Each read seeks before reading, so calls may
 * come in any order.
 */
using Quaneno.Audio.Wave;
using Quaneno.Util;
using System;
using System.IO;
using System.Text;
using NAudio.Wave;
using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;

namespace Quaneno.Audio.Encode.RiffWave
{
    /// <summary>
    /// One stereo frame of two signed 16-bit samples, filled by GetPCM16DataFrames in
    /// left-then-right order.
    /// </summary>
    public struct Pcm16Frame
    {
        public short Lch;
        public short Rch;

        public override string ToString()
        {
            return string.Format("Lch: {0,6}  Rch: {1,6}", Lch, Rch);
        }
    }

    public abstract class RiffWaveManager : IDisposable
    {
        protected Stream m_Stream;
        protected WaveFormatTag m_FormatTag;
        protected short m_Channels;
        protected int m_SamplesPerSecond;
        protected int m_AverageBytesPerSecond;
        protected short m_BlockAlign;
        protected short m_BitsPerSample;
        protected long m_StreamLength;
        protected long m_DataStart;
        protected long m_DataLength;
        private bool m_Disposed;

        public long Length { get { return m_Stream.Length; } }
        public bool CanRead { get { return m_Stream.CanRead; } }
        public bool CanWrite { get { return m_Stream.CanWrite; } }

        public string WaveFormatAsString()
        {
            StringBuilder stringBuilder = new StringBuilder("MDX WaveFormat Properties:\r\n");

            stringBuilder.AppendFormat("AverageBytesPerSecond:  {0}\r\n", m_AverageBytesPerSecond);
            stringBuilder.AppendFormat("BitsPerSample:          {0}\r\n", m_BitsPerSample);
            stringBuilder.AppendFormat("BlockAlign:             {0}\r\n", m_BlockAlign);
            stringBuilder.AppendFormat("Channels:               {0}\r\n", m_Channels);
            stringBuilder.AppendFormat("FormatTag:              {0}\r\n", m_FormatTag);
            stringBuilder.AppendFormat("SamplesPerSecond:       {0}\r\n", m_SamplesPerSecond);

            return stringBuilder.ToString();
        }

        public string WaveFileInfoAsString()
        {
            StringBuilder stringBuilder = new StringBuilder(WaveFormatAsString());

            stringBuilder.AppendFormat("\r\n");
            stringBuilder.AppendFormat("Stream length is       {0}", m_StreamLength);
            stringBuilder.AppendFormat("Data field starts at byte position {0}", m_DataStart);
            stringBuilder.AppendFormat("Data field length is   {0}", m_DataLength);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Converts a file byte offset to a frame index relative to the data chunk, using integer
        /// division; with a data start of 44 and BlockAlign 4, offset 144 gives (144 - 44) / 4 =
        /// 25.
        /// </summary>
        public long ByteAddressToFrameIndex(long byteAddressInFile)
        {
            return (byteAddressInFile - m_DataStart) / m_BlockAlign;
        }

        public virtual void Close()
        {
            Dispose();
        }

        protected bool Disposed
        {
            get { lock (this) { return m_Disposed;} }
        }

        /// <summary>
        /// The lock and the flag make repeated or concurrent calls run Cleanup only once, and
        /// suppressing finalization stops the finalizer from running Cleanup a second time.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (!m_Disposed)
                {
                    Cleanup();
                    m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }

        protected virtual void Cleanup()
        {
            if (m_Stream != null)
            {
                m_Stream.Close();
                m_Stream = null;
            }
        } 

        /// <summary>
        /// Runs Cleanup directly without setting the disposed flag, and only when Dispose was never
        /// called.
        /// </summary>
        ~RiffWaveManager()
        {
            Cleanup();
        }
    }

    internal sealed class RiffWaveReader : RiffWaveManager
    {
        private BinaryReader m_Reader;

        public RiffWaveReader(string fileName)
        {
            try
            {
                m_Stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                m_Reader = new BinaryReader(m_Stream);

                // The header is parsed by a second reader opened on the same file name, which is
                // closed again once the fields are copied; the stream opened above stays open for
                // later reads.
                WaveFileReader wave = new WaveFileReader(fileName);
                m_FormatTag = (WaveFormatTag)wave.WaveFormat.Encoding;
                m_Channels = (short)wave.WaveFormat.Channels;
                m_SamplesPerSecond = wave.WaveFormat.SampleRate;
                m_AverageBytesPerSecond = wave.WaveFormat.AverageBytesPerSecond;
                m_BlockAlign = (short)wave.WaveFormat.BlockAlign;
                m_BitsPerSample = (short)wave.WaveFormat.BitsPerSample;
                // DataLength and DataStart describe the data chunk, so later reads are offset from
                // DataStart, not from the start of the file.
                m_DataLength = wave.Length;
                m_DataStart = wave.DataPosition;
                m_StreamLength = m_Stream.Length;
                wave.Close();
            }
            catch (FaultException<string> ex)
            {
                // Only a FaultException<string> is caught here: the stream and reader are closed,
                // and the fault is rethrown with the file name appended to its message.
                Cleanup();
                throw new FaultException<string>(ex.Message + ": \r\n" + fileName);
            }
        }

        public WaveFormatTag FormatTag { get { return m_FormatTag; } }
        public short Channels { get { return m_Channels; } }
        public int SamplesPerSecond { get { return m_SamplesPerSecond; } }
        public int AverageBytesPerSecond { get { return m_AverageBytesPerSecond; } }
        public short BlockAlign { get { return m_BlockAlign; } }
        public short BitsPerSample { get { return m_BitsPerSample; } }
        public long StreamLength { get { return m_StreamLength; } }
        public long DataStart { get { return m_DataStart; } }
        public long DataLength { get { return m_DataLength; } }

        /// <summary>
        /// Reads numFrames frames starting at frame blockStartIndex, taking two 16-bit values per
        /// frame, and zeroes any frames past the end of the data; frameBuf must already hold at
        /// least numFrames entries. With DataLength 4000 and BlockAlign 4 there are 1000 frames, so
        /// a start of 990 with 16 requested reads 10, zeroes 6 and returns 10.
        /// </summary>
        public int GetPCM16DataFrames(ref Pcm16Frame[] frameBuf, long blockStartIndex, int numFrames)
        {
            if (m_Reader == null)
                throw new InvalidOperationException(
                    "RiffWaveReader.GetPCM16DataFrames() called while object not readable.");

            // Seeks to the first byte of the requested frame inside the data chunk.
            m_Reader.BaseStream.Position = m_DataStart + blockStartIndex * m_BlockAlign;

            long framesAvailable = m_DataLength / m_BlockAlign - blockStartIndex;
            if (framesAvailable >= numFrames)
            {
                for (int i = 0; i < numFrames; ++i)
                {
                    frameBuf[i].Lch = m_Reader.ReadInt16();
                    frameBuf[i].Rch = m_Reader.ReadInt16();
                }

                return numFrames;
            }
            else
            {
                int i;
                for (i = 0; i < framesAvailable; ++i)
                {
                    frameBuf[i].Lch = m_Reader.ReadInt16();
                    frameBuf[i].Rch = m_Reader.ReadInt16();
                }

                for (; i < numFrames; ++i)
                {
                    frameBuf[i].Lch = 0;
                    frameBuf[i].Rch = 0;
                }

                return (int)framesAvailable;
            }
        }

        /// <summary>
        /// Here blockStartIndex is a byte offset into the data chunk, not a frame index. The return
        /// value is the count the underlying Read reports, and when fewer bytes remain than were
        /// requested, the tail of dataBuf up to numBytes is zeroed.
        /// </summary>
        public int GetDataBytes(ref byte[] dataBuf, long blockStartIndex, int numBytes)
        {
            if (m_Reader == null)
                throw new InvalidOperationException(
                    "RIFFWaveManager.GetPCM16DataFrames() called while object not readable.");

            m_Reader.BaseStream.Position = m_DataStart + blockStartIndex;

            long bytesAvailable = m_DataLength - blockStartIndex;
            // A request exactly equal to the remaining bytes takes the second branch, which reads
            // them all and leaves nothing to zero.
            if (bytesAvailable > numBytes)
            {
                return m_Reader.Read(dataBuf, 0, numBytes);
            }
            else
            {
                int bytesRead = m_Reader.Read(dataBuf, 0, (int)bytesAvailable);
                for (int i = bytesRead; i < numBytes; ++i)
                    dataBuf[i] = 0;

                return bytesRead;
            }
        }
        /// <summary>
        /// Treats the last four bytes of the file as a 32-bit length N and returns the N bytes just
        /// before them; for a 1000-byte file whose trailer holds 96, it reads bytes 900 to 995.
        /// </summary>
        public int GetQIOBytes(out byte[] dataBuf)
        {
            if (m_Reader == null)
                throw new InvalidOperationException(
                    "RIFFWaveManager.GetPCM16DataFrames() called while object not readable.");

            m_Stream.Seek(-4, SeekOrigin.End);
            int dataBytes = m_Reader.ReadInt32();
            m_Stream.Seek(-(dataBytes + 4), SeekOrigin.End);
            dataBuf = new byte[dataBytes];
            return m_Reader.Read(dataBuf, 0, dataBytes);
        }

        /// <summary>
        /// Loads the whole data chunk and combines each byte pair little-endian into one signed
        /// sample, so bytes 0x34, 0x12 give 0x1234; with an odd DataLength the last byte is left
        /// out.
        /// </summary>
        public short[] Get16BitDataVector()
        {
            byte[] buf = new byte[DataLength];
            GetDataBytes(ref buf, 0, (int)(DataLength));
            short[] dat = new short[DataLength / 2];
            byte[] mcopy = buf;

            for (int j = 0; j < DataLength / 2; j++)
            {
                System.Int16 val1 = mcopy[j * 2 + 1];
                val1 = (System.Int16)(val1 << 8);
                System.Int16 val2 = mcopy[j * 2];
                dat[j] = (System.Int16)(val1 | val2);
            }

            return dat;
        }

        public override void Close()
        {
            Dispose();
        }

        /// <summary>
        /// The finally makes the base close the stream even if closing the reader throws.
        /// </summary>
        protected override void Cleanup()
        {
            try
            {
                if (m_Reader != null)
                {
                    m_Reader.Close();
                    m_Reader = null;
                }
            }
            finally
            {
                base.Cleanup();
            }
        }
    }
}
