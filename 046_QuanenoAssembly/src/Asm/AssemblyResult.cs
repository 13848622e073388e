/*
 * Collects the outcome of one assembly run: messages, included files, the chip used and the image
 * file name. Adding an ERROR-severity message marks the run as failed. Two message codes are kept
 * to a single occurrence each.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm
{
    public class AssemblyResult
    {
        private readonly List<IAsmMessage> _messages = new List<IAsmMessage>();
        private readonly List<string> includedFiles = new List<string>();
        /// <summary>
        /// Holds those of E00127 and I65537 that have already been added, and only those two codes.
        /// </summary>
        private HashSet<MessageCode> _msgSet = new HashSet<MessageCode>();

        internal AssemblyResult()
        {
            // A result is successful until AddMessage receives an ERROR, and nothing sets it back
            // to true.
            this.Success = true;
        }

        /// <summary>
        /// 作成に使用した MaskRomId
        /// </summary>
        public MaskRomId IcBody
        {
            get;
            internal set;
        }

        public List<string> IncludedFiles
        {
            get { return includedFiles; }
        }

        /// <summary>
        /// アセンブルで問題が発生した場合に問題箇所の情報を格納する配列
        /// </summary>
        public IList<IAsmMessage> Messages
        {
            // AsReadOnly wraps the live list, so callers see later additions but cannot add
            // messages themselves.
            get { return _messages.AsReadOnly(); }
        }

        /// <summary>
        /// アセンブリが成功した場合に <see langword="true"/>、それ以外の場合 <see langword="false"/>
        /// </summary>
        public bool Success
        {
            get;
            private set;
        }

        /// <summary>
        /// 生成されたイメージファイルのファイル名
        /// </summary>
        public string T9xFile
        {
            get;
            internal set;
        }

        internal void AddMessage(IAsmMessage message)
        {
            // A false return means E00127 or I65537 has already been stored, so the repeat is
            // dropped and cannot change Success.
            if (HasOnceMsg(message.Code) == false)
                return;

            _messages.Add(message);
            if (message.Severity == AsmMsgSeverity.ERROR)
            {
                this.Success = false;
            }
        }

        private bool HasOnceMsg(MessageCode code)
        {
            switch (code)
            {
                case MessageCode.E00127:
                case MessageCode.I65537:
                    if (_msgSet.Contains(code))
                        return false;
                    _msgSet.Add(code);
                    break;
            }
            return true;
        }
    }
}
