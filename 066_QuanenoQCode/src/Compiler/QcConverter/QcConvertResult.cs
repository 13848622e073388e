using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.QcConverter
{
    /// <summary>
    /// Outcome of converting a script to another chip: the result code, the compiler messages met
    /// on the way and the report written.
    /// </summary>
    public class QcConvertResult
    {
        private readonly List<QCodeMessage> messages = new List<QCodeMessage>();

        public CompileResultCode Result { get; set; }

        public IEnumerable<QCodeMessage> Messages
        {
            get { return this.messages; }
        }

        /// <summary>
        /// The conversion report file, null when none was written.
        /// </summary>
        public string ReportFileName { get; set; }

        internal void AddMessages(IEnumerable<QCodeMessage> msgs)
        {
            this.messages.AddRange(msgs);
        }
    }
}
