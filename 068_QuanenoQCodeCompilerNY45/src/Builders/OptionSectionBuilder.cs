/*
 * Turns the option section's declarations into option values on the program, first the top-level
 * declarations and then those nested in sub-declarations. Each value is flattened to a
 * comma-joined string of its tokens and handed to the program's option store, which reports
 * errors.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    internal class OptionSectionBuilder : Ny45BuilderBase
    {
        protected override void Build(BuildContext context, QCodeProgramOld prog, Section section)
        {
            foreach (var decl in section.Statements.OfType<DeclarationStatement>())
            {
                buildStatement(context, decl, prog);
            }

            // Nested declarations are handled after all top-level ones, so they are applied later
            // even if they appear earlier in the text.
            foreach (var sub in section.Statements.OfType<OptionSubDeclarationStatement>())
            {
                // The foreach cast requires every nested statement to be a DeclarationStatement;
                // anything else throws InvalidCastException.
                foreach (DeclarationStatement stmt in sub.Statements)
                {
                    buildStatement(context, stmt, prog);
                }
            }
        }

        private void buildStatement(BuildContext context, DeclarationStatement stmt, QCodeProgramOld prog)
        {
            var f = stmt.Children.OfType<Node>().FirstOrDefault();
            // A declaration with no value node is skipped without an error.
            if (f == null) return;
            var arr = f.Children.OfType<Token>().ToList();
            // Operator tokens are dropped and the rest are joined with commas, so tokens x, op, y
            // become "x,y".
            var optionValue = string.Join(",", arr.Where(o => !(o is Operator)).Select(o => o.OriginalText));
            prog.Option.SetValue(f.Location, stmt.Location, stmt.Identifier.OriginalText, optionValue, context.ErrorCollect);
        }
    }
}
