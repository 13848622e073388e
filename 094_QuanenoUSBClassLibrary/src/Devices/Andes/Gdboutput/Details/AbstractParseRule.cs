using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    /// <summary>
    /// A rule that reads one kind of node. Its own TryProcess reads any value: it hands the lexer
    /// to the first of Rules that supports the next token, so rules read nested values through
    /// base.TryProcess.
    /// </summary>
    internal abstract class AbstractParseRule : IParserRule
    {
        /// <summary>
        /// The rules a value can be read with, in the order they are tried; shared by all rules of
        /// one parser.
        /// </summary>
        internal IList<IParserRule> Rules { get; set; } = new List<IParserRule>();

        public abstract bool Support(IGdbMiLexer lexer);

        public virtual bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node)
        {
            foreach (var rule in this.Rules)
            {
                if (rule.Support(lexer))
                {
                    return rule.TryProcess(lexer, out node);
                }
            }
            node = null;
            return false;
        }
    }
}
