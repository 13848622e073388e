/*
 * A BinaryWriter that writes zero bytes before each 2-, 4- or 8-byte integer so that the stream
 * length becomes a multiple of that value's size, much as C struct fields are aligned. It
 * remembers the largest alignment it has used so that StreamAlign can pad the end of the stream to
 * a whole struct size. Other Write overloads, such as byte, float and double, are not aligned.
 */
#region

using System.IO;
using System.Text;

#endregion

namespace Quaneno.Audio.Encode.NXP
{
    internal class StructBinaryWriter : BinaryWriter
    {
        private byte _maxSizeof = 1;

        internal StructBinaryWriter(Stream output)
            : base(output)
        {
        }

        internal StructBinaryWriter(Stream output, Encoding encoding)
            : base(output, encoding)
        {
        }

        public override void Write(int value)
        {
            AlignPosition(4);
            base.Write(value);
        }

        public override void Write(short value)
        {
            AlignPosition(2);
            base.Write(value);
        }

        public override void Write(uint value)
        {
            AlignPosition(4);
            base.Write(value);
        }

        public override void Write(ushort value)
        {
            AlignPosition(2);
            base.Write(value);
        }

        public override void Write(long value)
        {
            AlignPosition(8);
            base.Write(value);
        }

        public override void Write(ulong value)
        {
            AlignPosition(8);
            base.Write(value);
        }

        internal void StreamAlign()
        {
            BaseStream.Position = BaseStream.Length;
            AlignPosition(_maxSizeof);
        }

        private void AlignPosition(byte align)
        {
            if (align > _maxSizeof)
            {
                _maxSizeof = align;
            }

            // Alignment is measured on the stream length, so padding assumes writing happens at
            // the end of the stream. For example, with length 1, Write(int) adds 3 zeros and then
            // 4 bytes, giving length 8.
            while ((BaseStream.Length % align) != 0)
            {
                base.Write((byte)0);
            }
        }
    }
}
