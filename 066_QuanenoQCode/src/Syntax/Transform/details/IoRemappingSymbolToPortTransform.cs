/*
 * Expands symbolic names into port text. Symbol statements whose identifier the setting can expand
 * are deleted, and every identifier token outside the symbol section that expands is replaced by
 * its port text. The inSymbolSection flag, set and cleared by the section's enter and exit hooks,
 * keeps the terminal visitor from rewriting identifiers inside the declarations themselves.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class IoRemappingSymbolToPortTransform : SyntaxTransformRule
    {
        private bool inSymbolSection;
        private ISymbolPortExpandSetting setting;

        public IoRemappingSymbolToPortTransform(ISymbolPortExpandSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterSymbol_section(QCodeParser.Symbol_sectionContext context)
        {
            this.inSymbolSection = true;
        }

        public override void EnterSymbol_stmt(QCodeParser.Symbol_stmtContext context)
        {
            var id = context.ID().GetText();
            string portSymbol;

            if (setting.TryExpandPortSymbol(id, out portSymbol))
            {
                int stopTokenIndex = context.Stop.TokenIndex;

                // The deletion is widened over the hidden-channel tokens that follow the
                // statement, so they are removed along with it.
                var right = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);

                if (right != null && right.Count > 0)
                    stopTokenIndex = right[right.Count - 1].TokenIndex;

                Rewriter.Delete(context.Start.TokenIndex, stopTokenIndex);
            }
        }

        public override void ExitSymbol_section(QCodeParser.Symbol_sectionContext context)
        {
            this.inSymbolSection = false;
        }

        public override void VisitTerminal(ITerminalNode node)
        {
            // Identifiers inside the symbol section are handled by EnterSymbol_stmt instead.
            if (inSymbolSection)
                return;

            if (node.Symbol.Type == QCodeParser.ID)
            {
                var id = node.GetText();
                string portSymbol;

                if (setting.TryExpandPortSymbol(id, out portSymbol))
                {
                    Rewriter.Replace(node.Symbol, portSymbol);
                }
            }
        }
    }
}
