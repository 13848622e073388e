/*
 * Holds the shared part of every timed output action: reading the start and end sample addresses
 * from a binary record, scaling raw byte levels to percent, and merging a list of level nodes into
 * a TelrevanSync. A subclass's Serialize calls the base first, so the two Int32 addresses are read
 * before its own fields. Its CalculateSignal builds nodes in percent and hands them to
 * AddNodesRange. AddNodesRange trims the nodes to the sample range, applies the Invert flag and
 * passes the bounded set to AlgorithmUtil.AddNodesRange, which writes into sync.DataTurningPoints.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using Quaneno.Quick_IO.Core.Util;
using static Quaneno.Quick_IO.Core.Util.AlgorithmUtil;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Base for one timed output action read from a device record: the start and end addresses are
    /// sample indices, and each subclass reads its own fields after them and draws its curve into a
    /// TelrevanSync.
    /// </summary>
    abstract class AbstractDaltazaAction : IDaltazaAction
    {
        public abstract DaltazaActionType Type { get; }
        public int StartAddress { get; private set; }
        public int EndAddress { get; private set; }
        /// <summary>
        /// Set by subclasses from a flag byte; when true, AddNodesRange replaces each node's level
        /// with 100 minus it.
        /// </summary>
        protected internal bool Invert { get; protected set; }

        public abstract void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups);
        public virtual void Serialize(BinaryReader binaryReader)
        {
            this.StartAddress = binaryReader.ReadInt32();
            this.EndAddress = binaryReader.ReadInt32();
        }
        public override string ToString()
        {
            List<string> lines = new List<string>
            {
                string.Format("    Type : {0},0x{1:X2}", this.Type.GetDescription(), (byte)this.Type),
                string.Format("    Start Address : {0},0x{1:X8}", this.StartAddress, this.StartAddress),
                string.Format("    End Address : {0},0x{1:X8}", this.EndAddress,this.EndAddress)
            };
            return string.Join("\n", lines);
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        IDaltazaAction ICloneable<IDaltazaAction>.Clone()
        {
            return (IDaltazaAction)Clone();
        }

        #region Protected Method
        /// <summary>
        /// Scales a raw byte 0–255 to percent 0–100, rounding halves away from zero: 128 gives
        /// 50.196, so 50, and 254 gives 99.6, so 100.
        /// </summary>
        protected byte CalculateValue(byte value)
        {
            return Convert.ToByte(Math.Round(value / 255.0 * 100, MidpointRounding.AwayFromZero));
        }
        protected void AddNodesRange(TelrevanSync sync, int sampleCount, List<TelrevanNode> collection)
        {
            if (collection.Count > 0)
            {
                #region Format Nodes
                // Only the last node is tested, so the nodes are expected in ascending sample
                // order; the level at sampleCount − 1 is read before trimming so the curve ends at
                // the level it had where it was cut.
                if (collection[collection.Count - 1].Sample >= sampleCount)
                {
                    var value = AlgorithmUtil.GetData(collection, sampleCount - 1, limit: true);
                    // Removal is deferred because removing from a List inside foreach throws; it
                    // changes the caller's list.
                    List<TelrevanNode> removeList = new List<TelrevanNode>();
                    foreach (TelrevanNode node in collection)
                    {
                        if (node.Sample >= sampleCount)
                        {
                            removeList.Add(node);
                        }
                    }
                    foreach (var node in removeList)
                    {
                        collection.Remove(node);
                    }
                    collection.Add(new TelrevanNode(sampleCount - 1, value));
                }
                // The same trim at the low end leaves one node at sample 0 with the curve's level
                // there.
                if (collection[0].Sample < 0)
                {
                    var value = AlgorithmUtil.GetData(collection, 0, limit: true);
                    List<TelrevanNode> removeList = new List<TelrevanNode>();
                    foreach (TelrevanNode node in collection)
                    {
                        if (node.Sample < 0)
                        {
                            removeList.Add(node);
                        }
                    }
                    foreach (var node in removeList)
                    {
                        collection.Remove(node);
                    }
                    collection.Insert(0, new TelrevanNode(0, value));
                }
                // These are the bounds of the trimmed nodes: nodes at 120 and 480 give min 120 and
                // max 480 as the Selected range.
                int max = 0;
                int min = sampleCount;
                foreach (TelrevanNode node in collection)
                {
                    if (node.Sample > max)
                    {
                        max = (int)node.Sample;
                    }
                    if (node.Sample < min)
                    {
                        min = (int)node.Sample;
                    }
                }
                if (this.Invert)
                {
                    // Inverted levels go into a new list, so the caller's list keeps its own
                    // levels; a level of 30 becomes 70.
                    List<TelrevanNode> newNodes = new List<TelrevanNode>();
                    foreach (TelrevanNode node in collection)
                    {
                        newNodes.Add(new TelrevanNode(node.Sample, 100 - node.Level));
                    }
                    collection = newNodes;
                }

                Selected selected = new Selected() { EndAddress = max, StartAddress = min };
                AlgorithmUtil.AddNodesRange(sync.DataTurningPoints, sampleCount, selected, collection, true);
                #endregion
            }
        }
        #endregion
    }
}
