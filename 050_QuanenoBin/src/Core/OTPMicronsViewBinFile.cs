/*
 * Base for OTP-capable views that build the OTP buffer from raw EV data the first time OtpBuffer
 * is read. Subclasses decide the buffer's form in SetOtpBuffer.
 */
using System;
using Quaneno.Core;
using System.Runtime.CompilerServices;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal abstract class OTPMicronsViewBinFile : MicronsViewBinFile, IOtpBinFile
    {
        [CLSCompliant(false)]
        protected OTPMicronsViewBinFile(MicronsPastBinFileReader binFileReader) : base(binFileReader) { }

        [CLSCompliant(false)]
        protected OTPMicronsViewBinFile(BinFileReader binFileReader) : base(binFileReader) { }

        public virtual ByteBuffer OtpBuffer
        {
            get
            {
                if (_otpBuffer == null)
                {
                    var rawEvResult = GetRawData(RawDataType.Ev);

                    // A failed raw EV lookup returns null without caching anything, so the next
                    // read tries again.
                    if (!rawEvResult.Ok)
                    {
                        return null;
                    }

                    // The getter returns whatever SetOtpBuffer stored through the protected
                    // setter. If an override does not assign it, the result stays null.
                    SetOtpBuffer((ByteBuffer)rawEvResult.Buffer);
                }

                return _otpBuffer;
            }
            protected set
            {
                _otpBuffer = value;
            }
        }

        private ByteBuffer _otpBuffer;

        public abstract void SetOtpBuffer(ByteBuffer buffer);
        public abstract long GetOtpBufferSize { get; }
    }
}
