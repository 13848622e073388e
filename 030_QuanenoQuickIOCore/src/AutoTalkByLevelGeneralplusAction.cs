/*
 * Reads the level variant of the single-signal record, then turns it into level nodes plus one
 * shared level block in the sync data.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 聲控類型中的level
    /// </summary>
    class AutoTalkByLevelGeneralplusAction : AbstractGeneralplusAction
    {
        /// <inheritdoc />
        public override GeneralplusActionType Type => GeneralplusActionType.AutoTalkByLevel;
        /// <summary>
        /// Level
        /// </summary>
        internal ushort Level { get; private set; }
        /// <summary>
        /// ReleaseTime
        /// </summary>
        internal ushort ReleaseTime { get; private set; }

        /// <inheritdoc />
        public override void Serialize(System.IO.BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            // The same six-byte gap as in the other single-signal variants comes before Level and
            // ReleaseTime.
            binaryReader.ReadBytes(6);
            Level = binaryReader.ReadUInt16();
            ReleaseTime = binaryReader.ReadUInt16();
        }
        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    Level : {Level}",
                $"    Release Time : {ReleaseTime}",
            };

            return base.ToString() + "\n" + string.Join("\n", info);
        }
        /// <inheritdoc />
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
            // The sync timeline's length is the last turning point's sample plus one, so
            // DataTurningPoints must not be empty.
            var totalLength = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            // Only samples between StartAddress and EndAddress are analysed, with Level and
            // ReleaseTime passed as parameters.
            var nodes = AlgorithmUtil.CalculateBaseLevel(sampleDatas, sampleRate, new Selected() { EndAddress = EndAddress, StartAddress = StartAddress }, Level, ReleaseTime);
            var newNodes = new List<TelrevanNode>();
            foreach (var node in nodes)
            {
                // Each node level is treated as a percentage and mapped to 0-255 before
                // CalculateValue: 50 gives 127.5, which rounds away from zero to 128.
                var value = GeneralplusFileManager.CalculateValue(this, Convert.ToUInt16(Math.Round(node.Level / 100.0 * 255, MidpointRounding.AwayFromZero)));
                newNodes.Add(new TelrevanNode(node.Sample, value));
            }
            GeneralplusFileManager.GetRange(this, newNodes, 0);
            var startAndEndInfo = GeneralplusFileManager.FixNodes(this, newNodes, totalLength);
            // One block instance is created and placed in every SignalActionData slot from the
            // first to the last index that FixNodes returns, both inclusive.
            var level = new QActionLevelSignalActionBlock((byte)Level, 0, ReleaseTime, StartAddress, EndAddress);
            for (var i = startAndEndInfo.Item1; i <= startAndEndInfo.Item2; i++)
            {
                sync.SignalActionData[i] = level;
            }
            GeneralplusFileManager.AddNodesRange(this, sync, totalLength, newNodes);
        }
    }
}
