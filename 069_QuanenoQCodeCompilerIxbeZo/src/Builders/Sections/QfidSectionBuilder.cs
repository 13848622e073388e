/*
 * Fills the program's QFID data from the QFID section. Each assignment becomes a named QFID state
 * whose value lists up and down paths, and each declaration is stored as a program option under
 * the QFID section. Statements are handled one by one, and a bad one is reported without stopping
 * the rest. State names share one name space with labels, and the first definition of a name wins.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// The QFID section: assignments become QFID tag states ("tag = [up, up + down, ~down]"),
    /// declarations become options recorded under the QFID section. Any other statement is a
    /// syntax error.
    /// </summary>
    internal class QfidSectionBuilder : IxbeZoBuilderBase
    {
        public QfidSectionBuilder(IServiceProvider provider) : base(provider) { }

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            foreach (var e in section.Statements)
            {
                if (e is ExpressionAssignStatement)
                    buildStateStmt(context, prog, (ExpressionAssignStatement)e);
                else if (e is DeclarationStatement)
                    buildOptionStmt(context, prog, (DeclarationStatement)e);
                else
                    context.AddError(e.Location, QCodeErrorId.SyntaxError);
            }
        }

        private void buildStateStmt(BuildContext context, QCodeProgram prog, ExpressionAssignStatement stmt)
        {
            // The state name is the first identifier among the statement's direct children;
            // without one, the statement is reported and skipped.
            var variable = stmt.Children.OfType<IdentifierToken>().FirstOrDefault();
            if (variable == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                return;
            }
            var state = new QCodeQfidState { Location = variable.Location };
            state.Name = new NameModel(variable.Name, variable.Location);

            var expr = stmt.Expression;
            if (expr != null)
            {
                // Each direct child expression of the value is one path: "tag = [up, up + down,
                // ~down]" gives the paths (up, none), (up, down) and (none, down).
                foreach (var item in expr.Children.OfType<IExpression>())
                {
                    if (item is PrimitiveExpression)
                    {
                        var pp = (PrimitiveExpression)item;
                        var word = pp.Children.OfType<ReservedWordToken>().FirstOrDefault();
                        if (word != null)
                        {
                            // NULL gives an empty up path, other reserved words keep their name.
                            state.Paths.Add(new QCodeInputStatePath { UpPath = word.Id == ReservedWordId.NULL ? "" : word.Name, Location = word.Location });
                            continue;
                        }
                        // A primitive holding neither a reserved word nor an identifier, such as a
                        // number, adds no path and no error.
                        var id = pp.Children.OfType<IdentifierToken>().FirstOrDefault();
                        if (id != null)
                        {
                            state.Paths.Add(new QCodeInputStatePath { UpPath = id.Name, Location = id.Location });
                        }
                    }
                    else if (item is BinaryOperatorExpression)
                    {
                        // "a + b": up path a, down path b.
                        var pp = (BinaryOperatorExpression)item;
                        // The path strings are the ToString text of the two operands, in order.
                        state.Paths.Add(new QCodeInputStatePath
                        {
                            UpPath = pp.Expressions.First().ToString(),
                            DownPath = pp.Expressions.Last().ToString(),
                            Location = item.Location
                        });
                    }
                    else if (item is UnaryOperatorExpression)
                    {
                        // A unary expression sets only the down path and must wrap a primitive.
                        var pp = ((UnaryOperatorExpression)item).Expression as PrimitiveExpression;
                        // A unary operator around anything but a primitive, such as a nested
                        // operation, is reported, and that item adds no path.
                        if (pp == null)
                        {
                            context.AddError(item.Location, QCodeErrorId.SyntaxError);
                            continue;
                        }
                        state.Paths.Add(new QCodeInputStatePath { DownPath = pp.ToString(), Location = item.Location });
                    }
                }
            }

            // A name already used by a label or another state is reported; the first stays.
            if (prog.CheckLabelExists(variable.Name) || prog.QfidStates.ContainsKey(variable.Name))
            {
                // All paths are built, and their errors reported, before this check, so a
                // duplicate name still reports its bad paths.
                context.AddError(variable.Location, QCodeErrorId.DuplicateStepStateName, variable.Name);
                return;
            }
            prog.QfidStates.Add(variable.Name, state);
        }

        private void buildOptionStmt(BuildContext context, QCodeProgram prog, DeclarationStatement stmt)
        {
            ITextLocation loc;
            string value;
            if (!OptionStatementHelper.TryGetValue(stmt, out loc, out value))
            {
                context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                return;
            }
            // The option is recorded on the program-wide option object, with the QFID section as
            // its section and both the value and statement locations, rather than on a section
            // model.
            prog.Option.SetValue(loc, stmt.Location, stmt.Identifier.OriginalText, value, Provider, SectionId.QFID);
        }
    }
}
