using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Telrevan;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Writes a TelrevanFile in the form TelrevanFileReader reads: info, syncs, gammas, the action
    /// ids of every sync, the action block table and the marks, then the wave data.
    /// </summary>
    internal class TelrevanFileWriter : RawAudioSourceWriter
    {
        public TelrevanFileWriter(Stream outStream, TelrevanFile telrevanFile)
            : base(outStream, telrevanFile)
        {
        }

        protected override void TryWrite()
        {
            var telrevanFile = (TelrevanFile)this.RawAudioSource;
            var gammas = new ObservableDictionary<int, Gamma>();
            var actionBlocks = new ObservableDictionary<ISignalActionBlock, int>();
            var actions = new ObservableDictionary<int, List<int>>();
            foreach (var sync in telrevanFile.Syncs)
            {
                gammas.Add(sync.Key, sync.Value.Gamma);
                var indexs = new List<int>();
                foreach (var item in sync.Value.SignalActionData)
                {
                    // Blocks are numbered in the order they first appear, so a block shared by
                    // many samples is stored once.
                    if (!actionBlocks.ContainsKey(item))
                    {
                        actionBlocks.Add(item, actionBlocks.Count);
                    }
                    indexs.Add(actionBlocks[item]);
                }
                actions.Add(sync.Key, indexs);
            }

            // The reader ignores syncs at or above SyncCount.
            var fileInfo = telrevanFile.FileInfo.Clone();
            fileInfo.SyncCount = (byte)telrevanFile.Syncs.Count;
            this.WriteInfoChunk(new QuanenoRiffTelrevanFileInfo(fileInfo));
            this.WriteListChunkBy(ChunkId.SyncDatas_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileSyncs(telrevanFile.Syncs));
            this.WriteListChunkBy(ChunkId.Gammas_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileGammas(gammas));
            this.WriteListChunkBy(ChunkId.Action_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileSyncActions(actions));
            this.WriteListChunkBy(ChunkId.ActionBlock_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileActionBlocks(actionBlocks));
            this.WriteChunkBy(ChunkId.Mark_Encrypt.GetDescription(), new QuanenoRiffTelrevanFileMark(telrevanFile.Marks));
        }
    }
}
