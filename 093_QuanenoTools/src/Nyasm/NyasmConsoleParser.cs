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


        public NyasmConsoleParser(INyasmConsoleMessageHandler handler)
        {
            _handler = handler;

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
    }
}
