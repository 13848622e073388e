/*
 * Base for voice files that carry a 4-bit and a 5-bit scale table beside the data, with a helper
 * that packs an int grid into a scale.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System.IO;
    using Quaneno.Core;

    internal abstract class NY4VoiceFile : INY4VoiceFile
    {
        protected NY4VoiceFile(string fileName)
        {
            this.FileName = fileName;
        }

        public abstract FileType GetFileType();

        public string FileName { get; private set; }

        public byte[] Data { get; protected set; }

        public IScale Bit4Table { get; protected set; }

        public IScale Bit5Table { get; protected set; }

        protected IScale LoadScaleTable(int id, int[,] table)
        {
            return new NY4Scale(id, table);
        }

        private class NY4Scale : IScale
        {
            public NY4Scale(int id, int[,] table)
            {
                this.ID = id;

                int len1 = table.GetLength(0);
                int len2 = table.GetLength(1);

                // Each entry takes two bytes: it is shifted left by one and written as a
                // little-endian ushort in row-major order. A 2 by 3 grid therefore gives 12 bytes,
                // and an entry of 5 is stored as 10, bytes 0x0A 0x00.
                this.Table = new byte[table.Length * 2];

                // The writer fills Table directly through the MemoryStream, so closing the stream
                // afterwards leaves the array filled.
                var stream = new MemoryStream(this.Table);
                var writer = new BinaryWriter(stream);

                for (int i = 0; i < len1; i++)
                {
                    for (int j = 0; j < len2; j++)
                    {
                        writer.Write((ushort)(table[i, j] << 1));
                    }
                }

                stream.Close();
            }

            public int ID { get; private set; }

            public byte[] Table { get; private set; }
        }
    }
}
