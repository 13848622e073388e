/*
 * Carries the bytes to program together with the program type, SPI start address, SPI data length
 * and bypass flag, and exposes the bytes as an IBuffer.
 */
using Quaneno.Bin.Core;
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    internal class SPIProgramConfig : IBuffer
    {
        private byte[] _datas;
        internal SPIProgramConfig(DeviceProgramType type, int spiStartAddress, int spiDataLength, byte[] datas, bool byPassMode)
        {
            ProgramType = type;
            SpiDataStartAddress = spiStartAddress;
            SpiDataLength = spiDataLength;
            // The caller's array is kept by reference, so writes through the internal indexer
            // setter are visible to the caller.
            _datas = datas;
            ByPassMode = byPassMode;
        }

        public DeviceProgramType ProgramType { get; }
        public int SpiDataStartAddress { get; }
        public int SpiDataLength { get; }
        public bool ByPassMode { get; }

        public IEnumerator<byte> GetEnumerator()
        {
            // Enumeration first copies the array into a new List, so it runs over a snapshot.
            return new List<byte>(_datas).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new List<byte>(_datas).GetEnumerator();
        }

        public long Length
        {
            get
            {
                return _datas.Length;
            }
        }

        public byte this[long index]
        {
            get
            {
                return _datas[index];
            }
            internal set
            {
                _datas[index] = value;
            }
        }

        /// <summary>
        /// Dispose only drops the array reference, after which Length, the indexer and enumeration
        /// throw; the finalizer calls it too.
        /// </summary>
        public void Dispose()
        {
            _datas = null;
        }

        ~SPIProgramConfig()
        {
            Dispose();
        }
    }
}
