/*
 * Describes a block with a sensitivity, a delay, a duration, a sample rate, two view flags and a
 * node list. Unserialize reads the sample rate, the flags and the nodes only when the minor
 * version is above 0, but Serialize always writes them, so output from this class carries the full
 * layout. Compare and PropertyTexts use only sensitivity, delay and duration besides the base
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    [Serializable()]
    class QActionPowerSignalActionBlock : NormalSignalActionBlock
    {
        /// <summary>
        /// These defaults apply to a block built from addresses alone and to data too old to hold
        /// the later fields: sensitivity 70, duration 50 and sample rate 1.
        /// </summary>
        internal Int32 Sensitivity { get; private set; } = 70;

        internal Int32 Delay { get; private set; }

        internal Int32 Duration { get; private set; } = 50;

        internal Int32 SampleRate { get; private set; } = 1;

        internal Boolean LinearView { get; private set; }

        internal bool SplineCurves { get; private set; }

        internal List<TelrevanNode> Nodes { get; } = new List<TelrevanNode>();

        /// <summary>
        /// Nodes are cloned so later edits to this block never reach the caller's nodes. Unlike the
        /// curve block, their positions are not shifted by the start address.
        /// </summary>
        internal QActionPowerSignalActionBlock(Int32 sensitivity, Int32 delay, Int32 duration, Int32 sampleRate, Boolean linearView, Boolean splineCurves, IEnumerable<TelrevanNode> nodes, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.Sensitivity = sensitivity;
            this.Delay = delay;
            this.Duration = duration;
            this.SampleRate = sampleRate;
            this.LinearView = linearView;
            this.SplineCurves = splineCurves;
            this.Nodes = new List<TelrevanNode>();
            foreach (TelrevanNode node in nodes)
            {
                this.Nodes.Add(node.Clone());
            }
        }

        internal QActionPowerSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.QACTION_POWER, startAddress, endAddress)
        {

        }

        public override Boolean Compare(ISignalActionBlock other)
        {
            QActionPowerSignalActionBlock block = other as QActionPowerSignalActionBlock;

            return base.Compare(other) &&
                block != null &&
                block.Sensitivity == this.Sensitivity &&
                block.Delay == this.Delay &&
                block.Duration == this.Duration;
        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);
            // Sensitivity and Duration are held as Int32 but stored as single bytes, so only
            // values from 0 through 255 survive a write followed by a read.
            this.Sensitivity = reader.ReadByte();
            this.Delay = reader.ReadInt32();
            this.Duration = reader.ReadByte();
            // Data with minor version 0 ends before the sample rate. In that case these fields
            // keep their defaults and Nodes stays empty.
            if (version.Minor > 0)
            {
                this.SampleRate = reader.ReadInt32();
                this.LinearView = reader.ReadByte() != 0;
                this.SplineCurves = reader.ReadByte() != 0;
                Int32 count = reader.ReadInt32();
                for (Int32 i = 0; i < count; i++)
                {
                    this.Nodes.Add(new TelrevanNode(reader.ReadInt32(), reader.ReadByte()));
                }
            }
            this.ReadAddress(reader, version);
        }

        public override Int64 Serialize(RiffFileWriter writer)
        {
            Int64 size = base.WriteType(writer);

            // In the default unchecked context, the Byte casts keep only the low byte, so a
            // sensitivity of 300 would be written as 44.
            size += writer.WriteValue8((Byte)this.Sensitivity);
            size += writer.WriteValue32(this.Delay);
            size += writer.WriteValue8((Byte)this.Duration);
            size += writer.WriteValue32(this.SampleRate);
            // Flags are written as 1 or 0, and Unserialize treats any nonzero byte as true.
            size += writer.WriteValue8(this.LinearView ? (Byte)1 : (Byte)0);
            size += writer.WriteValue8(this.SplineCurves ? (Byte)1 : (Byte)0);
            // The node layout matches Unserialize: the count, then a 32-bit sample and one level
            // byte for each node.
            size += writer.WriteValue32(this.Nodes.Count);
            foreach (TelrevanNode node in this.Nodes)
            {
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

                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("SENSITIVITY"), String.Format("{0}", this.Sensitivity)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("MECHANICAL_DELA"), String.Format("{0}ms", this.Delay)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("DURATION"), String.Format("{0}%", this.Duration)));

                return result;
            }
        }
    }
}
