/*
 * Base for voice files with data and a single ScaleND table, plus a scale type that packs an int
 * grid into bytes.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System.IO;
    using Quaneno.Core;

    internal abstract class NY7VoiceFile : INY7VoiceFile
    {
        protected NY7VoiceFile(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; private set; }

        public byte[] Data { get; protected set; }

        public IScale ScaleND { get; protected set; }

        public abstract FileType GetFileType();

        protected class NY7Scale : IScale
        {
            public NY7Scale(int id, int[,] table)
            {
                this.ID = id;

                int len1 = table.GetLength(0);
                int len2 = table.GetLength(1);

                // Table is twice the entry count. Each entry becomes a little-endian ushort in
                // row-major order, without the shift that NY4 scales apply, so 300 is stored as
                // 0x2C 0x01; the cast keeps only the low 16 bits.
                this.Table = new byte[table.Length * 2];

                var stream = new MemoryStream(this.Table);
                var writer = new BinaryWriter(stream);

                for (int i = 0; i < len1; i++)
                {
                    for (int j = 0; j < len2; j++)
                    {
                        writer.Write((ushort)table[i, j]);
                    }
                }

                stream.Close();
            }

            public int ID { get; private set; }

            public byte[] Table { get; private set; }
        }
    }
}
