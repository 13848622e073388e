/*
 * Reads a configuration block file into its IC body name, its data bytes and any other chunks. It
 * first tries to parse the file as RIFF through MyRiffReader; if that throws for any reason, it
 * rereads the file as an 8-character body name followed by raw data. Chunks it does not recognise
 * are kept as UnknownChunk objects, which serialize their bytes unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Assembly.Files
{
    internal class RiffConfigBlockFileReader
    {
        /// <summary>
        /// Both paths return true; a failure in the fallback read escapes as an exception rather
        /// than a false result.
        /// </summary>
        public static bool TryParseFile(string path, out RiffConfigBlock value)
        {
            try
            {
                using (var reader = new MyRiffReader(path))
                {
                    value = new RiffConfigBlock(reader.Icbody, reader.Data, reader.ChunkList);
                    return true;
                }
            }
            catch (Exception)
            {
                //RIFFフォーマットのファイルではないので先頭8バイトをfccIcBodyと仮定して読み込む
                using (var reader = new BinaryReader(new FileStream(path, FileMode.Open)))
                {
                    string fccICbody = new string(reader.ReadChars(8));
                    // Padding nulls and spaces are trimmed and "NY" is prefixed, so a header "ABC"
                    // followed by nulls yields "NYABC".
                    fccICbody = fccICbody.Trim('\0', ' ');
                    fccICbody = "NY" + fccICbody;
                    // Everything after the 8-byte header becomes the data, and no other chunks are
                    // recorded.
                    var data = new byte[reader.BaseStream.Length - 8];
                    reader.Read(data, 0, data.Length);
                    value = new RiffConfigBlock(fccICbody, data, new List<IExternalRiffSerializable>());
                    return true;
                }
            }
        }

        private class MyRiffReader : QuanenoRiffFileReader
        {
            public List<IExternalRiffSerializable> ChunkList = new List<IExternalRiffSerializable>();

            public MyRiffReader(string fileName) : base(fileName)
            {
            }

            public byte[] Data { get; private set; }

            public string Icbody { get; set; }

            public MyRiffReader(Stream inStream, bool releaseStream = true) : base(inStream, releaseStream)
            {
            }

            /// <summary>
            /// Walks every chunk once: nfmt is ignored, the data and IC body chunks fill Data and
            /// Icbody, and anything else is kept in ChunkList in file order; a repeated data or
            /// body chunk overwrites the earlier one, and a missing one leaves its property null.
            /// </summary>
            protected override void Init()
            {
                foreach (RiffChunk chunk in this.Chunks)
                {
                    if (chunk.IdentifierAsString == "nfmt")
                    {
                        //nfmtは利用しない
                    }
                    else if (chunk.IdentifierAsString == "xdat" || chunk.IdentifierAsString == " dat")
                    {
                        this.Data = this.GetChunkData(chunk);
                    }
                    else if (chunk.IdentifierAsString == "xicb" || chunk.IdentifierAsString == " icb")
                    {
                        var icData = this.GetChunkData(chunk);
                        // The body name is the chunk's bytes decoded as UTF-8, with no trimming.
                        this.Icbody = Encoding.UTF8.GetString(icData);
                    }
                    else
                    {
                        var data = this.GetChunkData(chunk);
                        this.ChunkList.Add(new UnknownChunk(chunk.IdentifierAsString, data));
                    }
                }
            }
        }

        private class UnknownChunk : IExternalDataRiffSerializable
        {
            public byte[] Bytes { get; set; }
            private readonly string _identifier;

            public UnknownChunk(string identifier, byte[] data)
            {
                this._identifier = identifier;
                this.Bytes = data;
            }

            /// <summary>
            /// Writes the bytes exactly as they were read and returns their count as the written
            /// length.
            /// </summary>
            public long Serialize(RiffFileWriter writer)
            {
                writer.Write(this.Bytes, 0, this.Bytes.Length);
                return this.Bytes.Length;
            }

            public string GetChunkId()
            {
                return this._identifier;
            }
        }
    }

    class RiffConfigBlock
    {
        public string Icbody { get; private set; }
        public byte[] Data { get; private set; }
        public List<IExternalRiffSerializable> ChunkList { get; private set; }

        public RiffConfigBlock(string icbody, byte[] data, List<IExternalRiffSerializable> chunkList)
        {
            Icbody = icbody;
            Data = data;
            ChunkList = chunkList;
        }
    }
}
