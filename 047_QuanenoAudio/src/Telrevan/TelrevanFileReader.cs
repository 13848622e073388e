/*
 * Reads an audio file that is a WAV container carrying extra data: it checks an 8-byte format id
 * stored after the ISFT entry of a LIST chunk, decrypts the wave samples and converts them to
 * 16-bit, then finds a trailing block whose length sits in the file's last four bytes. That block
 * is decrypted and parsed as a run of tagged sections that fill Syncs (one value track per sync,
 * sized to the sample count), Marks and per-sync gamma data. Order matters: Format must be set
 * before the sync data is read, and GROP and GMAD sections rely on SYNC having been read first.
 * Every failure leaves the constructor as FaultException<EncodingResultCode>.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Core;
using Quaneno.Audio.Wave;
using Quaneno.Util;
using Quaneno.Core;
using NAudio.Wave;
using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Instances keep only the parsed results; the stream is not stored after construction.
    /// </summary>
    internal class TelrevanFileReader : IDisposable
    {
        /// <summary>
        /// Rewritten in GetVoiceData for 8-bit input so that it always describes the 16-bit samples
        /// in SampleDatas.
        /// </summary>
        public AudioSourceFormat Format { get; internal set; }
        public Int16[] SampleDatas { get; private set; }
        /// <summary>
        /// Keys run from 0 to the SYNC count minus one in file order; GMAD entries attach to the
        /// key with the same index.
        /// </summary>
        public Dictionary<int, TelrevanSync> Syncs { get; private set; }
        public List<Mark> Marks { get; private set; }

        /// <summary>
        /// Opens the file itself and passes true, so the stream is closed once parsing ends,
        /// whether or not it succeeds.
        /// </summary>
        internal TelrevanFileReader(string filePath)
            : this(File.OpenRead(filePath), true)
        {
        }

        /// <summary>
        /// The stream must support seeking and Length, since the trailing block is located from its
        /// end; with disposedStream false the caller keeps ownership.
        /// </summary>
        internal TelrevanFileReader(Stream fileStream,  bool disposedStream = false)
        {
            try
            {
                using (var reader = new WaveFileReader(fileStream))
                {
                    // The id is pulled from the LIST chunk and then matched against the known
                    // table; NYQv1 and unrecognised ids are rejected before any sample data is
                    // read.
                    var qioIds = GetQioId(GetQioId(reader));
                    switch (qioIds)
                    {
                        case QioIdTypes.NYQv1:
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.OLD_QIO_FORMAT);

                        case QioIdTypes.Others:
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);

                        default:
                            // SampleCount is the data length divided by block align, i.e. sample
                            // frames: 1000 bytes of 16-bit mono with block align 2 gives 500.
                            Format = new AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm,
                                                                    reader.WaveFormat.SampleRate,
                                                                    reader.WaveFormat.BitsPerSample,
                                                                    reader.WaveFormat.Channels,
                                                                    reader.WaveFormat.AverageBytesPerSecond,
                                                                    reader.WaveFormat.BlockAlign,
                                                                    (Int32) (reader.Length/reader.BlockAlign));
                            // Must run before GetQioData, which reads Format.SampleCount to size
                            // each sync track.
                            SampleDatas = GetVoiceData(reader);
                            Syncs = new Dictionary<int, TelrevanSync>();
                            Marks = new List<Mark>();
                            // Works on the original stream instead of the wave reader, seeking
                            // from its end.
                            GetQioData(fileStream);
                            // A file that decodes but carries no sync entries is rejected.
                            if (Syncs.Count == 0)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);
                            }
                            break;
                    }
                }
            }
            catch (FaultException<EncodingResultCode> fe)
            {
                // Rethrown with its own code so the general handler below does not rewrap it as
                // NOT_TELREVAN_FILE.
                throw new FaultException<EncodingResultCode>(fe.Code);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a duplicate dictionary key or an out-of-range read,
                // is reported as NOT_TELREVAN_FILE with the original as inner exception.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE, ex);
            }
            finally
            {
                // Runs on success and failure alike, so an owned stream is never left open.
                if (disposedStream)
                    fileStream.Close();
            }
        }

        private Int16[] GetVoiceData(WaveFileReader reader)
        {
            // Rewinds so the read starts at the first sample byte.
            reader.Position = 0;
            // One byte per sample for 8-bit data, two otherwise.
            var datas = Format.BitsPerSample == 8 ? new Byte[Format.SampleCount] : new Byte[Format.SampleCount * 2];
            reader.Read(datas, 0, datas.Length);
            // The raw bytes are decrypted in place before being read as PCM.
            Cryptor.Decrypt(datas);

            var pcmDatas = new Int16[Format.SampleCount];
            if (Format.BitsPerSample == 8)
            {
                // 8-bit WAV samples are unsigned with silence at 128; subtracting 128 and shifting
                // by 8 maps them onto the signed 16-bit range, e.g. 200 becomes 72 << 8 = 18432
                // and 0 becomes -32768.
                for (var i = 0; i < pcmDatas.Length; ++i)
                    pcmDatas[i] = (Int16)((datas[i] - 128) << 8);
            }
            else
            {
                // Each sample is a two-byte value at offset i * 2, in BitConverter's byte order.
                for (var i = 0; i < pcmDatas.Length; ++i)
                    pcmDatas[i] = BitConverter.ToInt16(datas, i * 2);
            }
            // After conversion the format is rewritten to 16 bits with block align 2 to match
            // SampleDatas.
            if (Format.BitsPerSample == 8)
            {
                Format = new AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm,
                                                reader.WaveFormat.SampleRate,
                                                16,
                                                reader.WaveFormat.Channels,
                                                reader.WaveFormat.AverageBytesPerSecond,
                                                2,
                                                (Int32)(reader.Length / reader.BlockAlign));
            }
            return pcmDatas;
        }

        private static byte[] GetQioId(WaveFileReader reader)
        {
            byte[] qioId = null;
            // Every LIST chunk is scanned; when several hold an ISFT entry the id from the last
            // one wins, and null is returned when none does.
            foreach (var chunk in reader.ExtraChunks.Where(chunk => chunk.IdentifierAsString == "LIST"))
            {
                var datas = reader.GetChunkData(chunk);
                var position = 0;
                // The tag is searched only at offsets that are multiples of four.
                while (position < datas.Length)
                    if (Next4chars(datas, position) == "ISFT")
                        break;
                    else
                        position += 4;

                // Steps past the tag; when no tag was found, position is now beyond the data and
                // the chunk is skipped.
                position += 4;
                if (position >= datas.Length)
                    continue;

                // Needs more than 12 bytes after the tag: four for the RIFF entry size that
                // follows it and eight for the id.
                if (datas.Length - position > 12)
                {
                    // Skips the entry size so the copy starts at the entry's content.
                    position += 4;
                    qioId = new byte[8];
                    Array.Copy(datas, position, qioId, 0, 8);
                }
            }
            return qioId;
        }

        private QioIdTypes GetQioId(ICollection<byte> qioId)
        {
            // An id matches a type only when it is exactly 8 bytes, the type has an 8-byte table
            // entry and every byte is equal; types are tried in declaration order and the first
            // match is returned.
            foreach (var type in Enum.GetValues(typeof(QioIdTypes)).Cast<QioIdTypes>().Where(type => qioId.Count == 8 && _qioId.ContainsKey(type) && _qioId[type].Length == 8)
                    .Select(type => new { type, cheaked = !qioId.Where((t, index) => t != _qioId[type][index]).Any() })
                    .Where(a => a.cheaked)
                    .Select(a => a.type))
            {
                return type;
            }
            // Others has no table entry, so it is reached only as this fallback.
            return QioIdTypes.Others;
        }

        /// <summary>
        /// Maps each known version to its 8-byte id; Others has no entry.
        /// </summary>
        private readonly Dictionary<QioIdTypes, byte[]> _qioId = new Dictionary<QioIdTypes, byte[]>
        {
            {QioIdTypes.NYQv1, new byte[] {0x51, 0x75, 0x69, 0x63, 0x6b, 0x49, 0x4f, 0x31}}, //QuickIO1
            {QioIdTypes.NYQv2, new byte[] {0x51, 0x75, 0x69, 0x63, 0x6b, 0x49, 0x4f, 0x32}}, //QuickIO2
        };

        enum QioIdTypes
        {
            NYQv1,
            NYQv2,
            Others
        }

        private static string Next4chars(byte[] datas, int position)
        {
            // Decodes exactly four bytes as ASCII; used for chunk and section tags.
            return Encoding.ASCII.GetString(datas, position, 4);
        }

        private void GetQioData(Stream fileStream)
        {
            var qioBytes = GetQIOBytes(fileStream);

            // An empty block holds no sync data, so the file is rejected here.
            if (qioBytes.Length == 0)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);

            // Decrypted as a whole, then parsed from an in-memory stream.
            Cryptor.Decrypt(qioBytes);
            AnalyzeQIOData(new MemoryStream(qioBytes));
        }

        private static byte[] GetQIOBytes(Stream fileStream)
        {
            // With fewer than four bytes there is no length field to read.
            if (fileStream.Length < 4)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);

            // The last four bytes hold the block length as an unsigned 32-bit value.
            fileStream.Seek(-4, SeekOrigin.End);

            var lengthBytes = new byte[4];
            fileStream.Read(lengthBytes, 0, lengthBytes.Length);

            var QioLength = BitConverter.ToUInt32(lengthBytes, 0);
            // Rejects a length that would reach back before the start of the file.
            if (QioLength > fileStream.Length - 4)
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);

            // Example: for a 1000-byte file whose last four bytes give 96, this seeks to offset
            // 900 and reads bytes 900 to 995, directly before the length field.
            fileStream.Seek(-((long) QioLength + 4), SeekOrigin.End);

            var datas = new byte[QioLength];
            fileStream.Read(datas, 0, (Int32) (QioLength));
            return datas;
        }

        private void AnalyzeQIOData(Stream fileStream)
        {
            // Each section is a 4-byte ASCII tag and a 4-byte length; recognised sections are
            // consumed by their readers, which parse their own contents and do not use the length.
            while (fileStream.Position < fileStream.Length)
            {
                var qioHeader = new byte[4];
                fileStream.Read(qioHeader, 0, 4);
                
                string tag = Next4chars(qioHeader, 0);
                var blockLength = BitConverter.ToUInt32(ReadByte(fileStream, 4), 0);
                // A zero length moves straight on to the next header without reading a body.
                if (blockLength <= 0)
                    continue;

                switch (tag)
                {
                    case "SYNC":
                        ReadSync(fileStream);
                        break;
                    case "CTRL":
                        ReadMark(fileStream);
                        break;
                    case "GMAD":
                        ReadGmad(fileStream);
                        break;
                    case "GROP":
                        ReadGrop(fileStream);
                        break;
                    default:
                        // Unknown tags are skipped by their declared length.
                        fileStream.Position += blockLength;
                        break;
                }
            }
        }

        private void ReadSync(Stream fileStream)
        {
            // A 2-byte count is followed by that many sync records, keyed 0 upward; a second SYNC
            // section would repeat those keys and Dictionary.Add would throw.
            var QioSyncCount = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
            for (var index = 0; index < QioSyncCount; ++index)
            {
               Syncs.Add(index, ReadChannelData(fileStream));
            }
        }

        private void ReadGrop(Stream fileStream)
        {
            // Each entry is a 2-byte name length, that many ASCII bytes, then one byte per sync
            // that is skipped; that byte count comes from Syncs.Count, so SYNC must precede GROP
            // for the section to be read correctly.
            var count = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
            for (var i = 0; i < count; i++)
            {
                // レイヤ名入力
                var qioStrLength = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                var title = ReadByte(fileStream, qioStrLength);
                var strTitle = Encoding.ASCII.GetString(title, 0, title.Length);

                for (var j = 0; j < Syncs.Count; j++)
                {
                    fileStream.ReadByte();
                }
            }
        }

        private void ReadMark(Stream fileStream)
        {
            // Each mark is six bytes, a 4-byte address and a 2-byte type, kept in file order.
            var count = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
            for (var i = 0; i < count; i++)
            {
                var addr = BitConverter.ToUInt32(ReadByte(fileStream, 4), 0);
                var type = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                Marks.Add(new Mark(addr, type));
            }
        }

        private void ReadGmad(Stream fileStream)
        {
            // Each gamma entry is a 2-byte pair count with 2-byte start and end values cut to
            // their low byte, then a 4-byte value that, when non-zero, is followed by a 2-byte
            // count of address and rate points.
            var gCount = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
            for (var i = 0; i < gCount; i++)
            {
                var qioGamma = new Gamma();
                var qioGammaDataCount = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                for (var j = 0; j < qioGammaDataCount; j++)
                {
                    var StartCnt = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                    var EndCnt = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                    qioGamma.Datas.Add((byte)StartCnt, (byte)EndCnt);
                }

                if (BitConverter.ToUInt32(ReadByte(fileStream, 4), 0) > 0)
                {
                    var qioGammaPointCount = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                    for (var j = 0; j < qioGammaPointCount; j++)
                    {
                        var addr = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                        var rate = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                        qioGamma.Points.Add(new GammaPoint(addr, rate));
                    }
                }
                // Gamma i belongs to sync i; without such a sync the entry is read and dropped.
                if (Syncs.ContainsKey(i))
                {
                    Syncs[i].Gamma = qioGamma;
                }
            }
        }

        private TelrevanSync ReadChannelData(Stream fileStream)
        {
            var sync = new TelrevanSync();

            var qioChNumberSize = BitConverter.ToUInt32(ReadByte(fileStream, 4), 0); //SNCのサイズ取り出す
            var confBlockSize = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0); //コンフィグブロック情報のサイズ取り出す
            fileStream.Position += confBlockSize; //cnfigブロック飛ばす

            // With InvertFlag 1 each stored value becomes 100 minus the encoded value.
            sync.InvertFlag = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
            sync.Rate = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
            
            // 予備
            fileStream.Position += 2;

            // Counts the values emitted so far across all runs.
            var tmp = 0;
            //整数の割り算の切捨て部分をロスってることに注意
            var dataCount = (qioChNumberSize - 2 - confBlockSize - 2 - 2) / 4;
            // The rest holds 4-byte runs; example: size 50 and config size 4 give (50 - 2 - 4 - 2
            // - 2) / 4 = 10 runs.
            for (var i = 0; i < dataCount; ++i)
            {
                var code = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);
                var loop = BitConverter.ToUInt16(ReadByte(fileStream, 2), 0);

                var counter = 0;
                // Each run appends loop copies of the low byte of code, e.g. code 30 with loop 3
                // adds 30, 30, 30, or 70, 70, 70 when inverted; output stops once the index passes
                // Format.SampleCount, while the run's four bytes are already consumed.
                for (var j = tmp; j < tmp + loop; ++j)
                {
                    if (j > Format.SampleCount)
                        break;

                    var syncValue = (Byte) (code & 0xff);
                    if (sync.InvertFlag == 1)
                        syncValue = (Byte) (100 - syncValue);
                    sync.Data.Add(syncValue);
                    counter++;
                }
                tmp += counter;
            }
            // Pads to at least Format.SampleCount entries by repeating the last value, or with
            // zeros when no run produced one.
            while (sync.Data.Count < Format.SampleCount)
                sync.Data.Add(sync.Data.Count == 0 ? (Byte) 0 : sync.Data[sync.Data.Count - 1]);

            return sync;
        }

        /// <summary>
        /// On a short read the unfilled bytes of the returned array stay zero.
        /// </summary>
        private static byte[] ReadByte(Stream fileStream, int dataLength)
        {
            var blockHeader = new byte[dataLength];
            fileStream.Read(blockHeader, 0, blockHeader.Length);
            return blockHeader;
        }

        /// <summary>
        /// Same as Dispose.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only drops references to the parsed data; no stream is held here, since the constructor
        /// has already closed or left with the caller the one it read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            SampleDatas = null;
            Syncs = null;
            Marks = null;
        }
    }
}
