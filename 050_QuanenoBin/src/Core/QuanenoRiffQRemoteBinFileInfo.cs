/*
 * Reads and writes the Q-Remote settings held in a RIFF info chunk. The reading constructor looks
 * up a qrei sub-chunk for the base settings and any number of mcus and mkds sub-chunks for code
 * tables keyed by communication type. Each sub-chunk is parsed by a nested class that seeks to its
 * chunk, reads it and restores the stream position. Serialize writes the same sub-chunks back, one
 * mcus or mkds chunk per dictionary entry. The nested static converters map each enum to its
 * stored byte and fall back to a fixed default for anything outside their table, and any parse
 * error surfaces as a FormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;



namespace Quaneno.Bin.Core;

public class QuanenoRiffQRemoteBinFileInfo : ExternalRiffFormatSerializable
{
    /// <summary>
    /// One exception instance per object, thrown from both the catch block and the finally check,
    /// so every failure reaches the caller as this FormatException.
    /// </summary>
    private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno Q-Remote bin file format.");

    public QRemoteBinFileInfo QRemoteBinFileInfo { get; } = new QRemoteBinFileInfo();

    /// <summary>
    /// Replaces the instance created by the property initializer with the caller's object, which
    /// Serialize then reads directly.
    /// </summary>
    public QuanenoRiffQRemoteBinFileInfo(QRemoteBinFileInfo qRemoteBinFileInfo)
    {
        this.QRemoteBinFileInfo = qRemoteBinFileInfo;
    }
    
    /// <summary>
    /// Expects the reader's stream to hold the chunk at infoChunk.StreamPosition. The caller's
    /// stream position is saved first and put back once all sub-chunks have been read.
    /// </summary>
    internal QuanenoRiffQRemoteBinFileInfo(System.IO.BinaryReader reader, RiffChunk infoChunk)
    {
	    try
	    {
		    var pos = reader.BaseStream.Position;
		    reader.BaseStream.Position = infoChunk.StreamPosition;

		    // Q-Remote 基本情報 (形式: qrei)
		    if (infoChunk.Chunks.TryGetChunk("qrei", out RiffChunk qreiChunk))
		    {
			    // Values are copied field by field into this object's own QRemoteBinFileInfo, with
			    // IrFrequency and SectionProtocol entries added one at a time. If there is no qrei
			    // chunk, these fields keep their initial values and the finally block decides
			    // whether that is acceptable.
			    QuanenoRiffQRemoteBinFileBaseInfo baseInfo = new(reader, qreiChunk);
			    this.QRemoteBinFileInfo.QRemoteBinFileFormatVer = baseInfo.BinFileBaseInfo.QRemoteBinFileFormatVer;
			    this.QRemoteBinFileInfo.SelectedCode = baseInfo.BinFileBaseInfo.SelectedCode;
			    this.QRemoteBinFileInfo.KeyNumber = baseInfo.BinFileBaseInfo.KeyNumber;
			    this.QRemoteBinFileInfo.DebounceTime = baseInfo.BinFileBaseInfo.DebounceTime;
			    this.QRemoteBinFileInfo.ScanSetupTime = baseInfo.BinFileBaseInfo.ScanSetupTime;
			    foreach (KeyValuePair<byte, IrFrequencyType> pair in baseInfo.BinFileBaseInfo.IrFrequency)
				    this.QRemoteBinFileInfo.IrFrequency.Add(pair.Key, pair.Value);
			    foreach (KeyValuePair<byte, IRSelectedCode> pair in baseInfo.BinFileBaseInfo.SectionProtocol)
				    this.QRemoteBinFileInfo.SectionProtocol.Add(pair.Key, pair.Value);
			    this.QRemoteBinFileInfo.ExtraData = baseInfo.BinFileBaseInfo.ExtraData;
		    }

		    // マイコンカスタムコード (形式: mcus)
		    if (infoChunk.Chunks.TryGetChunks("mcus", out List<RiffChunk> mcuChunks))
		    {
			    // Each mcus chunk is added as one entry keyed by the communication type read from
			    // it, so several chunks build up the whole ModifyCustomCode table.
			    foreach (var mcuChunk in mcuChunks)
			    {
				    QuanenoRiffModifyCustomCodes mcuRiff = new(reader, mcuChunk);
				    (byte communicationType, Dictionary<byte, ushort> flag2Codes) = mcuRiff.ModifyCustomCodes;
				    this.QRemoteBinFileInfo.ModifyCustomCode.Add(communicationType, flag2Codes);
			    }
		    }

		    // キーコード (形式: mkds)
		    if (infoChunk.Chunks.TryGetChunks("mkds", out List<RiffChunk> mkdChunks))
		    {
			    // Same as for mcus, but the tables map a byte to a byte and go into
			    // ModifyKeyDataCode.
			    foreach (var mkdChunk in mkdChunks)
			    {
				    QuanenoRiffModifyKeyDataCodes mkdRiff = new(reader, mkdChunk);
				    (byte communicationType, Dictionary<byte, byte> flag2Codes) = mkdRiff.ModifyKeyDataCodes;
				    this.QRemoteBinFileInfo.ModifyKeyDataCode.Add(communicationType, flag2Codes);
			    }
		    }

		    infoChunk.EndChunk = true;
		    reader.BaseStream.Position = pos;
	    }
	    catch
	    {
		    // The original exception, including a FormatException from a nested parser, is dropped
		    // and replaced with this object's own message.
		    throw this.ErrorMessageException;
	    }
	    finally
	    {
		    // Runs whether parsing succeeded or not. A boxed non-nullable value can never equal
		    // null, so only members that can hold null are really tested. A missing one throws
		    // even when the try block finished without error.
		    object[] requiredValues = new object[]
		    {
			    this.QRemoteBinFileInfo.QRemoteBinFileFormatVer,
			    this.QRemoteBinFileInfo.SelectedCode,
			    this.QRemoteBinFileInfo.KeyNumber,
			    this.QRemoteBinFileInfo.DebounceTime,
			    this.QRemoteBinFileInfo.ScanSetupTime,
			    this.QRemoteBinFileInfo.IrFrequency,
			    this.QRemoteBinFileInfo.SectionProtocol,
			    this.QRemoteBinFileInfo.ModifyCustomCode,
			    this.QRemoteBinFileInfo.ModifyKeyDataCode
		    };
		    if (requiredValues.Any((object obj) => obj == null)) throw this.ErrorMessageException;
	    }
    }
    
    internal override ChunkId ChunkId => ChunkId.QRemoteInfo_Encrypt;
    
    /// <summary>
    /// Writes the qrei chunk first, then the mcus and mkds chunks; the returned total is the sum of
    /// the WriteChunkBy results.
    /// </summary>
    public override long Serialize(RiffFileWriter writer)
    {
	    var len = 0L;

	    // Q-Remote 基本情報 (形式: qrei)
	    len += writer.WriteChunkBy("qrei", new QuanenoRiffQRemoteBinFileBaseInfo(this.QRemoteBinFileInfo));
	    // マイコンカスタムコード (形式: mcus)
	    len = this.QRemoteBinFileInfo.ModifyCustomCode.Aggregate(len, (current, pair) => current + writer.WriteChunkBy("mcus", new QuanenoRiffModifyCustomCodes(Tuple.Create(pair.Key, pair.Value))));
	    // キーコード (形式: mkds)
	    return this.QRemoteBinFileInfo.ModifyKeyDataCode.Aggregate(len, (current, pair) => current + writer.WriteChunkBy("mkds", new QuanenoRiffModifyKeyDataCodes(Tuple.Create(pair.Key, pair.Value))));
    }
    
    
    /// <summary>
    /// Reads and writes the base settings inside the qrei sub-chunk. The fields are single bytes
    /// and 32-bit counts, and whatever remains of the chunk after them is kept as ExtraData.
    /// </summary>
    private class QuanenoRiffQRemoteBinFileBaseInfo : IRiffFormatSerializable
    {
	    
	    private readonly FormatException ErrorMessageException = new FormatException("not a Q-Remote base bin file format.");


	    internal QRemoteBinFileInfo BinFileBaseInfo { get; } = new QRemoteBinFileInfo();
	    
	    internal QuanenoRiffQRemoteBinFileBaseInfo(QRemoteBinFileInfo qRemoteBinFileInfo)
	    {
		    this.BinFileBaseInfo = qRemoteBinFileInfo;
	    }
	    
	    internal QuanenoRiffQRemoteBinFileBaseInfo(System.IO.BinaryReader reader, RiffChunk infoChunk)
	    {
		    try
		    {
			    var pos = reader.BaseStream.Position;
			    reader.BaseStream.Position = infoChunk.StreamPosition;

			    this.BinFileBaseInfo.QRemoteBinFileFormatVer = reader.ReadInt32();
			    this.BinFileBaseInfo.SelectedCode = IRSelectedCodeConverter.Convert(reader.ReadByte());
			    // The version read first decides the layout. With version 0 only the version and
			    // the selected code are read, the other fields keep their initial values, and any
			    // remaining bytes fall into ExtraData.
			    if (this.BinFileBaseInfo.QRemoteBinFileFormatVer >= 1)
			    {
				    this.BinFileBaseInfo.KeyNumber = KeyNumberConverter.Convert(reader.ReadByte());
				    this.BinFileBaseInfo.DebounceTime = TimeConverter.Convert(reader.ReadByte());
				    this.BinFileBaseInfo.ScanSetupTime = TimeConverter.Convert(reader.ReadByte());
				    // Each table is a 32-bit count followed by that many pairs of a key byte and a
				    // code byte, decoded through the converters below.
				    var irFrequencyCount = reader.ReadInt32();
				    for (var index = 0; index < irFrequencyCount; index++)
					    this.BinFileBaseInfo.IrFrequency.Add(reader.ReadByte(), IrFrequencyConverter.Convert(reader.ReadByte()));
				    var sectionProtocolCount = reader.ReadInt32();
				    for (var index = 0; index < sectionProtocolCount; index++)
					    this.BinFileBaseInfo.SectionProtocol.Add(reader.ReadByte(), IRSelectedCodeConverter.Convert(reader.ReadByte()));
			    }

			    // 残りのデータを読み込む
			    if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
				    this.BinFileBaseInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));

			    // By this point ExtraData holds any bytes left between the parsed fields and the
			    // chunk end. For a chunk at position 100 with Length 40 and fields ending at 130,
			    // that is 10 bytes.
			    infoChunk.EndChunk = true;
			    reader.BaseStream.Position = pos;
		    }
		    catch
		    {
			    throw this.ErrorMessageException;
		    }
		    finally
		    {
			    object[] requiredValues = {
				    this.BinFileBaseInfo.QRemoteBinFileFormatVer,
				    this.BinFileBaseInfo.SelectedCode,
				    this.BinFileBaseInfo.KeyNumber,
				    this.BinFileBaseInfo.DebounceTime,
				    this.BinFileBaseInfo.ScanSetupTime,
				    this.BinFileBaseInfo.IrFrequency,
				    this.BinFileBaseInfo.SectionProtocol
			    };
			    if (requiredValues.Any(obj => false)) throw this.ErrorMessageException;
		    }
	    }
	    
	    public long Serialize(RiffFileWriter writer)
	    {
		    long len = 0L;
		    // Math.Max raises a stored version 0 to 1 (version 3 stays 3), because every field
		    // below is always written and a reader only expects them at version 1 or above.
		    len += writer.WriteValue32(Math.Max(this.BinFileBaseInfo.QRemoteBinFileFormatVer, 1));
		    len += writer.WriteValue8(IRSelectedCodeConverter.Convert(this.BinFileBaseInfo.SelectedCode));
		    len += writer.WriteValue8(KeyNumberConverter.Convert(this.BinFileBaseInfo.KeyNumber));
		    len += writer.WriteValue8(TimeConverter.Convert(this.BinFileBaseInfo.DebounceTime));
		    len += writer.WriteValue8(TimeConverter.Convert(this.BinFileBaseInfo.ScanSetupTime));
		    // Counts go before their pairs so the reader's loops know how many entries follow.
		    len += writer.WriteValue32(this.BinFileBaseInfo.IrFrequency.Count);
		    foreach (var pair in this.BinFileBaseInfo.IrFrequency)
		    {
			    len += writer.WriteValue8(pair.Key);
			    len += writer.WriteValue8(IrFrequencyConverter.Convert(pair.Value));
		    }
		    len += writer.WriteValue32(this.BinFileBaseInfo.SectionProtocol.Count);
		    foreach (var pair in this.BinFileBaseInfo.SectionProtocol)
		    {
			    len += writer.WriteValue8(pair.Key);
			    len += writer.WriteValue8(IRSelectedCodeConverter.Convert(pair.Value));
		    }
		    // ExtraData goes last with no length of its own; the reader recovers it from the chunk
		    // length.
		    len += writer.Write(this.BinFileBaseInfo.ExtraData, 0, this.BinFileBaseInfo.ExtraData.Length);
		    return len;
	    }
    }

    /// <summary>
    /// Holds one communication type and its byte-to-ushort code table from an mcus chunk, stored as
    /// a type byte, a 32-bit entry count, then pairs of a key byte and a 16-bit code.
    /// </summary>
    private class QuanenoRiffModifyCustomCodes : IRiffFormatSerializable
    {
	    
	    private readonly FormatException ErrorMessageException = new FormatException("not a modify custom codes format.");

	    internal Tuple<byte, Dictionary<byte, ushort>> ModifyCustomCodes { get; }
	    
	    internal QuanenoRiffModifyCustomCodes(Tuple<byte, Dictionary<byte, ushort>> modifyCustomCodes)
	    {
		    this.ModifyCustomCodes = modifyCustomCodes;
	    }

	    internal QuanenoRiffModifyCustomCodes(System.IO.BinaryReader reader, RiffChunk infoChunk)
	    {
		    try
		    {
			    var pos = reader.BaseStream.Position;
			    reader.BaseStream.Position = infoChunk.StreamPosition;

			    byte communicationType = reader.ReadByte();
			    // The value read into flag2FormatVer serves as the entry count, matching the Count
			    // that Serialize writes; zero or a negative value gives an empty table, and a
			    // repeated key makes Dictionary.Add throw, which becomes the FormatException.
			    int flag2FormatVer = reader.ReadInt32();
			    var flag2Codes = new Dictionary<byte, ushort>();
			    for (var index = 0; index < flag2FormatVer; index++)
				    flag2Codes.Add(reader.ReadByte(), reader.ReadUInt16());
			    this.ModifyCustomCodes = Tuple.Create(communicationType, flag2Codes);

			    infoChunk.EndChunk = true;
			    reader.BaseStream.Position = pos;
		    }
		    catch
		    {
			    throw this.ErrorMessageException;
		    }
	    }
	    
	    public long Serialize(RiffFileWriter writer)
	    {
		    var len = writer.WriteValue8(this.ModifyCustomCodes.Item1);
		    len += writer.WriteValue32(this.ModifyCustomCodes.Item2.Count);
		    foreach (var pair in this.ModifyCustomCodes.Item2)
		    {
			    len += writer.WriteValue8(pair.Key);
			    len += writer.WriteValue16(pair.Value);
		    }
		    return len;
	    }
    }

    /// <summary>
    /// Counterpart of the mcus class for mkds chunks, with the same layout except that each code is
    /// one byte, so an entry takes two bytes instead of three.
    /// </summary>
    private class QuanenoRiffModifyKeyDataCodes : IRiffFormatSerializable
    {
	    
	    private readonly FormatException ErrorMessageException = new FormatException("not a modify custom codes format.");

	    internal Tuple<byte, Dictionary<byte, byte>> ModifyKeyDataCodes { get; }
	    
	    internal QuanenoRiffModifyKeyDataCodes(Tuple<byte, Dictionary<byte, byte>> modifyKeyDataCodes)
	    {
		    this.ModifyKeyDataCodes = modifyKeyDataCodes;
	    }

	    internal QuanenoRiffModifyKeyDataCodes(System.IO.BinaryReader reader, RiffChunk infoChunk)
	    {
		    try
		    {
			    var pos = reader.BaseStream.Position;
			    reader.BaseStream.Position = infoChunk.StreamPosition;

			    byte communicationType = reader.ReadByte();
			    // As in the mcus reader, this value is the entry count.
			    int flag2FormatVer = reader.ReadInt32();
			    var flag2Codes = new Dictionary<byte, byte>();
			    for (var index = 0; index < flag2FormatVer; index++)
				    flag2Codes.Add(reader.ReadByte(), reader.ReadByte());
			    this.ModifyKeyDataCodes = Tuple.Create(communicationType, flag2Codes);

			    infoChunk.EndChunk = true;
			    reader.BaseStream.Position = pos;
		    }
		    catch
		    {
			    throw this.ErrorMessageException;
		    }
	    }
	    
	    public long Serialize(RiffFileWriter writer)
	    {
		    var len = writer.WriteValue8(this.ModifyKeyDataCodes.Item1);
		    len += writer.WriteValue32(this.ModifyKeyDataCodes.Item2.Count);
		    foreach (var pair in this.ModifyKeyDataCodes.Item2)
		    {
			    len += writer.WriteValue8(pair.Key);
			    len += writer.WriteValue8(pair.Value);
		    }
		    return len;
	    }
    }
    
    /// <summary>
    /// Each converter maps an enum to its stored byte and back through one table. Convert(enum)
    /// writes the default's byte for a value missing from the table. Convert(byte) scans the pairs
    /// and returns the default when nothing matches, so an unknown byte changes on a round trip:
    /// 0x12 here decodes as NEC6122_0 and is written back as 0x00.
    /// </summary>
    private static class IRSelectedCodeConverter
    {

	    private static IRSelectedCode DEFAULT_VALUE => IRSelectedCode.NEC6122_0;
        
        private static readonly Dictionary<IRSelectedCode, byte> COLLECTION = new Dictionary<IRSelectedCode, byte>
        {
            { IRSelectedCode.NEC6122_0, 0x00 },
            { IRSelectedCode.NEC6122_1, 0x01 },
            { IRSelectedCode.NEC6122_2, 0x02 },
            { IRSelectedCode.NEC6122_3, 0x03 },
            { IRSelectedCode.NEC6122_4, 0x04 },
            { IRSelectedCode.NEC6122_5, 0x05 },
            { IRSelectedCode.NEC6122_6, 0x06 },
            { IRSelectedCode.NEC6122_7, 0x07 },
            { IRSelectedCode.NEC6122_8, 0x08 },
            { IRSelectedCode.NEC6122_9, 0x09 },
            { IRSelectedCode.LX0773, 0x0A },
            { IRSelectedCode.LC7461, 0x0B },
            { IRSelectedCode.TC9028, 0x0C },
            { IRSelectedCode.M50560P, 0x0D },
            { IRSelectedCode.SAA3010, 0x0E },
            { IRSelectedCode.SAA8521, 0x0F },
            { IRSelectedCode.RC5, 0x10 },
            { IRSelectedCode.RC6, 0x11 },
        };
        
        internal static byte Convert(IRSelectedCode value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

        internal static IRSelectedCode Convert(byte value)
        {
	        if (COLLECTION.ContainsValue(value))
		        foreach (var pair in COLLECTION)
			        if (pair.Value == value) return pair.Key;

	        return DEFAULT_VALUE;
        }
    }

    private static class TimeConverter
    {
	    /// <summary>
	    /// Unknown bytes decode as SM36, so 0x15 reads back as SM36 and is later written as 0x09.
	    /// </summary>
	    private static TimeType DEFAULT_VALUE => TimeType.SM36;
        
        private static readonly Dictionary<TimeType, byte> COLLECTION = new Dictionary<TimeType, byte>
        {
	        { TimeType.SU0, 0x00 },
	        { TimeType.SM4, 0x01 },
	        { TimeType.SM8, 0x02 },
	        { TimeType.SM12, 0x03 },
	        { TimeType.SM16, 0x04 },
	        { TimeType.SM20, 0x05 },
	        { TimeType.SM24, 0x06 },
	        { TimeType.SM28, 0x07 },
	        { TimeType.SM32, 0x08 },
	        { TimeType.SM36, 0x09 },
	        { TimeType.SM40, 0x0A },
	        { TimeType.SM44, 0x0B },
	        { TimeType.SM48, 0x0C },
	        { TimeType.SM52, 0x0D },
	        { TimeType.SM56, 0x0E },
	        { TimeType.SM60, 0x0F },
	        { TimeType.SM64, 0x10 },
	        { TimeType.SU256, 0x11 },
	        { TimeType.SU512, 0x12 },
	        { TimeType.SU768, 0x13 },
	        { TimeType.SU1024, 0x14 },
        };
        
        internal static byte Convert(TimeType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

        internal static TimeType Convert(byte value)
        {
	        if (COLLECTION.ContainsValue(value))
		        foreach (var pair in COLLECTION)
			        if (pair.Value == value) return pair.Key;

	        return DEFAULT_VALUE;
        }
    }
    
    private static class KeyNumberConverter
    {

	    /// <summary>
	    /// Only three key counts exist, so any byte from 0x03 up decodes as Key66 and is written
	    /// back as 0x00.
	    /// </summary>
	    private static KeyNumber DEFAULT_VALUE => KeyNumber.Key66;
        
        private static readonly Dictionary<KeyNumber, byte> COLLECTION = new Dictionary<KeyNumber, byte>
        {
            { KeyNumber.Key66, 0x00 },
            { KeyNumber.Key78, 0x01 },
            { KeyNumber.Key91, 0x02 },
        };
        
        internal static byte Convert(KeyNumber value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

        internal static KeyNumber Convert(byte value)
        {
	        if (COLLECTION.ContainsValue(value))
		        foreach (var pair in COLLECTION)
			        if (pair.Value == value) return pair.Key;

	        return DEFAULT_VALUE;
        }
    }

    private static class IrFrequencyConverter
    {

	    /// <summary>
	    /// Table codes run from 0x00 to 0x1E; a byte outside that range, such as 0x1F, decodes as
	    /// K3800 and is written back as 0x08.
	    /// </summary>
	    private static IrFrequencyType DEFAULT_VALUE => IrFrequencyType.K3800;
        
        private static readonly Dictionary<IrFrequencyType, byte> COLLECTION = new Dictionary<IrFrequencyType, byte>
        {
	        { IrFrequencyType.K3000, 0x00 },
	        { IrFrequencyType.K3100, 0x01 },
	        { IrFrequencyType.K3200, 0x02 },
	        { IrFrequencyType.K3300, 0x03 },
	        { IrFrequencyType.K3400, 0x04 },
	        { IrFrequencyType.K3500, 0x05 },
	        { IrFrequencyType.K3600, 0x06 },
	        { IrFrequencyType.K3700, 0x07 },
	        { IrFrequencyType.K3800, 0x08 },
	        { IrFrequencyType.K3900, 0x09 },
	        { IrFrequencyType.K4000, 0x0A },
	        { IrFrequencyType.K4100, 0x0B },
	        { IrFrequencyType.K4200, 0x0C },
	        { IrFrequencyType.K4300, 0x0D },
	        { IrFrequencyType.K4400, 0x0E },
	        { IrFrequencyType.K4500, 0x0F },
	        { IrFrequencyType.K4600, 0x10 },
	        { IrFrequencyType.K4700, 0x11 },
	        { IrFrequencyType.K4800, 0x12 },
	        { IrFrequencyType.K4900, 0x13 },
	        { IrFrequencyType.K5000, 0x14 },
	        { IrFrequencyType.K5100, 0x15 },
	        { IrFrequencyType.K5200, 0x16 },
	        { IrFrequencyType.K5300, 0x17 },
	        { IrFrequencyType.K5400, 0x18 },
	        { IrFrequencyType.K5500, 0x19 },
	        { IrFrequencyType.K5600, 0x1A },
	        { IrFrequencyType.K5700, 0x1B },
	        { IrFrequencyType.K5800, 0x1C },
	        { IrFrequencyType.K5900, 0x1D },
	        { IrFrequencyType.K6000, 0x1E },
        };
        
        internal static byte Convert(IrFrequencyType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

        internal static IrFrequencyType Convert(byte value)
        {
	        if (COLLECTION.ContainsValue(value))
		        foreach (var pair in COLLECTION)
			        if (pair.Value == value) return pair.Key;

	        return DEFAULT_VALUE;
        }
    }
}
