/*
 * Holds the four RFC pins and writes them as the RR, RS, CX and RRL option assignments in a single
 * ReplaceOptionStatements call.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.RFC.Codegen
{
    class RFCCodegen
    {
        public IoPin RR { get; set; }

        public IoPin RS { get; set; }

        public IoPin CX { get; set; }

        public IoPin RRL { get; set; }


        public void ReplaceOption()
        {
            // Each pin is formatted with "F". A pin that was never set passes null as its value,
            // so a codegen left empty writes four null values.
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
                {
                    new VariableAssignStatementContent(Tokens_RFC.RR, this.RR?.ToString("F")),
                    new VariableAssignStatementContent(Tokens_RFC.RS, this.RS?.ToString("F")),
                    new VariableAssignStatementContent(Tokens_RFC.CX, this.CX?.ToString("F")),
                    new VariableAssignStatementContent(Tokens_RFC.RRL, this.RRL?.ToString("F")),
                });
        }
    }
}
