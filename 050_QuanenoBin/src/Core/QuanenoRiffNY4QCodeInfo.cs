/*
 * Reads and writes the QCodeInfo_Encrypt chunk for a chip series as a 32-bit version, a pin count
 * byte, one initial-level byte per pin and any trailing bytes. The constructor fills OutputInitial
 * with every pin type ChipSeriesFactory reports for the series, all Low. That key set fixes both
 * the expected count and the order of the per-pin bytes. Reading and writing both walk the
 * dictionary in its enumeration order, so the two sides line up only while the key set and its
 * insertion order stay the same.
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

    public class QuanenoRiffNY4QCodeInfo : ExternalRiffFormatSerializable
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
        internal byte[] ExtraData
        {
            get;
            set;
        }
        public QuanenoRiffNY4QCodeInfo(ChipSeries chipSeries)
        {
            Initialization(chipSeries);
        }
        void Initialization(ChipSeries chipSeries)
        {

            this.QCodeInfoVer = 0;
            this.OutputInitial = new Dictionary<PinType, OutputInitialType>();
            this.ExtraData = new byte[0];

            foreach (var key in ChipSeriesFactory.PinTypes(chipSeries))
            {
                this.OutputInitial.Add(key, OutputInitialType.Low);
            }
        }

        internal override ChunkId ChunkId
        {
            get { return ChunkId.QCodeInfo_Encrypt; }
        }

        readonly FormatException ErrorMessageException = new FormatException("not a ny4 qCode format.");
        public override long Serialize(RiffFileWriter writer)
        {
            long fileLength = 0;

            fileLength = fileLength + writer.WriteValue32(this.QCodeInfoVer);
            // The (byte) cast keeps only the low 8 bits of the pin count.
            fileLength += writer.WriteValue8((byte)this.OutputInitial.Count);

            // High is stored as 0x00 and Low as 0x01; the reading constructor maps the bytes back
            // the same way.
            fileLength = this.OutputInitial.Aggregate(
                fileLength,
                (current, outputInitialType) =>
                    current + writer.WriteValue8((byte)(outputInitialType.Value == OutputInitialType.High ? 0x00 : 0x01))
            );

            fileLength = fileLength + writer.Write(this.ExtraData, 0, this.ExtraData.Length);

            return fileLength;
        }

        internal QuanenoRiffNY4QCodeInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
            : this(chipSeries)
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                this.QCodeInfoVer = reader.ReadInt32();

                // The stored count must equal the series' pin count, otherwise the chunk is
                // rejected.
                if (reader.ReadByte() != this.OutputInitial.Count)
                {
                    throw this.ErrorMessageException;
                }

                // ToDictionary reads one byte per existing key, in order, into a new dictionary
                // first, so OutputInitial is not changed while it is being enumerated.
                foreach (var outputInitial in this.OutputInitial.ToDictionary(outputInitial => outputInitial.Key, outputInitial => (reader.ReadByte() == 0x00 ? OutputInitialType.High : OutputInitialType.Low)))
                {
                    this.OutputInitial[outputInitial.Key] = outputInitial.Value;
                }

                // Bytes after the last pin byte up to the chunk end are kept as ExtraData.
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
                if (this.OutputInitial == null)
                {
                    throw this.ErrorMessageException;
                }
            }
        }

    }
}
