/*
 * Pairs a buffer error code with named message parameters and builds the readable text through
 * MessageFactory.GetMaessage each time Description is read.
 */
using Quaneno.Util ;
using System.Collections.Generic;
using Quaneno.Bin.Factory;

namespace Quaneno.Bin.Core
{
    internal class BinBufferErrorMessage : IMessage<BinBufferErrorCode>
    {
        public Dictionary<string, string> MessageParameter { get; } = new Dictionary<string, string>();

        #region ctor...
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="messageParameter">エラー情報</param>
        internal BinBufferErrorMessage(BinBufferErrorCode code = BinBufferErrorCode.NO_ERROR, Dictionary<string, string> messageParameter = null)
        {
            Code = code;

            // A null argument keeps the empty default, so MessageParameter is never null. A passed
            // dictionary is stored by reference, not copied.
            if (messageParameter != null)
            {
                MessageParameter = messageParameter;
            }
        }
        #endregion

        #region Property...
        /// <summary>
        /// エラーコード
        /// </summary>
        public BinBufferErrorCode Code { get; }

        public string Description => MessageFactory.GetMaessage(this);

        #endregion
    }
}
