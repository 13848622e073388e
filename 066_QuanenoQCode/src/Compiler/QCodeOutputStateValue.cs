using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// One value of an output state statement: a level, a kind of output, or a named output.
    /// </summary>
    internal class QCodeOutputStateValue
    {
        public QCodeOutputStateValueType Type { get; set; }

        /// <summary>
        /// Name of the output for the named kinds (VDX), null for the others.
        /// </summary>
        public string NAME { get; set; }

        public ITextLocation Location { get; set; }
    }
}
