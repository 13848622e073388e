/*
 * Combines a raw byte array, served through IBuffer, with another IOtpBuffer that receives every
 * checksum and trim query and every TrimOffset write unchanged. The two sources are independent:
 * the bytes here are never handed to the wrapped buffer.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    internal class USBOtpBuffer : IBuffer, IOtpBuffer
    {
        private byte[] _datas;
        private IOtpBuffer _otpBuffer;
        internal USBOtpBuffer(byte[] datas, IOtpBuffer otpBuffer)
        {
            _datas = datas;
            _otpBuffer = otpBuffer;
        }

        public long Length
        {
            get
            {
                return _datas.Length;
            }
        }

        /// <summary>
        /// The indexer is virtual and its setter internal, so only this assembly writes bytes,
        /// straight into the constructor's array.
        /// </summary>
        public virtual byte this[long index]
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

        public IEnumerator<byte> GetEnumerator()
        {
            // Enumeration copies the array into a new List, so it runs over a snapshot.
            return new List<byte>(_datas).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new List<byte>(_datas).GetEnumerator();
        }

        public int HardwareChecksum
        {
            get
            {
                return _otpBuffer.HardwareChecksum;
            }
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return _otpBuffer.GetTrimOption(trimOptionItem);
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            return _otpBuffer.GetTrimFrequency(trimType);
        }

        public float TrimOffset
        {
            get
            {
                return _otpBuffer.TrimOffset;
            }
            set
            {
                _otpBuffer.TrimOffset = value;
            }
        }

        /// <summary>
        /// After Dispose both references are null, so any member, including Length and the
        /// forwarded trim calls, throws; the finalizer calls it as well.
        /// </summary>
        public void Dispose()
        {
            _datas = null;
            _otpBuffer = null;
        }

        ~USBOtpBuffer()
        {
            Dispose();
        }
    }
}
