/*
 * A ColorEnvelop action that computes no signal of its own: it reads a group index from the stream
 * and, when asked for a signal, passes the whole call to the action stored at that index in the
 * shared action list.
 */
using Quaneno.Audio.Telrevan;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 呈現情境Action
    /// </summary>
    internal class ColorEnvelopDaltazaAction : AbstractDaltazaAction
    {
        /// <summary>
        /// 類型
        /// </summary>
        public override DaltazaActionType Type => DaltazaActionType.ColorEnvelop;

        /// <summary>
        /// Channel Indexes
        /// </summary>
        public byte[] ChannelIndexes { get; private set; }

        /// <summary>
        /// 基底群組
        /// </summary>
        public int GroupIndex { get; private set; }

        /// <summary>
        /// 計算訊號
        /// </summary>
        /// <param name="sampleDatas">音訊</param>
        /// <param name="sampleRate">粉本率</param>
        /// <param name="sync">TelrevanSync</param>
        /// <param name="key">Key</param>
        /// <param name="groupInformation">訊號索引</param>
        /// <param name="groups">訊號群組</param>
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {
            // Every argument is forwarded unchanged, so the result is whatever the referenced
            // action writes; GroupIndex must lie within groupInformation or the list indexer
            // throws.
            groupInformation[GroupIndex].CalculateSignal(sampleDatas, sampleRate, sync, key, groupInformation, groups);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="binaryReader">讀檔</param>
        public override void Serialize(BinaryReader binaryReader)
        {
            // The stream holds the base fields first, then one byte that is read and discarded,
            // then the Int32 group index; the reads must keep this order to stay aligned.
            base.Serialize(binaryReader);

            binaryReader.ReadByte();
            GroupIndex = binaryReader.ReadInt32();
        }

        /// <summary>
        /// 轉字串
        /// </summary>
        public override string ToString()
        {
            List<string> strings = new List<string>();
            // The group index is appended as an indented line after the base description.
            strings.Add(string.Format("    Group Index : {0}", GroupIndex));             
            return $"{base.ToString()}\n{string.Join("\n", strings)}";
        }
    }
}
