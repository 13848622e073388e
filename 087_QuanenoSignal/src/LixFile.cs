/*
 * Defines the LIX signal file and its information block. The information block holds format
 * version, count and length. It can be read from a RIFF info chunk or written to one in a matching
 * field order. Reading accepts only files whose major version equals the built-in version's major.
 * A newer major raises FILE_FORMAT_NEW and an older one raises FILE_FORMAT_OLD. Both LixFile
 * constructors start with a default info block, which LixFileReader later replaces.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Signal
{
    public class LixFile : absSignalFile
    {
        #region Variable
        public override FileType FileType { get { return FileType.LIX; } }
        public LixFileInfo Info { get; internal set; }
        #endregion

        #region Initial Function
        public LixFile()
        {
            Initialization();
        }
        internal LixFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            Initialization();
        }
        private void Initialization()
        {
            Info = new LixFileInfo();
        }
        #endregion
    }
    public class LixFileInfo : IRiffFormatSerializable
    {
        #region Variable
        public int LixFileFormatMajorVer { get; internal set; }
        public int LixFileFormatMinorVer { get; internal set; }
        public int Count { get; set; }
        public int Length { get; set; }
        /// <summary>
        /// Reused as the single exception instance for every malformed read of this info block.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException($"not a lix file format.");
        /// <summary>
        /// With major 0, only files whose stored major version is also 0 are accepted. For example,
        /// a stored major of 1 fails as too new.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);
        #endregion

        #region Initial Function
        public LixFileInfo()
        {
            Initialization();
        }
        /// <summary>
        /// Reads four 32-bit integers in the order minor, major, count, length. This is the same
        /// order the serializer below writes.
        /// </summary>
        internal LixFileInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                // The reader's position is saved and then restored after parsing, so the caller's
                // place in the stream is unchanged on success.
                var position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                LixFileFormatMinorVer = reader.ReadInt32();
                LixFileFormatMajorVer = reader.ReadInt32();
                if (LixFileFormatMajorVer > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_NEW);
                }
                if (LixFileFormatMajorVer < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FILE_FORMAT_OLD);
                }
                Count = reader.ReadInt32();
                Length = reader.ReadInt32();
                // Marks the chunk as consumed once all four fields have been read.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // Version faults are re-raised with the same code. Any other error, such as
                // reading past the end of the stream, becomes the FormatException.
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { LixFileFormatMinorVer, LixFileFormatMinorVer }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }
        private void Initialization()
        {
            LixFileFormatMajorVer = Version.Major;
            LixFileFormatMinorVer = Version.Minor;
        }
        #endregion

        #region Functions
        public long Serialize(RiffFileWriter writer) { return lixFileInfoSerializer.Serialize(writer, this); }
        private static class lixFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, LixFileInfo fileData)
            {
                // Accumulates the values returned by each of the four writes and returns their
                // sum.
                var key = 0;
                key += writer.WriteValue32(fileData.LixFileFormatMinorVer);
                key += writer.WriteValue32(fileData.LixFileFormatMajorVer);
                key += writer.WriteValue32(fileData.Count);
                key += writer.WriteValue32(fileData.Length);
                return key;
            }
        }
        #endregion
    }
}
