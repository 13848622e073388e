/*
 * Holds a fixed table that maps numeric message ids to English template strings, and builds a
 * message by looking up an id and filling its placeholders. The hundreds digit of each id equals
 * the number of placeholders in its template: 1–5 take none, 101–105 take one, 201–203 two,
 * 301–302 three, 402 four and 502 five.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action
{
    /// <summary>
    /// 変換時のメッセージリスト
    /// </summary>
    public class ConvertMessageList
    {
        /// <summary>
        /// Built once in the constructor and only read afterwards; the keys are the message ids
        /// accepted by GetMessage.
        /// </summary>
        private readonly Dictionary<int, string> msgDic;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ConvertMessageList()
        {
            this.msgDic = new Dictionary<int, string>();
            this.msgDic.Add(1, "Nodes of channel must be more than 2 nodes.");
            this.msgDic.Add(2, "There is no action to convert.");
            this.msgDic.Add(3, "There is no output port to convert.");
            this.msgDic.Add(4, "Open vio file failed.");
            this.msgDic.Add(5, "There is no channel to convert.");

            // Ids from here on carry placeholders and are meant to be used with GetMessage
            // parameters.
            this.msgDic.Add(101, "{0} is null.");
            this.msgDic.Add(102, "Time Base must be {0} ms.");
            this.msgDic.Add(103, "{0} is not supproted.");
            this.msgDic.Add(104, "{0} is repeated.");
            this.msgDic.Add(105, "{0} convert failed.");

            this.msgDic.Add(201, "Frame Rate must be {0} Hz ~ {1} Hz.");
            this.msgDic.Add(202, "Time Base must be {0} / {1} ms.");
            this.msgDic.Add(203, "{0} : {1} convert failed.");

            this.msgDic.Add(301, "{0} of {1}.{2} is not found.");
            this.msgDic.Add(302, "Time Base must be {0} / {1} / {2} ms.");

            this.msgDic.Add(402, "Time Base must be {0} / {1} / {2} / {3} ms.");

            this.msgDic.Add(502, "Time Base must be {0} / {1} / {2} / {3} / {4} ms.");
        }

        /// <summary>
        /// 指定IDのメッセージを返します。
        /// </summary>
        /// <param name="number">メッセージID</param>
        /// <param name="parameters">パラメータ</param>
        /// <returns>メッセージ</returns>
        public string GetMessage(int number, params string[] parameters)
        {
            // An unknown id falls through to this empty string instead of throwing.
            string ret = string.Empty;
            if (this.msgDic.ContainsKey(number))
            {
                ret = this.msgDic[number];
                // With no parameters the template is returned unformatted, braces included. For
                // example, GetMessage(104, "Port") gives "Port is repeated.", while
                // GetMessage(104) gives "{0} is repeated.".
                if (parameters != null && parameters.Length > 0)
                {
                    // If fewer parameters are supplied than the template's highest placeholder
                    // needs, string.Format throws a FormatException.
                    ret = string.Format(ret, parameters);
                }
            }
            return ret;
        }
    }
}
