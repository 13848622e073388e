using System.Collections.Generic;
using System.IO;

namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// ROM image of a chip whose instruction words are ROM-bus-width bits, stored as 16-bit
    /// words (a byte ROM stores bytes). The image is made a whole number of words before and after
    /// the program checksum, which sums every word of the image masked to the bus width. The scale
    /// tables come from the linked voice resources, so no default scale is inserted.
    /// </summary>
    internal abstract class MicronRomDataFormater : NormalRomDataFormater
    {
        private readonly int _romBusWidth;

        protected MicronRomDataFormater(int romBusWidth)
        {
            _romBusWidth = romBusWidth;
        }

        protected override void AlignmentAfterChecksum(MemoryStream stream)
        {
            AlignToWord(stream);
        }

        protected override void AlignmentBeforeChecksum(MemoryStream stream)
        {
            AlignToWord(stream);
        }

        protected override bool CheckScaleExists(IList<IMemory> memorys, MemoryStream stream)
        {
            return true;
        }

        protected override long ChecksumStartByteAddr()
        {
            return 0;
        }

        protected override ushort GetRomMask()
        {
            return _romBusWidth >= 16 ? (ushort)0xFFFF : (ushort)((1 << _romBusWidth) - 1);
        }

        protected override void InsertDefaultScale(MemoryStream stream)
        {
        }

        private static void AlignToWord(MemoryStream stream)
        {
            if ((stream.Length & 1) != 0)
            {
                stream.Seek(0, SeekOrigin.End);
                stream.WriteByte(0);
            }
        }
    }
}
