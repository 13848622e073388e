/*
 * Wraps an AppBinFileInfo so it can be written as RIFF chunk content. Serialize emits the fields
 * in a fixed order and returns the summed results of the writer calls. The nested converter maps
 * the Mode enum to the 16-bit code stored in the file and back.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;



namespace Quaneno.Bin.Core;

internal class QuanenoRiffAppBinFileInfo : IRiffFormatSerializable
{
    
    public AppBinFileInfo AppBinFileInfo { get; internal set; }

    internal QuanenoRiffAppBinFileInfo(AppBinFileInfo appBinFileInfo)
    {
        this.AppBinFileInfo = appBinFileInfo;
    }
    
    /// <summary>
    /// The field order is the stored layout: two 32-bit version parts, the 16-bit mode code, the
    /// 16-bit checksum, the chip string, a 32-bit body count, the bodies, then ExtraData. ExtraData
    /// has no length prefix, so it has to stay last.
    /// </summary>
    public long Serialize(RiffFileWriter writer)
    {
        long len = 0L;
        len += writer.WriteValue32(this.AppBinFileInfo.Version.Major);
        len += writer.WriteValue32(this.AppBinFileInfo.Version.Minor);
        len += writer.WriteValue16(AppBinFileTypeConverter.Convert(this.AppBinFileInfo.Mode));
        len += writer.WriteValue16(this.AppBinFileInfo.ProgramChecksum);
        len += BinFiles.WriteString(writer, this.AppBinFileInfo.Chip);
        len += writer.WriteValue32(this.AppBinFileInfo.BodyList.Count);
        foreach (Tuple<Otp, int> value in this.AppBinFileInfo.BodyList)
        {
            len += writer.WriteValue16(value.Item1.ChipId0);
            len += writer.WriteValue16(value.Item1.ChipId1);
            len += writer.WriteValue32(value.Item2);
        }
        len += writer.Write(this.AppBinFileInfo.ExtraData, 0, this.AppBinFileInfo.ExtraData.Length);
        return len;
    }
    
    internal static class AppBinFileTypeConverter
    {
        
        private static AppBinFileType DEFAULT_VALUE => AppBinFileType.EmbeddedFlash;
        
        private static readonly Dictionary<AppBinFileType, ushort> COLLECTION = new Dictionary<AppBinFileType, ushort>
        {
            { AppBinFileType.EmbeddedFlash, 0x0000 },
            { AppBinFileType.EmbeddedFlashUpdateableResources, 0x0001 }
        };
        
        
        /// <summary>
        /// An enum value missing from COLLECTION is written as the default's code, 0x0000.
        /// </summary>
        internal static ushort Convert(AppBinFileType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

        /// <summary>
        /// The reverse lookup scans the pairs, so any code other than 0x0000 or 0x0001 decodes as
        /// EmbeddedFlash.
        /// </summary>
        internal static AppBinFileType Convert(ushort value)
        {
            if (COLLECTION.ContainsValue(value))
                foreach (KeyValuePair<AppBinFileType, ushort> pair in COLLECTION)
                    if (pair.Value == value) return pair.Key;

            return DEFAULT_VALUE;
        }
    }
}
