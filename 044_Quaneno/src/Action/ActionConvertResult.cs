/*
 * Holds the outcome of a conversion: a ConvertResult value, a map from string keys to byte lists,
 * and separate error and warning ConvertMessage lists. The three constructors fill progressively
 * more of these. The message lists start out empty, but the four-argument constructor replaces
 * them with whatever is passed in.
 */
#region Using Directives

using Quaneno.Action.Collection;
using System;
using System.Collections.Generic;

#endregion Using Directives

namespace Quaneno.Action
{
    /// <summary>
    /// LCMというツールのConvert結果クラス。
    /// </summary>
    /// <since>3.0.0</since>
    public class ActionConvertResult
    {
        /// <summary>
        /// 変換結果データ。
        /// </summary>
        public ConvertResult Result { get; set; }
        /// <summary>
        /// 変換書きデータ。
        /// </summary>
        public Dictionary<string, List<byte>> ConvertData { get; set; }
        /// <summary>
        /// エラーメッセージ。
        /// </summary>
        public List<ConvertMessage> ErrorMessages { get; set; } = new List<ConvertMessage>();
        /// <summary>
        /// 警告メッセージ。
        /// </summary>
        public List<ConvertMessage> WarnningMessages { get; set; } = new List<ConvertMessage>();
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ActionConvertResult(ConvertResult result)
        {
            // ConvertData stays null here, and both message lists keep their empty defaults.
            this.Result = result;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ActionConvertResult(ConvertResult result, Dictionary<string, List<byte>> convertData)
        {
            // The message lists keep their empty defaults, so callers can append to them without a
            // null check.
            this.Result = result;
            this.ConvertData = convertData;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ActionConvertResult(ConvertResult result, Dictionary<string, List<byte>> convertData, 
            List<ConvertMessage> errorMessages, List<ConvertMessage> warnningMessages)
        {
            this.Result = result;
            this.ConvertData = convertData;
            // These assignments replace the default empty lists, so passing null leaves the
            // property null.
            this.ErrorMessages = errorMessages;
            this.WarnningMessages = warnningMessages;
        }
    }
}
