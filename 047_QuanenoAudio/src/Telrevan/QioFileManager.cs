/*
 * Loads and saves sync data for a qio file. Read copies the input stream into memory and first
 * tries the RIFF layout through QioFileReader. If that throws, it retries with QioFilePastReader,
 * which parses an older layout: a fixed 8-byte signature, a "major.minor" version string and named
 * chunks. If that also fails, Read returns an empty result. Write hands the sync, index and byte
 * rate to QioFileWriter, whose Dispose emits every chunk. Both readers pass their turning points
 * through ArrangeNodes, which sorts them and drops the inner points of equal-level runs.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    static class QioFileManager
    {
        /// <summary>
        /// Parses a private in-memory copy of the whole stream, so the caller's stream keeps its
        /// position. Returns an empty ExportQioFileResult instead of throwing when neither layout
        /// can be parsed.
        /// </summary>
        internal static ExportQioFileResult Read(Stream stream)
        {
            try
            {
                // The copy starts from offset 0 whatever the current position is, and the original
                // position is put back afterwards.
                long position = stream.Position;
                MemoryStream memoryStream = new MemoryStream();
                stream.Position = 0;
                stream.CopyTo(memoryStream);
                stream.Position = position;
                memoryStream.Position = 0;
                using (var reader = new QuanenoRiffBaseFileReader(memoryStream))
                {
                    // Only a RIFF header reporting FileType.Qio goes on; any other type throws
                    // into the catch, which tries the older layout.
                    if (reader.Info?.FileType != null && reader.Info.FileType.FileType == FileType.Qio)
                    {
                        // The probe reader is closed and the copy rewound so QioFileReader parses
                        // the same bytes from the start.
                        reader.Close();
                        memoryStream.Position = 0;
                        using (var qioReader = new QioFileReader(memoryStream))
                        {
                            // A null sync means no usable sync list was found; it is treated as a
                            // failure so the older-layout attempt runs.
                            if (qioReader.Sync.Item2 is null)
                                throw new Exception("open file fail!");
                            else
                                return new ExportQioFileResult(qioReader.Sync.Item1, qioReader.FileInfo.AverageBytesPerSecond, qioReader.Sync.Item2);
                        }
                    }
                    else
                        throw new Exception("open file fail!");
                }
            }
            catch
            {
                // Fallback path: the stream is copied again, because the first copy may have been
                // consumed or closed by the failed readers.
                try
                {
                    long position = stream.Position;
                    MemoryStream memoryStream = new MemoryStream();
                    stream.Position = 0;
                    stream.CopyTo(memoryStream);
                    stream.Position = position;
                    memoryStream.Position = 0;
                    // Passing false keeps the memory stream open after parsing and restores its
                    // position.
                    using (var qPastReader = new QioFilePastReader(memoryStream, false))
                    {
                        // An old-layout file that yields no turning points gets the same empty
                        // result as one that fails to parse.
                        if (qPastReader.Sync.DataTurningPoints.Count == 0)
                            return new ExportQioFileResult();
                        else
                            return new ExportQioFileResult(qPastReader.Index, qPastReader.AverageBytesPerSecond, qPastReader.Sync);
                    }
                }
                catch
                {
                    return new ExportQioFileResult();
                }
            }
        }

        /// <summary>
        /// Closing the writer runs its Dispose, which writes all chunks. On any failure, the stream
        /// is truncated to zero length so no partial file is left, and false is returned. Errors
        /// from the truncation itself are ignored.
        /// </summary>
        internal static bool Write(this TelrevanSync sync, byte index, int averageBytesPerSecond, Stream stream)
        {
            try
            {
                new QioFileWriter(stream, index, averageBytesPerSecond, sync).Close();
                return true;
            }
            catch
            {
                try
                {
                    if (stream != null)
                        stream.SetLength(0);
                }
                catch (Exception)
                { }
                return false;
            }
        }

        /// <summary>
        /// Sorts the nodes in their own order. It then marks the middle node of each window of
        /// three consecutive nodes with equal Level and removes the marked nodes after the scan, so
        /// indexes stay stable while scanning. Example: levels 5,5,5,5 at samples 0–3 mark samples
        /// 1 and 2, leaving 0 and 3. With fewer than three nodes the list is only sorted.
        /// </summary>
        internal static void ArrangeNodes(List<TelrevanNode> nodes)
        {
            nodes.Sort();
            List<TelrevanNode> addList = new List<TelrevanNode>();
            for (int i = 0; i < nodes.Count - 2; i++)
            {
                if (nodes[i].Level == nodes[i + 1].Level && nodes[i + 2].Level == nodes[i + 1].Level)
                    addList.Add(nodes[i + 1]);
            }
            foreach (var remove in addList)
            {
                nodes.Remove(remove);
            }
            return;
        }


    }

    /// <summary>
    /// Reads the older non-RIFF qio layout. All parsing happens in the constructor, and the
    /// properties hold the result.
    /// </summary>
    class QioFilePastReader : IDisposable
    {
        internal string FilePath { get; private set; } = null;
        /// <summary>
        /// Replaced in the constructor when a SYNC chunk is read.
        /// </summary>
        internal TelrevanSync Sync { get; } = new TelrevanSync();
        internal Version Version { get; private set; }
        internal byte Index { get; private set; }
        internal int AverageBytesPerSecond { get; private set; }
        /// <summary>
        /// One shared instance is thrown for every format error found while parsing.
        /// </summary>
        readonly FormatException ErrorMessageException = new FormatException($"not a Quaneno past qio file format.");

        /// <summary>
        /// Opens the file itself, so the stream is closed when parsing ends.
        /// </summary>
        internal QioFilePastReader(string filePath) : this(File.OpenRead(filePath), true) { }
        internal QioFilePastReader(Stream stream, bool disposedStream = false)
        {
            // Restored in the finally block when the stream is not owned by this reader.
            long originalPosition = stream.Position;
            try
            {
                if (stream is FileStream fileStream)
                    FilePath = fileStream.Name;

                stream.Position = 0;
                if (stream.Length == 0)
                    throw ErrorMessageException;

                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                using (var reader = new BinaryReader(new MemoryStream(buffer)))
                {
                    reader.BaseStream.Position = 0;
                    byte[] qHeadBytes = reader.ReadBytes(8);
                    // The first eight bytes must equal this fixed signature; any mismatch rejects
                    // the file.
                    if ((new byte[] { 0x79, 0x59, 0xF5, 0xCE, 0xCE, 0xF5, 0x59, 0x79, }).Where((data, index) => data != qHeadBytes[index]).Any())
                        throw ErrorMessageException;

                    // The next four ASCII bytes must split on '.' into exactly two numbers.
                    // Example: "1.23" gives major 1, minor 23.
                    string[] versionStrs = Encoding.ASCII.GetString(reader.ReadBytes(4)).Split(new char[] { '.' });
                    if (versionStrs.Length != 2)
                        throw ErrorMessageException;

                    Version = new Version(Convert.ToInt32(versionStrs[0]), Convert.ToInt32(versionStrs[1]), 0, 0);
                    // Each chunk is a 4-byte ASCII name followed by a 32-bit payload size.
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        string chunkName = Encoding.ASCII.GetString(reader.ReadBytes(4), 0, 4);
                        uint chunkSize = reader.ReadUInt32();

                        // Zero-size chunks have no payload, so reading moves straight to the next
                        // header.
                        if (chunkSize <= 0)
                            continue;

                        switch (chunkName)
                        {
                            // ReadSync steps back to re-read the size itself. Any gamma taken from
                            // an earlier GMAD chunk is carried onto the new sync, so the two
                            // chunks may appear in either order.
                            case "SYNC":
                                var dataResult = ReadSync(reader);
                                dataResult.Sync.Gamma = Sync.Gamma;
                                Sync = dataResult.Sync;
                                Index = dataResult.Index;
                                AverageBytesPerSecond = dataResult.AverageBytesPerSecond;
                                continue;
                            case "GMAD":
                                Sync.Gamma = ReadGamma(reader);
                                continue;
                            default:
                                // Unknown chunks are skipped by their declared size.
                                reader.BaseStream.Position += chunkSize;
                                continue;
                        }
                    }
                }
            }
            finally
            {
                // An owned stream is closed; a borrowed one gets its original position back.
                if (disposedStream)
                    stream.Close();
                else
                    stream.Position = originalPosition;
            }
        }

        /// <summary>
        /// Layout: a 16-bit count of pairs whose two 16-bit values are cut to bytes for Datas, then
        /// a 32-bit value that is skipped, then a 16-bit count of 16-bit sample/value pairs for
        /// Points.
        /// </summary>
        Gamma ReadGamma(BinaryReader reader)
        {
            var gamma = new Gamma();

            {
                ushort dataCount = reader.ReadUInt16();
                for (int i = 0; i < dataCount; i++)
                    gamma.Datas.Add((byte)reader.ReadUInt16(), (byte)reader.ReadUInt16());
            }
            {
                reader.ReadUInt32();
                ushort pointCount = reader.ReadUInt16();
                for (int i = 0; i < pointCount; i++)
                    gamma.Points.Add(new GammaPoint(reader.ReadUInt16(), reader.ReadUInt16()));
            }
            return gamma;
        }

        /// <summary>
        /// Layout: size, 16-bit index, 16-bit header size, header (starting with the 32-bit byte
        /// rate), 16-bit invert flag, 16-bit rate, 2 skipped bytes, then 4-byte entries. Each entry
        /// covers a run of samples with one level and one block.
        /// </summary>
        ExportQioFileResult ReadSync(BinaryReader reader)
        {
            var sync = new TelrevanSync();
            // Steps back over the size field the caller already read.
            reader.BaseStream.Position -= 4;
            uint chunksize = reader.ReadUInt32();
            ushort index = reader.ReadUInt16();
            ushort headSize = reader.ReadUInt16();
            // headSize counts the bytes after its own field. Only the byte rate is read from them,
            // and jumping to headPointer skips the rest.
            long headPointer = reader.BaseStream.Position + headSize;
            int averageBytesPerSecond = reader.ReadInt32();
            reader.BaseStream.Position = headPointer;
            sync.InvertFlag = reader.ReadUInt16() != 0;
            sync.Rate = reader.ReadUInt16();
            reader.BaseStream.Position += 2;
            int pastNodesSum = 0, nodesSum = 0;
            // Bytes of the chunk before the entries. Example: chunksize 30 and headSize 4 give
            // headerBytes 14, so (30-14)/4 = 4 entries.
            uint headerBytes = 2u + 2u + headSize + 2u + 2u + 2u;
            if (chunksize < headerBytes)
                throw ErrorMessageException;
            uint count = (chunksize - headerBytes) / 4;
            // The entry count may not exceed what the remaining bytes can hold.
            if (count > (reader.BaseStream.Length - reader.BaseStream.Position) / 4)
                throw ErrorMessageException;
            for (int i = 0; i < count; i++)
            {
                // Low byte is the level, high byte the type code. Example: 0x0365 gives level 0x65
                // = 101, clamped to 100, and type code 3.
                ushort data = reader.ReadUInt16();
                byte level = (byte)(data & 0x00ff);
                level = level > 100 ? (byte)100 : level;
                byte ltype = (byte)((data & 0xff00) >> 8);
                // Codes above the code of POWER_METER2D map to UNKNOWN.
                var type = ltype > LevelTypeConverter.Convert(LevelType.POWER_METER2D) ?
                            LevelType.UNKNOWN :
                            LevelTypeConverter.Convert(ltype);

                // length is the number of samples the entry covers. startIndex..endIndex is that
                // inclusive range. Example: pastNodesSum 10 and length 5 give 10..14.
                ushort length = reader.ReadUInt16();
                int startIndex = pastNodesSum;
                int endIndex = pastNodesSum + length - 1;
                // Kept for type codes not listed in the switch.
                ISignalActionBlock block = new NormalSignalActionBlock(LevelType.UNKNOWN, 0, 0);
                switch (type)
                {
                    case LevelType.LEVEL_LOW:
                    case LevelType.LEVEL_HIGH:
                        block = new NormalSignalActionBlock(type, 0, 0);
                        break;
                    case LevelType.COLOR_CONTROL:
                        block = new NormalSignalActionBlock(LevelType.QCOLOR_ATRANDOM, 0, 0);
                        break;
                    case LevelType.AUTO_TALKER:
                        block = new NormalSignalActionBlock(LevelType.QACTION_ENVELOPE, 0, 0);
                        break;
                    case LevelType.RAMP_LINEAR:
                        block = new AscendSignalActionBlock(0, 100, 0, 0);
                        break;
                    case LevelType.LEVEL_CONTROL:
                        block = new LevelControlSignalActionBlock(level, 0, 0);
                        break;
                    case LevelType.FLASHING:
                        block = new FlashingSignalActionBlock(3, 3, 50, 50, level, level, false, LineType.Beeline, 0, 0);
                        break;
                    case LevelType.CUBICSPLINE:
                        block = new NonLinearSignalActionBlock(startIndex, endIndex, NonLinearType.CubicSpline, new List<TelrevanNode>() { new TelrevanNode(0, level), new TelrevanNode(endIndex - startIndex, level) });
                        break;
                    case LevelType.CURVE:
                        block = new NonLinearSignalActionBlock(startIndex, endIndex, NonLinearType.BezierCurve, new List<TelrevanNode>() { new TelrevanNode(0, level), new TelrevanNode(endIndex - startIndex, level) });
                        break;
                    case LevelType.POWER_METER:
                        block = new PowerMeterSignalActionBlock(new byte[] { 0x33, 0x66 }, 0, 0, 0, 0, new byte[] { });
                        break;
                    case LevelType.ANIMATOR:
                        block = new AnimatorSignalActionBlock(startIndex, endIndex, InitialType.High, InitialType.Low, 8, 8, 1, 50, new List<TelrevanAnimatorPoint>());
                        break;
                    default:
                        break;
                }
                // When the previous sample's block has the same Type, that instance is reused, so
                // consecutive entries share one block. Nonlinear and take-turn blocks grow by this
                // entry's span, and their last node is moved by the same amount.
                if (sync.SignalActionData.Count > 0 && sync.SignalActionData[sync.SignalActionData.Count - 1].Type == block.Type)
                {
                    block = sync.SignalActionData[sync.SignalActionData.Count - 1];
                    if (block is NonLinearSignalActionBlock non)
                    {
                        non.Length += endIndex - startIndex + 1;
                        if (non.Nodes.Count > 0)
                            non.Nodes[non.Nodes.Count - 1].Sample += endIndex - startIndex + 1;
                    }
                    if (block is QColorTakeTurnSignalActionBlock take)
                    {
                        take.Length += endIndex - startIndex + 1;
                        if (take.ColorPoints.Count > 0)
                            take.ColorPoints[take.ColorPoints.Count - 1].Sample += endIndex - startIndex + 1;
                    }
                }
                int itemindex = 0;
                // The same block reference is appended once per covered sample.
                for (int j = pastNodesSum; j < pastNodesSum + length; j++)
                {
                    sync.SignalActionData.Add(block);
                    itemindex++;
                }
                // A turning point marks the first sample of each entry, and another marks the last
                // sample when the entry covers more than one. Example: length 5 at 10 gives points
                // at 10 and 14.
                sync.DataTurningPoints.Add(new TelrevanNode(pastNodesSum, level));
                if (itemindex > 1)
                    sync.DataTurningPoints.Add(new TelrevanNode(pastNodesSum + itemindex - 1, level));

                pastNodesSum += itemindex;
            }
            QioFileManager.ArrangeNodes(sync.DataTurningPoints);
            return new ExportQioFileResult((byte)index, averageBytesPerSecond, sync);
        }

        /// <summary>
        /// Dispose releases nothing because the stream is already handled in the constructor. It
        /// exists so the reader can sit in a using block.
        /// </summary>
        internal void Close() => Dispose();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>
    /// Reads the RIFF qio layout. Init fills FileInfo and Sync from the chunk list prepared by the
    /// base reader.
    /// </summary>
    class QioFileReader : QuanenoRiffFileReader
    {
        /// <summary>
        /// Hides the base field so format errors carry this reader's message.
        /// </summary>
        new readonly FormatException ErrorMessageException = new FormatException($"not a qio file format.");

        /// <summary>
        /// Item1 is the key of the first sync entry, cut to a byte; Item2 is that sync.
        /// </summary>
        internal Tuple<byte, TelrevanSync> Sync { get; private set; }
        internal QioFileInfo FileInfo { get; private set; }

        public QioFileReader(string fileName) : base(fileName) { }
        public QioFileReader(Stream inStream, bool releaseStream = true) : base(inStream, releaseStream) { }

        /// <summary>
        /// Reads the sub-chunks of a list chunk once and looks one of them up by id.
        /// </summary>
        private bool SelectChunk(RiffChunk chunk, string id, out RiffChunk found)
        {
            found = null;
            // Sub-chunks are loaded only when not already present. A failed load returns false.
            if ((chunk.Chunks == null || chunk.Chunks.Count == 0) && ReadChunk(chunk) == false)
            {
                return false;
            }
            return chunk.Chunks.TryGetChunk(id, out found);
        }

        /// <summary>
        /// Each plain/encrypted id pair is tried in order, so when both exist the encrypted one's
        /// data wins. Only the first sync, gamma and action list entries are used. An info chunk
        /// and an action-block chunk are required.
        /// </summary>
        protected override void Init()
        {
            ObservableDictionary<int, ISignalActionBlock> blocks = null;
            foreach (var item in new ChunkId[] { ChunkId.Info, ChunkId.Info_Encrypt })
            {
                if (Chunks.TryGetChunk(item.GetDescription(), out var chunk))
                    FileInfo = new QuanenoRiffQioFileInfo(BinaryReader, chunk).FileInfo;
            }
            foreach (var item in new ChunkId[] { ChunkId.SyncDatas, ChunkId.SyncDatas_Encrypt })
            {
                if (Chunks.TryGetChunk(item.GetDescription(), out var chunk) &&
                   new ChunkId[] { ChunkId.SyncData, ChunkId.SyncData_Encrypt }.Any(id => SelectChunk(chunk, id.GetDescription(), out _)))
                {
                    foreach (var syncs in new QuanenoRiffTelrevanFileSyncs(BinaryReader, chunk).Syncs)
                    {
                        Sync = new Tuple<byte, TelrevanSync>((byte)syncs.Key, syncs.Value);
                        break;
                    }
                }
            }
            foreach (var item in new ChunkId[] { ChunkId.ActionBlock, ChunkId.ActionBlock_Encrypt })
            {
                if (Chunks.TryGetChunk(item.GetDescription(), out var chunk))
                {
                    // Loads the sub-chunks; the result is not checked.
                    SelectChunk(chunk, item.GetDescription(), out _);
                    var actionBlocks = new QuanenoRiffTelrevanFileActionBlocks(BinaryReader, chunk).ActionBlocks;
                    blocks = new ObservableDictionary<int, ISignalActionBlock>();
                    // The stored map goes from block to number. It is inverted to number to block
                    // so action indexes can be resolved.
                    foreach (var kv in actionBlocks)
                        blocks.Add(kv.Value, kv.Key);
                }
            }
            if (FileInfo is null || blocks is null)
                throw ErrorMessageException;
            foreach (var item in new ChunkId[] { ChunkId.Gammas, ChunkId.Gammas_Encrypt })
            {
                if (Chunks.TryGetChunk(item.GetDescription(), out var chunk))
                {
                    if (new ChunkId[] { ChunkId.Gamma, ChunkId.Gamma_Encrypt }.Any(id => SelectChunk(chunk, id.GetDescription(), out _)))
                    {
                        foreach (var gammas in new QuanenoRiffTelrevanFileGammas(BinaryReader, chunk).Gammas)
                        {
                            // Only the first gamma entry is applied.
                            Sync.Item2.Gamma = gammas.Value;
                            break;
                        }
                    }
                }
            }
            foreach (var item in new ChunkId[] { ChunkId.Action, ChunkId.Action_Encrypt })
            {
                if (Chunks.TryGetChunk(item.GetDescription(), out var chunk))
                {
                    if (new ChunkId[] { ChunkId.Action, ChunkId.Action_Encrypt }.Any(id => SelectChunk(chunk, id.GetDescription(), out _)))
                    {
                        var selectData = new QuanenoRiffTelrevanFileSyncActions(BinaryReader, chunk).Actions;
                        foreach (var actionEntry in selectData)
                        {
                            // Each stored number resolves to its block, so the i-th number gives
                            // the block of sample i.
                            foreach (var index in actionEntry.Value)
                                Sync.Item2.SignalActionData.Add(blocks[index]);
                            break;
                        }
                    }
                }
            }
            
            Normalization();
        }

        /// <summary>
        /// Makes the turning points end exactly at the last sample. Example: SampleCount 1000 with
        /// no points gives (0,0) and (999,0). A last point not at 999 gets (999,0) appended, then
        /// points past 999 are dropped after sorting. An empty gamma is reset to defaults.
        /// </summary>
        void Normalization()
        {
            if (Sync.Item2.DataTurningPoints.Count == 0)
            {
                Sync.Item2.DataTurningPoints.Add(new TelrevanNode(0, 0));
                Sync.Item2.DataTurningPoints.Add(new TelrevanNode(FileInfo.SampleCount - 1, 0));
            }
            else
            {
                if (Sync.Item2.DataTurningPoints[Sync.Item2.DataTurningPoints.Count - 1].Sample != FileInfo.SampleCount - 1)
                    Sync.Item2.DataTurningPoints.Add(new TelrevanNode(FileInfo.SampleCount - 1, 0));
            }
            Sync.Item2.DataTurningPoints.Sort();
            // After sorting, trailing points beyond the last sample are removed, leaving the end
            // point at SampleCount - 1 last.
            while (Sync.Item2.DataTurningPoints[Sync.Item2.DataTurningPoints.Count - 1].Sample > FileInfo.SampleCount - 1)
                Sync.Item2.DataTurningPoints.RemoveAt(Sync.Item2.DataTurningPoints.Count - 1);

            QioFileManager.ArrangeNodes(Sync.Item2.DataTurningPoints);

            if (Sync.Item2.Gamma.Datas.Count == 0 || Sync.Item2.Gamma.Points.Count == 0)
                Sync.Item2.Gamma.Default();
        }
    }

    /// <summary>
    /// Writes one sync as a RIFF qio file. All writing happens when the writer is disposed or
    /// closed.
    /// </summary>
    class QioFileWriter : QuanenoRiffFileWriter
    {
        protected TelrevanSync Sync { get; }
        protected byte Index { get; }
        protected int AverageBytesPerSecond { get; }

        internal QioFileWriter(Stream outStream, byte index, int averageBytesPerSecond, TelrevanSync sync) :
            base(outStream,
                new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.Qio), true, 1, 1, null, null))
        {
            Index = index;
            Sync = sync;
            AverageBytesPerSecond = averageBytesPerSecond;
        }

        /// <summary>
        /// The path's extension is replaced with the qio extension, and FileMode.Create overwrites
        /// an existing file.
        /// </summary>
        internal QioFileWriter(string path, byte index, int averageBytesPerSecond, TelrevanSync sync) :
            this(new FileStream(Path.ChangeExtension(path, FileType.Qio.GetFileTypeExtension()), FileMode.Create), index, averageBytesPerSecond, sync)
        { }

        /// <summary>
        /// Builds single-entry maps keyed by Index. Equal blocks are merged: each distinct block
        /// gets the next number in first-seen order, and the action list holds one number per
        /// sample. Example: blocks A,A,B,A give A=0, B=1 and the list 0,0,1,0. Chunks are written
        /// in this order: info, syncs, gammas, actions, action blocks.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                ObservableDictionary<int, TelrevanSync> syncs = new ObservableDictionary<int, TelrevanSync>();
                ObservableDictionary<int, Gamma> gammas = new ObservableDictionary<int, Gamma>();
                ObservableDictionary<ISignalActionBlock, int> actionBlocks = new ObservableDictionary<ISignalActionBlock, int>();
                ObservableDictionary<int, List<int>> actions = new ObservableDictionary<int, List<int>>();
                List<int> indexs = new List<int>();

                syncs.Add(Index, Sync);//syncs
                gammas.Add(Index, Sync.Gamma);//gammas
                foreach (var item in Sync.SignalActionData)
                {
                    if (!actionBlocks.ContainsKey(item))
                        actionBlocks.Add(item, actionBlocks.Count);
                    indexs.Add(actionBlocks[item]);
                }
                actions.Add(Index, indexs);//actions
                // Sample count is the last turning point's sample plus one. Example: last sample
                // 999 gives 1000.
                WriteInfoChunk(new QioFileInfo() { SampleCount = (int)Sync.DataTurningPoints[Sync.DataTurningPoints.Count - 1].Sample + 1, AverageBytesPerSecond = AverageBytesPerSecond });
                WriteSyncsChunk(syncs);
                WriteGammaChunk(gammas);
                WriteSyncsActionChunk(actions);
                WriteActionBlocksChunk(actionBlocks);
            }
            catch (FormatException ex)
            {
                // Any error becomes a FormatException. The base writer is still disposed in
                // finally.
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException(@"not a Quaneno qio file format.");
            }
            finally
            {
                base.Dispose();
            }

        }

        /// <summary>
        /// Every chunk is written under its encrypted id; QioFileReader accepts both the plain and
        /// the encrypted ids.
        /// </summary>
        void WriteInfoChunk(QioFileInfo fileInfo) => base.WriteChunkBy(ChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffQioFileInfo(fileInfo));

        void WriteSyncsChunk(ObservableDictionary<int, TelrevanSync> syncs) => base.WriteListChunkBy(ChunkId.SyncDatas_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileSyncs(syncs));

        void WriteGammaChunk(ObservableDictionary<int, Gamma> gammas) => base.WriteListChunkBy(ChunkId.Gammas_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileGammas(gammas));

        void WriteActionBlocksChunk(ObservableDictionary<ISignalActionBlock, int> blocks) => base.WriteListChunkBy(ChunkId.ActionBlock_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileActionBlocks(blocks));

        void WriteSyncsActionChunk(ObservableDictionary<int, List<int>> actions) => base.WriteListChunkBy(ChunkId.Action_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileSyncActions(actions));
    }
}
