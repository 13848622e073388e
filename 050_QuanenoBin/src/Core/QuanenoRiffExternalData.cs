/*
 * Two thin wrappers over QuanenoRiffBytes that let raw EEPROM and OTP byte images travel as
 * external data chunks. Each one passes its bytes, or its reader and chunk, straight to the base
 * class. It reports its chunk ID from the matching ChunkId description. It also exposes the base
 * class bytes through an explicit IExternalDataRiffSerializable implementation.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    public class QuanenoRiffExternalEEPROMRawData : QuanenoRiffBytes, IExternalDataRiffSerializable
    {
        public QuanenoRiffExternalEEPROMRawData(byte[] bytes)
            : base(bytes)
        {
        }
        internal QuanenoRiffExternalEEPROMRawData(BinaryReader reader, RiffChunk chunk)
            : base(reader, chunk)
        {
        }

        public string GetChunkId()
        {
            // The ID string is the enum member's description, so it is the same value used
            // wherever that ChunkId is written.
            return ChunkId.EEPROMData_Encrypt.GetDescription();
        }

        byte[] IExternalDataRiffSerializable.Bytes
        {
            get { return base.Bytes; }
        }
    }

    public class QuanenoRiffExternalOtpRawData : QuanenoRiffBytes, IExternalDataRiffSerializable
    {
        public QuanenoRiffExternalOtpRawData(byte[] bytes)
            : base(bytes)
        {
        }

        internal QuanenoRiffExternalOtpRawData(BinaryReader reader, RiffChunk chunk)
            : base(reader, chunk)
        {
        }

        public string GetChunkId()
        {
            return ChunkId.OtpData_Encrypt.GetDescription();
        }

        /// <summary>
        /// Explicit implementation, so the interface's Bytes is reached only through an
        /// IExternalDataRiffSerializable reference and returns the base class bytes.
        /// </summary>
        byte[] IExternalDataRiffSerializable.Bytes
        {
            get { return base.Bytes; }
        }
    }
}
