/*
 * Holds per-pin output level, direction and sink-current settings for an NY9TA chip, and turns
 * them into a chunk's bytes and back. The public constructor makes one default entry per pin. The
 * reading constructor reuses it, then overwrites those entries from the stream in the same
 * dictionary order that Serialize writes them. The layout is a 32-bit version, a one-byte pin
 * count, a level byte per pin, a direction byte per pin, sink bytes in version 1 only, then the
 * leftover bytes.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using static Quaneno.Core.MaskRomManager;

#endregion

namespace Quaneno.Bin.Core;

public class QuanenoRiffNY9TQCodeInformation : ExternalRiffFormatSerializable
{
    /// <summary>
    /// One instance per object, thrown for every read failure, including end of stream inside the
    /// read, so callers always see the same message.
    /// </summary>
    private readonly FormatException ErrorMessageException = new("not a ny9t qCode format.");

    public QuanenoRiffNY9TQCodeInformation(MaskRomId id)
    {
        if (GetBody(id).Family != ChipFamily.NY9TA)
            throw new ArgumentOutOfRangeException(nameof(id),
                $"support chip family {ChipFamily.NY9TA}.");

        OutputInitial.Clear();
        Direction.Clear();
        OutputSinkType.Clear();
        // Defaults are Low, Input and Constant for each pin; a pin type listed twice would make
        // Dictionary.Add throw.
        foreach (var pinType in ChipSeriesFactory.PinTypes(id))
        {
            OutputInitial.Add(pinType, OutputInitialType.Low);
            Direction.Add(pinType, PinIoModeType.Input);
            OutputSinkType.Add(pinType, SinkCurrentType.Constant);
        }
    }

    /// <summary>
    /// Defaults to 2, so new objects are written without sink bytes; the reading constructor
    /// replaces it with the stored value.
    /// </summary>
    public int QCodeInformationVersion { get; internal set; } = 2;

    public Dictionary<PinType, OutputInitialType> OutputInitial { get; } = new();

    public Dictionary<PinType, PinIoModeType> Direction { get; } = new();

    internal Dictionary<PinType, SinkCurrentType> OutputSinkType { get; } = new();

    /// <summary>
    /// Holds the bytes after the known fields, up to the chunk's end, and Serialize writes them
    /// back unchanged at the end.
    /// </summary>
    internal byte[] ExtraData { get; set; } = new byte[0];

    internal override ChunkId ChunkId => ChunkId.QCodeInfo_Encrypt;

    public override long Serialize(RiffFileWriter writer)
    {
        long write = 0;

        // Version comes first. Only version 1 carries the sink bytes, written after the direction
        // bytes.
        write += writer.WriteValue32(QCodeInformationVersion);

#pragma warning disable CS0618 // 类型或成员已过时
        // The count is a single byte, so the pin count must stay within 0–255 for the reader's
        // count check to pass.
        write += writer.WriteValue8((byte)OutputInitial.Count);
#pragma warning restore CS0618 // 类型或成员已过时
        // High is stored as 0 and Low as 1; the reader maps 0 back to High and any other byte to
        // Low.
        write = OutputInitial.Aggregate(write,
            (current, outputInitialType) =>
#pragma warning disable CS0618 // 类型或成员已过时
                current + writer.WriteValue8((byte)(outputInitialType.Value == OutputInitialType.High
                    ? 0
                    : 1)));

        write = Direction.Aggregate(write,
            (current, pinIoModeType) =>
                current + writer.WriteValue8((byte)(pinIoModeType.Value == PinIoModeType.Input
                    ? 0
                    : 1)));

        // Sink byte for version 1 only: Constant is 0, Normal is 1. One byte per pin.
        if (QCodeInformationVersion == 1)
            write = OutputSinkType.Aggregate(write,
                (current, sinkType) =>
                    current + writer.WriteValue8((byte)(sinkType.Value == SinkCurrentType.Constant
                        ? 0
                        : 1)));
#pragma warning restore CS0618 // 类型或成员已过时
        write += writer.Write(ExtraData, 0, ExtraData.Length);

        return write;
    }

    internal QuanenoRiffNY9TQCodeInformation(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : this(
        maskRomId)
    {
        try
        {
            var position = reader.BaseStream.Position;
            // The saved position is put back after a successful read, so the caller keeps its
            // place in the stream.
            reader.BaseStream.Position = infoChunk.StreamPosition;
            QCodeInformationVersion = reader.ReadInt32();

            var count = (byte)reader.ReadByte();
            // The stored count must equal the pin count that the chained constructor built for
            // this chip in all three dictionaries.
            if (count != OutputInitial.Count || count != Direction.Count || count != OutputSinkType.Count)
                throw ErrorMessageException;

            // One byte is read per existing key, in enumeration order, into a new dictionary that
            // is then copied back, so each pin gets the byte written for it.
            foreach (var pair in OutputInitial.ToDictionary(outputInitial => outputInitial.Key,
                         outputInitial => reader.ReadByte() == 0
                             ? OutputInitialType.High
                             : OutputInitialType.Low))
                OutputInitial[pair.Key] = pair.Value;

            foreach (var pair in Direction.ToDictionary(direction => direction.Key,
                         direction => reader.ReadByte() == 0
                             ? PinIoModeType.Input
                             : PinIoModeType.Output))
                Direction[pair.Key] = pair.Value;
            if (QCodeInformationVersion == 1)
                foreach (var pair in OutputSinkType.ToDictionary(outputSinkType => outputSinkType.Key,
                             outputSinkType => reader.ReadByte() == 0
                                 ? SinkCurrentType.Constant
                                 : SinkCurrentType.Normal))
                    OutputSinkType[pair.Key] = pair.Value;

            // Example: a 20-byte chunk with 6 pins in version 2 uses 4+1+6+6 = 17 bytes, which
            // leaves 3 bytes for ExtraData; in version 1 the 23 bytes already pass the end, so
            // nothing is read.
            if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length -
                                                   reader.BaseStream.Position));

            infoChunk.EndChunk = true;
            reader.BaseStream.Position = position;
        }
        catch
        {
            throw ErrorMessageException;
        }
        finally
        {
             
#pragma warning disable CS0618 // 类型或成员已过时
            if (OutputInitial == null || Direction == null)
                throw ErrorMessageException;
#pragma warning restore CS0618 // 类型或成员已过时

        }
    }
}
