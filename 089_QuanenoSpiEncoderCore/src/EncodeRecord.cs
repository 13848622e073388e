/*
 * Stores one encoded result: the output bytes, a record string, the uncompressed size, and the
 * lowest tool versions needed to read it. Serialize writes these fields in a fixed order to a RIFF
 * writer. Deserialize reads them back in that order from a binary reader, rejecting a different
 * major format version or an unknown tool name. The reading constructor seeks to the chunk's data,
 * reads it, then restores the reader's position.
 */
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.SpiEncoder.Core;

internal class EncodeRecord : IRiffFormatSerializable
{
    internal byte[] Data
    {
        get; set;
    } = null!;

    internal string? Record { get; set; }

    internal long UncompressedSizeInByte { get; set; }

    internal Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

    internal Dictionary<ToolId, ProductVersion> MinVersion { get; set; } = [];

    internal bool ReadSuccess { get; private set; } = true;

    internal EncodeRecord()
    {
    }

    internal EncodeRecord(BinaryReader reader, RiffChunk chunk)
    {
        try
        {
            // The caller's position is saved so its walk over the file resumes where it was once
            // this chunk is read.
            long tmpPos = reader.BaseStream.Position;
            reader.BaseStream.Position = chunk.StreamPosition;
            ReadSuccess = Deserialize(reader);
            // The chunk is marked finished even when Deserialize returned false.
            chunk.EndChunk = true;
            reader.BaseStream.Position = tmpPos;
        }
        catch
        {
            // Any exception during the read is recorded as a failed read instead of propagating.
            ReadSuccess = false;
        }
    }




    internal virtual bool Deserialize(BinaryReader reader)
    {
        Int32 majorVersion = reader.ReadInt32();
        Int32 minorVersion = reader.ReadInt32();

        // Only an equal major version is accepted. The minor version is read but not checked.
        if (majorVersion > FileFormatVersion.Major)
        {
            return false;
        }

        if (majorVersion < FileFormatVersion.Major)
        {
            return false;
        }

        // The record text and the data array are each preceded by an Int32 byte count, and the
        // text is UTF-8.
        this.Record = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
        this.UncompressedSizeInByte = reader.ReadInt64();
        this.Data = reader.ReadBytes(reader.ReadInt32());

        int minVersionCount = reader.ReadInt32();

        for (int i = 0; i < minVersionCount; ++i)
        {
            string name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
            string major = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
            string minor = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
            bool isSuccess = false;

            // The stored name must equal the description of some ToolId. The version's third and
            // fourth parts are fixed to "0" and "00".
            foreach (ToolId tool in Enum.GetValues(typeof(ToolId)).OfType<ToolId>())
            {
                if (EnumEx.GetDescription(tool) == name)
                {
                    this.MinVersion.Add(tool, new ProductVersion(major, minor, "0", "00"));
                    isSuccess = true;
                    break;
                }
            }

            // One unknown tool name fails the whole read, and the fields read so far stay in
            // place.
            if (!isSuccess)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the sum of the byte counts reported by each write.
    /// </summary>
    public virtual long Serialize(RiffFileWriter writer)
    {
        #region <local fields>
        Int64 byteCount = 0;
        #endregion


        byteCount += writer.WriteValue32(FileFormatVersion.Major);
        byteCount += writer.WriteValue32(FileFormatVersion.Minor);
        byteCount += writer.WriteString(this.Record!);
        byteCount += writer.WriteValue64(UncompressedSizeInByte);
        byteCount += writer.WriteValue32(this.Data.Length);
        byteCount += writer.Write(this.Data, 0, this.Data.Length);
        byteCount += writer.WriteValue32(this.MinVersion.Count);

        foreach (KeyValuePair<ToolId, ProductVersion> kbp in MinVersion)
        {
            byteCount += writer.WriteString(EnumEx.GetDescription(kbp.Key));
            byteCount += writer.WriteString(kbp.Value.Major);
            byteCount += writer.WriteString(kbp.Value.Minor);
        }

        return byteCount;
    }

    internal void LoadRecord(EncodeRecord record)
    {
        // Data and MinVersion are assigned by reference, so both records then share the same array
        // and dictionary.
        Data = record.Data;
        this.Record = record.Record;
        this.UncompressedSizeInByte = record.UncompressedSizeInByte;
        MinVersion = record.MinVersion;
    }
}
