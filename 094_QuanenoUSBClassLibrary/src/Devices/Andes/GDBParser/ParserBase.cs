/*
 * Base for line-driven GDB output parsers, where Parse is called once per output line. Trimmed
 * lines go to ParseKey until a subclass recognises its start line. Untrimmed lines then go to
 * ParseItem until a line reading '(gdb)' sets Done. Wait polls Done every 50 ms for at most
 * LifeTime polls, a bound subclasses may raise while parsing. ParseMessage passes a line to a
 * parser built by GDBInforParserFactory and returns that parser's Info, or null when there is no
 * message or no parser.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;
    using System.Diagnostics;
    using System.Threading;

    internal abstract class ParserBase:IParser
    {
        /// <summary>
        /// Counts Wait polls, not milliseconds, so the default of 100 allows about 5 s.
        /// </summary>
        protected int LifeTime { get; set; } = 100;

        public bool Success { get; protected set; }

        public bool Done { get; protected set; }
        public bool IsNX1F { get; set; }


        private bool IsMatch { get; set; }

        protected abstract bool ParseKey(string value);

        public void Parse(string value)
        {
            if (!IsMatch)
            {
               // The line that matches the key is consumed here and never reaches ParseItem; a
               // subclass must handle its content inside ParseKey.
               IsMatch = ParseKey(value.Trim());
              return;
            }
            if (!Done && IsMatch)
            {
                if (value.Trim() == "(gdb)")
                {
                    Done = true;
                    return;
                }
                ParseItem(value);
            }
        }
        /// <summary>
        /// Parse value to based on type
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected ParseResult ParseMessage(string message, DebugInfoType type)
        {
            if (string.IsNullOrEmpty(message))
            {
                return null;
            }
            var praser = GDBInforParserFactory.CreatePraser(type, IsNX1F);
            if (praser == null)
            {
                return null;
            }
            praser.Parse(message);
            return praser.Info;
        }

        protected virtual void ParseItem(string value) { }

        public void Wait(Process process = null)
        {
            for (int i = 0; i < LifeTime; i++)
            {
                if (this.Done || true == process?.HasExited)
                {
                    break; ;
                }
                Thread.Sleep(50);
            }
        }
    }
}
