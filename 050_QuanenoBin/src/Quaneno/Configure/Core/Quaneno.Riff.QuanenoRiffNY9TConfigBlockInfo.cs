/*
 * Config block for the NY9T family holding a sink-current setting for each pin of the chip plus a
 * custom-palette flag. Initialization builds one entry per pin from
 * ChipSeriesFactory.PinTypes(MaskPN), all set to Constant. The read requires the stored pin count
 * to equal that entry count, then takes one byte per pin in the dictionary's enumeration order,
 * which the writer also uses.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Bin.Factory;
    public class QuanenoRiffNY9TConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public Dictionary<PinType, SinkCurrentType> OutputSinkType { get; set; }
        public bool CustomPal { get; set; }
        public QuanenoRiffNY9TConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a ny9t config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NY9T;
        protected override void Initialization()
        {
            this.ConfigBlockInfoVer = 1;
            this.OutputSinkType = new Dictionary<PinType, SinkCurrentType>();
            // MaskPN is set by the base before Initialization runs, so the pin list here matches
            // the chip id.
            foreach (var key in ChipSeriesFactory.PinTypes(this.MaskPN))
            {
                OutputSinkType.Add(key, SinkCurrentType.Constant);
            }
            CustomPal = false;
        }
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            // A count mismatch means the bytes cannot be matched to this chip's pins, so the read
            // stops.
            if (reader.ReadByte() != OutputSinkType.Count)
            {
                throw ErrorMessageException;
            }
            // ToDictionary calls the value lambda once per entry in enumeration order, reading one
            // byte each (0 is Constant, anything else Normal). Building a copy first keeps
            // OutputSinkType from being changed while it is enumerated.
            foreach (var item in OutputSinkType.ToDictionary(outputSinkType => outputSinkType.Key,
                outputSinkType => reader.ReadByte() == 0 ? SinkCurrentType.Constant : SinkCurrentType.Normal))
            {
                OutputSinkType[item.Key] = item.Value;
            }
            if (ConfigBlockInfoVer >= 1)
            {
                CustomPal = reader.ReadByte() != 0;
            }
        }
        protected override void ReadFinallyChecking()
        {
            if (this.OutputSinkType == null)
            {
                throw ErrorMessageException;
            }
        }
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long length = 0;
            // The count is cast to a byte. Example: 20 pins give a count byte, 20 pin bytes and
            // the CustomPal byte, 22 bytes in all.
            length += writer.WriteValue8((byte)this.OutputSinkType.Count);
            length = this.OutputSinkType.Aggregate(length,
                (current, outputSinkType) =>
                    current
                    + writer.WriteValue8(outputSinkType.Value == SinkCurrentType.Constant ? (byte)0 : (byte)1));
            // Written at every version, while the read takes it only from version 1.
            length += writer.WriteValue8(CustomPal);
            return length;
        }
        internal QuanenoRiffNY9TConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
    }
}
