/*
 * V4X voice file built from a decoded source, holding its data plus a 4-bit and a 5-bit scale
 * table. Each table comes from the source when the source's table is non-empty. Otherwise it comes
 * from built-in defaults in the nested DefaultScale class, which stores them as short arrays and
 * turns each one into a little-endian byte table the first time it is asked for. The results are
 * kept in static fields, so every V4X file that falls back shares one IScale instance per width.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using System;
    using Quaneno.Audio.Core;
    using Quaneno.Core;

    internal class V4XFile : NY4VoiceFile
    {
        public V4XFile(string fileName, IEncodedSource audioSource)
            : base(fileName)
        {
            var source = audioSource as IEncodedAudioSource;

            // Only an IEncodedAudioSource reporting V4X is accepted; null or any other type throws
            // FormatException.
            if (source == null || source.FileType != FileType.V4X)
            {
                throw new FormatException();
            }

            // Data comes from the source as is; the object writer places it in the resource
            // section.
            this.Data = source.GetData();
            this.Bit4Table = new ScaleWrapper(source.GetScale(ScaleType.Scale4bit));

            // An empty 4-bit table from the source is replaced by the default 4-bit scale, which
            // has ID 0.
            if (this.Bit4Table.Table.Length == 0)
            {
                this.Bit4Table = DefaultScale.DefaultScale4bit;
            }

            // The 5-bit table is read after the 4-bit fallback, so each width falls back on its
            // own; a source may supply one table and not the other.
            this.Bit5Table = new ScaleWrapper(source.GetScale(ScaleType.Scale5bit));

            // Same fallback for the 5-bit table, using the default scale with ID 1.
            if (this.Bit5Table.Table.Length == 0)
            {
                this.Bit5Table = DefaultScale.DefaultScale5bit;
            }
        }

        public override FileType GetFileType()
        {
            return FileType.V4X;
        }

        private class DefaultScale
        {
            /// <summary>
            /// Holds 512 entries laid out as 64 rows of 8, every row starting at 0. The largest
            /// value, 1008, fits in a short, and the table becomes 1024 bytes.
            /// </summary>
            private static readonly short[] _defaultScaleTable4bit =
            {
                0, 2, 4, 6, 8, 10, 12, 14, 
                0, 2, 4, 6, 10, 12, 14, 16, 
                0, 2, 6, 8, 10, 12, 16, 18, 
                0, 2, 6, 8, 12, 14, 18, 20, 
                0, 4, 6, 10, 12, 16, 18, 22, 
                0, 4, 6, 10, 14, 18, 20, 24, 
                0, 4, 8, 12, 14, 18, 22, 26, 
                0, 4, 8, 12, 16, 20, 24, 28, 
                0, 4, 8, 12, 18, 22, 26, 30, 
                0, 4, 10, 14, 18, 22, 28, 32, 
                0, 4, 10, 14, 20, 24, 30, 34, 
                0, 6, 10, 16, 20, 26, 30, 36, 
                0, 6, 10, 16, 22, 28, 32, 38, 
                0, 6, 12, 18, 22, 28, 34, 40, 
                0, 6, 12, 18, 24, 30, 36, 42, 
                0, 6, 12, 18, 26, 32, 38, 44, 
                0, 6, 14, 20, 26, 32, 40, 46, 
                0, 6, 14, 20, 28, 34, 42, 48, 
                0, 8, 14, 22, 28, 36, 42, 50, 
                0, 8, 14, 22, 30, 38, 44, 52, 
                0, 8, 16, 24, 30, 38, 46, 54, 
                0, 8, 16, 24, 32, 40, 48, 56, 
                0, 8, 18, 26, 34, 42, 52, 60, 
                0, 10, 18, 28, 36, 46, 56, 64, 
                0, 10, 20, 30, 40, 50, 60, 68, 
                0, 10, 22, 32, 42, 52, 64, 74, 
                0, 12, 22, 34, 46, 56, 68, 78, 
                0, 12, 24, 36, 48, 60, 72, 84, 
                0, 12, 26, 38, 52, 64, 78, 90, 
                0, 14, 28, 42, 56, 70, 84, 98, 
                0, 14, 30, 44, 60, 74, 90, 104, 
                0, 16, 32, 48, 64, 80, 96, 112, 
                0, 18, 34, 52, 68, 86, 102, 120, 
                0, 18, 36, 54, 74, 92, 110, 128, 
                0, 20, 40, 58, 78, 98, 118, 138, 
                0, 20, 42, 62, 84, 104, 126, 146, 
                0, 22, 44, 68, 90, 112, 134, 158, 
                0, 24, 48, 72, 96, 120, 144, 168, 
                0, 26, 52, 78, 104, 128, 154, 180, 
                0, 28, 56, 82, 110, 138, 166, 194, 
                0, 30, 60, 88, 118, 148, 178, 208, 
                0, 32, 64, 96, 126, 158, 190, 222, 
                0, 34, 68, 102, 136, 170, 204, 238, 
                0, 36, 72, 110, 146, 182, 218, 254, 
                0, 38, 78, 116, 156, 194, 234, 272, 
                0, 42, 84, 126, 166, 208, 250, 292, 
                0, 44, 90, 134, 178, 224, 268, 312, 
                0, 48, 96, 144, 192, 240, 288, 336, 
                0, 52, 102, 154, 206, 256, 308, 360, 
                0, 54, 110, 164, 220, 274, 330, 384, 
                0, 58, 118, 176, 236, 294, 354, 412, 
                0, 64, 126, 190, 252, 316, 378, 442, 
                0, 68, 136, 202, 270, 338, 406, 472, 
                0, 72, 144, 218, 290, 362, 434, 506, 
                0, 78, 156, 232, 310, 388, 466, 542, 
                0, 84, 166, 250, 332, 416, 498, 582, 
                0, 88, 178, 266, 356, 444, 534, 622, 
                0, 96, 190, 286, 382, 476, 572, 668, 
                0, 102, 204, 306, 408, 510, 612, 714, 
                0, 110, 218, 328, 438, 546, 656, 766, 
                0, 118, 234, 352, 468, 586, 702, 820, 
                0, 126, 250, 376, 502, 628, 752, 878, 
                0, 134, 268, 404, 538, 672, 806, 940, 
                0, 144, 288, 432, 576, 720, 864, 1008,
            };

            /// <summary>
            /// Holds 512 entries as 32 rows of 16, every row starting at 0; the largest value is
            /// 990, and this table also gives 1024 bytes.
            /// </summary>
            private static readonly short[] _defaultScaleTable5bit =
            {
                0, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30, 
                0, 2, 4, 6, 8, 12, 14, 16, 18, 20, 22, 24, 26, 30, 32, 34, 
                0, 2, 6, 8, 10, 12, 16, 18, 20, 22, 26, 28, 30, 32, 36, 38, 
                0, 2, 6, 8, 12, 14, 16, 20, 22, 26, 28, 30, 34, 36, 40, 42, 
                0, 4, 6, 10, 12, 16, 18, 22, 26, 28, 32, 34, 38, 40, 44, 48, 
                0, 4, 8, 10, 14, 18, 22, 24, 28, 32, 36, 38, 42, 46, 50, 52, 
                0, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44, 48, 52, 56, 60, 
                0, 4, 8, 14, 18, 22, 26, 30, 36, 40, 44, 48, 52, 58, 62, 66, 
                0, 4, 10, 14, 20, 24, 30, 34, 40, 44, 50, 54, 60, 64, 70, 74, 
                0, 6, 12, 16, 22, 28, 34, 38, 44, 50, 56, 60, 66, 72, 78, 82, 
                0, 6, 12, 18, 24, 30, 38, 44, 50, 56, 62, 68, 74, 80, 86, 92, 
                0, 6, 14, 20, 28, 34, 42, 48, 56, 62, 70, 76, 82, 90, 96, 104, 
                0, 8, 16, 24, 30, 38, 46, 54, 62, 70, 78, 86, 92, 100, 108, 116, 
                0, 8, 18, 26, 34, 44, 52, 60, 70, 78, 86, 96, 104, 112, 122, 130, 
                0, 10, 20, 30, 38, 48, 58, 68, 78, 88, 98, 106, 116, 126, 136, 146, 
                0, 10, 22, 32, 44, 54, 66, 76, 86, 98, 108, 120, 130, 142, 152, 162, 
                0, 12, 24, 36, 48, 60, 72, 86, 98, 110, 122, 134, 146, 158, 170, 182, 
                0, 14, 28, 40, 54, 68, 82, 96, 108, 122, 136, 150, 164, 176, 190, 204, 
                0, 16, 30, 46, 60, 76, 92, 106, 122, 138, 152, 168, 182, 198, 214, 228, 
                0, 18, 34, 52, 68, 86, 102, 120, 136, 154, 170, 188, 204, 222, 238, 256, 
                0, 20, 38, 58, 76, 96, 114, 134, 152, 172, 190, 210, 230, 248, 268, 286, 
                0, 22, 42, 64, 86, 106, 128, 150, 170, 192, 214, 236, 256, 278, 300, 320, 
                0, 24, 48, 72, 96, 120, 144, 168, 192, 216, 240, 264, 286, 310, 334, 358, 
                0, 26, 54, 80, 108, 134, 160, 188, 214, 240, 268, 294, 322, 348, 374, 402, 
                0, 30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330, 360, 390, 420, 450, 
                0, 34, 68, 100, 134, 168, 202, 234, 268, 302, 336, 370, 402, 436, 470, 504, 
                0, 38, 76, 112, 150, 188, 226, 262, 300, 338, 376, 414, 450, 488, 526, 564, 
                0, 42, 84, 126, 168, 210, 252, 294, 336, 378, 420, 462, 504, 546, 588, 630, 
                0, 48, 94, 142, 188, 236, 282, 330, 376, 424, 470, 518, 564, 612, 658, 706, 
                0, 52, 106, 158, 210, 264, 316, 368, 422, 474, 526, 580, 632, 684, 738, 790, 
                0, 58, 118, 176, 236, 294, 354, 412, 472, 530, 590, 648, 708, 766, 826, 884, 
                0, 66, 132, 198, 264, 330, 396, 462, 528, 594, 660, 726, 792, 858, 924, 990,
            };

            /// <summary>
            /// IDs reported by the default scales, 0 for 4-bit and 1 for 5-bit, which
            /// Ny4ObjectFileOutput writes into the scale sections.
            /// </summary>
            private const int DefaultScaleId4bit = 0;

            private const int DefaultScaleId5bit = 1;

            /// <summary>
            /// Each cache field is filled on first access, and later reads return the stored
            /// instance, so every fallback shares the same object and its Table array.
            /// </summary>
            private static IScale _cache4bit;

            private static IScale _cache5bit;

            /// <summary>
            /// Returns the cached scale if there is one; otherwise converts the 4-bit array with ID
            /// 0, stores the result and returns it.
            /// </summary>
            public static IScale DefaultScale4bit
            {
                get {
                    if (_cache4bit != null)
                    {
                        return _cache4bit;
                    }

                    // ConvertToBytes runs only on this path, so the short array becomes bytes when
                    // the first V4X file without its own 4-bit table is loaded.
                    _cache4bit = new DefaultScaleImp(DefaultScaleId4bit, ConvertToBytes(_defaultScaleTable4bit));
                    return _cache4bit;
                }
            }

            /// <summary>
            /// Same lazy pattern for the 5-bit array with ID 1.
            /// </summary>
            public static IScale DefaultScale5bit
            {
                get {
                    if (_cache5bit != null)
                    {
                        return _cache5bit;
                    }

                    _cache5bit = new DefaultScaleImp(DefaultScaleId5bit, ConvertToBytes(_defaultScaleTable5bit));
                    return _cache5bit;
                }
            }

            /// <summary>
            /// Writes each short low byte first, then high byte, two bytes per entry, with
            /// loopcount walking the table while i steps by two. For 1008, hex 0x03F0, bytes i and
            /// i+1 get 0xF0 and 0x03; a negative value comes out as its two's complement bytes.
            /// </summary>
            private static byte[] ConvertToBytes(short[] table)
            {
                var bytes = new byte[table.Length * 2];
                int loopcount = 0;

                // The loop runs table.Length times, since bytes has exactly twice as many slots;
                // 512 shorts give 1024 bytes, and loopcount ends at 512.
                for (int i = 0; i < bytes.Length; i += 2)
                {
                    // The byte cast keeps only the low 8 bits, and the shift by 8 brings the high
                    // 8 bits down for the second byte.
                    bytes[i] = (byte)table[loopcount];
                    bytes[i + 1] = (byte)(table[loopcount] >> 8);
                    loopcount++;
                }

                return bytes;
            }

            /// <summary>
            /// Plain IScale holder for the default tables; unlike the other scale types, its ID and
            /// Table have public setters.
            /// </summary>
            private class DefaultScaleImp : IScale
            {
                public DefaultScaleImp(int id, byte[] data)
                {
                    this.ID = id;
                    this.Table = data;
                }

                public int ID { get; set; }

                public byte[] Table { get; set; }
            }
        }
    }
}
