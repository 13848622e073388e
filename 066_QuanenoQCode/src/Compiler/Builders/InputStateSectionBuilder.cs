/*
 * Turns the statements of one input-state section into IQCodeInputState objects keyed by label,
 * then registers the whole collection with the initializer under the section id. Assignment
 * statements go through buildStatement, which walks the right-hand array and turns each element
 * into one path with createPath and pathName. Every other statement becomes a state with no paths.
 * A label already known to the model, or defined earlier in the same section, is reported as
 * redefined and left out, so the first definition wins. Errors are recorded on the context and
 * building carries on with the next statement.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the input states of an input state section: "STATE: path up/down /down X ...", one
    /// key a path in the order of the keys. A bare path is the up path, "a/b" gives the up path a
    /// and the down path b, "/b" only the down path; X or NULL leaves the key without a path.
    /// </summary>
    internal class InputStateSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            // A fresh collection per call keeps one section's states apart from another's. The
            // registration after the loop is this builder's only output, and it happens even when
            // every statement failed.
            var collection = new QCodeElementCollection<IQCodeInputState>();
            foreach (var stmt in section.Statements)
            {
                if (stmt is ExpressionAssignStatement)
                {
                    buildStatement(context, (ExpressionAssignStatement)stmt, collection);
                }
                else
                {
                    // Any statement that is not an assignment lands here, so a bare label gives a
                    // state without paths. Only a statement with no keyword token at all becomes a
                    // parse error.
                    buildEmptyStatement(context, stmt, collection);
                }
            }
            // Input states are registered under the section id, so the expander sections share
            // this builder.
            context.Initializer.SetInputStateSection(section.Id, collection);
        }

        /// <summary>
        /// Both build methods call this before setting Name and before adding any path. An override
        /// must return a new, non-null state whose Paths list is empty, or the key codes would not
        /// start at 0.
        /// </summary>
        protected virtual IQCodeInputState CreateState(ITextLocation location)
        {
            return new QCodeInputState { Location = location };
        }

        private void buildEmptyStatement(BuildContext context, Statement stmt, QCodeElementCollection<IQCodeInputState> collection)
        {
            var name = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
            if (name == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            if (context.Model.CheckLabelExists(name.Name) || collection.ContainsKey(name.Name))
            {
                context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
                return;
            }
            var state = this.CreateState(name.Location);
            state.Name = new NameModel(name.Name, name.Location);
            collection.Add(name.Name, state);
        }

        private void buildStatement(BuildContext context, ExpressionAssignStatement stmt, QCodeElementCollection<IQCodeInputState> collection)
        {
            var name = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
            if (name == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            // A reserved word as a label is reported but does not stop the build. The state is
            // still built, and it is still added unless the label is also a duplicate.
            if (name.IsReserved)
            {
                context.AddError(name.Location, QCodeErrorId.INVALID_KEYWORD_RESERVED, name.OriginalText);
            }

            var state = this.CreateState(name.Location);
            state.Name = new NameModel(name.Name, name.Location);
            var array = stmt.Children.OfType<IExpression>().FirstOrDefault();
            if (array != null)
            {
                foreach (var expr in array.Children.OfType<IExpression>())
                {
                    var path = createPath(context, expr);
                    if (path != null)
                    {
                        // The key code is the state's path count taken before Add, so it is the
                        // index among the paths kept so far. For three elements where createPath
                        // returns null for the middle one, the first gets 0 and the third gets 1;
                        // a failed element shifts every later key code down by one.
                        path.KeyCode = state.Paths.Count;
                        state.Paths.Add(path);
                    }
                }
            }

            // The duplicate check comes after the paths are built, so errors inside a redefined
            // label's array are still reported before the state is discarded.
            if (context.Model.CheckLabelExists(name.Name) || collection.ContainsKey(name.Name))
            {
                context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
                return;
            }
            collection.Add(name.Name, state);
        }

        /// <summary>
        /// The path of one key; null, with an error, for an expression that names no path.
        /// </summary>
        private static QCodeInputStatePath createPath(BuildContext context, IExpression expr)
        {
            // A bare primitive fills only UpPath. DownPath is the empty string rather than null,
            // as it is in every path this method returns.
            if (expr is PrimitiveExpression)
            {
                return new QCodeInputStatePath { UpPath = pathName((PrimitiveExpression)expr), DownPath = string.Empty, Location = expr.Location };
            }
            if (expr is BinaryOperatorExpression)
            {
                // Only primitive operands are counted, and the operator itself is never checked.
                // If a side is itself an operator expression, fewer than two primitives remain,
                // and the element ends in the parse error below rather than in the unary branch.
                var operands = ((BinaryOperatorExpression)expr).Expressions.OfType<PrimitiveExpression>().ToList();
                if (operands.Count == 2)
                {
                    return new QCodeInputStatePath
                    {
                        UpPath = pathName(operands[0]),
                        DownPath = pathName(operands[1]),
                        Location = expr.Location
                    };
                }
            }
            else if (expr is UnaryOperatorExpression)
            {
                // As in the binary case, the operator is not inspected. Any unary form with a
                // primitive operand gives an empty UpPath and that operand as DownPath.
                var operand = ((UnaryOperatorExpression)expr).Expression as PrimitiveExpression;
                if (operand != null)
                {
                    return new QCodeInputStatePath { UpPath = string.Empty, DownPath = pathName(operand), Location = expr.Location };
                }
            }
            context.AddError(expr.Location, QCodeErrorId.PARSE_ERROR);
            return null;
        }

        /// <summary>
        /// The path a primitive names; empty for X and NULL.
        /// </summary>
        private static string pathName(PrimitiveExpression expr)
        {
            // Reserved words are tried before keywords. X and NULL map to the empty string and any
            // other reserved word maps to its Name, so "X/X" gives a path with both sides empty;
            // that path is still added and still takes a key code.
            var reserved = expr.Children.OfType<ReservedWordToken>().FirstOrDefault();
            if (reserved != null)
            {
                if (reserved.Id == ReservedWordId.SWITCH_MASK_X || reserved.Id == ReservedWordId.NULL)
                {
                    return string.Empty;
                }
                return reserved.Name;
            }
            var keyword = expr.Children.OfType<IKeywordToken>().FirstOrDefault();
            // A primitive with neither a reserved word nor a keyword falls back to the
            // expression's own ToString text.
            return keyword != null ? keyword.Name : expr.ToString();
        }
    }
}
