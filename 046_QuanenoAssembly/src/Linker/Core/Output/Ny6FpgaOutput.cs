/*
 * Buffers the formatter's ROM bytes in memory and copies them to the given stream on Save, like
 * the plain FPGA output, but first rewrites bits in each four-byte group of the data. Every other
 * output call does nothing, and no line-number table is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Linker.Core.RomFormaters;

namespace Quaneno.Assembly.Linker.Core.Output
{
    internal class Ny6FpgaOutput : ISetStreamOutputFile, IDisposable
    {
        private readonly IRomDataFormater _romDataFormater;
        private readonly MemoryStream _stream;
        private Stream _outStream;

        public Ny6FpgaOutput(IRomDataFormater romFormater)
        {
            _stream = new MemoryStream();
            _romDataFormater = romFormater;
        }

        #region IOutputFile 成員

        public void AddExtSection(ILinkerErrorCollect ec, IEnumerable<IGetByteable> memorys)
        {
        }

        public void AddExtSection(ILinkerErrorCollect ec, IGetByteable memory)
        {
        }

        public void AddSymbol(ISymbol sym, bool global)
        {
        }

        public void Dispose()
        {
            this._stream.Close();
        }

        public ILineNumberResolver GetLineNumberTable()
        {
            return null;
        }

        public void Save()
        {
            if (this._outStream == null)
            {
                throw new Exception("not set output stream");
            }

            this._stream.Seek(0, SeekOrigin.Begin);
            this._stream.CopyTo(this._outStream);
        }

        public void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys)
        {
            int count;
            byte[] romData = this._romDataFormater.GetData(memorys, ec, out count);
            // The array is changed in place before it is written to the buffer.
            this.Format(romData);
            this._stream.Write(romData, 0, romData.Length);
        }

        public void SetRomWidth(RomWidth romWidth)
        {
        }

        public void SetStream(Stream stream)
        {
            this._outStream = stream;
        }

        #endregion

        /// <summary>
        /// In each complete four-byte group, byte 1 keeps bits 0 to 4 and loses bits 5 to 7, which
        /// move into bits 2 to 4 of byte 3; byte 3 keeps only its own bits 0 and 1 besides them.
        /// For example, byte 1 = 0xFF and byte 3 = 0x00 become 0x1F and 0x1C.
        /// </summary>
        private void Format(byte[] data)
        {
            // Stopping before Length - 3 keeps i + 3 inside the array; trailing bytes of an
            // incomplete group, and arrays shorter than four bytes, are left unchanged.
            int end = data.Length - 3;
            for (int i = 0; i < end; i += 4)
            {
                int bit345 = (data[i + 1] >> 2) & 7;
                int bit678 = (data[i + 1] >> 5) & 7;
                data[i + 1] &= 3;
                data[i + 1] |= (byte)(bit345 << 2);
                data[i + 3] &= 3;
                data[i + 3] |= (byte)(bit678 << 2);
            }
        }
    }
}
