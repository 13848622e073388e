/*
 * Turns option-section declarations into program options: the first child expression of each
 * declaration is reduced to a value string and stored through prog.Option, marked as coming from
 * the Option section. Every top-level declaration is handled before any declaration inside a
 * sub-declaration.
 */
using System.Linq;
using System.Text;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    internal class OptionSectionBuilder : Ny7BuilderBase
    {
        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
            {
                buildStatement(context, stmt, prog);
            }
            foreach (var subsec in section.Statements.OfType<OptionSubDeclarationStatement>())
            {
                // The typed loop casts each statement in a sub-declaration, so anything that is
                // not a DeclarationStatement throws here.
                foreach (DeclarationStatement stmt in subsec.Statements)
                {
                    buildStatement(context, stmt, prog);
                }
            }
        }
        
        void buildStatement(BuildContext context,DeclarationStatement stmt,QCodeProgram prog)
        {
            var expr = stmt.Children.OfType<Node>().FirstOrDefault();
            if (expr == null) return;
            var tokens = expr.Children.OfType<Token>().ToList();
            if (tokens.Count > 1)
            {
                var sb = new StringBuilder();
                foreach (var item in tokens)
                {
                    if (item is Operator) continue;
                    // Operators are dropped and every other token gets a leading comma; for tokens
                    // whose string forms are a, an operator and b this builds ",a,b", and
                    // Substring(1) then gives "a,b".
                    sb.Append("," + item);
                }
                prog.Option.SetValue(tokens.First().Location.Merge(tokens.Last().Location), stmt.Location, stmt.Identifier.OriginalText, sb.ToString().Substring(1), prog, SectionId.Option);
            }
            else
            {
                prog.Option.SetValue(tokens.First().Location, stmt.Location, stmt.Identifier.OriginalText, tokens.First().OriginalText, prog, SectionId.Option);
            }
        }
    }
}
