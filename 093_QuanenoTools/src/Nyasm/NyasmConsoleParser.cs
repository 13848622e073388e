using System;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    /// <summary>
    /// 解析輸出訊息，回應相對應的事件通知
    /// </summary>
    public class NyasmConsoleParser : IConsoleMessageParser
    {
        private readonly AbstractConsoleMessageParser _parsers;
        private readonly INyasmConsoleMessageHandler _handler;
        private readonly LastMessageHandler _lastMessage;

        /// <summary>
        /// A parser without a handler, for TryParse.
        /// </summary>
        public NyasmConsoleParser() : this((INyasmConsoleMessageHandler)null)
        {
        }

        public NyasmConsoleParser(INyasmConsoleMessageHandler handler)
        {
            // The handler given is told of each message after it is kept for TryParse.
            _lastMessage = new LastMessageHandler(handler);
            _handler = _lastMessage;

            // Error parsing comes before progress parsing, and Parse returns whatever the chain of
            // parsers reports.
            _parsers = new NyasmConsoleErrorParser(_handler).Append(new NyasmConsoleProgressParser(_handler));
        }

        /// <summary>
        /// This wraps the two callbacks in a relay handler.
        /// </summary>
        public NyasmConsoleParser(Action<NyasmConsoleError> errorCallback, Action<int> progressCallback) : this(new RelayNyasmConsoleMessageHandler(errorCallback, progressCallback))
        {

        }

        public bool Parse(string text)
        {
            return _parsers.Parse(text);
        }

        /// <summary>
        /// Parses a line and gives the error or progress message it holds.
        /// </summary>
        public bool TryParse(string text, out IConsoleMessage msg)
        {
            _lastMessage.Last = null;
            bool parsed = _parsers.Parse(text);
            msg = _lastMessage.Last;
            return parsed && msg != null;
        }

        /// <summary>
        /// Keeps the last message parsed and passes each one on.
        /// </summary>
        private sealed class LastMessageHandler : INyasmConsoleMessageHandler
        {
            private readonly INyasmConsoleMessageHandler _next;

            public LastMessageHandler(INyasmConsoleMessageHandler next)
            {
                _next = next;
            }

            public IConsoleMessage Last { get; set; }

            public void ErrorMessage(NyasmConsoleError msg)
            {
                Last = msg;
                _next?.ErrorMessage(msg);
            }

            public void ProgressChange(int progress)
            {
                Last = new NyasmConsoleProgress(progress);
                _next?.ProgressChange(progress);
            }

            public void ProgressChange(int progress, object userState)
            {
                Last = new NyasmConsoleProgress(progress, userState);
                _next?.ProgressChange(progress, userState);
            }
        }
    }
}
