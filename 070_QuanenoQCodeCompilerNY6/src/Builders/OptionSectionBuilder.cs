using System.Linq;
using System.Text;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Hands each option line of the Option section to the program's options, the plain ones first
    /// and those inside option sub-sections after them.
    /// </summary>
    internal class OptionSectionBuilder : NY6BuilderBase
    {
        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
            {
                buildStatement(stmt, prog);
            }
            foreach (var subsec in section.Statements.OfType<OptionSubDeclarationStatement>())
            {
                foreach (var stmt in subsec.Statements.OfType<DeclarationStatement>())
                {
                    buildStatement(stmt, prog);
                }
            }
        }

        /// <summary>
        /// A value of several tokens is passed without its operators, joined with commas and
        /// located from the first token to the last: "a + b" gives "a,b".
        /// </summary>
        private void buildStatement(DeclarationStatement stmt, QCodeProgram prog)
        {
            var expr = stmt.Children.OfType<Node>().FirstOrDefault();
            if (expr == null) return;
            var tokens = expr.Children.OfType<Token>().ToList();
            if (tokens.Count == 0) return;
            if (tokens.Count > 1)
            {
                var sb = new StringBuilder();
                foreach (var item in tokens)
                {
                    if (item is Operator) continue;
                    sb.Append("," + item);
                }
                prog.Option.SetValue(tokens.First().Location.Merge(tokens.Last().Location), stmt.Location, stmt.Identifier.OriginalText, sb.ToString().Substring(1), prog);
            }
            else
            {
                prog.Option.SetValue(tokens.First().Location, stmt.Location, stmt.Identifier.OriginalText, tokens.First().OriginalText, prog);
            }
        }
    }
}
