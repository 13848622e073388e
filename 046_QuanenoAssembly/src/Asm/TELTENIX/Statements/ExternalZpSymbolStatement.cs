/*
 * Declares external symbols as zero-page. It reuses the external-symbol statement and changes only
 * two things: the symbol it creates, an ExternZpLabel whose IsZeroPage is always true, and the
 * directive text ".externzp".
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class ExternalZpSymbolStatement : ExternalSymbolStatement
    {
        public ExternalZpSymbolStatement(ISrcLoc location, bool isWeak, List<string> labels)
            : base(location, isWeak, labels)
        {
        }

        /// <summary>
        /// Works like the list-of-strings constructor but takes the parsed identifier list node.
        /// </summary>
        public ExternalZpSymbolStatement(ISrcLoc srcLoc, bool isWeak, IdListNode labels)
            : base(srcLoc, isWeak, labels)
        {
        }

        protected override ISymbol CreateExternalSymbol(string labelName)
        {
            return new ExternZpLabel(Location, labelName);
        }

        protected override string GetCommandString()
        {
            return ".externzp";
        }
    }
}
