/*
 * Stores a map from resource name to a 64-bit value and moves it in and out of a RIFF chunk tagged
 * by GetChunkId. The chunk holds an Int32 version, an Int32 entry count, then one string and Int64
 * pair per entry, with the string format left to BinFiles. The reading constructor seeks to the
 * chunk and restores the caller's stream position afterwards. Any failure becomes one
 * FormatException.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Quaneno資源資訊的Riff區塊結構
    /// </summary>
    public class QuanenoRiffResourcesInformation : IExternalRiffSerializable
    {
        #region Property


        public int RiffChunkVersion { get; internal set; }

        public Dictionary<string, long> ResourcesInformation { get; internal set; }

        #endregion


        #region ConstructorVariable

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno resources information bin file format.");

        #endregion

        #region ConstructorFunction

        /// <summary>
        /// RiffChunkVersion stays 0 here, and Serialize writes that 0.
        /// </summary>
        public QuanenoRiffResourcesInformation(Dictionary<string, long> resourcesInformation)
        {
            ResourcesInformation = resourcesInformation;
        }

        internal QuanenoRiffResourcesInformation(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long streamPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                ResourcesInformation = new Dictionary<string, long>();
                RiffChunkVersion = reader.ReadInt32();
                int len = reader.ReadInt32();
                // A zero or negative count leaves the dictionary empty; a repeated name makes Add
                // throw, which the catch turns into the format error.
                for (int i = 0; i < len; i++)
                {
                    ResourcesInformation.Add(BinFiles.ReadString(reader), reader.ReadInt64());
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = streamPosition;
            }
            catch { throw ErrorMessageException; }
            finally { if (new object[] { ResourcesInformation }.Any(obj => obj == null)) { throw ErrorMessageException; } }
        }
        #endregion

        #region Method

        public long Serialize(Quaneno.Core.RiffFileWriter writer)
        {
            long streamLength = writer.WriteValue32(RiffChunkVersion);
            streamLength += writer.WriteValue32(ResourcesInformation.Count);
            foreach (var item in ResourcesInformation)
            {
                streamLength += BinFiles.WriteString(writer, item.Key);
                streamLength += writer.WriteValue64(item.Value);
            }
            return streamLength;
        }

        public string GetChunkId()
        {
            // RIFF chunk IDs are four characters, which this string satisfies.
            return "xrsi";
        }
        #endregion
    }

}
