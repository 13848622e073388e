/*
 * A disposable writer with Write overloads for a string, a byte, and signed and unsigned 16-, 32-
 * and 64-bit integers.
 */
using System;

namespace Quaneno.Md2FileConverter.Visitor {
	public interface IFormatWriter : IDisposable {
		void Write(string value);
		void Write(byte value);
		void Write(short value);
		void Write(int value);
		void Write(long value);
		void Write(ushort value);
		void Write(uint value);
		void Write(ulong value);
	}
}
