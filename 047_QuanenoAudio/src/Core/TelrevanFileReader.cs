/*
 * Specializes RawAudioSourceReader for telrevan files. ReadChunkInfo stores the info chunk;
 * ReadFile builds one TelrevanSync per sync index from the sync, gamma and action chunks, collects
 * marks and action blocks, and reads the sample data. It then normalizes every sync to the sample
 * count. Only indices below FileInfo.SyncCount are taken from the chunks, and each chunk kind is
 * looked for under a plain and an encrypted id, with the encrypted one applied last. The file is
 * rejected when no action block chunk exists or when an action names a sync index that has no
 * sync.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Quaneno.Audio.Telrevan;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// Nyq絵文字エンジン用Quanenoファイルデータモジュールクラス
    /// </summary>
    internal class TelrevanFileReader : RawAudioSourceReader
    {
        protected override FormatException ErrorMessageException
        {
            get
            {
                return new FormatException("not a Quaneno telrevan file format.");
            }
        }

        internal override IRawAudioSource RawAudioSource
        {
            get
            {
                return new TelrevanFile(this);
            }
        }

        /// <summary>
        /// fileinfoチャンク情報
        /// </summary>
        internal TelrevanFileInfo FileInfo { get; private set; }
        /// <summary>
        /// syncチャンク情報
        /// </summary>
        internal ObservableDictionary<int, TelrevanSync> Syncs { get; } = new ObservableDictionary<int, TelrevanSync>();

        internal ObservableCollection<Mark> Marks { get; private set; } = new ObservableCollection<Mark>();

        internal TelrevanFileReader(string filePath, bool isReadFormat = false) : base(filePath, isReadFormat)
        { }

        internal TelrevanFileReader(Stream stream, bool isReadFormat = false, bool releaseStream = true) : base(stream, isReadFormat, releaseStream)
        { }

        /// <summary>
        /// Success means the info chunk produced a non-null FileInfo, whose SyncCount ReadFile then
        /// uses to filter and size the syncs.
        /// </summary>
        protected override bool ReadChunkInfo(RiffChunk chunk)
        {
            this.FileInfo = this.GetChunkInfo(chunk);

            return this.FileInfo != null;
        }

        protected override void ReadFile()
        {
            // Stays null until an action block chunk is read, which the check below requires.
            ObservableDictionary<int, ISignalActionBlock> actionBlocks = null;

            foreach (var syncsId in new[] { ChunkId.SyncDatas, ChunkId.SyncDatas_Encrypt})
            {
                if (this.Chunks.TryGetChunk(syncsId.GetDescription(), out var syncsChunk) &&
                    new[] { ChunkId.SyncData, ChunkId.SyncData_Encrypt }.Any(
                        id => this.SelectChunk(syncsChunk, id.GetDescription(), out _)))
                {
                    // Sync entries at or past SyncCount are dropped, and a key already present is
                    // replaced by the later chunk's value.
                    foreach (var sync in new QuanenoRiffTelrevanFileSyncs(this.BinaryReader, syncsChunk).Syncs.Where(
                        sync => sync.Key < this.FileInfo.SyncCount))
                    {
                        if (this.Syncs.ContainsKey(sync.Key))
                        {
                            this.Syncs[sync.Key] = sync.Value;
                        }
                        else
                        {
                            this.Syncs.Add(sync);
                        }
                    }
                }
            }

            foreach (var markId in new[] { ChunkId.Mark, ChunkId.Mark_Encrypt})
            {
                if (this.Chunks.TryGetChunk(markId.GetDescription(), out var markChunk))
                {
                    // Marks is replaced wholesale, so only the last mark chunk found survives.
                    this.Marks = this.GetChunkMark(markChunk);
                }
            }

            foreach (var actionBlockId in new[] { ChunkId.ActionBlock, ChunkId.ActionBlock_Encrypt })
            {
                if (this.Chunks.TryGetChunk(actionBlockId.GetDescription(), out var actionBlockChunk))
                {
                    this.SelectChunk(actionBlockChunk, actionBlockId.GetDescription(), out _);

                    var blocks = new QuanenoRiffTelrevanFileActionBlocks(this.BinaryReader, actionBlockChunk).ActionBlocks;

                    // Recreated for each chunk found, so the encrypted action blocks replace the
                    // plain ones. The loop inverts the pairs, keying each block by its Value as
                    // the id.
                    actionBlocks = new ObservableDictionary<int, ISignalActionBlock>();

                    foreach (var block in blocks)
                    {
                        actionBlocks.Add(block.Value, block.Key);
                    }
                }
            }

            // Syncs is initialized and get-only, so this rejects the file exactly when no action
            // block chunk was found.
            if (this.Syncs == null || actionBlocks == null)
            {
                throw this.ErrorMessageException;
            }

            foreach (var gammasId in new[] { ChunkId.Gammas, ChunkId.Gammas_Encrypt})
            {
                if (this.Chunks.TryGetChunk(gammasId.GetDescription(), out var gammasChunk) &&
                    new[] { ChunkId.Gamma, ChunkId.Gamma_Encrypt }.Any(
                        id => this.SelectChunk(gammasChunk, id.GetDescription(), out _)))
                {
                    foreach (var gamma in new QuanenoRiffTelrevanFileGammas(this.BinaryReader, gammasChunk).Gammas.Where(
                        sync => sync.Key < this.FileInfo.SyncCount))
                    {
                        if (this.Syncs.ContainsKey(gamma.Key))
                        {
                            // A gamma for an index without a sync creates a sync holding only that
                            // gamma; Normalization fills in the rest.
                            this.Syncs[gamma.Key].Gamma = gamma.Value;
                        }
                        else
                        {
                            this.Syncs.Add(gamma.Key, new TelrevanSync { Gamma = gamma.Value });
                        }
                    }
                }
            }

            foreach (var actionsId in new[] { ChunkId.Action, ChunkId.Action_Encrypt })
            {
                if (this.Chunks.TryGetChunk(actionsId.GetDescription(), out var actionsChunk) &&
                    new[] { ChunkId.Action, ChunkId.Action_Encrypt }.Any(
                        id => this.SelectChunk(actionsChunk, id.GetDescription(), out _)))
                {
                    // Each action lists action block ids, which are resolved through actionBlocks
                    // and appended in order. A sync created only from a gamma chunk also counts as
                    // present.
                    foreach (var action in new QuanenoRiffTelrevanFileSyncActions(this.BinaryReader, actionsChunk).Actions.Where(action => action.Key < this.FileInfo.SyncCount))
                    {
                        if (this.Syncs.ContainsKey(action.Key))
                        {
                            foreach (var actionId in action.Value)
                            {
                                this.Syncs[action.Key].SignalActionData.Add(actionBlocks[actionId]);
                            }
                        }
                        else
                        {
                            throw this.ErrorMessageException;
                        }
                    }
                }
            }

            // Normalization needs Format.SampleCount, which the data chunks give, so they are read
            // first.
            this.ReadDataChunk();

            this.Normalization();
        }

        /// <summary>
        /// For every index below SyncCount, ensures a sync exists, its turning points end exactly
        /// at the last sample, its SignalActionData has one entry per sample, and its gamma has
        /// data.
        /// </summary>
        private void Normalization()
        {
            for (var i = 0; i < this.FileInfo.SyncCount; i++)
            {
                if (this.Syncs.ContainsKey(i) == false)
                {
                    // Missing syncs are built from the sample count and sample rate that
                    // ReadDataChunk has already set.
                    this.Syncs.Add(i, new TelrevanSync(this.Format.SampleCount, this.Format.SamplesPerSecond));
                }

                if (this.Syncs[i].DataTurningPoints.Count == 0)
                {
                    this.Syncs[i].DataTurningPoints.Add(new TelrevanNode(0, 0));
                    this.Syncs[i].DataTurningPoints.Add(new TelrevanNode(this.Format.SampleCount - 1, 0));
                }
                else if (this.Syncs[i].DataTurningPoints[this.Syncs[i].DataTurningPoints.Count - 1].Sample != this.Format.SampleCount - 1)
                {
                    this.Syncs[i].DataTurningPoints.Add(new TelrevanNode(this.Format.SampleCount - 1, 0));
                }
                // Example with SampleCount 1000 and points at 200 and 1200: 999 is appended
                // because the last point is not 999, sorting gives 200, 999, 1200, and the loop
                // below drops 1200.
                this.Syncs[i].DataTurningPoints.Sort();
                // Stops at the node for sample SampleCount - 1, which the steps above ensure is
                // present.
                while (this.Syncs[i].DataTurningPoints[this.Syncs[i].DataTurningPoints.Count - 1].Sample > this.Format.SampleCount - 1)
                {
                    this.Syncs[i].DataTurningPoints.RemoveAt(this.Syncs[i].DataTurningPoints.Count - 1);
                }

                if (this.Syncs[i].SignalActionData.Count != this.Format.SampleCount)
                {
                    // One shared LEVEL_LOW block is appended for every missing sample. For
                    // example, 990 entries against 1000 samples builds it with 0 and 9 and adds it
                    // 10 times.
                    var signalActionDatum = new NormalSignalActionBlock(LevelType.LEVEL_LOW, 0, this.Format.SampleCount - this.Syncs[i].SignalActionData.Count - 1);
                    if (this.Syncs[i].SignalActionData.Count < this.Format.SampleCount)
                    {
                        var missingCount = this.Format.SampleCount - this.Syncs[i].SignalActionData.Count;
                        for (var j = 0; j < missingCount; j++)
                        {
                            this.Syncs[i].SignalActionData.Add(signalActionDatum);
                        }
                    }
                    else if (this.Syncs[i].SignalActionData.Count > this.Format.SampleCount)
                    {
                        // Removes count minus SampleCount entries, starting at index SampleCount -
                        // 1, so 1005 entries against 1000 samples lose 5 and end at exactly 1000.
                        this.Syncs[i].SignalActionData.RemoveRange(
                            this.Format.SampleCount - 1,
                            this.Syncs[i].SignalActionData.Count - this.Format.SampleCount
                        );
                    }
                }

                // An empty data or point list resets the whole gamma to its default.
                if (this.Syncs[i].Gamma.Datas.Count == 0 || this.Syncs[i].Gamma.Points.Count == 0)
                {
                    this.Syncs[i].Gamma.Default();
                }
            }
        }

        private ObservableCollection<Mark> GetChunkMark(RiffChunk chunk)
        {
            return new QuanenoRiffTelrevanFileMark(this.BinaryReader, chunk).Marks;
        }

        private TelrevanFileInfo GetChunkInfo(RiffChunk chunk)
        {
            return new QuanenoRiffTelrevanFileInfo(this.BinaryReader, chunk).FileInfo;
        }
    }
}
