/*
 * Reads a WAVE file that carries an appended, encrypted control section and turns it into 16-bit
 * PCM samples, per-channel sync data and marks. The constructor opens the stream with
 * WaveFileReader and pulls an eight-byte identifier out of a LIST chunk after its ISFT tag. It
 * maps that identifier to a QioIdTypes value, and only NYQv2 is accepted. Unless only the format
 * is wanted, it then decrypts the audio, reads a length-prefixed block from the very end of the
 * stream, decrypts it and walks its tagged sections. SYNC must be parsed before GMAD and GROP
 * because both depend on the channels already in Syncs. Every failure reaches the caller as
 * FaultException<EncodingResultCode>.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Wave;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Text;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using NAudio.Wave;
using WaveFileReader = Quaneno.Audio.Wave.WaveFileReader;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Holds the result of one parse; everything is filled in by the constructor, and afterwards
    /// the instance keeps no reference to the stream.
    /// </summary>
    internal class TelrevanFilePastReader : IDisposable
    {
        /// <summary>
        /// Set only when the stream passed in is a FileStream; for any other stream it stays null.
        /// </summary>
        public string FilePath { get; internal set; }

        /// <summary>
        /// Replaced after decoding when the source is 8-bit, so once samples are loaded it
        /// describes the 16-bit SampleDatas rather than the stored data.
        /// </summary>
        public AudioSourceFormat Format { get; internal set; }

        public TelrevanFileInfo FileInfo { get; internal set; } = new TelrevanFileInfo();

        /// <summary>
        /// Stays null when the constructor is called with isReadFormat true.
        /// </summary>
        public short[] SampleDatas { get; private set; }

        /// <summary>
        /// Keyed by channel index 0..n-1 in the order the SYNC section lists the channels; GMAD
        /// entries attach by the same index.
        /// </summary>
        public ObservableDictionary<int, TelrevanSync> Syncs { get; private set; }

        /// <summary>
        /// Holds at most one mark per position; the first mark read at a position is kept.
        /// </summary>
        public ObservableCollection<Mark> Marks { get; private set; }

        /// <summary>
        /// Expected identifier bytes, compared byte for byte with the eight bytes taken from the
        /// LIST chunk; an entry is only considered if it is exactly eight bytes long.
        /// </summary>
        private readonly Dictionary<QioIdTypes, byte[]> _qioId = new Dictionary<QioIdTypes, byte[]>
        {
            { QioIdTypes.NYQv1, new[] { (byte)'Q', (byte)'u', (byte)'i', (byte)'c', (byte)'k', (byte)'I', (byte)'O', (byte)'1' } },
            { QioIdTypes.NYQv2, new[] { (byte)'Q', (byte)'u', (byte)'i', (byte)'c', (byte)'k', (byte)'I', (byte)'O', (byte)'2' } }
        };

        /// <summary>
        /// Opens the file and passes disposedStream true, so the constructor's finally block closes
        /// the file handle whether parsing succeeds or throws.
        /// </summary>
        internal TelrevanFilePastReader(string filePath, bool isReadFormat = false): this(File.OpenRead(filePath), isReadFormat, true)
        {
            
        }

        /// <summary>
        /// With isReadFormat true, parsing stops after Format is set and Syncs and Marks are
        /// created empty, and the sync-count check is skipped. A caller-supplied stream is left
        /// open unless disposedStream is true.
        /// </summary>
        internal TelrevanFilePastReader(Stream stream, bool isReadFormat = false, bool disposedStream=false)
        {
            try
            {
                var fileStream = stream as FileStream;
                if (fileStream != null)
                {
                    FilePath = fileStream.Name;
                }
                using (var reader = new WaveFileReader(stream))
                {
                    // The inner call returns the raw identifier bytes or null, and the outer
                    // overload maps them to an enum value, with null giving Others.
                    var qioIdType = GetQioId(GetQioId(reader));

                    switch (qioIdType)
                    {
                        // Only NYQv2 reaches this branch, because the other two enum values have
                        // their own cases.
                        default:
                            // The last argument is the frame count: byte length divided by
                            // BlockAlign. For example, 88200 data bytes with BlockAlign 2 give
                            // 44100.
                            Format = new AudioSourceFormat(
                                EncodingFormat.Pcm,
                                reader.WaveFormat.SampleRate,
                                reader.WaveFormat.BitsPerSample,
                                reader.WaveFormat.Channels,
                                reader.WaveFormat.AverageBytesPerSecond,
                                reader.WaveFormat.BlockAlign,
                                (int)(reader.Length / reader.BlockAlign));
                            Syncs = new ObservableDictionary<int, TelrevanSync>();
                            Marks = new ObservableCollection<Mark>();
                            if (!isReadFormat)
                            {
                                SampleDatas = GetVoiceData(reader);
                                // Reads from the raw stream, seeking relative to its end,
                                // independently of the WaveFileReader wrapping it; it runs after
                                // the samples are read so that Format.SampleCount is already final
                                // for the sync parsing.
                                GetQioData(stream);

                                if (Syncs.Count == 0)
                                {
                                    //点字同期データが1つもない場合、ファイルがおかしいので例外とする
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);
                                }

                                FileInfo.SyncCount = (byte)Syncs.Count;
                            }
                            break;
                        case QioIdTypes.NYQv1:
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.OLD_QIO_FORMAT);
                        case QioIdTypes.Others:
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);
                    }
                }
            }
            catch (FaultException<EncodingResultCode> e)
            {
                // Rethrows a new exception with the same code, so the catch-all below does not
                // re-wrap an already classified failure as NOT_TELREVAN_FILE.
                throw new FaultException<EncodingResultCode>(e.Code);
            }
            catch (Exception e)
            {
                // Any other error, such as an I/O failure, a malformed chunk or a read past the
                // end, is reported as NOT_TELREVAN_FILE with the original exception kept as the
                // inner exception.
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE, e);
            }
            finally
            {
                if (disposedStream)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Reads the data chunk from its start, decrypts it in place and widens it to 16-bit
        /// samples; one output value is produced per SampleCount.
        /// </summary>
        private short[] GetVoiceData(WaveStream reader)
        {
            reader.Position = 0;
            byte[] buffer;
            // Uses one byte per counted sample for 8-bit data and two bytes otherwise.
            if (Format.BitsPerSample == 8)
            {
                buffer = new byte[Format.SampleCount];
            }
            else
            {
                buffer = new byte[Format.SampleCount * 2];
            }
            reader.Read(buffer, 0, buffer.Length);
            // Decryption works on the stored bytes, so it has to happen before the bytes are
            // interpreted as samples.
            Cryptor.Decrypt(buffer);
            var datas = new short[Format.SampleCount];
            if (Format.BitsPerSample == 8)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    // Converts unsigned 8-bit samples centred on 128 to signed 16-bit: 0 becomes
                    // -32768, 128 becomes 0 and 255 becomes 32512.
                    datas[i] = (short)((buffer[i] - 128) << 8);
                }
            }
            else
            {
                // Copies raw bytes, so each byte pair becomes one short in the platform's byte
                // order.
                Buffer.BlockCopy(buffer, 0, datas, 0, buffer.Length);
            }
            if (Format.BitsPerSample == 8)
            {
                // Rewrites the format as 16-bit with BlockAlign 2 so that Format matches
                // SampleDatas; the source AverageBytesPerSecond and frame count are carried over
                // unchanged.
                Format = new AudioSourceFormat(
                    EncodingFormat.Pcm,
                    reader.WaveFormat.SampleRate,
                    16,
                    reader.WaveFormat.Channels,
                    reader.WaveFormat.AverageBytesPerSecond,
                    2,
                    (int)(reader.Length / reader.BlockAlign));
            }
            return datas;
        }

        /// <summary>
        /// Scans every LIST chunk; if several contain a usable ISFT entry, the last one wins, and
        /// null means none was found.
        /// </summary>
        private static byte[] GetQioId(WaveFileReader reader)
        {
            byte[] qioId = null;

            foreach (var listChunk in from chunk in reader.ExtraChunks where chunk.IdentifierAsString == "LIST" select chunk)
            {
                var chunkData = reader.GetChunkData(listChunk);
                var index = 0;
                // Steps in four-byte strides, so an ISFT tag that is not on a four-byte boundary
                // is not found; the loop also stops when fewer than four bytes remain.
                for (; index + 4 <= chunkData.Length && Next4chars(chunkData, index) != "ISFT"; index += 4)
                {
                }
                index += 4;
                // Skips the tag, then requires more than 12 bytes to remain: four for the size
                // field that follows and eight for the identifier. For example, ISFT at 4 in a
                // 24-byte chunk gives index 8, 16 bytes remain, and bytes 12..19 are copied.
                if (index < chunkData.Length && chunkData.Length - index > 12)
                {
                    index += 4;
                    qioId = new byte[8];
                    Array.Copy(chunkData, index, qioId, 0, 8);
                }
            }

            return qioId;
        }

        /// <summary>
        /// Returns the first enum value, in declaration order, whose expected bytes equal the input
        /// exactly. Others has no entry in _qioId, so it is only returned as the fallback.
        /// </summary>
        private QioIdTypes GetQioId(ICollection<byte> qioId)
        {
            if (qioId == null)
            {
                return QioIdTypes.Others;
            }

            // Filters to types that have an eight-byte signature when the input also has eight
            // bytes, then keeps those where no position differs.
            foreach (var qioIdTypes in Enum.GetValues(typeof(QioIdTypes))
                                        .Cast<QioIdTypes>()
                                        .Where(type => qioId.Count == 8 && _qioId.ContainsKey(type) && _qioId[type].Length == 8)
                                        .Select(type => new { type, cheaked = !qioId.Where((t, index) => t != _qioId[type][index]).Any() })
                                        .Where(a => a.cheaked)
                                        .Select(a => a.type))
            {
                return qioIdTypes;
            }

            return QioIdTypes.Others;
        }

        /// <summary>
        /// Assumes at least four bytes remain from position; the caller's loop condition ensures
        /// this.
        /// </summary>
        private static string Next4chars(byte[] datas, int position)
        {
            return Encoding.ASCII.GetString(datas, position, 4);
        }

        /// <summary>
        /// An empty section is rejected before decryption; the decrypted bytes are parsed from
        /// memory, so the section readers never touch the file stream.
        /// </summary>
        private void GetQioData(Stream fileStream)
        {
            var qIOBytes = GetQIOBytes(fileStream);
            if (qIOBytes.Length == 0)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);
            }
            Cryptor.Decrypt(qIOBytes);
            using (var reader = new BinaryReader(new MemoryStream(qIOBytes)))
            {
                AnalyzeQIOData(reader);
            }
        }

        /// <summary>
        /// Expects the stream to end with the section bytes followed by a four-byte length read
        /// with BitConverter. For example, with a 1000-byte stream whose last four bytes give 100,
        /// it seeks to 896 and reads the 100 bytes that end at 996.
        /// </summary>
        private static byte[] GetQIOBytes(Stream fileStream)
        {
            fileStream.Seek(-4, SeekOrigin.End);
            var size = new byte[4];
            fileStream.Read(size, 0, size.Length);
            var sectionSize = BitConverter.ToUInt32(size, 0);
            // Rejects a length that could not fit in front of the size field itself.
            if (sectionSize > fileStream.Length - size.Length)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.NOT_TELREVAN_FILE);
            }

            fileStream.Seek(-(sectionSize + 4), SeekOrigin.End);

            var qioBytes = new byte[(int)sectionSize];
            fileStream.Read(qioBytes, 0, (int)sectionSize);

            return qioBytes;
        }

        /// <summary>
        /// Each section is a four-byte ASCII tag, a uint32 size and a body. Known tags are consumed
        /// by their readers according to the content, while unknown tags are skipped using the
        /// size; a size of zero moves straight on to the next header.
        /// </summary>
        private void AnalyzeQIOData(BinaryReader reader)
        {
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                var chartData = new byte[4];
                reader.Read(chartData, 0, 4);

                var chartStr = Encoding.ASCII.GetString(chartData, 0, 4);
                var size = reader.ReadUInt32();
                if (size <= 0)
                {
                    continue;
                }
                switch (chartStr)
                {
                    case "SYNC"://点字同期
                        ReadSync(reader);
                        break;
                    case "CTRL":
                        ReadMark(reader);
                        break;
                    case "GMAD":
                        ReadGmad(reader);
                        break;
                    case "GROP":
                        ReadGrop(reader);
                        break;
                    default:
                        reader.BaseStream.Position += size;
                        break;
                }
            }

        }

        /// <summary>
        /// Reads a uint16 channel count followed by one channel block per channel; indices start at
        /// 0, so a second SYNC section would collide with existing keys.
        /// </summary>
        private void ReadSync(BinaryReader reader)
        {
            var channelCount = reader.ReadUInt16();

            for (var i = 0; i < channelCount; i++)
            {
                Syncs.Add(i, ReadChannelData(reader));
            }
        }
        
        /// <summary>
        /// Each group is a uint16-length ASCII name followed by one byte per channel already in
        /// Syncs, so the number of bytes read depends on SYNC having been parsed first.
        /// </summary>
        private void ReadGrop(BinaryReader reader)
        {
            var groupCount = reader.ReadUInt16();
            for (var i = 0; i < groupCount; i++)
            {
                var buffer = new byte[reader.ReadUInt16()];
                reader.Read(buffer, 0, buffer.Length);
                var groupName = Encoding.ASCII.GetString(buffer, 0, buffer.Length);

                for (var index = 0; index < Syncs.Count; index++)
                {
                    var groupId = reader.ReadByte();
                }
            }
        }
        

        /// <summary>
        /// Each mark is a uint32 sample position and a uint16 type; a mark at a position already
        /// present is read past without being added.
        /// </summary>
        private void ReadMark(BinaryReader reader)
        {
            var markCount = reader.ReadUInt16();
            for (var i = 0; i < markCount; i++)
            {
                var markPosition = reader.ReadUInt32();
                var markType = reader.ReadUInt16();
                if (Marks.All(mark => mark.Position != markPosition))
                {
                    Marks.Add(new Mark(markPosition, markType));
                }
            }
        }

        /// <summary>
        /// For entry i it reads a uint16 pair count, then pairs of uint16 values narrowed to bytes,
        /// then a uint32 point size. A uint16 point count and uint16 pairs follow only when that
        /// size is nonzero. The gamma is attached only if channel i exists; otherwise it is just
        /// read past.
        /// </summary>
        private void ReadGmad(BinaryReader reader)
        {
            var gammaCount = reader.ReadUInt16();
            for (var i = 0; i < gammaCount; i++)
            {
                var gamma = new Gamma();

                var dataCount = reader.ReadUInt16();
                for (var j = 0; j < dataCount; j++)
                {
                    gamma.Datas.Add((byte)reader.ReadUInt16(), (byte)reader.ReadUInt16());
                }

                var pointSize = reader.ReadUInt32();

                if (pointSize > 0)
                {
                    var pointCount = reader.ReadUInt16();
                    for (var j = 0; j < pointCount; j++)
                    {
                        gamma.Points.Add(new GammaPoint(reader.ReadUInt16(), reader.ReadUInt16()));
                    }
                }

                if (Syncs.ContainsKey(i))
                {
                    Syncs[i].Gamma = gamma;
                }
            }
        }

        /// <summary>
        /// Parses one channel: a header, then blocks of a uint16 level/type word and a uint16
        /// sample length. It expands each block into one action entry per sample and collects
        /// turning points that describe the level curve across the whole audio.
        /// </summary>
        private TelrevanSync ReadChannelData(BinaryReader reader)
        {
            var data = new TelrevanSync();

            var syncSize = reader.ReadUInt32();
            var reserveSize = reader.ReadUInt16();
            reader.BaseStream.Position += reserveSize; //予約エリアを飛ばす

            data.InvertFlag = reader.ReadUInt16() != 0;
            data.Rate = reader.ReadUInt16();
            reader.BaseStream.Position += 2; //予約エリアを飛ばす

            var position = 0;
            // syncSize covers the two-byte reserve length, the reserve bytes, the flag, the rate
            // and two reserved bytes; what is left, divided by four bytes per block, gives the
            // count. For example, syncSize 50 with reserve 4 gives (50-2-4-6)/4 = 9 blocks.
            var blockCount = (syncSize - 2u - reserveSize - 2u - 2u - 2u) / (2u + 2u);
            for (var index = 0; index < blockCount; index++)
            {
                // The low byte is the level, capped at 100; the high byte is the type code.
                var levelType = reader.ReadUInt16();
                var level = (byte)(levelType & 0x00ff);
                level = level < 0 ? (byte)0 : level > 100 ? (byte)100 : level;
                var type = (byte)((levelType & 0xff00) >> 8);

                // Type codes above the code of POWER_METER2D become UNKNOWN instead of being
                // converted.
                var levelTypes = type > LevelTypeConverter.Convert(LevelType.POWER_METER2D)
                                        ? LevelType.UNKNOWN
                                        : LevelTypeConverter.Convert(type);
                var sample = reader.ReadUInt16();
                var start = position;
                // end is inclusive and clamped to the last frame, so the node-based blocks never
                // extend past the audio.
                var end = position + sample - 1;
                if (end > Format.SampleCount - 1) { end = Format.SampleCount - 1; }
                // Types not listed in the switch keep this UNKNOWN block.
                ISignalActionBlock signalActionData = new NormalSignalActionBlock(LevelType.UNKNOWN, 0, 0);
                switch (levelTypes)
                {
                    case LevelType.LEVEL_LOW:
                    case LevelType.LEVEL_HIGH:
                        signalActionData = new NormalSignalActionBlock(levelTypes, 0, 0);
                        break;
                    case LevelType.COLOR_CONTROL:
                        signalActionData = new NormalSignalActionBlock(LevelType.QCOLOR_ATRANDOM, 0, 0);
                        break;
                    case LevelType.AUTO_TALKER:
                        signalActionData = new NormalSignalActionBlock(LevelType.QACTION_ENVELOPE, 0, 0);
                        break;
                    case LevelType.RAMP_LINEAR:
                        signalActionData = new AscendSignalActionBlock(0, 100, 0, 0);
                        break;
                    case LevelType.LEVEL_CONTROL:
                        signalActionData = new LevelControlSignalActionBlock(level, 0, 0);
                        break;
                    case LevelType.FLASHING:
                        signalActionData = new FlashingSignalActionBlock(3.0, 3.0, 50, 50, level, level, false, LineType.Beeline, 0L, 0L);
                        break;
                    case LevelType.CUBICSPLINE:
                        signalActionData = new NonLinearSignalActionBlock(start, end, NonLinearType.CubicSpline, new List<TelrevanNode> { new TelrevanNode(0, level), new TelrevanNode(end - start, level) });
                        break;
                    case LevelType.CURVE:
                        signalActionData = new NonLinearSignalActionBlock(start, end, NonLinearType.Curve, new List<TelrevanNode> { new TelrevanNode(0, level), new TelrevanNode(end - start, level) });
                        break;
                    case LevelType.POWER_METER:
                        signalActionData = new PowerMeterSignalActionBlock(new byte[] { 51, 102 }, 0, 0, 0L, 0L, new byte[] { });
                        break;
                    case LevelType.ANIMATOR:
                        signalActionData = new AnimatorSignalActionBlock(start, end, InitialType.High, InitialType.Low, 8, 8, 1, 50, new List<TelrevanAnimatorPoint>());
                        break;
                }
                // When a run has the same type as the previous one, the previous block instance is
                // reused, so one block spans the merged runs. Node-based and QColor blocks grow by
                // the new run length: a CUBICSPLINE run of 10 samples followed by one of 5 adds 5
                // to Length and to the last node's Sample.
                if (data.SignalActionData.Count > 0 && data.SignalActionData.Last().Type == signalActionData.Type)
                {
                    signalActionData = data.SignalActionData.Last();
                    if (signalActionData is NonLinearSignalActionBlock nonLinearSignalActionData)
                    {
                        nonLinearSignalActionData.Length += end - start + 1;
                        if (nonLinearSignalActionData.Nodes.Count > 0)
                        {
                            nonLinearSignalActionData.Nodes.Last().Sample += end - start + 1;
                        }
                    }
                    if (signalActionData is QColorTakeTurnSignalActionBlock qColorSignalActionData)
                    {
                        qColorSignalActionData.Length += end - start + 1;
                        if (qColorSignalActionData.ColorPoints.Count > 0)
                        {
                            qColorSignalActionData.ColorPoints.Last().Sample += end - start + 1;
                        }
                    }
                }
                var effectSampleCount = 0;
                // Adds the same block reference once per covered sample, so SignalActionData.Count
                // tracks how many samples are assigned so far.
                for (var sampleCount = position; sampleCount < (position + sample); sampleCount++)
                {
                    if (sampleCount <= Format.SampleCount)
                    {
                        data.SignalActionData.Add(signalActionData);
                        effectSampleCount++;
                    }
                }
                // Records a point at the start and, for runs longer than one sample, at the last
                // covered sample. For example, position 0, length 10 and level 40 give (0,40) and
                // (9,40), and position becomes 10.
                data.DataTurningPoints.Add(new TelrevanNode(position, level));
                if (effectSampleCount > 1)
                {
                    data.DataTurningPoints.Add(new TelrevanNode(position + effectSampleCount - 1, level));
                }
                position += effectSampleCount;
            }
            // Extends the final block so that it covers the samples left after the last run,
            // computed as SampleCount minus the entries assigned; with no blocks a placeholder is
            // used and nothing is extended.
            var notEmptyData = data.SignalActionData.Count == 0 ? new NormalSignalActionBlock(LevelType.UNKNOWN, 0L, 0L) : data.SignalActionData.Last();
            if (notEmptyData is NonLinearSignalActionBlock notEmptyNonLinearSignalActionData)
            {
                notEmptyNonLinearSignalActionData.Length += Format.SampleCount - data.SignalActionData.Count;
                if (notEmptyNonLinearSignalActionData.Nodes.Count > 0)
                {
                    notEmptyNonLinearSignalActionData.Nodes.Last().Sample += Format.SampleCount - data.SignalActionData.Count;
                }
            }
            if (notEmptyData is QColorTakeTurnSignalActionBlock notEmptyQColorSignalActionData)
            {
                notEmptyQColorSignalActionData.Length += Format.SampleCount - data.SignalActionData.Count;
                if (notEmptyQColorSignalActionData.ColorPoints.Count > 0)
                {
                    notEmptyQColorSignalActionData.ColorPoints.Last().Sample += Format.SampleCount - data.SignalActionData.Count;
                }
            }
            // Guarantees the curve ends on the last frame; with no blocks the channel becomes a
            // flat zero line from 0 to SampleCount-1.
            if (data.DataTurningPoints.Count == 0)
            {
                data.DataTurningPoints.Add(new TelrevanNode(0, 0));
                data.DataTurningPoints.Add(new TelrevanNode(Format.SampleCount - 1, 0));
            }
            else
            {
                if (data.DataTurningPoints.Last().Sample != Format.SampleCount - 1)
                {
                    data.DataTurningPoints.Add(new TelrevanNode(Format.SampleCount - 1, 0));
                }
            }
            // Sorts with TelrevanNode's own ordering, then drops trailing points beyond the last
            // frame.
            data.DataTurningPoints.Sort();
            while (data.DataTurningPoints.Last().Sample > Format.SampleCount - 1)
            {
                data.DataTurningPoints.RemoveAt(data.DataTurningPoints.Count - 1);
            }
            var dataTurningPoints = new List<TelrevanNode>();
            // Marks the middle point of every three consecutive points with equal level, so a flat
            // stretch keeps only its ends; levels 40,40,40,0 lose the second 40. Points are
            // collected first so that removing them does not shift indices during the scan.
            for (var i = 0; i < data.DataTurningPoints.Count - 2; i++)
            {
                if (data.DataTurningPoints[i].Level == data.DataTurningPoints[i + 1].Level
                    && data.DataTurningPoints[i + 2].Level == data.DataTurningPoints[i + 1].Level)
                {
                    dataTurningPoints.Add(data.DataTurningPoints[i + 1]);
                }
            }
            foreach (var dataTurningPoint in dataTurningPoints)
            {
                data.DataTurningPoints.Remove(dataTurningPoint);
            }
            return data;
        }

        /// <summary>
        /// Equivalent to Dispose.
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
        /// Only releases the parsed data; any stream the instance opened was already closed by the
        /// constructor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            SampleDatas = null;
            Format = null;
            Syncs = null;
            Marks = null;
            
        }

        #region inner class

        

        /// <summary>
        /// NYQv1 is rejected as an old format, NYQv2 is the only accepted identifier, and Others
        /// covers a missing or unmatched one.
        /// </summary>
        private enum QioIdTypes
        {
            NYQv1,
            NYQv2,
            Others
        }
        
        #endregion
    }
}
