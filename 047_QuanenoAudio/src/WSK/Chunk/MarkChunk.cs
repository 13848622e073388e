/*
 * Marks an inclusive range of offsets; Length counts both ends, so Offset_Start 100 and Offset_End
 * 199 give 100, and equal offsets give 1.
 */
using System;

namespace Quaneno.Audio.WSK.Chunk
{
    public class MarkChunk
    {
        /// <summary>
        /// 標記ID
        /// </summary>
        public Int32 ID { get; set; }

        /// <summary>
        /// 標記起始位址
        /// </summary>
        public Int32 Offset_Start { get; set; }

        /// <summary>
        /// 標記終點位址
        /// </summary>
        public Int32 Offset_End { get; set; }


        public Int32 Length
        {
            get
            {
                return this.Offset_End - this.Offset_Start + 1;
            }
        }
    }
}
