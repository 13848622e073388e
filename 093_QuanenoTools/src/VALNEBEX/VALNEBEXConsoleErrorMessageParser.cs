/*
 * Parses VALNEBEX error lines: in any line containing ERROR- and a space, the text after it goes
 * to the handler as a VALNEBEXConsoleMessage.
 */
using System.Text.RegularExpressions;

namespace Quaneno.Tools.VALNEBEX
{
    /// <summary>
    /// コンソールエラーメッセージを解析してイベント送信できる状態にするクラス
    /// </summary>
    internal class VALNEBEXConsoleErrorMessageParser : AbstractConsoleMessageParser
    {
        protected INYIDEConsoleMessageHandler Handler { get; }
        /// <summary>
        /// The pattern is not anchored at the start, so [build] ERROR- file missing yields the
        /// message file missing.
        /// </summary>
        protected Regex MessageRegex = new Regex(@"ERROR- (?<MESSAGE>.+)$");

        public VALNEBEXConsoleErrorMessageParser(INYIDEConsoleMessageHandler handler)
        {
            Handler = handler;
        }

        protected override bool ParseImpl(string text)
        {
            var messageMatch = MessageRegex.Match(text);
            if (messageMatch.Success)
            {
                Handler.Message(new VALNEBEXConsoleMessage(messageMatch.Groups["MESSAGE"].Value));
            }
            return true;
        }
    }
}
