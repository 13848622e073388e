/*
 * Carries one encoded frame between compression, packing, end-code and decoding steps: DataList
 * holds the codes, ScaleCode the table row (-1 for PCM), FrameType the packing; lists start empty
 * and HaveQIO starts true.
 */
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.VALRATRA
{
    internal class FrameData
    {
        internal FrameData()
        {
            DataList = new List<int>();
            QIOData = new List<short>();
            HaveQIO = true;
        }

        public List<int> DataList { get; set; }

        public short ScaleCode { get; set; }

        public List<short> QIOData { get; set; }

        public int NumberOfQIO { get; set; }

        public bool HaveQIO { get; set; }

        public int EE { get; set; }

        public NY7FrameType FrameType { get; set; }
    }
}
