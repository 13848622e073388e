/*
 * Describes one bit field inside a word of a configuration array, and reads or writes that field
 * in place. The word address can be moved after construction, but the start bit and width cannot.
 */
using System;

namespace Quaneno.Core
{
	internal class Register
	{
		readonly string _name;
		int _address;
		readonly int _startBit;
		readonly int _len;
		readonly uint _mask;
		public Register(int address, int startBit, int len, string name = null)
		{
			if (address < 0 || startBit < 0 || len <= 0)
			{
				throw new ArgumentException("Illegal Register argument");
			}

			_name = name;
			_address = address;
			_startBit = startBit;
			_len = len;
            // len must be 1–16 to index MaskArray; for example, len 3 with startBit 4 gives 7 << 4
            // = 0x70.
            _mask = MaskArray[len] << _startBit;
        }

		public int Address
		{
			get { return _address;}
			set { _address = value; }
		}

        public string Name { get { return _name; } }
        public int Bits { get { return _len; } }

        [Obsolete("Use RggisterHelper")]
        public uint Set(uint[] array, int startAddr, uint value)
		{
			int arrayPos = _address - startAddr;
			uint code = array[arrayPos];
			code &= ~_mask;
			// Bits beyond the field are dropped: writing 9 into that field stores 1, because 0x90
			// & 0x70 = 0x10.
			code |= (value << _startBit) & _mask;
			array[arrayPos] = code;
			return code;
		}

        [Obsolete("Use RggisterHelper")]
        public uint Get(uint[] array, int startAddr)
		{
			uint code = array[_address - startAddr];
			return ((code & _mask) >> _startBit);
		}
		public override string ToString()
		{
			return string.Format("[{0,-10}:StartBit={1,2}, Mask={2,10}, Addr={3,4}]", _name, _startBit, Convert.ToString(_mask, 2), _address);
		}

		internal static readonly uint[] MaskArray = new uint[17] {0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535 };
	}
}
