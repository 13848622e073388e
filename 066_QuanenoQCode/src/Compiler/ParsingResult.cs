using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Outcome of parsing and checking one script: the result code, the messages and the user RAM
    /// of each register page.
    /// </summary>
    internal class ParsingResult
    {
        private readonly SortedDictionary<int, UserRamContext> userRamContexts = new SortedDictionary<int, UserRamContext>();

        public CompileResultCode Result { get; set; }

        public readonly List<QCodeMessage> Msgs = new List<QCodeMessage>();

        /// <summary>
        /// User RAM by register page, in page order.
        /// </summary>
        public IEnumerable<KeyValuePair<int, UserRamContext>> UserRamContexts
        {
            get { return userRamContexts; }
        }

        /// <summary>
        /// A second context for the same page replaces the first.
        /// </summary>
        public void AddRamContext(int page, UserRamContext context)
        {
            userRamContexts[page] = context;
        }
    }
}
