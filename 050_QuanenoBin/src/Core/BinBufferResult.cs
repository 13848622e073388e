/*
 * Outcome of a buffer request. The internal constructor marks success with the buffer and a
 * NO_ERROR message. The public one marks failure with a null buffer and a message built from the
 * code and optional parameters.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    public class BinBufferResult
    {
        internal BinBufferResult(IBuffer buffer)
        {
            Message = new BinBufferErrorMessage(BinBufferErrorCode.NO_ERROR);
            Ok = true;
            Buffer = buffer;
        }

        /// <summary>
        /// Ok is false even with the default NO_ERROR code, so callers should test Ok rather than
        /// ErrorCode.
        /// </summary>
        public BinBufferResult(BinBufferErrorCode code = BinBufferErrorCode.NO_ERROR, Dictionary<string, string> messageParameter = null)
        {
            Ok = false;
            Buffer = null;
            Message = new BinBufferErrorMessage(code, messageParameter);
        }

        /// <summary>
        /// 執行結果
        /// </summary>
        public bool Ok { get; }

        /// <summary>
        /// 執行結果
        /// </summary>
        public BinBufferErrorCode ErrorCode => Message.Code;

        /// <summary>
        /// Buffer結果
        /// </summary>
        public IBuffer Buffer { get;  }

        /// <summary>
        /// 警示訊息
        /// </summary>
        public IMessage<BinBufferErrorCode> Message { get;  }
    }

}
