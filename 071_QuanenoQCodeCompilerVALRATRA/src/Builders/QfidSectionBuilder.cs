/*
 * Builds the Qfid section. Assignment statements become named Qfid states that hold a list of
 * input paths, and declarations become options tagged with the Qfid section. Any other statement
 * is reported as a syntax error and skipped. States are registered by name in the program's
 * QfidStates. A name already used by a label or by an earlier state is rejected, so the first
 * definition is the one kept.
 */
using System;
using System.Linq;
using System.Text;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    class QfidSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            foreach (var e in section.Statements)
            {
                // Statements are processed in source order, and an error in one statement does not
                // stop the rest.
                if (e is ExpressionAssignStatement)
                    buildStateStmt(context, e as ExpressionAssignStatement);
                else if (e is DeclarationStatement)
                    buildOptionStmt(context, e as DeclarationStatement);
                else
                    context.AddError(e.Location, QCodeErrorId.SyntaxError);
            }
        }

        void buildStateStmt(BuildContext context, ExpressionAssignStatement stmt)
        {
            // The first identifier in the assignment names the state; the paths come from the
            // child expressions of the first expression on the right.
            var variable = stmt.Children.OfType<IdentifierToken>().First();
            var state = CreateState(variable.Location);
            state.Name = new NameModel(variable.Name, variable.Location);
            if (stmt.Children.OfType<IExpression>().Any())
            {
                foreach (var item in stmt.Children.OfType<IExpression>().First().Children.OfType<IExpression>())
                {
                    if (item is PrimitiveExpression)
                    {
                        var pp = item as PrimitiveExpression;
                        if (pp.Children.OfType<ReservedWordToken>().Any())
                        {
                            var t = pp.Children.OfType<ReservedWordToken>().First();
                            string upPath = t.Name;
                            // The NULL reserved word yields an empty UpPath; any other reserved
                            // word keeps its name.
                            if (t.Id == ReservedWordId.NULL)
                            {
                                upPath = "";
                            }
                            state.Paths.Add(new QCodeInputStatePath { UpPath = upPath, Location = t.Location });
                        }
                        else if (pp.Children.OfType<IdentifierToken>().Any())
                        {
                            var t = pp.Children.OfType<IdentifierToken>().First();
                            state.Paths.Add(new QCodeInputStatePath { UpPath = t.Name, Location = t.Location });
                        }
                    }
                    else if (item is BinaryOperatorExpression)
                    {
                        var pp = item as BinaryOperatorExpression;
                        // For a binary expression, the first operand becomes UpPath and the last
                        // becomes DownPath, both taken as their string forms.
                        string up = pp.Expressions.First().ToString();
                        string down = pp.Expressions.Last().ToString();
                        state.Paths.Add(new QCodeInputStatePath { DownPath = down, UpPath = up, Location = item.Location });
                    }
                    else if (item is UnaryOperatorExpression)
                    {
                        // A unary expression must wrap a primitive, which becomes the DownPath on
                        // its own; otherwise a syntax error is added and that item is skipped.
                        // Other expression kinds are ignored.
                        var pp = ((UnaryOperatorExpression)item).Expression as PrimitiveExpression;
                        if (pp == null)
                        {
                            context.AddError(item.Location, QCodeErrorId.SyntaxError);
                            continue;
                        }
                        state.Paths.Add(new QCodeInputStatePath { DownPath = pp.ToString(), Location = item.Location });
                    }
                }
            }
            var prog = context.Model as QCodeProgram;
            // The duplicate check runs after the paths are built, so path errors are still
            // reported for a state that is then dropped.
            if (prog.CheckLabelExists(variable.Name) || prog.QfidStates.ContainsKey(variable.Name))
            {
                context.AddError(variable.Location, QCodeErrorId.DuplicateStepStateName, variable.Name);
                return;
            }
            prog.QfidStates[variable.Name] = state;
        }

        void buildOptionStmt(BuildContext context, DeclarationStatement stmt)
        {
            var expr = stmt.Children.OfType<INode>().FirstOrDefault();
            if (expr == null) return;
            var tokens = expr.Children.OfType<Token>();
            var prog = context.Model as QCodeProgram;
            // Same value building as in the option section: several tokens are joined by commas
            // without operators and located from the first to the last token, while a single token
            // is used as its original text.
            if (tokens.Count() > 1)
            {
                var sb = new StringBuilder();
                foreach (var item in tokens)
                {
                    if (item is Operator) continue;
                    sb.Append("," + item);
                }
                prog.Option.SetValue(tokens.First().Location.Merge(tokens.Last().Location), stmt.Location, stmt.Identifier.OriginalText, sb.ToString().Substring(1), prog, SectionId.Qfid);
            }
            else
            {
                prog.Option.SetValue(tokens.First().Location, stmt.Location, stmt.Identifier.OriginalText, tokens.First().OriginalText, prog, SectionId.Qfid);
            }
        }

        private IQCodeQfidState CreateState(ITextLocation location)
        {
            return new QCodeQfidState { Location = location };
        }
    }
}
