/*
 * Holds configuration words as a uint array indexed from a start address, filled either with a
 * default value or from bytes. Register descriptors read and write their fields in it, and ToBytes
 * serializes it back, two bytes per word in word mode.
 */
using System.Collections.Generic;

namespace Quaneno.Core
{
    internal class RegisterHelper
    {
        private uint[] _array;
        private int _startAddr;
        private readonly bool _wordMode;
        public RegisterHelper(int startAddr, int endAddr, uint defaultValue, bool wordMode = true)
        {
            // The array includes endAddr; for example, 0x40–0x4e gives 15 words.
            _array = new uint[endAddr - startAddr + 1];
            _startAddr = startAddr;
            _wordMode = wordMode;
            for (int i = 0; i < _array.Length; i++)
            {
                _array[i] = defaultValue;
            }
        }


        public RegisterHelper(byte[] source, int offset, int startAddr, bool wordMode = true)
        {
            _startAddr = startAddr;
            _wordMode = wordMode;
            if (wordMode)
            {
                // Word mode reads little-endian pairs from offset to the end of source, and an odd
                // trailing byte is ignored.
                _array = new uint[(source.Length - offset) / 2];
                for (int i = 0; i < _array.Length; i++)
                {
                    _array[i] = (uint)(source[offset + i * 2]) | ((uint)(source[offset + i * 2 + 1]) << 8);
                }
            }
            else
            {
                _array = new uint[source.Length - offset];
                for (int i = 0; i < _array.Length; i++)
                {
                    _array[i] = source[offset + i];
                }

            }
        }

        public void Set(Register reg, uint value)
        {
            reg.Set(_array, _startAddr, value);
        }

        /// <summary>
        /// Splits value across the registers in order, low bits first. For widths 3 and 1 and value
        /// 11, the first register gets 3 and the second gets 1.
        /// </summary>
        public void Set(IEnumerable<Register> regs, uint value)
        {
            uint v;
            uint copy = value;
            int startAddr = 0;

            foreach (Register r in regs)
            {
                copy = copy >> startAddr;
                v = copy & Register.MaskArray[r.Bits];
                r.Set(_array, _startAddr, v);
                startAddr = r.Bits;
            }
        }

        public uint Get(Register reg)
        {
            return reg.Get(_array, _startAddr);
        }

        /// <summary>
        /// Reassembles what Set(IEnumerable) splits, shifting each field left by the total width of
        /// the fields before it.
        /// </summary>
        public uint Get(IEnumerable<Register> regs)
        {
            uint v = 0;
            int startAddr = 0;
            foreach (Register r in regs)
            {
                v |= r.Get(_array, _startAddr) << startAddr;
                startAddr += r.Bits;
            }

            return v;
        }

        public byte[] ToBytes()
        {
            if (_wordMode)
            {
                return ToBytesWordMode();
            }
            else
            {
                return ToBytesByteMode();
            }
        }

        /// <summary>
        /// Keeps only the low byte of each word.
        /// </summary>
        private byte[] ToBytesByteMode()
        {
            byte[] ret = new byte[_array.Length];
            for (int i = 0; i < _array.Length; i++)
            {
                ret[i] = (byte)(_array[i] & 0xff);
            }

            return ret;
        }

        /// <summary>
        /// Each word is emitted low byte first, and bits above 15 are dropped.
        /// </summary>
        private byte[] ToBytesWordMode()
        {
            byte[] ret = new byte[_array.Length * 2];
            for (int i = 0; i < _array.Length; i++)
            {
                ret[i * 2] = (byte)(_array[i] & 0xff);
                ret[i * 2 + 1] = (byte)((_array[i] >> 8) & 0xff);
            }

            return ret;
        }

    }
}
