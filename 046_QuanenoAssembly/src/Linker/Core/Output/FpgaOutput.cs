/*
 * Produces a raw ROM image. Each SetRomData call appends the formatter's bytes to an in-memory
 * buffer, and Save copies the whole buffer to the stream set by SetStream. Sections, symbols and
 * ROM width are ignored, and no line-number table is offered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Linker.Core.RomFormaters;

namespace Quaneno.Assembly.Linker.Core.Output
{
    internal class FpgaOutput : ISetStreamOutputFile, IDisposable
    {
        private readonly IRomDataFormater _romDataFormater;
        private readonly MemoryStream _stream;
        private Stream _outStream;

        public FpgaOutput(IRomDataFormater romFormater)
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

        /// <summary>
        /// MultipleOutput skips a null table and asks the next output instead.
        /// </summary>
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

            // Rewinding first means every Save writes the full buffer from the start, whatever
            // position earlier reads or writes left behind.
            this._stream.Seek(0, SeekOrigin.Begin);
            this._stream.CopyTo(this._outStream);
        }

        public void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys)
        {
            int count;
            byte[] romData = this._romDataFormater.GetData(memorys, ec, out count);
            // Data is appended, so two calls produce both images back to back in the output.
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
    }
}
