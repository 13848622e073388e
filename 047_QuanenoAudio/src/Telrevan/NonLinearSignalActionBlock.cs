/*
 * Holds a curve block whose shape is a list of nodes, each a sample position relative to the block
 * start plus a level, together with a nonlinear type and a length. Nodes arrive either through the
 * public constructor, which clones them and shifts them by the start address, or through
 * Unserialize. ChangeLength rescales them when the block is resized. Serialize writes them back in
 * the order Unserialize reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Quaneno.Util;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    [Serializable()]
    class NonLinearSignalActionBlock : NormalSignalActionBlock
    {
        internal NonLinearType NonLinearType { get; private set; }

        /// <summary>
        /// Set to endAddress minus startAddress when the block is built from nodes, or to the
        /// stored value when it is read.
        /// </summary>
        internal Int32 Length { get; set; }

        internal List<TelrevanNode> Nodes { get; } = new List<TelrevanNode>();

        /// <summary>
        /// Cloning keeps the caller's nodes unchanged when positions are shifted. For example, a
        /// start of 1000 turns an absolute node at 1300 into 300.
        /// </summary>
        public NonLinearSignalActionBlock(Int32 startAddress, Int32 endAddress, NonLinearType type, IEnumerable<TelrevanNode> nodes)
            : this(startAddress, endAddress)
        {
            this.Length = endAddress - startAddress;
            this.NonLinearType = type;
            this.Nodes = new List<TelrevanNode>();
            foreach (TelrevanNode node in nodes)
            {
                this.Nodes.Add(node.Clone());
            }
            foreach (TelrevanNode point in this.Nodes)
            {
                point.Sample -= startAddress;
            }
        }

        internal NonLinearSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.CURVE, startAddress, endAddress)
        {

        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            base.ReadType(reader);
            this.Length = reader.ReadInt32();
            this.NonLinearType = NonLinearTypeConverter.Convert(reader.ReadByte());
            // A 32-bit node count comes first. Each node is then a 32-bit sample followed by a
            // one-byte level.
            Int32 count = reader.ReadInt32();
            for (Int32 i = 0; i < count; i++)
            {
                this.Nodes.Add(new TelrevanNode(reader.ReadInt32(), reader.ReadByte()));
            }
            // Here the address comes after the nodes, and Serialize keeps the same order.
            base.ReadAddress(reader, version);
        }

        public override Int64 Serialize(RiffFileWriter writer)
        {
            Int64 size = base.WriteType(writer);

            size += writer.WriteValue32(this.Length);
            size += writer.WriteValue8(NonLinearTypeConverter.Convert(this.NonLinearType));
            size += writer.WriteValue32(this.Nodes.Count);
            foreach (TelrevanNode node in this.Nodes)
            {
                // Samples and levels are narrowed to 32 bits and one byte to fit the layout that
                // Unserialize reads.
                size += writer.WriteValue32((Int32)node.Sample);
                size += writer.WriteValue8((Byte)node.Level);
            }
            size += base.WriteAddress(writer);

            return size;
        }

        public override List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();

                // A type with no description shows as an empty string.
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("TYPE"), this.NonLinearType.GetDescription() ?? ""));

                return result;
            }
        }

        /// <summary>
        /// Stretches node positions by targetLength / originalLength relative to the block start.
        /// </summary>
        public override void ChangeLength(Int64 originalLength, Int64 targetLength)
        {
            base.ChangeLength(originalLength, targetLength);

            // Node samples are relative to the start, so scaling them by the ratio alone places
            // them correctly from the new start.
            Double rate = targetLength / (Double)originalLength;
            List<TelrevanNode> temp = new List<TelrevanNode>();
            foreach (TelrevanNode node in this.Nodes)
            {
                // Example: old start 1000, new start 2000, rate 2, node at 300 gives round(300 * 2)
                // = 600 relative to the new start.
                Int64 newAddress = Convert.ToInt64(Math.Round(node.Sample * rate, MidpointRounding.AwayFromZero));
                // Results are clamped into the range 0 through EndAddress minus StartAddress. With
                // a span of 500, a scaled node at 600 lands on 500.
                newAddress = newAddress < 0 ? 0 : newAddress;
                newAddress = newAddress + this.StartAddress > this.EndAddress ? this.EndAddress - this.StartAddress : newAddress;

                // When two nodes round or clamp to the same position, only the first is kept, so
                // shrinking the block can reduce the node count.
                if (temp.All(item => item.Sample != newAddress))
                {
                    temp.Add(new TelrevanNode(newAddress, node.Level));
                }
            }
            // All new positions are computed from the old nodes before the list is replaced.
            this.Nodes.Clear();
            this.Nodes.AddRange(temp);
        }
    }
}
