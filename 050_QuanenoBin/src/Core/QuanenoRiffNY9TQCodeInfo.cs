/*
 * Reads and writes the QCodeInfo_Encrypt chunk for an NY9TA-family mask ROM. The chunk holds a
 * 32-bit version, a pin count byte, per-pin initial levels and directions, per-pin sink types only
 * for version 1, then any trailing bytes. The constructor rejects other families and fills three
 * dictionaries with the same pin keys, defaulting to Low, Input and Constant. Those keys fix the
 * expected count and the order of each per-pin list. The reading constructor seeks to the chunk,
 * reads in Serialize's order, keeps the remainder as ExtraData and restores the stream position.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Bin.Factory;

    public class QuanenoRiffNY9TQCodeInfo : ExternalRiffFormatSerializable
    {

        public Int32 QCodeInfoVer
        {
            get;
            internal set;
        }
        public Dictionary<PinType, OutputInitialType> OutputInitial
        {
            get;
            private set;
        }
        public Dictionary<PinType, PinIoModeType> Direction
        {
            get;
            private set;
        }
        internal Dictionary<PinType, SinkCurrentType> OutputSinkType
        {
            get;
            private set;
        }
        internal byte[] ExtraData
        {
            get;
            set;
        }
        public QuanenoRiffNY9TQCodeInfo(MaskRomId id)
        {
            // The family comes from MaskRomManager for the id; any other family throws before the
            // dictionaries are built.
            if (MaskRomManager.GetBody(id).Family != DeviceFamily.NY9TA)
            {
                throw new ArgumentOutOfRangeException(
                    "id", string.Format("support chip family {0}.", DeviceFamily.NY9TA.ToString())
                );
            }

            Initialization(id);
        }
        void Initialization(MaskRomId id)
        {

            // The default version is 2, so a new instance writes no sink bytes and its
            // OutputSinkType values stay Constant.
            this.QCodeInfoVer = 0x02;
            this.OutputInitial = new Dictionary<PinType, OutputInitialType>();
            this.Direction = new Dictionary<PinType, PinIoModeType>();
            this.OutputSinkType = new Dictionary<PinType, SinkCurrentType>();
            this.ExtraData = new byte[0];

            // All three dictionaries get the keys in the same order, which lets each per-pin list
            // be written and read position by position.
            foreach (var key in ChipSeriesFactory.PinTypes(id))
            {
                this.OutputInitial.Add(key, OutputInitialType.Low);
                this.Direction.Add(key, PinIoModeType.Input);
                this.OutputSinkType.Add(key, SinkCurrentType.Constant);
            }
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QCodeInfo_Encrypt; }
        }

        readonly FormatException ErrorMessageException = new FormatException("not a ny9t qCode format.");
        /// <summary>
        /// Layout: a 32-bit version, a one-byte pin count, one level byte per pin, one direction
        /// byte per pin, for version 1 one sink byte per pin, then the kept trailing bytes. The
        /// per-pin lists use dictionary enumeration order, which must match the reader's order.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            long fileLength = 0;

            fileLength = fileLength + writer.WriteValue32(this.QCodeInfoVer);
            fileLength = fileLength + writer.WriteValue8((byte)this.OutputInitial.Count);

            fileLength = this.OutputInitial.Aggregate(
                fileLength,
                (current, outputInitialType) =>
                    current + writer.WriteValue8((byte)(outputInitialType.Value == OutputInitialType.High ? 0x00 : 0x01))
            );

            // Input is stored as 0x00 and Output as 0x01, one byte per pin after the level bytes.
            fileLength = this.Direction.Aggregate(
                fileLength, 
                (current, pinIoModeType) => 
                    current + writer.WriteValue8((byte)(pinIoModeType.Value == PinIoModeType.Input ? 0x00 : 0x01))
            );

            if (this.QCodeInfoVer == 0x01)
            {
                // Constant is stored as 0x00 and Normal as 0x01.
                fileLength = this.OutputSinkType.Aggregate(
                    fileLength,
                    (current, outputSinkType) =>
                        current + writer.WriteValue8((byte)(outputSinkType.Value == SinkCurrentType.Constant ? 0x00 : 0x01))
                );
            }

            fileLength = fileLength + writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return fileLength;
        }

        internal QuanenoRiffNY9TQCodeInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId)
            : this(maskRomId)
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.QCodeInfoVer = reader.ReadInt32();

                // Example: with 8 pins the count byte must be 8; any other value is rejected.
                var count = reader.ReadByte();
                if (count != this.OutputInitial.Count || count != this.Direction.Count || count != this.OutputSinkType.Count) { throw this.ErrorMessageException; }

                // Each key consumes one byte in enumeration order; 0x00 becomes High and anything
                // else Low. The new dictionary is built first so OutputInitial is not changed
                // during its own enumeration.
                foreach (var outputInitial in this.OutputInitial.ToDictionary(outputInitial => outputInitial.Key, outputInitial => (reader.ReadByte() == 0x00 ? OutputInitialType.High : OutputInitialType.Low)))
                {
                    this.OutputInitial[outputInitial.Key] = outputInitial.Value;
                }

                foreach (var direction in this.Direction.ToDictionary(direction => direction.Key, direction => (reader.ReadByte() == 0x00 ? PinIoModeType.Input : PinIoModeType.Output)))
                {
                    this.Direction[direction.Key] = direction.Value;
                }

                // For any version other than 1 no sink bytes are read, so OutputSinkType keeps its
                // Constant defaults.
                if (this.QCodeInfoVer == 0x01)
                {
                    foreach (var outputSinkType in this.OutputSinkType.ToDictionary(outputSinkType => outputSinkType.Key, outputSinkType => (reader.ReadByte() == 0x00 ? SinkCurrentType.Constant : SinkCurrentType.Normal)))
                    {
                        this.OutputSinkType[outputSinkType.Key] = outputSinkType.Value;
                    }
                }

                // Example: 8 pins at version 1 use 4+1+8+8+8 = 29 bytes, so a 32-byte chunk leaves
                // 3 bytes for ExtraData; at version 2 the sink bytes are skipped and 11 remain.
                if (reader.BaseStream.Position < (infoChunk.StreamPosition + infoChunk.Length))
                {
                    this.ExtraData = reader.ReadBytes((int)((infoChunk.StreamPosition + infoChunk.Length) - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = currentPosition;
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (this.OutputInitial == null || this.Direction == null)
                {
                    throw this.ErrorMessageException;
                }
            }
        }

    }
}
